/*
 * Defines fixed unsigned command-block values in which BlockN equals N × 256, so neighbouring
 * blocks lie 256 apart. Block9 is 2304 and Block16 is 4096, with no Block10 to Block15.
 */
namespace Devart.Common.Addin
{
  internal static class CommandBlocks
  {
    public const uint Block1 = 256u;

    public const uint Block2 = 512u;

    public const uint Block3 = 768u;

    public const uint Block4 = 1024u;

    public const uint Block5 = 1280u;

    public const uint Block6 = 1536u;

    public const uint Block7 = 1792u;

    public const uint Block8 = 2048u;

    public const uint Block9 = 2304u;

    public const uint Block16 = 4096u;

    public const uint Block17 = 4352u;

    public const uint Block18 = 4608u;

    public const uint Block19 = 4864u;

    public const uint Block20 = 5120u;

    public const uint Block21 = 5376u;
  }
}
