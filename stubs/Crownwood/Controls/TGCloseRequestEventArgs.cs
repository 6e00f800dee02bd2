// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System.ComponentModel;

namespace Crownwood.DotNetMagic.Controls
{
  public class TGCloseRequestEventArgs : CancelEventArgs
  {
    public TGCloseRequestEventArgs(TabGroupLeaf leaf, TabControl tabControl, TabPage tabPage)
    {
      Leaf = leaf;
      TabControl = tabControl;
      TabPage = tabPage;
    }

    public TabGroupLeaf Leaf { get; private set; }
    public TabControl TabControl { get; private set; }
    public TabPage TabPage { get; private set; }
  }
}
