// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
  // A button that can be held down (Down). Buttons sharing a non-zero GroupIndex act as radio
  // buttons; AllowAllUp lets a click raise the pressed one.
  public class BarBaseButtonItem : BarItem
  {
    BarButtonStyle buttonStyle = BarButtonStyle.Default;
    bool down;

    public BarBaseButtonItem()
    {
    }

    public BarBaseButtonItem(BarManager manager) : base(manager)
    {
    }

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

    public int GroupIndex { get; set; }

    public bool AllowAllUp { get; set; } = true;

    public bool Down
    {
      get { return down; }
      set
      {
        if (down == value)
          return;
        down = value;
        if (value && GroupIndex != 0 && Manager != null)
          foreach (BarItem item in Manager.Items)
          {
            BarBaseButtonItem other = item as BarBaseButtonItem;
            if (other != null && other != this && other.GroupIndex == GroupIndex)
              other.Down = false;
          }
        Update();
        OnDownChanged();
      }
    }

    internal virtual void OnDownChanged()
    {
    }

    // Whether a click toggles Down.
    internal virtual bool ToggleOnClick => buttonStyle == BarButtonStyle.Check;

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

    internal override void OnClick(BarItemLink link)
    {
      if (ToggleOnClick && !(down && GroupIndex != 0 && !AllowAllUp))
        Down = !down;
      base.OnClick(link);
    }
  }
}
