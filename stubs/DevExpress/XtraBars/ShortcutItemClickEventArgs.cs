// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.ComponentModel;

namespace DevExpress.XtraBars
{
  public class ShortcutItemClickEventArgs : CancelEventArgs
  {
    public ShortcutItemClickEventArgs(BarItem item, BarShortcut shortcut)
    {
      Item = item;
      Shortcut = shortcut;
    }

    public BarItem Item { get; }
    public BarShortcut Shortcut { get; }
  }

  public delegate void ShortcutItemClickEventHandler(object sender, ShortcutItemClickEventArgs e);
}
