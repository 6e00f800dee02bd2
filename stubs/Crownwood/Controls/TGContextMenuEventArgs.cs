// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System.ComponentModel;
using System.Drawing;

namespace Crownwood.DotNetMagic.Controls
{
  public class TGContextMenuEventArgs : CancelEventArgs
  {
    public TGContextMenuEventArgs(TabGroupLeaf leaf, TabControl tabControl, TabPage tabPage, Point screenPosition)
    {
      Leaf = leaf;
      TabControl = tabControl;
      TabPage = tabPage;
      ScreenPosition = screenPosition;
    }

    public TabGroupLeaf Leaf { get; private set; }
    public TabControl TabControl { get; private set; }
    public TabPage TabPage { get; private set; }
    public Point ScreenPosition { get; private set; }
  }
}
