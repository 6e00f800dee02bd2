using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;
using Microsoft.Win32;

namespace EntityDeveloper.EditorDialogs
{
  // Per-dialog settings under <RegistryRoot>Editors\<name> in HKCU: the form's bounds and state, and frame options.
  public static class EditorHelper
  {
    private static string KeyPath(string name)
    {
      IShell shell = ServiceManager.TryGetService<IShell>();
      // Without a shell, the key sits at HKCU\Editors\<name>.
      return (shell != null ? shell.RegistryRoot : string.Empty) + @"Editors\" + name;
    }

    public static RegistryKey GetRegistryKey(string name)
    {
      // The key is created if missing. The caller owns and disposes it.
      return Registry.CurrentUser.CreateSubKey(KeyPath(name));
    }

    public static RegistryKey GetRegistryKeyIfExists(string name)
    {
      // Opened writable. Returns null if nothing was ever saved under this name.
      return Registry.CurrentUser.OpenSubKey(KeyPath(name), true);
    }

    public static void FormStateFromRegistry(string name, Form form)
    {
      FormStateFromRegistry(Registry.CurrentUser, KeyPath(name), form);
    }

    public static void FormStateToRegistry(string name, Form form)
    {
      FormStateToRegistry(Registry.CurrentUser, KeyPath(name), form);
    }

    public static void FormStateFromRegistry(RegistryKey root, string keyPath, Form form)
    {
      using (RegistryKey key = root.OpenSubKey(keyPath))
      {
        // Width marks saved state: without it nothing is restored. A missing Left, Top or Height
        // falls back to the form's own value.
        if (key == null || !(key.GetValue("Width") is int))
          return;
        Rectangle bounds = new Rectangle((int)key.GetValue("Left", form.Left), (int)key.GetValue("Top", form.Top), (int)key.GetValue("Width"), (int)key.GetValue("Height", form.Height));
        // Bounds that lie off every screen, as after a monitor is removed, are ignored so the form
        // doesn't open out of sight.
        if (Screen.AllScreens.Length == 0 || !Screen.GetWorkingArea(bounds).IntersectsWith(bounds))
          return;
        form.StartPosition = FormStartPosition.Manual;
        // Only sizable forms take the saved size. Other forms keep their designed size and only
        // move.
        if (form.FormBorderStyle == FormBorderStyle.Sizable || form.FormBorderStyle == FormBorderStyle.SizableToolWindow)
          form.Bounds = bounds;
        else
          form.Location = bounds.Location;
        if ((int)key.GetValue("Maximized", 0) != 0)
          form.WindowState = FormWindowState.Maximized;
      }
    }

    public static void FormStateToRegistry(RegistryKey root, string keyPath, Form form)
    {
      using (RegistryKey key = root.CreateSubKey(keyPath))
      {
        // A maximized or minimized form's Bounds aren't its normal ones; RestoreBounds holds
        // those.
        Rectangle bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
        key.SetValue("Left", bounds.Left);
        key.SetValue("Top", bounds.Top);
        key.SetValue("Width", bounds.Width);
        key.SetValue("Height", bounds.Height);
        // A minimized form is saved as 0 and comes back as a normal window.
        key.SetValue("Maximized", form.WindowState == FormWindowState.Maximized ? 1 : 0);
      }
    }
  }
}
