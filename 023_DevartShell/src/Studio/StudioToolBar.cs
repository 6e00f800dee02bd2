using System;
using DevExpress.XtraBars;
using System.Globalization;

namespace Devart.Shell.Studio
{
  /// <summary>
  /// A toolbar over a DevExpress Bar. It keeps the default position and visibility given at
  /// construction, for ordering and resetting.
  /// </summary>
  internal sealed class StudioToolBar : CommandBarBase
  {
    DevExpress.XtraBars.Bar toolBar;
    DevExpress.XtraBars.BarManagerCategory category;
    // visibility flag
    bool innerVisibleChanging = false;

    int defaultPosition;
    bool defaultVisible;

    public StudioToolBar(DevExpress.XtraBars.BarManager barManager, string name, string displayName, int position, Guid id, bool visible)
      : base(barManager, CommandBarType.Toolbar, name, displayName, id)
    {
      defaultPosition = position;
      defaultVisible = visible;
      
      toolBar = new DevExpress.XtraBars.Bar(barManager, name);
      toolBar.Text = displayName;
      toolBar.DockStyle = BarDockStyle.Top;
      // Starts hidden; the visible argument is only stored as DefaultVisible.
      toolBar.Visible = false;
      toolBar.VisibleChanged += toolBar_VisibleChanged;
      // Toolbars with the same display name share one bar manager category.
      if (barManager.Categories.IndexOf(displayName) < 0)
        category = barManager.Categories.Add(displayName);
      else
        category = barManager.Categories[displayName];

      nativeItem = toolBar;
    }

    internal int DefaultPosition
    {
      get { return defaultPosition; }
    }

    internal bool DefaultVisible
    {
      get { return defaultVisible; } 
    }
    
    internal DevExpress.XtraBars.Bar ToolBar
    {
      get { return toolBar; }
    }

    /// <summary>
    /// A change the user makes, for example through customization, sets the visibility state. A
    /// toolbar shown while an active UI context lists it is marked as shown by that context, not as
    /// explicitly visible.
    /// </summary>
    void toolBar_VisibleChanged(object sender, EventArgs e)
    {
      // if the change was initiated by us, we just update UI, readinc the value from the native object
      if (!innerVisibleChanging)
      {
        bool toolbarInContext = false;

        IUIContextCollection activeContexts = ServiceManager.UIContexts.ActiveContexts;

        if (!toolBar.Visible)
          visibility = Visibility.Hidden;
        else
        {
          // in case if are showing it, we should determine the CommandBarBase shows overrides UIContext setting. If yes, we cannot hide it. See bug Q57234
          foreach (IUIContext context in activeContexts)
          {
            toolbarInContext = false;
            for (int i = 0; i < context.CommandBars.Count; i++)
              if (context.CommandBars[i] == this)
              {
                toolbarInContext = true;
                break;
              }
            if (toolbarInContext) 
              break;
          }
          if (toolbarInContext)
            visibility = Visibility.VisibleByUIContext;
          else
            visibility = Visibility.Visible;
        }
      }
    }

    protected override IInternalBarControl CreateBarControl(ICommand command, CommandBarControlType type, int position)
    {
      IInternalBarControl result = null;
      switch (type)
      {
        case CommandBarControlType.ComboBox:
        case CommandBarControlType.DropDownComboBox:
        case CommandBarControlType.EditComboBox:
        case CommandBarControlType.MRUEdit:
          result = new CommandBarComboBox(this, type, command, position);
          break;
        case CommandBarControlType.Button:
        case CommandBarControlType.PopupMenu:
        case CommandBarControlType.ToggleButton:
        case CommandBarControlType.SplitButton:
          result = new CommandBarButton(this, type, command, position);
          break;
        default:
          throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Controls of type '{0}' are not supported.", type));
      }

      // set categories according to DIV - ToolBars as we can get access at runtime using it.
      result.BarItem.Category = category;
      return result;
    }

    protected override void ClearLinks()
    {
      toolBar.ClearLinks();
    }

    public override void UpdateControls()
    {
      // Iterates backwards so that updating a control can remove its link without skipping others.
      // The as cast gives null for items whose Tag is not an IInternalBarControl.
      for (int i = this.toolBar.ItemLinks.Count - 1; i >= 0; i--)
        // to avoid exception evaluating native item from custom repository, we use that first cast in comparation
        // in my opinion, its overhead, but solves "Non-static method requires a target." when using CommandBarRepository in studio.
        InternalUpdateControl(this.toolBar.ItemLinks[i].Item.Tag as IInternalBarControl);
    }

    #region ICommandBar implementation
    /// <summary>
    /// Gets the unique name of the object.
    /// </summary>
    /// <value>The name.</value>
    /// <remarks>
    /// This property is mostly useful for internal IDE commands. 
    /// Be carefull when creating a command with code. You can create a command
    /// with a empty internal name, but this may cause problems when editing the toolbars
    /// as a this name is used to store them in the user settings.
    /// </remarks>
    public override string Name
    {
      get
      {
        return this.toolBar.BarName;
      }
    }

    public override string DisplayName
    {
      get
      {
        return this.toolBar.Text;
      }
    }

    public override bool Visible
    {
      get
      {
        return this.toolBar.Visible;
      }
      set
      {
        if (toolBar.Visible != value)
        {
          // The flag marks the change as internal, so the VisibleChanged handler leaves the
          // visibility state alone; finally clears it even if the setter throws.
          innerVisibleChanging = true;
          try
          {
            this.toolBar.Visible = value;
          }
          finally
          {
            innerVisibleChanging = false;
          }
        }
        
      }
    }

    public override LinksInfo LinksPersistInfo
    {
      get
      {
        return this.toolBar.LinksPersistInfo;
      }
    }

    public override BarItemLinkCollection BarItemLinks
    {
      get
      {
        return toolBar.ItemLinks;
      }
    }
    #endregion
  }
}
