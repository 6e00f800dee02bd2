namespace Devart.Common
{
  // Values of ILaysenseInfo.LaysenseStatus besides a packed trial state (two 16-bit counts).
  public static class LaysenseStatus
  {
    public const int None = 0;
    public const int Error = -1;
  }
}
