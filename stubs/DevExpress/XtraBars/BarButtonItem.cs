// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
  // A button; Check style makes it a toggle, DropDown style adds an arrow that opens the
  // DropDownControl.
  public class BarButtonItem : BarBaseButtonItem
  {
    public BarButtonItem()
    {
    }

    public BarButtonItem(BarManager manager, string caption) : base(manager)
    {
      Caption = caption;
    }

    public BarButtonItem(BarManager manager, string caption, int imageIndex) : this(manager, caption)
    {
      ImageIndex = imageIndex;
    }

    public event EventHandler BeforePopup;

    public bool DropDownEnabled { get; set; } = true;

    public PopupControl DropDownControl { get; set; }

    internal override BarItemLink CreateLink() => new BarButtonItemLink(this);

    internal override ToolStripItem CreateToolItem(BarItemLink link, LinkPlace place)
    {
      if (IsMenu(place) || ButtonStyle != BarButtonStyle.DropDown)
        return base.CreateToolItem(link, place);
      DownSplitButton button = new DownSplitButton();
      // The own drop-down stays empty: it only gets a placeholder so that the arrow opens, and its
      // opening shows the DropDownControl instead.
      button.DropDownItems.Add(new ToolStripMenuItem());
      button.ButtonClick += (s, e) => PerformClick(link);
      button.DropDownOpening += (s, e) => OpenDropDown(link);
      button.DropDown.Opening += (s, e) => e.Cancel = true;
      return button;
    }

    void OpenDropDown(BarItemLink link)
    {
      if (!Enabled || !DropDownEnabled)
        return;
      BeforePopup?.Invoke(this, EventArgs.Empty);
      PopupControl popup = DropDownControl;
      ToolStripItem tool = link.Tool;
      if (popup == null || tool?.Owner == null)
        return;
      popup.ShowPopup(tool.Owner.PointToScreen(new Point(tool.Bounds.Left, tool.Bounds.Bottom)));
    }
  }
}
