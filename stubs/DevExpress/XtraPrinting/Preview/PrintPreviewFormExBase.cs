// Stand-in for DevExpress XtraPrinting (not available here), written from its callers.
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.XtraPrinting.Preview.Native;

namespace DevExpress.XtraPrinting.Preview
{
  // The print preview window; it keeps its bounds under the registry key fLayoutKey (HKCU).
  public class PrintPreviewFormExBase : Form
  {
    public static string fLayoutKey;
    private readonly PrintPreviewControl preview = new PrintPreviewControl { Dock = DockStyle.Fill, UseAntiAlias = true };

    public PrintPreviewFormExBase(PrintDocument document)
    {
      Text = "Print Preview";
      StartPosition = FormStartPosition.CenterParent;
      Size = new Size(800, 600);
      ShowInTaskbar = false;
      preview.Document = document;
      // DevExpress's preview form has a full toolbar with export, page setup and navigation, but
      // this stub gives only print, two zoom steps and close.
      ToolStrip bar = new ToolStrip();
      bar.Items.Add("Print...", null, (s, e) => { using (PrintDialog d = new PrintDialog { Document = document }) if (d.ShowDialog(this) == DialogResult.OK) document.Print(); });
      bar.Items.Add("Zoom In", null, (s, e) => preview.Zoom = Math.Min(preview.Zoom * 1.25, 5));
      bar.Items.Add("Zoom Out", null, (s, e) => preview.Zoom = Math.Max(preview.Zoom / 1.25, 0.1));
      bar.Items.Add("Close", null, (s, e) => Close());
      Controls.Add(preview);
      Controls.Add(bar);
      PrintBarManagerConfigurator.RestoreZoom(preview);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      if (string.IsNullOrEmpty(fLayoutKey)) return;
      using (RegistryKey key = Registry.CurrentUser.OpenSubKey(fLayoutKey))
      {
        object b = key == null ? null : key.GetValue("Bounds");
        if (b is string)
        {
          string[] p = ((string)b).Split(',');
          int x, y, w, h;
          if (p.Length == 4 && int.TryParse(p[0], out x) && int.TryParse(p[1], out y) && int.TryParse(p[2], out w) && int.TryParse(p[3], out h))
          { StartPosition = FormStartPosition.Manual; Bounds = new Rectangle(x, y, w, h); }
        }
      }
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);
      PrintBarManagerConfigurator.SaveZoom(preview);
      if (string.IsNullOrEmpty(fLayoutKey) || WindowState != FormWindowState.Normal) return;
      try
      {
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(fLayoutKey))
          key.SetValue("Bounds", string.Format("{0},{1},{2},{3}", Left, Top, Width, Height));
      }
      catch (Exception) { }
    }
  }
}
