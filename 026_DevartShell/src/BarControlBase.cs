/*
 * Wraps a DevExpress bar item behind the command-bar control interfaces and creates the native
 * item lazily. The BarItem getter calls the virtual CreateBarItem, which subclasses override to
 * build the item and hand it back through the BarItem setter. UpdateState copies the enabled
 * state, visibility, icon, caption and tooltip from the bound command, but only after a live link
 * or persisted link info has been attached. Visibility and group separators are written to
 * whichever of those two link representations is set. Subclasses share the executing flag to stop
 * click handling from re-entering itself.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.Utils;

namespace Devart.Shell
{
  abstract internal class BarControlBase : IInternalBarControl
  {
    protected IInternalCommandBar parentBar;
    protected CommandBarControlType type;
    protected int position = -1;
    protected ICommand command;
    protected IShortcutTableEntry shortcut;
    protected LinkPersistInfo linkPersistInfo;
    protected BarItemLink barItemLink;
    protected BarItem barItem;
    protected bool executing = false;
    protected bool showCaption;

    public BarControlBase(IInternalCommandBar parentBar, CommandBarControlType type, ICommand command, int position)
    {
      this.parentBar = parentBar;
      this.type = type;
      this.command = command;
      this.position = position;
    }

    /// <summary>
    /// True once the native item exists; IsCreated, by contrast, depends on links being attached,
    /// not on the item.
    /// </summary>
    internal virtual bool Created
    {
      get { return barItem != null; }
    }

    /// <summary>
    /// The base does nothing, so on a class that does not override this the BarItem getter returns
    /// null; overrides are expected to assign BarItem.
    /// </summary>
    protected virtual void CreateBarItem()
    {
    }

    #region ICommandBarControl Members

    /// <summary>
    /// Reading or writing the caption goes through the BarItem getter, so it creates the native
    /// item if it does not exist yet.
    /// </summary>
    public virtual string Caption
    {
      get { return BarItem.Caption; }
      set { BarItem.Caption = value; }
    }
    
    public virtual bool CaptionVisible
    {
      get { return showCaption; }
      set
      {
        if (showCaption != value)
        {
          showCaption = value;
          // Turning the caption on inside a popup bar strips ampersand mnemonics from the current
          // caption, e.g. "&Open" becomes "Open".
          if (showCaption && parentBar.Type == CommandBarType.Popup)
            Caption = Caption.Replace("&", "");
        }
      }
    }

    public virtual ICommand Command
    {
      get { return command; }
    }

    public virtual bool Enabled
    {
      get { return BarItem.Enabled; }
      set { BarItem.Enabled = value; }
    }

    public virtual int Position
    {
      get { return position; }
      // Position is fixed at construction, so the setter always throws.
      set { throw new InvalidOperationException("Position changing is not allowed."); }
    }

    public virtual IShortcutTableEntry Shortcut
    {
      get { return shortcut; }
      set 
      { 
        shortcut = value;
        // Without a native item the entry is only stored; otherwise its two key values are cast to
        // Keys to build the DevExpress shortcut.
        if (barItem != null)
        {
          if (shortcut != null)
            barItem.ItemShortcut = new BarShortcut((Keys)shortcut.FirstKey, (Keys)shortcut.SecondKey);
          else
            barItem.ItemShortcut = null;
        }
      }
    }

    public virtual string ToolTip
    {
      get { return BarItem.Hint; }
      set { BarItem.Hint = value; }
    }

    public virtual CommandBarControlType Type
    {
      get { return type; ; }
    }

    public virtual bool Visible
    {
      get
      {
        // Checks the live link first, then the link recorded in the persist info, then the
        // persisted flag; returns false when no link is attached.
        if (barItemLink != null)
          return barItemLink.Visible;
        else if (linkPersistInfo != null)
        {
          if (linkPersistInfo.Link != null)
            return linkPersistInfo.Link.Visible;
          else
            return linkPersistInfo.Visible;
        }
        else
          return false;
      }
      // Writes every representation that exists, so the state holds whether the control is shown
      // through a live link or rebuilt from persist info.
      set
      {
        if (barItemLink != null)
          barItemLink.Visible = value;
        if (linkPersistInfo != null)
        {
          linkPersistInfo.Visible = value;
          if (linkPersistInfo.Link != null)
            linkPersistInfo.Link.Visible = value;
        }
      }
    }

    #endregion

    #region ICommandBarControl Members


    public virtual ICommandBar ParentBar
    {
      get { return parentBar; }
    }

    #endregion

    #region IInternalBarControl Members

    public virtual bool IsCreated
    {
      // Controls counted as created here are the ones UpdateState will refresh.
      get { return LinkPersistInfo != null || BarItemLink != null; }
    }
    public LinkPersistInfo LinkPersistInfo
    {
      get { return linkPersistInfo; }
      set { linkPersistInfo = value; }
    }

    public BarItemLink BarItemLink
    {
      get { return barItemLink; }
      set { barItemLink = value; }
    }

    public BarItem BarItem
    {
      get
      {
        if (barItem == null)
          CreateBarItem();
        return barItem;
      }
      set
      {
        barItem = value;
        // Names the item "Group.Name" whenever a command is bound, and raises BarItemCreated even
        // when the assigned value is null.
        if (barItem != null && command != null)
          barItem.Name = command.Group + "." + command.Name;
        if (BarItemCreated != null)
          BarItemCreated(this, EventArgs.Empty);
      }
    }

    public virtual void SetBeginGroup(bool value)
    {
      // Persist info takes precedence over the live link; with neither attached the call is
      // ignored.
      if (LinkPersistInfo != null)
        LinkPersistInfo.BeginGroup = value;
      else if (BarItemLink != null)
        BarItemLink.BeginGroup = value;
    }

    public virtual void PrepareForUpdate()
    {
    }

    public virtual void UpdateState(bool byDefault)
    {
      // With no command, or before any link is attached, there is nothing to refresh.
      if (command == null || !IsCreated)
        return;

      Enabled = command.Enabled;
      Visible = command.Visible;

      // A default refresh replaces glyph, caption and tooltip; otherwise text changes only for
      // commands flagged ForceToolWindowTitleUpdating, and only non-empty values overwrite.
      if (byDefault)
      {
        if (BarItem != null)
          BarItem.Glyph = command.Icon;
        string text = command.Text;
        if (showCaption && parentBar.Type == CommandBarType.Popup)
          text = text.Replace("&", "");
        Caption = text;
        ToolTip = command.ToolTip;
      }
      else if ((command.Behaviour & CommandBehaviour.ForceToolWindowTitleUpdating) != 0)
      {
        if (!string.IsNullOrEmpty(command.Text))
          Caption = command.Text;

        if (!string.IsNullOrEmpty(command.ToolTip))
          ToolTip = command.ToolTip;
      }
    }

    public event EventHandler BarItemCreated;
    #endregion
  }
}
