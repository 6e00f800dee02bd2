// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
  // A group holding one tab control.
  public class TabGroupLeaf : TabGroupBase
  {
    private readonly TabControl tabControl;

    internal TabGroupLeaf(TabbedGroups tabbedGroups, TabGroupSequence parent) : base(tabbedGroups, parent)
    {
      tabControl = new TabControl();
    }

    public TabControl TabControl { get { return tabControl; } }

    public TabPageCollection TabPages { get { return tabControl.TabPages; } }

    public Size MinimumSize
    {
      get { return tabControl.MinimumSize; }
      set { tabControl.MinimumSize = value; }
    }

    internal override Control GroupControl { get { return tabControl; } }

    internal override bool Contains(TabGroupLeaf leaf)
    {
      return leaf == this;
    }

    // Moves the selected page of the given leaf into a new group below it.
    public TabGroupLeaf NewVerticalGroup(TabGroupLeaf leaf, bool activate)
    {
      return TabbedGroups.Split(leaf, true, activate);
    }

    // Moves the selected page of the given leaf into a new group to its right.
    public TabGroupLeaf NewHorizontalGroup(TabGroupLeaf leaf, bool activate)
    {
      return TabbedGroups.Split(leaf, false, activate);
    }

    // Moves the selected page into the next group.
    public void OnMoveNext(object sender, EventArgs e)
    {
      TabbedGroups.MovePage(this, TabbedGroups.NextLeaf(this));
    }

    public void OnMovePrevious(object sender, EventArgs e)
    {
      TabbedGroups.MovePage(this, TabbedGroups.PreviousLeaf(this));
    }
  }
}
