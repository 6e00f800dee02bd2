namespace Devart.COM.VsShell.Vs2016
{
  // The OLE command results of the IDE's interop, as the hierarchy (026) names them.
  internal static class OLEConstants
  {
    public const int OLECMDERR_E_NOTSUPPORTED = (int)Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED;
  }
}
