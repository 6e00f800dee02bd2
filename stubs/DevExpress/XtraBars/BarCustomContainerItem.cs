// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using System.Windows.Forms;
using DevExpress.XtraBars.Controls;

namespace DevExpress.XtraBars
{
  // An item that opens a menu of its own links.
  public class BarCustomContainerItem : BarItem
  {
    internal readonly LinkHost host;

    public BarCustomContainerItem()
    {
      host = new LinkHost(RefillOpenMenus);
    }

    public BarCustomContainerItem(BarManager manager) : base(manager)
    {
      host = new LinkHost(RefillOpenMenus);
    }

    // Asked before the menu opens; a false answer keeps it closed.
    public event CanOpenMenuEventHandler CanOpenMenu;
    public event EventHandler BeforePopup;
    public event EventHandler Popup;
    public event EventHandler CloseUp;

    public BarItemLinkCollection ItemLinks => host.Links;

    public LinksInfo LinksPersistInfo => host.Infos;

    public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);

    public void ClearLinks()
    {
      host.Links.Clear();
    }

    internal override BarItemLink CreateLink() => new BarCustomContainerItemLink(this);

    internal override ToolStripItem CreateToolItem(BarItemLink link, LinkPlace place)
    {
      ToolStripDropDownItem item = IsMenu(place) ? (ToolStripDropDownItem)new ToolStripMenuItem() : new ToolStripDropDownButton();
      CustomControl menu = new CustomControl();
      item.DropDown = menu;
      bool canOpen = true;
      item.DropDownOpening += (s, e) =>
      {
        canOpen = Enabled;
        CanOpenMenu?.Invoke(this, ref canOpen);
        if (!canOpen)
          return;
        BeforePopup?.Invoke(this, EventArgs.Empty);
        host.Fill(menu, LinkPlace.Menu, menu.Placeholder);
      };
      menu.Opening += (s, e) => e.Cancel |= !canOpen;
      menu.Opened += (s, e) => Popup?.Invoke(this, EventArgs.Empty);
      menu.Closed += (s, e) => CloseUp?.Invoke(this, EventArgs.Empty);
      item.Disposed += (s, e) =>
      {
        menu.Items.Clear();
        menu.Dispose();
      };
      host.Fill(menu, LinkPlace.Menu, menu.Placeholder);
      return item;
    }

    void RefillOpenMenus()
    {
      foreach (BarItemLink link in links)
      {
        CustomControl menu = (link.Tool as ToolStripDropDownItem)?.DropDown as CustomControl;
        if (menu != null && menu.Visible)
          host.Fill(menu, LinkPlace.Menu, menu.Placeholder);
      }
    }
  }
}
