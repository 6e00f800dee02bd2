using Devart.Shell.Utils;

namespace Crownwood.DotNetMagic.Win32
{
  internal class WinUtils
  {

    [System.Runtime.InteropServices.DllImport("msvcrt.dll", EntryPoint="_controlfp" )] 
    private static extern int _controlfp(int IN_New, int IN_Mask );
		
    /// <summary>
    /// Masks the invalid operation floating point exception.
    /// </summary>
    public static void FixFPU()
    {
      // Any failure, such as msvcrt.dll or its entry point not loading, is swallowed, so callers
      // never see an exception.
      try
      {
        InternalFixFPU();
      }
      catch{}
		}
		
		private static void InternalFixFPU()
		{
			_controlfp(0x8001F, 0x10);
		}
	} // end class

} // end namespace
