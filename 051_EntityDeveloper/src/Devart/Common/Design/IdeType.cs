/*
 * Lists the kinds of host environment; Unknown is first, so it is the zero default value.
 */
namespace Devart.Common.Design
{
    internal enum IdeType
    {
        Unknown,
        Bds,
        VisualStudio
    }
}
