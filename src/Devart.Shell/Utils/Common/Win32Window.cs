using System;
using System.Windows.Forms;

namespace Devart.Common
{
  // An IWin32Window for a bare window handle.
  public class Win32Window : IWin32Window
  {
    private readonly IntPtr handle;

    public Win32Window(IntPtr handle)
    {
      this.handle = handle;
    }

    public IntPtr Handle { get { return handle; } }
  }
}
