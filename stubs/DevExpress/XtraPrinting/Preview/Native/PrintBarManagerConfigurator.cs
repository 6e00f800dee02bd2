// Stand-in for DevExpress XtraPrinting (not available here), written from its callers.
using System;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;

namespace DevExpress.XtraPrinting.Preview.Native
{
  // Settings of the preview toolbar (its zoom), kept under the registry key LayoutVersionKey (HKCU).
  public static class PrintBarManagerConfigurator
  {
    public static string LayoutVersionKey;

    internal static void RestoreZoom(PrintPreviewControl preview)
    {
      if (string.IsNullOrEmpty(LayoutVersionKey)) return;
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(LayoutVersionKey))
      {
        double zoom;
        if (key != null && double.TryParse(Convert.ToString(key.GetValue("Zoom")), NumberStyles.Float, CultureInfo.InvariantCulture, out zoom) && zoom > 0)
          preview.Zoom = zoom;
      }
    }

    internal static void SaveZoom(PrintPreviewControl preview)
    {
      if (string.IsNullOrEmpty(LayoutVersionKey)) return;
      try
      {
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(LayoutVersionKey))
          key.SetValue("Zoom", preview.Zoom.ToString(CultureInfo.InvariantCulture));
      }
      catch (Exception) { }
    }
  }
}
