// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
  // Row or column of groups sharing the space by percent, with resize bars between them.
  public class TabGroupSequence : TabGroupBase
  {
    private class SequencePanel : Panel
    {
      private readonly TabGroupSequence owner;

      public SequencePanel(TabGroupSequence owner)
      {
        this.owner = owner;
      }

      protected override void OnLayout(LayoutEventArgs e)
      {
        base.OnLayout(e);
        owner.LayoutChildren();
      }
    }

    private readonly List<TabGroupBase> children = new List<TabGroupBase>();
    private readonly List<ResizeBar> bars = new List<ResizeBar>();
    private readonly SequencePanel panel;

    internal TabGroupSequence(TabbedGroups tabbedGroups, TabGroupSequence parent, bool vertical) : base(tabbedGroups, parent)
    {
      Vertical = vertical;
      panel = new SequencePanel(this);
    }

    // True when the groups are stacked top to bottom.
    public bool Vertical { get; internal set; }

    public int Count { get { return children.Count; } }

    public TabGroupBase this[int index] { get { return children[index]; } }

    public int IndexOf(TabGroupBase group) { return children.IndexOf(group); }

    internal override Control GroupControl { get { return panel; } }

    internal override bool Contains(TabGroupLeaf leaf)
    {
      foreach (TabGroupBase child in children)
        if (child.Contains(leaf))
          return true;
      return false;
    }

    internal void Insert(int index, TabGroupBase group)
    {
      group.Parent = this;
      children.Insert(Math.Max(0, Math.Min(index, children.Count)), group);
      panel.Controls.Add(group.GroupControl);
      Relayout();
    }

    internal void Remove(TabGroupBase group)
    {
      children.Remove(group);
      panel.Controls.Remove(group.GroupControl);
      Relayout();
    }

    public void Rebalance()
    {
      foreach (TabGroupBase child in children)
      {
        child.SetSpace(children.Count == 0 ? 100m : 100m / children.Count);
        TabGroupSequence sequence = child as TabGroupSequence;
        if (sequence != null)
          sequence.Rebalance();
      }
      Relayout();
    }

    public override void Notify(NotifyCode code)
    {
      foreach (TabGroupBase child in children)
        child.Notify(code);
      Relayout();
    }

    internal void Relayout()
    {
      panel.PerformLayout();
      panel.Invalidate();
    }

    private List<TabGroupBase> ShownChildren()
    {
      TabGroupLeaf prominent = TabbedGroups.ProminentLeaf;
      List<TabGroupBase> shown = new List<TabGroupBase>();
      foreach (TabGroupBase child in children)
        if (prominent == null || !Contains(prominent) || child.Contains(prominent))
          shown.Add(child);
      return shown;
    }

    private void LayoutChildren()
    {
      List<TabGroupBase> shown = ShownChildren();
      int barSize = TabbedGroups.ResizeBarVector;
      while (bars.Count < Math.Max(0, shown.Count - 1))
      {
        ResizeBar bar = new ResizeBar(this, bars.Count);
        bars.Add(bar);
        panel.Controls.Add(bar);
      }
      int total = (Vertical ? panel.Height : panel.Width) - barSize * Math.Max(0, shown.Count - 1);
      decimal sum = 0;
      foreach (TabGroupBase child in shown)
        sum += child.Space;
      int pos = 0;
      for (int i = 0; i < shown.Count; i++)
      {
        int size = i == shown.Count - 1 ? Math.Max(0, (Vertical ? panel.Height : panel.Width) - pos)
          : (sum == 0 ? total / shown.Count : (int)(Math.Max(0, total) * shown[i].Space / sum));
        Control c = shown[i].GroupControl;
        c.Visible = true;
        c.Bounds = Vertical ? new Rectangle(0, pos, panel.Width, size) : new Rectangle(pos, 0, size, panel.Height);
        pos += size;
        if (i < shown.Count - 1)
        {
          ResizeBar bar = bars[i];
          bar.Visible = barSize > 0;
          bar.Cursor = Vertical ? Cursors.HSplit : Cursors.VSplit;
          bar.Bounds = Vertical ? new Rectangle(0, pos, panel.Width, barSize) : new Rectangle(pos, 0, barSize, panel.Height);
          pos += barSize;
        }
      }
      for (int i = Math.Max(0, shown.Count - 1); i < bars.Count; i++)
        bars[i].Visible = false;
      foreach (TabGroupBase child in children)
        if (!shown.Contains(child))
          child.GroupControl.Visible = false;
    }

    // Moves delta pixels of space from the group after the bar to the group before it.
    internal bool MoveSpace(int barIndex, int delta)
    {
      List<TabGroupBase> shown = ShownChildren();
      if (barIndex + 1 >= shown.Count)
        return false;
      int total = Vertical ? panel.Height : panel.Width;
      if (total <= 0)
        return false;
      TabGroupBase before = shown[barIndex], after = shown[barIndex + 1];
      decimal sum = before.Space + after.Space;
      decimal deltaSpace = sum * delta / Math.Max(1, (Vertical ? before.GroupControl.Height + after.GroupControl.Height : before.GroupControl.Width + after.GroupControl.Width));
      decimal newBefore = Math.Max(0, Math.Min(sum, before.Space + deltaSpace));
      before.SetSpace(newBefore);
      after.SetSpace(sum - newBefore);
      Relayout();
      return true;
    }

    internal void OnResizeFinished()
    {
      TabbedGroups.OnResizeFinish(this);
    }
  }
}
