/*
 * Builds toolbars, menus and popups on the main form's DevExpress BarManager, or on a private
 * BarManager when no main form service exists. It also refreshes command states on application
 * idle, at most once per UpdateDelay. Initialize must run before any bars are created because it
 * sets barManager, and Unload removes the Idle handler. ResetToolbarsLayout restores the default
 * toolbar rows and visibility.
 */
using System;
using Devart.Shell;using Devart.Shell.Controls;
using Devart.Shell.Utils;
using XtraBars = DevExpress.XtraBars;

namespace Devart.Shell.Studio {

  internal class StudioCommandBarService : CommandBarService {

    /// <summary>
    /// Minimum gap between UpdateControls runs on idle.
    /// </summary>
    private const double UpdateDelay = 0.3; // seconds
    private IMainForm mainForm = null;
    /// <summary>
    /// Timing mark from MiscUtils.StartTiming that FinishTiming measures against.
    /// </summary>
    private long lastUpdateTime = 0;

    public StudioCommandBarService() : base() {}

    public override void Unload() {
      // The Idle handler is attached only when a main form was found, so it is removed only in
      // that case.
      if (mainForm != null)
        System.Windows.Forms.Application.Idle -= new EventHandler(Application_Idle);
      base.Unload();
    }

    internal void ResetToolbarsLayout() {
      barManager.BeginUpdate();
      try {
        // The main menu keeps row 0; toolbars are placed from row 1 onward.
        barManager.MainMenu.DockRow = 0;
        barManager.MainMenu.ApplyDockRowCol();

        System.Collections.ArrayList toolbars = new System.Collections.ArrayList();

        for (int i = 0; i < Count; i++) {
          StudioToolBar toolbar = base[i] as StudioToolBar;
          if (toolbar == null)
            continue;          

          // Every toolbar is shown while it is positioned; the second loop sets its final
          // visibility.
          toolbar.Visibility = Visibility.Always;
          toolbar.Visible = true;

          toolbars.Add(toolbar);
        }

        toolbars.Sort(new ToolbarPositionComparer());

        int currDockRow = 0;
        int currDockCol = 0;
        int currSort = -1;
        foreach (StudioToolBar toolbar in toolbars) {
          // Toolbars are grouped into rows by DefaultPosition / 100: positions 150 and 180 both
          // give 2 and share a row at columns 0 and 1, while 210 gives 3 and starts a new row.
          int sort = toolbar.DefaultPosition / 100 + 1;
          if (sort != currSort) {
            currSort = sort;
            currDockRow++;
            currDockCol = 0;
          }

          XtraBars.Bar bar = (XtraBars.Bar)toolbar.NativeItem;
          ((XtraBars.Utils.IDockableObject)bar).BarControl = null;
          bar.DockRow = currDockRow;
          bar.DockCol = currDockCol++;
          bar.Offset = 0;
          bar.DockStyle = XtraBars.BarDockStyle.Top;
          bar.ApplyDockRowCol();
        }

        foreach (StudioToolBar toolbar in toolbars) {
          bool defVis = toolbar.DefaultVisible;
          if (!defVis) {
            // A toolbar that is hidden by default is still shown when any active UI context lists
            // it among its command bars.
            foreach (IUIContext uiContext in ServiceManager.UIContexts.ActiveContexts) {
              if (((CommandBarCollection)uiContext.CommandBars).Contains(toolbar)) {
                defVis = true;
                break;
              }
            }
          }
          
          toolbar.Visible = defVis;
        }
      }
      finally {
        barManager.EndUpdate();
      }
    }

    #region intializing

    protected override void Initialize() {
      base.Initialize();

      mainForm = ServiceManager.GetService(typeof(IMainForm)) as IMainForm;
      if (mainForm != null) {
        barManager = (XtraBars.BarManager)mainForm.BarManager;
        System.Windows.Forms.Application.Idle += new EventHandler(Application_Idle);
      }
      else {
        barManager = new XtraBars.BarManager();
        barManager.MenuAnimationType = XtraBars.AnimationType.None;
      }
    }

    #endregion
    
    #region creating... methods

    protected override ICommandBar CreateCommandBar(CommandBarType type, string name, string displayName, 
      ICommand command, string parentName, int position, Guid id, ICommandBar parentBar, bool defaultVisible) {
      ICommandBar commandBar = null;
      try {

        switch (type) {
          case CommandBarType.ToolBar:
            commandBar = new StudioToolBar(barManager, name, displayName, position, id, defaultVisible);
            break;
          case CommandBarType.MenuBar:
            if (String.IsNullOrEmpty(parentName))
              commandBar = new MainMenuBar(barManager, name, displayName, id);
            else {
              // A submenu needs its parent already registered; otherwise null is returned and
              // nothing is added.
              ICommandBar parent = this[parentName] as ICommandBar;
              if (parent == null)
                return null;
              commandBar = new MenuBar(barManager, parent, name, displayName, position, command, id);
            }
            // Only menu bars take defaultVisible here; toolbars receive it through their
            // constructor.
            commandBar.Visible = defaultVisible;
            break;
          case CommandBarType.PopupMenu:
            commandBar = new PopupMenuBar(barManager, name, id);
            break;
          case CommandBarType.PopupList:
            commandBar = new PopupListBar(barManager, name, id, command as IListCommand);
            break;
        }
        this.List.Add(commandBar);
      }
      catch (OperationAbortedException) {
      }            

      return commandBar;
    }

    protected override ICommandBarControl CreateCommandControl(CommandBarControlType type, ICommand command, string commandBarName, 
      int position, int width, bool showCaption, ICommandBar parentBar) {
      // Without an explicit parent the bar is looked up by name; an unknown name returns null.
      if (parentBar == null)
        parentBar = this[commandBarName];
      if (parentBar == null)
        return null;
        
      ICommandBarControl commandControl = null;        
      commandControl = parentBar.AddControl(command, type, position);      
      commandControl.CaptionVisible = showCaption;
      
      // Width applies only to combo boxes.
      if (commandControl is ICommandBarComboBox) {
        ICommandBarComboBox cbComboBox = (ICommandBarComboBox)commandControl;
        cbComboBox.Width = width;
      }
      
      return commandControl;
    }

    #endregion
    #region low-level API handling

    /// <summary>
    /// Only a button or split button outside a popup gets a popup menu or popup list attached as
    /// its dropdown; the controls of popup bars themselves are never given another popup.
    /// </summary>
    protected override void AttachCommandBarToControl(ICommandBar commandBar, ICommandBarControl commandControl) {
      if (((commandControl.Type == CommandBarControlType.Button) || 
        (commandControl.Type == CommandBarControlType.SplitButton)) &&
        ((commandBar.Type == CommandBarType.PopupMenu) || (commandBar.Type == CommandBarType.PopupList)) && 
        (commandControl is CommandBarButton) && 
        !((commandControl.ParentBar is PopupMenuBar) || (commandControl.ParentBar is PopupListBar)))
        ((CommandBarButton)commandControl).AttachCommandBar(commandBar);
    }

    protected override System.Collections.IEnumerable EnumerateControls(IInternalCommandBar commandBar) {

      StudioToolBar studioToolBar = commandBar as StudioToolBar;
      // Studio toolbars are walked through their native item links; other bars use the base
      // enumeration.
      if (studioToolBar == null)
        return EnumerateCommandBarControls(commandBar);
      else
        return EnumerateToolBarControls(studioToolBar.ToolBar);
    }

    private System.Collections.IEnumerable EnumerateToolBarControls(XtraBars.Bar toolBar) {
      // Yields from the last link to the first; a link whose item Tag is not an
      // IInternalBarControl yields null.
      for (int i = toolBar.ItemLinks.Count - 1; i >= 0; i--) {
        IInternalBarControl barControl = toolBar.ItemLinks[i].Item.Tag as IInternalBarControl;
        yield return barControl;
      }
    }

    #endregion

    private void Application_Idle(object sender, EventArgs e) {
      // Idle events that arrive before the main form's handle exists are ignored.
      if (!mainForm.IsHandleCreated)
        return;

      try {
        // Controls are updated only while the main window is enabled and at least UpdateDelay
        // seconds have passed since the last update.
        if ((Devart.Common.UnsafeNativeMethods.IsWindowEnabled(mainForm.Handle)) &&
          (MiscUtils.FinishTiming(lastUpdateTime) > UpdateDelay)) {
          lastUpdateTime = MiscUtils.StartTiming();
          UpdateControls();
        }
      }
      catch (Exception ex) {
        // Exceptions are reported through ServiceManager and do not leave the idle handler.
        ServiceManager.HandleException(this, ex);
      }
    }

  }

}
