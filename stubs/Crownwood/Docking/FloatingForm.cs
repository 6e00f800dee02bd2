// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Docking
{
  // Tool form that hosts one floating content.
  public class FloatingForm : Form
  {
    private readonly DockingManager manager;
    private readonly Zone zone;

    internal FloatingForm(DockingManager manager, Content content)
    {
      this.manager = manager;
      FormBorderStyle = FormBorderStyle.SizableToolWindow;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.Manual;
      Text = content.Title;
      Size size = content.FloatingSize;
      Size = size.Width > 50 && size.Height > 50 ? size : new Size(250, 300);
      Location = content.DisplayLocation.IsEmpty ? Cursor.Position : content.DisplayLocation;
      zone = new Zone(State.Floating);
      zone.Dock = DockStyle.Fill;
      Controls.Add(zone);
      WindowContentTabbed window = new WindowContentTabbed(manager);
      zone.AddWindow(window);
      window.AddContent(content);
      content.FloatingHost = this;
      Content = content;
    }

    public Zone Zone { get { return zone; } }
    internal Content Content { get; private set; }

    protected override void OnActivated(EventArgs e)
    {
      base.OnActivated(e);
      manager.OnFloatingFormActivated(this);
    }

    protected override void OnResizeEnd(EventArgs e)
    {
      base.OnResizeEnd(e);
      Content.FloatingSize = Size;
      Content.DisplayLocation = Location;
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      if (e.CloseReason == CloseReason.UserClosing)
      {
        e.Cancel = true;
        manager.UserHideContent(Content);
      }
      base.OnFormClosing(e);
    }
  }
}
