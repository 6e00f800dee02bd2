// Stand-in for MS Help 2 (MSHelpServices, not available here), written from its callers.
using System.Runtime.InteropServices;

namespace MSHelpServices
{
  internal static class HxNotInstalled
  {
    private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

    public static COMException Error(string className)
    {
      return new COMException("Retrieving the COM class factory for component " + className +
        " failed: Class not registered (MS Help 2 is not installed).", REGDB_E_CLASSNOTREG);
    }
  }
}
