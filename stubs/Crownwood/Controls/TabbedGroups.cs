// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
  // Document area split into groups of tabs; groups can be added, moved between and resized.
  [ToolboxItem(false)]
  public class TabbedGroups : UserControl, ISupportInitialize
  {
    public delegate void TabControlCreatedHandler(TabbedGroups tg, TabControl tc);
    public delegate void TabControlRemovedHandler(TabbedGroups tg, TabControl tc);
    public delegate void PageChangeHandler(TabbedGroups tg, TabPage tp);
    public delegate void PageRemovingHandler(TabPage removingPage, ref TabPage nextSelectedTabPage);
    public delegate void PageCloseRequestHandler(TabbedGroups tg, TGCloseRequestEventArgs e);
    public delegate void PageContextMenuHandler(TabbedGroups tg, TGContextMenuEventArgs e);
    public delegate void ResizeFinishHandler(TabbedGroups tg, TabGroupSequence tgs);

    private readonly TabGroupSequence root;
    private TabGroupLeaf activeLeaf;
    private TabGroupLeaf prominentLeaf;
    private TabPage lastActivePage;
    private bool autoCompact = true;
    private int resizeBarVector = 4;
    private VisualStyle style = VisualStyle.IDE2005;
    private DisplayTabModes displayTabMode = DisplayTabModes.ShowAll;

    public event TabControlCreatedHandler TabControlCreated;
    public event TabControlRemovedHandler TabControlRemoved;
    public event PageChangeHandler PageChanged;
    public event PageRemovingHandler PageRemoving;
    public event PageCloseRequestHandler PageCloseRequest;
    public event PageContextMenuHandler PageContextMenu;
    public event ResizeFinishHandler ResizeFinish;

    public TabbedGroups()
    {
      AtLeastOneLeaf = true;
      root = new TabGroupSequence(this, null, false);
      root.GroupControl.Dock = DockStyle.Fill;
      Controls.Add(root.GroupControl);
    }

    public TabGroupSequence RootSequence
    {
      get { EnsureLeaf(); return root; }
    }

    public TabGroupLeaf ActiveLeaf
    {
      get { EnsureLeaf(); return activeLeaf; }
      set
      {
        if (value != null && value != activeLeaf && root.Contains(value))
        {
          activeLeaf = value;
          RaisePageChanged();
        }
      }
    }

    public TabPage ActiveTabPage
    {
      get { return activeLeaf == null ? null : activeLeaf.TabControl.SelectedTab; }
    }

    public TabGroupLeaf ProminentLeaf
    {
      get { return prominentLeaf; }
      set
      {
        prominentLeaf = value != null && root.Contains(value) ? value : null;
        RelayoutAll(root);
      }
    }

    public bool AtLeastOneLeaf { get; set; }
    public bool LayoutLock { get; set; }

    public bool AutoCompact
    {
      get { return autoCompact; }
      set
      {
        autoCompact = value;
        if (value)
          foreach (TabGroupLeaf leaf in Leaves())
            if (leaf.TabPages.Count == 0)
              Compact(leaf);
      }
    }

    /// <summary>
    /// This stub stores the value and never uses it in layout, while DotNetMagic uses it to size
    /// the bars between groups.
    /// </summary>
    public int ResizeBarVector
    {
      get { return resizeBarVector; }
      set { resizeBarVector = Math.Max(0, value); }
    }

    public VisualStyle Style
    {
      get { return style; }
      set
      {
        style = value;
        foreach (TabGroupLeaf leaf in Leaves())
          leaf.TabControl.Style = value;
      }
    }

    public DisplayTabModes DisplayTabMode
    {
      get { return displayTabMode; }
      set
      {
        displayTabMode = value;
        foreach (TabGroupLeaf leaf in Leaves())
          leaf.TabControl.HideTabsByOwner = value == DisplayTabModes.HideAll;
      }
    }

    public IDE2005Style IDE2005StyleNormal { get; set; }
    public IDE2005Style IDE2005StyleProminent { get; set; }
    public IDE2005Style IDE2005StyleSelected { get; set; }
    public OfficeStyle OfficeStyleNormal { get; set; }
    public OfficeStyle OfficeStyleProminent { get; set; }
    public OfficeStyle OfficeStyleSelected { get; set; }
    /// <summary>
    /// The shortcut keys are only stored in this stub and pressing them does nothing, while the
    /// DotNetMagic control acts on them.
    /// </summary>
    public Keys CloseShortcut { get; set; }
    public Keys ProminentShortcut { get; set; }
    public Keys RebalanceShortcut { get; set; }
    public Keys MovePreviousShortcut { get; set; }
    public Keys MoveNextShortcut { get; set; }
    public Keys SplitVerticalShortcut { get; set; }
    public Keys SplitHorizontalShortcut { get; set; }

    public void BeginInit()
    {
    }

    public void EndInit()
    {
      EnsureLeaf();
    }

    public TabGroupLeaf FirstLeaf()
    {
      List<TabGroupLeaf> leaves = Leaves();
      return leaves.Count > 0 ? leaves[0] : null;
    }

    public TabGroupLeaf NextLeaf(TabGroupLeaf leaf)
    {
      List<TabGroupLeaf> leaves = Leaves();
      int index = leaves.IndexOf(leaf);
      return index >= 0 && index + 1 < leaves.Count ? leaves[index + 1] : null;
    }

    public TabGroupLeaf PreviousLeaf(TabGroupLeaf leaf)
    {
      List<TabGroupLeaf> leaves = Leaves();
      int index = leaves.IndexOf(leaf);
      return index > 0 ? leaves[index - 1] : null;
    }

    public void Rebalance()
    {
      root.Rebalance();
    }

    private void EnsureLeaf()
    {
      if (activeLeaf == null && root.Count == 0)
      {
        activeLeaf = CreateLeaf(root);
        root.Insert(0, activeLeaf);
      }
    }

    private List<TabGroupLeaf> Leaves()
    {
      List<TabGroupLeaf> result = new List<TabGroupLeaf>();
      CollectLeaves(root, result);
      return result;
    }

    private static void CollectLeaves(TabGroupSequence sequence, List<TabGroupLeaf> result)
    {
      for (int i = 0; i < sequence.Count; i++)
      {
        TabGroupLeaf leaf = sequence[i] as TabGroupLeaf;
        if (leaf != null)
          result.Add(leaf);
        else
          CollectLeaves((TabGroupSequence)sequence[i], result);
      }
    }

    private static void RelayoutAll(TabGroupSequence sequence)
    {
      sequence.Relayout();
      for (int i = 0; i < sequence.Count; i++)
        if (sequence[i] is TabGroupSequence)
          RelayoutAll((TabGroupSequence)sequence[i]);
    }

    private TabGroupLeaf CreateLeaf(TabGroupSequence parent)
    {
      TabGroupLeaf leaf = new TabGroupLeaf(this, parent);
      TabControl tc = leaf.TabControl;
      tc.Style = style;
      tc.HideTabsByOwner = displayTabMode == DisplayTabModes.HideAll;
      tc.Font = Font;
      tc.Enter += delegate { ActiveLeaf = leaf; };
      tc.SelectionChanged += delegate { if (leaf == activeLeaf) RaisePageChanged(); };
      tc.PageRemoving += delegate(TabPage removing, ref TabPage next) { if (PageRemoving != null) PageRemoving(removing, ref next); };
      tc.ClosePressed += delegate(TabPage page) { RequestClose(leaf, page); };
      tc.PageContextMenuRequested += delegate(TabPage page, Point pos)
      {
        if (PageContextMenu != null)
          PageContextMenu(this, new TGContextMenuEventArgs(leaf, tc, page, pos));
      };
      tc.PagesEmptied += delegate { if (autoCompact) Compact(leaf); };
      if (TabControlCreated != null)
        TabControlCreated(this, tc);
      return leaf;
    }

    private void RequestClose(TabGroupLeaf leaf, TabPage page)
    {
      TGCloseRequestEventArgs e = new TGCloseRequestEventArgs(leaf, leaf.TabControl, page);
      if (PageCloseRequest != null)
        PageCloseRequest(this, e);
      if (!e.Cancel)
        leaf.TabPages.Remove(page);
    }

    private void RaisePageChanged()
    {
      TabPage page = ActiveTabPage;
      if (page == lastActivePage && page != null)
        return;
      lastActivePage = page;
      if (PageChanged != null)
        PageChanged(this, page);
    }

    internal TabGroupLeaf Split(TabGroupLeaf leaf, bool vertical, bool activate)
    {
      TabPage page = leaf.TabControl.SelectedTab;
      TabGroupSequence parent = leaf.Parent;
      if (page == null || parent == null)
        return null;
      if (parent.Vertical != vertical)
      {
        if (parent.Count == 1)
          parent.Vertical = vertical;
        else
        {
          int index = parent.IndexOf(leaf);
          TabGroupSequence sequence = new TabGroupSequence(this, parent, vertical);
          sequence.SetSpace(leaf.Space);
          parent.Remove(leaf);
          parent.Insert(index, sequence);
          leaf.SetSpace(100m);
          sequence.Insert(0, leaf);
          parent = sequence;
        }
      }
      TabGroupLeaf newLeaf = CreateLeaf(parent);
      decimal half = leaf.Space / 2;
      leaf.SetSpace(half);
      newLeaf.SetSpace(half);
      parent.Insert(parent.IndexOf(leaf) + 1, newLeaf);
      bool compact = autoCompact;
      autoCompact = false;
      leaf.TabPages.Remove(page);
      autoCompact = compact;
      newLeaf.TabPages.Add(page);
      newLeaf.TabControl.SelectedTab = page;
      if (compact && leaf.TabPages.Count == 0)
        Compact(leaf);
      activeLeaf = newLeaf;
      RaisePageChanged();
      if (activate)
        newLeaf.TabControl.FocusPage(page);
      return newLeaf;
    }

    internal void MovePage(TabGroupLeaf from, TabGroupLeaf to)
    {
      TabPage page = from.TabControl.SelectedTab;
      if (page == null || to == null || to == from)
        return;
      from.TabPages.Remove(page);
      to.TabPages.Add(page);
      to.TabControl.SelectedTab = page;
      activeLeaf = to;
      RaisePageChanged();
      to.TabControl.FocusPage(page);
    }

    private void Compact(TabGroupLeaf leaf)
    {
      TabGroupSequence parent = leaf.Parent;
      if (parent == null || (AtLeastOneLeaf && Leaves().Count <= 1))
        return;
      parent.Remove(leaf);
      leaf.Parent = null;
      if (prominentLeaf == leaf)
        prominentLeaf = null;
      if (TabControlRemoved != null)
        TabControlRemoved(this, leaf.TabControl);
      while (parent != root && parent.Count <= 1)
      {
        TabGroupSequence grand = parent.Parent;
        int index = grand.IndexOf(parent);
        grand.Remove(parent);
        if (parent.Count == 1)
        {
          TabGroupBase only = parent[0];
          parent.Remove(only);
          only.SetSpace(parent.Space);
          grand.Insert(index, only);
        }
        parent = grand;
      }
      if (activeLeaf == leaf)
      {
        activeLeaf = FirstLeaf();
        RaisePageChanged();
      }
      RelayoutAll(root);
    }

    internal void OnResizeFinish(TabGroupSequence sequence)
    {
      if (ResizeFinish != null)
        ResizeFinish(this, sequence);
    }

    protected override void OnFontChanged(EventArgs e)
    {
      base.OnFontChanged(e);
      foreach (TabGroupLeaf leaf in Leaves())
        leaf.TabControl.Font = Font;
    }
  }
}
