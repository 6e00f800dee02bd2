using Microsoft.VisualStudio;

namespace Devart.Shell.Vs
{
  // The IDE's result codes and item ids as the hierarchy classes (026) name them.
  internal static class VsConst
  {
    public const int S_OK = VSConstants.S_OK;
    public const int E_FAIL = VSConstants.E_FAIL;
    public const int E_INVALIDARG = VSConstants.E_INVALIDARG;
    public const int OLE_E_PROMPTSAVECANCELLED = VSConstants.OLE_E_PROMPTSAVECANCELLED;
    public const uint VSITEMID_NIL = VSConstants.VSITEMID_NIL;
    public const uint VSITEMID_ROOT = VSConstants.VSITEMID_ROOT;
    public const uint VSITEMID_SELECTION = VSConstants.VSITEMID_SELECTION;
  }
}
