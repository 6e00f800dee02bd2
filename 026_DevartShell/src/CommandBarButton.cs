/*
 * A toolbar or menu button that builds a BarButtonItem, shows the command's checked state as a
 * pressed check button, and routes clicks to the parent bar. Another command bar can be attached
 * as the button's drop-down. For the DropDownGrid type, clicking an item in the attached bar makes
 * that item's command the button's current command. When that substituted command becomes disabled
 * or hidden, the button falls back to its original command. AttachCommandBar and CreateBarItem may
 * run in either order, because both end in LinkAttachedCommandBar, which enables the drop-down
 * once both the item and the attached bar exist.
 */
#region Using clauses

using System;
using DevExpress.XtraBars;

#endregion

namespace Devart.Shell
{
  internal sealed class CommandBarButton : BarControlBase
  {
    private IInternalCommandBar attachedCommandBar;
    /// <summary>
    /// The command passed at construction; it is kept while SetCommand swaps in commands from the
    /// attached bar.
    /// </summary>
    private ICommand originalCommand;

    public CommandBarButton(IInternalCommandBar parentBar, CommandBarControlType type, ICommand command, int position)
      : base(parentBar, type, command, position)
    {
      originalCommand = command;
    }

    public override bool CaptionVisible
    {
      get
      {
        // Once the item exists, caption visibility is read from its paint style, not from the
        // stored flag.
        if (barItem == null)
          return base.CaptionVisible;
        else
          return barItem.PaintStyle == BarItemPaintStyle.CaptionGlyph;
      }
      set
      {
        base.CaptionVisible = value;
        if (barItem != null)
        {
          if (value)
            barItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;
          else
            barItem.PaintStyle = BarItemPaintStyle.Standard;
        }
      }
    }

    public override bool Visible
    {
      get
      {
        // On a toolbar, visibility is mapped to the enabled state: hiding disables the button and
        // showing changes nothing, because UpdateState sets Enabled from the command before it
        // sets Visible.
        return parentBar.NativeItem is Bar ? Enabled : base.Visible;
      }
      set
      {
        if (parentBar.NativeItem is Bar)
        {
          if (!value)
            Enabled = false;
        }
        else
        {
          base.Visible = value;
        }
      }
    }

    public override void UpdateState(bool byDefault)
    {
      base.UpdateState(byDefault);

      if (byDefault && barItem != null)
        BarItem.Description = ToolTip;

      if (command != null)
      {
        BarButtonItem btn = (BarButtonItem)BarItem;
        // The style switches to Check the first time the command reports checked and is not
        // switched back.
        if (!btn.Down && command.Checked)
          btn.ButtonStyle = BarButtonStyle.Check;
        btn.Down = command.Checked;
        
        // Reverts a DropDownGrid button to its original command once the substituted command is
        // disabled or hidden.
        if ((!command.Enabled || !command.Visible) && Type == CommandBarControlType.DropDownGrid &&
          command != originalCommand)
          SetCommand(originalCommand);
      }
    }

    internal void AttachCommandBar(ICommandBar commandBar)
    {
      attachedCommandBar = commandBar as IInternalCommandBar;
      // Only DropDownGrid buttons take over the clicked command; other drop-down buttons just show
      // the attached bar.
      if (Type == CommandBarControlType.DropDownGrid)
        attachedCommandBar.ItemClicked += new EventHandler(attachedCommandBar_ItemClicked);
      LinkAttachedCommandBar();
    }

    protected override void CreateBarItem()
    {
      BarButtonItem item = new BarButtonItem(parentBar.BarManager, "");
      item.Name = command.Group + "." + command.Name;
      item.Id = parentBar.BarManager.GetNewItemId();
      item.Tag = this;
      // The drop-down stays disabled until a command bar is attached and linked.
      if (type == CommandBarControlType.DropDownButton || type == CommandBarControlType.DropDownGrid)
      {
        item.ButtonStyle = BarButtonStyle.DropDown;
        item.DropDownEnabled = false;
      }
      item.ItemClick += new ItemClickEventHandler(Button_Click);
      item.BeforePopup += new EventHandler(Button_BeforePopup);

      CaptionVisible = showCaption;
      BarItem = item;
      LinkAttachedCommandBar();
    }

    private void LinkAttachedCommandBar()
    {
      if (attachedCommandBar == null || barItem == null)
        return;

      ((BarButtonItem)barItem).DropDownEnabled = true;
    }

    #region Event Handlers

    /// <summary>
    /// Renames the item for the new command, asks the parent bar to refresh that command, and then
    /// does a full default refresh.
    /// </summary>
    private void SetCommand(ICommand newCommand)
    {
      command = newCommand;
      BarButtonItem item = (BarButtonItem)BarItem;
      item.Name = command.Group + "." + command.Name;
      parentBar.UpdateCommand(this);
      UpdateState(true);
    }

    private void Button_Click(object sender, ItemClickEventArgs e)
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

    private void Button_BeforePopup(object sender, EventArgs e)
    {
      BarButtonItem item = (BarButtonItem)barItem;
      bool cancel = false;
      // The attached bar can cancel; a cancel removes the drop-down control, otherwise the bar's
      // native popup is installed if none is set.
      attachedCommandBar.OnBeforePopup(ref cancel);
      if (cancel)
        item.DropDownControl = null;
      else if (item.DropDownControl == null)
        item.DropDownControl = (PopupControl)attachedCommandBar.NativeItem;
    }

    private void attachedCommandBar_ItemClicked(object sender, EventArgs e)
    {
      // The sender is the control clicked in the attached bar; its command becomes this button's
      // command.
      SetCommand(((ICommandBarControl)sender).Command);
    }

    #endregion
  }
}
