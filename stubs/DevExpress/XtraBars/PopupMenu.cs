// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraBars.Controls;

namespace DevExpress.XtraBars
{
  // A context menu of links.
  public class PopupMenu : PopupControl, ISupportInitialize
  {
    readonly LinkHost host;
    CustomControl menu;

    public PopupMenu()
    {
      host = new LinkHost(RefillOpenMenu);
    }

    public PopupMenu(BarManager manager) : this()
    {
      Manager = manager;
    }

    public PopupMenu(IContainer container) : this()
    {
      container.Add(this);
    }

    // Raised before the menu is filled and shown; cancelling keeps it closed.
    public event CancelEventHandler BeforePopup;
    public event EventHandler Popup;
    public event EventHandler CloseUp;

    public BarItemLinkCollection ItemLinks => host.Links;

    public LinksInfo LinksPersistInfo => host.Infos;

    public override bool Visible => menu != null && menu.Visible;

    public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);

    // The menu is filled when it opens, so there is nothing to hold back while it is set up.
    public void BeginInit() { }
    public void EndInit() { }

    public void ClearLinks()
    {
      host.Links.Clear();
    }

    public override void ShowPopup(Point screenPoint)
    {
      CancelEventArgs e = new CancelEventArgs();
      BeforePopup?.Invoke(this, e);
      if (e.Cancel)
        return;
      if (menu == null)
      {
        menu = new CustomControl();
        menu.Opened += (s, a) =>
        {
          Manager?.SelectionInfo.OpenedPopups.Add(menu);
          Popup?.Invoke(this, EventArgs.Empty);
        };
        menu.Closed += (s, a) =>
        {
          Manager?.SelectionInfo.OpenedPopups.Remove(menu);
          CloseUp?.Invoke(this, EventArgs.Empty);
        };
      }
      // A menu with nothing to show is closed at once, so CloseUp still follows BeforePopup.
      if (!host.Fill(menu, LinkPlace.Menu, null))
      {
        CloseUp?.Invoke(this, EventArgs.Empty);
        return;
      }
      menu.Show(screenPoint);
    }

    public override void HidePopup()
    {
      menu?.Close();
    }

    void RefillOpenMenu()
    {
      if (menu != null && menu.Visible)
        host.Fill(menu, LinkPlace.Menu, null);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && menu != null)
      {
        menu.Items.Clear();
        menu.Dispose();
        menu = null;
      }
      base.Dispose(disposing);
    }
  }
}
