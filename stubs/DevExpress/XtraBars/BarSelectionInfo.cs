// Stand-in for DevExpress XtraBars (not available here), written from its callers.
namespace DevExpress.XtraBars
{
  // The link being clicked, while its click is handled.
  public class BarSelectionInfo
  {
    public BarItemLink PressedLink { get; private set; }

    // The popup menus of the manager that are open now.
    public ViewInfo.BarPopupCollection OpenedPopups { get; } = new ViewInfo.BarPopupCollection();

    internal BarManager Manager { get; set; }

    // Ends the editing in the active edit item: the focus leaves its editor.
    public void CloseEditor()
    {
      if (Manager != null && Manager.ActiveEditor != null)
      {
        System.Windows.Forms.Control parent = Manager.ActiveEditor.Parent;
        Manager.ActiveEditor = null;
        Manager.ActiveEditItemLink = null;
        parent?.FindForm()?.ActiveControl?.Select();
      }
    }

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
