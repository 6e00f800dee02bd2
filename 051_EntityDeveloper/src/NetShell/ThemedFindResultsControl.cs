/*
 * Wraps a find-results control so it follows the host's visual theme and is driven by shell
 * commands instead of its own toolbars. The constructor looks up a theme service; if one exists,
 * AdjustUI hides the embedded bars, removes the editor's context menu and caches four toolbar
 * items. Theme changes are subscribed to only when themed colors are on. Four commands in one
 * group share two handlers: Command_Update copies each cached item's Enabled state to its command,
 * and Command_Invoke clicks the matching item. Theme colors are applied again once the window
 * handle exists.
 */
using System;
using System.Windows.Forms;

using Devart.Shell;
using DevExpress.XtraBars;

namespace EntityDeveloper.NetShell {
  public sealed class ThemedFindResultsControl : FindResultsControl {
    public ThemedFindResultsControl() {
      // The service lookup can return null; then no theming or toolbar lookup runs, and the bar
      // item fields stay null.
      vsThemeService = Devart.Shell.ServiceManager.TryGetService<IVsThemeService>();
      if (vsThemeService != null) {
        AdjustUI();
        if (vsThemeService.UseThemedColors) {
          // The handler reads a fresh snapshot on every change.
          vsThemeService.ThemeChanged += new EventHandler(vsThemeService_ThemeChanged);
        }
      }
      // All four names share one pair of handlers, which branch on the command name.
      RegisterCommandHandlers("GotoResult", "EdModelCommands", Command_Invoke, Command_Update);
      RegisterCommandHandlers("GotoPrevResult", "EdModelCommands", Command_Invoke, Command_Update);
      RegisterCommandHandlers("GotoNextResult", "EdModelCommands", Command_Invoke, Command_Update);
      RegisterCommandHandlers("ClearResults", "EdModelCommands", Command_Invoke, Command_Update);
    }

    protected override void OnHandleCreated(EventArgs e) {
      base.OnHandleCreated(e);

      // The constructor never calls the handler, so this is where the first themed colors get
      // applied.
      if (this.vsThemeService != null && vsThemeService.UseThemedColors)
        vsThemeService_ThemeChanged(vsThemeService, EventArgs.Empty);
    }

    private void AdjustUI() {
      BarManager barManager = null;

      // Only direct children are scanned: the last BarDockControl found supplies the bar manager,
      // and the last ITextEditor found becomes the editor.
      foreach (Control control in Controls) {
        BarDockControl dockControl = control as BarDockControl;
        if (dockControl != null) {
          barManager = dockControl.Manager;
        } else {
          ITextEditor textEditor = control as ITextEditor;
          if (textEditor != null)
            editor = textEditor;
        }
      }

      if (barManager != null) {
        if (editor != null)
          barManager.SetPopupContextMenu((Control)editor, (PopupMenu)null);
        SuspendLayout();
        try {
          // Only the bars are hidden; their items stay in the manager, so the commands can still
          // click them.
          foreach (Bar bar in barManager.Bars)
            bar.Visible = false;

          // Items are looked up by name and cached for the two command handlers.
          biGotoCurrent = barManager.Items["biGotoCurrent"];
          biGotoPrev = barManager.Items["biGotoPrev"];
          biGotoNext = barManager.Items["biGotoNext"];
          biClear = barManager.Items["biClear"];
        } finally {
          ResumeLayout(false);
        }
      }
    }

    void vsThemeService_ThemeChanged(object sender, EventArgs e) {
      IVsThemeSnapshot snapshot = vsThemeService.GetSnapshot();
      BackColor = snapshot.ToolWindowBackgroundColor;
      ForeColor = snapshot.ToolWindowForeColor;
      if (editor != null) {
        ((IPropertyProvider)editor).SetProperty("BorderVisible", !snapshot.NoBorders);
        ((IPropertyProvider)editor).SetProperty("BackColor", snapshot.TreeViewBgColor);
      }
    }

    /// <summary>
    /// Commands from other groups are marked NotProcessed. Known names are marked Processed, and
    /// their Enabled comes from the cached item, or false when that item is null. Unknown names in
    /// this group get Default.
    /// </summary>
    private void Command_Update(ICommand command, ref CommandStatus status, object instance) {
      if (command.Group != "EdModelCommands") {
        status = CommandStatus.NotProcessed;
        return;
      }

      if (command.Name == "GotoResult") {
        command.Enabled = biGotoCurrent != null && biGotoCurrent.Enabled;
        status = CommandStatus.Processed;
        return;
      }

      if (command.Name == "GotoPrevResult") {
        command.Enabled = biGotoPrev != null && biGotoPrev.Enabled;
        status = CommandStatus.Processed;
        return;
      }

      if (command.Name == "GotoNextResult") {
        command.Enabled = biGotoNext != null && biGotoNext.Enabled;
        status = CommandStatus.Processed;
        return;
      }

      if (command.Name == "ClearResults") {
        command.Enabled = biClear != null && biClear.Enabled;
        status = CommandStatus.Processed;
        return;
      }

      status = CommandStatus.Default;
    }

    /// <summary>
    /// Dispatches exactly as Command_Update does, but runs each toolbar item's own action through
    /// PerformClick.
    /// </summary>
    private void Command_Invoke(ICommand command, ref CommandStatus status, object instance) {
      if (command.Group != "EdModelCommands") {
        status = CommandStatus.NotProcessed;
        return;
      }

      if (command.Name == "GotoResult") {
        biGotoCurrent.PerformClick();
        status = CommandStatus.Processed;
        return;
      }

      if (command.Name == "GotoPrevResult") {
        biGotoPrev.PerformClick();
        status = CommandStatus.Processed;
        return;
      }

      if (command.Name == "GotoNextResult") {
        biGotoNext.PerformClick();
        status = CommandStatus.Processed;
        return;
      }

      if (command.Name == "ClearResults") {
        biClear.PerformClick();
        status = CommandStatus.Processed;
        return;
      }

      status = CommandStatus.Default;
    }

    /// <summary>
    /// Set by AdjustUI; null when there is no theme service or no bar manager.
    /// </summary>
    BarItem biGotoCurrent;
    BarItem biGotoPrev;
    BarItem biGotoNext;
    BarItem biClear;
    IVsThemeService vsThemeService;
    ITextEditor editor;
  }
}
