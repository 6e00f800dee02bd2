using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Devart.Shell.Utils
{
  // Keeps form layouts under HKEY_CURRENT_USER\<keyPath>.
  public static class RegUtils
  {
    public delegate void RegistryInfoHandler(RegistryKey key);

    public static void LoadRegistryWindowInfo(string keyPath, Form form, LayoutInfo info, RegistryInfoHandler handler)
    {
      LoadRegistryWindowInfo(keyPath, form, info, FormWindowState.Normal, handler);
    }

    public static void LoadRegistryWindowInfo(string keyPath, Form form, LayoutInfo info, FormWindowState defaultState)
    {
      LoadRegistryWindowInfo(keyPath, form, info, defaultState, null);
    }

    private static int GetInt(RegistryKey key, string name, int defaultValue)
    {
      object value = key.GetValue(name);
      // A value not stored as a DWORD (a string, say) falls back to the default.
      return value is int ? (int)value : defaultValue;
    }

    private static void LoadRegistryWindowInfo(string keyPath, Form form, LayoutInfo info, FormWindowState defaultState, RegistryInfoHandler handler)
    {
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyPath))
      {
        if (key == null)
        {
          // With nothing saved, only the window state is set; the bounds stay as the form has
          // them.
          if ((info & LayoutInfo.WindowState) != 0)
            form.WindowState = defaultState;
          return;
        }
        Rectangle bounds = form.Bounds;
        if ((info & LayoutInfo.Moving) != 0)
          bounds.Location = new Point(GetInt(key, "Left", bounds.Left), GetInt(key, "Top", bounds.Top));
        if ((info & LayoutInfo.Sizing) != 0)
          bounds.Size = new Size(Math.Max(GetInt(key, "Width", bounds.Width), form.MinimumSize.Width),
            Math.Max(GetInt(key, "Height", bounds.Height), form.MinimumSize.Height));
        // Saved bounds are applied only when they overlap some screen's working area. A form saved
        // on a monitor that is gone keeps its own bounds.
        if ((info & LayoutInfo.Bounds) != 0 && Screen.AllScreens.Length > 0)
        {
          bool visible = false;
          foreach (Screen screen in Screen.AllScreens)
            visible |= screen.WorkingArea.IntersectsWith(bounds);
          if (visible)
          {
            if ((info & LayoutInfo.Moving) != 0)
              form.StartPosition = FormStartPosition.Manual;
            form.Bounds = bounds;
          }
        }
        if ((info & LayoutInfo.WindowState) != 0)
        {
          FormWindowState state = (FormWindowState)GetInt(key, "WindowState", (int)defaultState);
          // A saved Minimized state is restored as Normal, so the form never opens minimized.
          form.WindowState = state == FormWindowState.Minimized ? FormWindowState.Normal : state;
        }
        // The handler runs last and gets the key opened read-only.
        if (handler != null)
          handler(key);
      }
    }

    public static void SaveRegistryWindowInfo(string keyPath, Form form, LayoutInfo info)
    {
      SaveRegistryWindowInfo(keyPath, form, info, 1f, 1f, null);
    }

    // With Scaling the size is kept unscaled, divided by the form's current scale factors.
    public static void SaveRegistryWindowInfo(string keyPath, Form form, LayoutInfo info, float scaleX, float scaleY, RegistryInfoHandler handler)
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
      {
        // When maximized or minimized, the normal-state bounds are saved, so a restore returns to
        // a usable size.
        Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
        // Zero or negative factors are replaced by 1, which avoids dividing by them.
        if ((info & LayoutInfo.Scaling) == 0 || scaleX <= 0 || scaleY <= 0)
          scaleX = scaleY = 1f;
        if ((info & LayoutInfo.Moving) != 0)
        {
          key.SetValue("Left", bounds.Left, RegistryValueKind.DWord);
          key.SetValue("Top", bounds.Top, RegistryValueKind.DWord);
        }
        if ((info & LayoutInfo.Sizing) != 0)
        {
          // Only the size is scaled, not the position. Example: a width of 1500 at scaleX 1.5 is
          // stored as 1000.
          key.SetValue("Width", (int)(bounds.Width / scaleX), RegistryValueKind.DWord);
          key.SetValue("Height", (int)(bounds.Height / scaleY), RegistryValueKind.DWord);
        }
        if ((info & LayoutInfo.WindowState) != 0)
          key.SetValue("WindowState", (int)form.WindowState, RegistryValueKind.DWord);
        if (handler != null)
          handler(key);
      }
    }
  }
}
