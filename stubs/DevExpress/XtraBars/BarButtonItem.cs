// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
  // A button; Check style makes it a toggle (Down), DropDown style adds an arrow that opens the
  // DropDownControl.
  public class BarButtonItem : BarItem
  {
    BarButtonStyle buttonStyle = BarButtonStyle.Default;
    bool down;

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

    public BarButtonStyle ButtonStyle
    {
      get { return buttonStyle; }
      set
      {
        if (buttonStyle == value)
          return;
        buttonStyle = value;
        Recreate();
      }
    }

    // Whether the button can show the down (pressed) state.
    public virtual bool CanDown => buttonStyle == BarButtonStyle.Check;

    public bool Down
    {
      get { return down; }
      set
      {
        if (down == value)
          return;
        down = value;
        Update();
      }
    }

    public bool DropDownEnabled { get; set; } = true;

    public PopupControl DropDownControl { get; set; }

    internal override BarItemLink CreateLink() => new BarButtonItemLink(this);

    internal override ToolStripItem CreateToolItem(BarItemLink link, LinkPlace place)
    {
      if (IsMenu(place) || buttonStyle != BarButtonStyle.DropDown)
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

    internal override void UpdateToolItem(BarItemLink link, ToolStripItem tool, LinkPlace place)
    {
      base.UpdateToolItem(link, tool, place);
      bool shownDown = down && CanDown;
      if (tool is ToolStripButton)
        ((ToolStripButton)tool).Checked = shownDown;
      else if (tool is ToolStripMenuItem)
        ((ToolStripMenuItem)tool).Checked = shownDown;
      else if (tool is DownSplitButton)
        ((DownSplitButton)tool).Down = shownDown;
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

    internal override void OnClick(BarItemLink link)
    {
      if (buttonStyle == BarButtonStyle.Check)
        Down = !down;
      base.OnClick(link);
    }
  }
}
