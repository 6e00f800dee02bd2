using Microsoft.VisualStudio;

namespace Devart.Shell
{
  // The IDE's result codes and item ids under the hosted shell's constants (025's files take them from here).
  internal static partial class Constants
  {
    internal const int S_OK = VSConstants.S_OK;
    internal const uint VSITEMID_ROOT = VSConstants.VSITEMID_ROOT;
    internal const int DISPID_UNKNOWN = -1; // OLE automation's DISPID_UNKNOWN
  }

  internal static partial class UIContexts
  {
    // The context of a shell document shown in the IDE.
    internal const string VsDocument = "VsDocument";
  }
}
