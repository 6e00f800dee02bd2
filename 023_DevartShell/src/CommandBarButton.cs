/*
 * Wraps a command as a DevExpress BarButtonItem on a parent command bar, passes clicks to that bar
 * and shows the command's checked state as a pressed button. Split-style buttons get a drop-down
 * arrow that stays disabled until another command bar is attached through AttachCommandBar; that
 * bar's popup then serves as the drop-down. For SplitDropDownButton, clicking an item in the
 * attached bar swaps the button's command for the clicked one, and the swap reverts to the
 * constructor's command once the current one becomes disabled or hidden. LinkAttachedCommandBar
 * runs from both AttachCommandBar and CreateBarItem, so the drop-down is enabled whichever of the
 * two runs last.
 */
using System;

using DevExpress.XtraBars;

namespace Devart.Shell
{
  internal sealed class CommandBarButton : BarControlBase
  {
    private IInternalCommandBar attachedCommandBar;
    /// <summary>
    /// The command given at construction; a SplitDropDownButton falls back to it after SetCommand
    /// has replaced command with an item from the attached bar.
    /// </summary>
    private ICommand originalCommand;

    public CommandBarButton(IInternalCommandBar parentBar, CommandBarControlType type,
      ICommand command, int position)
      : base(parentBar, type, command, position)
    {
      this.originalCommand = command;
    }

    public override bool CaptionVisible
    {
      // Once the native item exists, the value is read back from PaintStyle: CaptionGlyph means
      // the caption is shown, and any other style means it is hidden.
      get
      {
        if (barItem == null)
          return base.CaptionVisible;
        else
          return barItem.PaintStyle == BarItemPaintStyle.CaptionGlyph;
      }
      set
      {
        base.CaptionVisible = value;
        if (barItem != null)
          if (value) barItem.PaintStyle = BarItemPaintStyle.CaptionGlyph;
          else barItem.PaintStyle = BarItemPaintStyle.Standard;
      }
    }

    public override bool Visible
    {
      get
      {
        // On a toolbar (native item is a Bar), hiding maps to disabling, and setting true does
        // nothing here, so the button stays disabled until Enabled is set again.
        if (parentBar.NativeItem is Bar)
          return Enabled;
        else
          return base.Visible;
      }
      set
      {
        if (parentBar.NativeItem is Bar)
        {
          if (!value)
            Enabled = false;
        }
        else base.Visible = value;
      }
    }

    public override void UpdateState(bool byDefault)
    {
      base.UpdateState(byDefault);

      // Only a default update copies the tooltip into the item's Description.
      if (byDefault && barItem != null)
        BarItem.Description = ToolTip;

      if (command != null)
      {
        BarButtonItem button = (BarButtonItem)BarItem;
        // The first time the command reports Checked while the button is not down, the button
        // switches to check style; this method does not switch it back.
        if (!button.Down && command.Checked) button.ButtonStyle = BarButtonStyle.Check;
        button.Down = command.Checked;
        // A substituted command that is disabled or hidden is replaced by the original. The
        // command != originalCommand test also ends the recursion, because SetCommand calls
        // UpdateState(true) again with the original command in place.
        if ((!command.Enabled || !command.Visible) && Type == CommandBarControlType.SplitDropDownButton &&
          command != originalCommand)
          SetCommand(originalCommand);
      }
    }

    internal void AttachCommandBar(ICommandBar commandBar)
    {
      attachedCommandBar = commandBar as IInternalCommandBar;
      // Only SplitDropDownButton follows item clicks; a SplitButton with an attached bar shows the
      // popup but keeps its own command.
      if (Type == CommandBarControlType.SplitDropDownButton)
        attachedCommandBar.ItemClicked += new EventHandler(attachedCommandBar_ItemClicked);
      LinkAttachedCommandBar();
    }

    protected override void CreateBarItem()
    {
      BarButtonItem item = new BarButtonItem(parentBar.BarManager, "");
      // Group and name are joined with a dot, e.g. group "Edit" and name "Copy" give "Edit.Copy";
      // SetCommand rewrites the name when the command changes.
      item.Name = command.Group + "." + command.Name;
      item.Id = parentBar.BarManager.GetNewItemId();
      item.Tag = this;
      if (type == CommandBarControlType.SplitButton || type == CommandBarControlType.SplitDropDownButton)
      {
        item.ButtonStyle = BarButtonStyle.DropDown;
        // The arrow is drawn but stays inactive until LinkAttachedCommandBar finds an attached
        // bar.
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

    private void SetCommand(ICommand newCommand)
    {
      command = newCommand;
      BarButtonItem item = (BarButtonItem)BarItem;
      item.Name = command.Group + "." + command.Name;
      // The parent bar is told about the new command first, then a default update refreshes the
      // tooltip, checked state and fallback check.
      parentBar.UpdateCommand(this);
      UpdateState(true);
    }

    private void Button_Click(object sender, ItemClickEventArgs e)
    {
      // The executing flag ignores a click raised while OnItemClicked is still running; the
      // finally block resets it even if the handler throws.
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
      bool showPopup = false;
      // The attached bar decides through showPopup: when it sets true, the drop-down control is
      // removed; otherwise the bar's native popup control is attached, and only if none is
      // attached yet.
      attachedCommandBar.OnBeforePopup(ref showPopup);

      if (showPopup)
        item.DropDownControl = null;
      else
        if (item.DropDownControl == null)
          item.DropDownControl = (PopupControl)attachedCommandBar.NativeItem;
    }

    private void attachedCommandBar_ItemClicked(object sender, EventArgs e)
    {
      // sender is the clicked control in the attached bar, and its command becomes this button's
      // command.
      SetCommand(((ICommandBarControl)sender).Command);
    }
  }
}
