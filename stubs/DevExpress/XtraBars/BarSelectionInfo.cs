// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars
{
  // The link being clicked, while its click is handled.
  public class BarSelectionInfo
  {
    public BarItemLink PressedLink { get; private set; }

    internal void Press(BarItemLink link)
    {
      PressedLink = link;
    }

    internal void Release(BarItemLink link)
    {
      if (PressedLink == link)
        PressedLink = null;
    }

    // Lets the pressed link go before the click handling ends, e.g. before a command opens a dialog.
    public void UnLockNullPressedChanging()
    {
      PressedLink = null;
    }
  }
}
