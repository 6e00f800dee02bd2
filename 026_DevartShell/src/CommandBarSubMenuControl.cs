/*
 * Menu controls that open another command bar as a submenu through a BarSubItem. SetSubMenu
 * supplies that bar. UpdateState enables a command-less item only when the submenu has controls,
 * and fills an empty caption from the submenu's display name. PopupSubMenuControl lets the menu
 * open whenever the item is enabled, regardless of what the submenu contains.
 */
using DevExpress.XtraBars;
using System.Windows.Forms;

namespace Devart.Shell
{
  internal class SubMenuControl : BarControlBase
  {
    private ICommandBar subMenu;

    public SubMenuControl(IInternalCommandBar parentBar, CommandBarControlType type, ICommand command, int position)
      : base(parentBar, type, command, position)
    {
    }

    public override void UpdateState(bool byDefault)
    {
      base.UpdateState(byDefault);

      // A default refresh reapplies the "Group.Name" item name and copies the hint into the
      // description.
      if (byDefault && barItem != null)
      {
        if (command != null)
          barItem.Name = command.Group + "." + command.Name;
        barItem.Description = barItem.Hint;
      }

      if (subMenu != null)
      {
        if (command == null)
          Enabled = subMenu.Controls.Count > 0;
        if (string.IsNullOrEmpty(Caption))
          Caption = subMenu.DisplayName;
      }
    }

    internal void SetSubMenu(ICommandBar commandBar)
    {
      subMenu = commandBar;
    }

    protected override void CreateBarItem()
    {
      BarSubItem item = new BarSubItem(parentBar.BarManager, "");
      item.Id = parentBar.BarManager.GetNewItemId();
      item.Tag = this;
      item.CanOpenMenu += new CanOpenMenuEventHandler(Button_CanOpenMenu);
      item.ItemClick += new ItemClickEventHandler(Button_Click);
      parentBar.BarManager.Items.Add(item);
      BarItem = item;
    }

    protected virtual void Button_CanOpenMenu(BarCustomContainerItem item, ref bool canOpen)
    {
      // The menu opens only when the item is enabled, a submenu is set, and that submenu has at
      // least one control.
      canOpen = barItem.Enabled && subMenu != null && subMenu.Controls.Count > 0;
    }

    protected virtual void Button_Click(object sender, ItemClickEventArgs e)
    {
      // Ignores clicks that arrive while a previous click is still being handled.
      if (!executing)
      {
        executing = true;
        try
        {
          parentBar.OnItemClicked(this);
        }
        finally
        {
          executing = false;
        }
      }
    }
  }

  internal sealed class PopupSubMenuControl : SubMenuControl
  {
    public PopupSubMenuControl(IInternalCommandBar parentBar, CommandBarControlType type, ICommand command, int position)
      : base(parentBar, type, command, position)
    {
    }

    protected override void Button_CanOpenMenu(BarCustomContainerItem item, ref bool canOpen)
    {
      canOpen = BarItem.Enabled;
    }
  }
}
