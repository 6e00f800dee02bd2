using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell.Utils
{
  public static class WinUtils
  {
    private static Font fontTahoma, fontTahomaBold, fontCourier;
    private static int largeFonts = -1;

    public static Font FontTahoma
    {
      get { return fontTahoma ?? (fontTahoma = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point)); }
    }

    public static Font FontTahomaBold
    {
      get { return fontTahomaBold ?? (fontTahomaBold = new Font("Tahoma", 8.25f, FontStyle.Bold, GraphicsUnit.Point)); }
    }

    public static Font FontCourier
    {
      get { return fontCourier ?? (fontCourier = new Font("Courier New", 9f, FontStyle.Regular, GraphicsUnit.Point)); }
    }

    // True when the screen runs at more than 96 dots per inch.
    public static bool SystemHasLargeFonts
    {
      get
      {
        if (largeFonts < 0)
          using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            largeFonts = g.DpiX > 96f ? 1 : 0;
        return largeFonts == 1;
      }
    }

    public static void FixFPU()
    {
      Crownwood.DotNetMagic.Win32.WinUtils.FixFPU();
    }

    // Screen bounds of the window with this handle (empty when it is not one of ours).
    public static Rectangle GetWindowRect(IntPtr handle)
    {
      Control control = Control.FromHandle(handle);
      if (control == null)
        return Rectangle.Empty;
      return control.Parent == null ? control.Bounds : control.Parent.RectangleToScreen(control.Bounds);
    }

    public static void GetControlKeys(out bool shift, out bool ctrl, out bool alt)
    {
      Keys keys = Control.ModifierKeys;
      shift = (keys & Keys.Shift) != 0;
      ctrl = (keys & Keys.Control) != 0;
      alt = (keys & Keys.Alt) != 0;
    }

    public static bool IsUnderWin64()
    {
      return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.Is64BitOperatingSystem;
    }

    // Enables or disables a window-menu command of a form. Only SC_CLOSE (0xF060) is known: with
    // it disabled the form has no close box, so the user has to answer by one of its buttons.
    public static void EnableMenuItem(IntPtr handle, int command, bool enable)
    {
      Form form = Control.FromHandle(handle) as Form;
      if (form != null && command == 0xF060)
        form.ControlBox = enable;
    }

    public static Icon LoadStdIcon(MessageBoxIcon icon)
    {
      switch (icon)
      {
        case MessageBoxIcon.Hand: return SystemIcons.Hand;
        case MessageBoxIcon.Question: return SystemIcons.Question;
        case MessageBoxIcon.Exclamation: return SystemIcons.Exclamation;
        case MessageBoxIcon.Asterisk: return SystemIcons.Asterisk;
        default: return SystemIcons.Application;
      }
    }
  }
}
