// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
  // A toggle item. Items sharing a non-zero GroupIndex act as radio buttons; AllowAllUp lets the
  // checked one be unchecked by a click.
  public class BarCheckItem : BarItem
  {
    bool isChecked;

    public BarCheckItem()
    {
    }

    public BarCheckItem(BarManager manager) : base(manager)
    {
    }

    public BarCheckItem(BarManager manager, bool isChecked) : base(manager)
    {
      this.isChecked = isChecked;
    }

    public event ItemClickEventHandler CheckedChanged;

    public int GroupIndex { get; set; }

    public bool AllowAllUp { get; set; } = true;

    public bool Checked
    {
      get { return isChecked; }
      set
      {
        if (isChecked == value)
          return;
        isChecked = value;
        if (value && GroupIndex != 0 && Manager != null)
          foreach (BarItem item in Manager.Items)
          {
            BarCheckItem other = item as BarCheckItem;
            if (other != null && other != this && other.GroupIndex == GroupIndex)
              other.Checked = false;
          }
        Update();
        CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
      }
    }

    internal override void UpdateToolItem(BarItemLink link, ToolStripItem tool, LinkPlace place)
    {
      base.UpdateToolItem(link, tool, place);
      if (tool is ToolStripButton)
        ((ToolStripButton)tool).Checked = isChecked;
      else if (tool is ToolStripMenuItem)
        ((ToolStripMenuItem)tool).Checked = isChecked;
    }

    internal override void OnClick(BarItemLink link)
    {
      if (!(isChecked && GroupIndex != 0 && !AllowAllUp))
        Checked = !isChecked;
      base.OnClick(link);
    }
  }
}
