// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
  // A node of the tabbed-groups layout: a leaf (one tab control) or a sequence of nodes.
  public abstract class TabGroupBase
  {
    public enum NotifyCode
    {
      StyleChanged,
      ResizeBarVectorChanged,
      DisplayTabMode
    }

    private decimal space = 100m;

    protected TabGroupBase(TabbedGroups tabbedGroups, TabGroupSequence parent)
    {
      TabbedGroups = tabbedGroups;
      Parent = parent;
    }

    public TabbedGroups TabbedGroups { get; private set; }
    public TabGroupSequence Parent { get; internal set; }

    // Share of the parent sequence, in percent.
    public decimal Space
    {
      get { return space; }
      set
      {
        space = value < 0 ? 0 : value;
        if (Parent != null)
          Parent.Relayout();
      }
    }

    internal void SetSpace(decimal value)
    {
      space = value < 0 ? 0 : value;
    }

    internal abstract Control GroupControl { get; }

    internal abstract bool Contains(TabGroupLeaf leaf);

    public virtual void Notify(NotifyCode code)
    {
    }
  }
}
