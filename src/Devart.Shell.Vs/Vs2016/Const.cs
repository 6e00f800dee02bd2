namespace Devart.COM.VsShell
{
  // COM result codes as the hierarchy (026) names them.
  internal static class Const
  {
    public const int E_NOINTERFACE = Microsoft.VisualStudio.VSConstants.E_NOINTERFACE;
  }
}

namespace Devart.Shell.Vs
{
  // The open-file dialog flag of the IDE's interop that the served SDK no longer lists (the Win32 value).
  internal enum __VSOPENFILEFLAGS : uint
  {
    OFN_ALLOWMULTISELECT = 0x00000200,
  }
}
