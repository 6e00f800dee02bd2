/*
 * Shows a sub-menu entry as a DevExpress BarSubItem whose contents come from a command bar set
 * with SetSubMenu. Clicks go to the parent bar as they do for buttons. UpdateState fills an empty
 * caption from the sub-menu's display name and, when no command is bound, enables the entry only
 * if the sub-menu has controls. PopupSubMenuControl differs only in letting the menu open whenever
 * the item is enabled.
 */
using System;

using DevExpress.XtraBars;

namespace Devart.Shell
{
  internal class SubMenuControl : BarControlBase
  {
    ICommandBar subMenu;

    public SubMenuControl(IInternalCommandBar parentBar,
      CommandBarControlType type, ICommand command, int position)
      : base(parentBar, type, command, position)
    {
    }

    public override void UpdateState(bool byDefault)
    {
      base.UpdateState(byDefault);

      if (byDefault && barItem != null)
      {
        if (command != null)
          barItem.Name = command.Group + "." + command.Name;
        // On a default update the item's Hint is copied into its Description.
        barItem.Description = barItem.Hint;
      }
      if (subMenu != null)
      {
        // Without a command, enabled state follows the sub-menu's contents: an empty sub-menu
        // gives a disabled entry.
        if (command == null)
          Enabled = subMenu.Controls.Count > 0;
        if (String.IsNullOrEmpty(Caption))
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
      // This item is added to the manager's Items collection here.
      parentBar.BarManager.Items.Add(item);

      BarItem = item;
    }

    protected virtual void Button_CanOpenMenu(BarCustomContainerItem item, ref bool canOpen)
    {
      // The menu opens only when the item is enabled and a sub-menu with at least one control is
      // set.
      canOpen = barItem.Enabled && subMenu != null && subMenu.Controls.Count > 0;
    }

    protected virtual void Button_Click(object sender, ItemClickEventArgs e)
    {
      // The executing flag ignores re-entrant clicks while OnItemClicked runs, and the finally
      // block resets it if the handler throws.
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
    public PopupSubMenuControl(IInternalCommandBar parentBar,
      CommandBarControlType type, ICommand command, int position)
      : base(parentBar, type, command, position)
    {
    }

    protected override void Button_CanOpenMenu(BarCustomContainerItem item, ref bool canOpen)
    {
      canOpen = BarItem.Enabled; //enabled means there is at least one visible item
    }
  }
}
