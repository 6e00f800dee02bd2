/*
 * Shows the text of one output pane at a time in a read-only plain-text editor, with a toolbar of
 * check items (one per pane) to switch panes and a context menu to show or hide those items. The
 * constructor builds the bar components, creates the editor, then fills the toolbar and menu from
 * the output service's panes. When an editor exists it subscribes to the service's UpdatePane and
 * TextFlushed events, and Dispose unsubscribes them. UpdatePane reloads the active pane's whole
 * text and restores its saved caret. TextFlushed replaces or appends text and stores the caret
 * back in the pane. A double-click or the GoToError command looks up the caret line in the pane's
 * Errors dictionary and navigates to that error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using Devart.Shell;

namespace Devart.Shell.Studio {

  #region Controls

  /// <summary>
  /// Clipboard support is copy-only because the editor is read-only; text search is handed on to
  /// the editor when it implements ITextSearchProvider.
  /// </summary>
  internal class OutputControl : ToolWindowControl, IClipboardUser, ITextSearchProvider {

    private ImageList imageList = new ImageList();
    /// <summary>
    /// Stays null when no text editor service is registered; the constructor then skips the popup
    /// menu, command handlers and output event subscriptions.
    /// </summary>
    private ITextEditor edOutput = null;
    private DevExpress.XtraBars.PopupMenu contextTabMenu;
    private DevExpress.XtraBars.BarManager barManager;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private StyledBarAndDockingController barAndDockingController;
    private DevExpress.XtraBars.Bar toolBar;
    private System.ComponentModel.IContainer components;

    public OutputControl()
      : base() {
      // Must run first: it creates barManager, toolBar and contextTabMenu, which InitTabAndMenu
      // and SetPopupContextMenu below rely on.
      InitializeComponent();

      this.InitEditor();
      this.HelpKeyword = CommonHelpKeywords.Output;

      // Assigned before InitTabAndMenu so the image indexes given to the pane check items point
      // into this list.
      barManager.Images = imageList;

      InitTabAndMenu();      

      // Right-clicking the toolbar strip opens the menu of pane toggles built in InitTabAndMenu.
      barManager.SetPopupContextMenu(barDockControlTop, contextTabMenu);

      if (edOutput != null) {
        // Setting popup menu for output text
        ICommandBar menu = ServiceManager.CommandBars["PopupPlainTextEditor"];
        // InitEditor left this property null; the shared plain-text popup is attached only once
        // the editor is fully set up.
        edOutput.SetProperty("PopupMenuBar", menu);

        RegisterCommandHandlers();

        MiscUtils.SetToolWindowControlLayout(this, edOutput as Control);

        if (edOutput.HelpContext != null)
          edOutput.HelpContext.Keywords[0] = new HelpKeyword(CommonHelpKeywords.Output, HelpKeywordUsage.Description);

        // The cast requires the registered output service to be a StudioOutputService; with any
        // other type outputService is null and the subscription below throws.
        StudioOutputService outputService = ServiceManager.Output as StudioOutputService;
        outputService.UpdatePane += new EventHandler(OutputControl_UpdatePane);
        outputService.TextFlushed += new OutputEventHandler(OutputControl_TextFlushed);
        CommandHelper.AddCommandsFilter(edOutput);
      }
    }    

    protected override void Dispose(bool disposing) {
      if (disposing) {
        // TryGetService plus the null check lets disposal proceed when no output service is
        // registered; removing a freshly built delegate works because delegates compare equal by
        // target and method.
        StudioOutputService outputService = ServiceManager.TryGetService<IOutputService>() as StudioOutputService;
        if (outputService != null) {
          outputService.UpdatePane -= new EventHandler(OutputControl_UpdatePane);
          outputService.TextFlushed -= new OutputEventHandler(OutputControl_TextFlushed);
        }

        if (barManager != null) {
          barManager.Dispose();
          barManager = null;
        }
        if(components != null) {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Handling Commands

    /// <summary>
    /// Cut and Paste get only an update handler (the invoke argument is null), which hides them;
    /// ClearAll and GoToError get both an invoke and an update handler.
    /// </summary>
    protected virtual void RegisterCommandHandlers() {
      RegisterCommandHandlers("Cut", "Standard", null, new CommandHandler(CutPaste_Update));
      RegisterCommandHandlers("Paste", "Standard", null, new CommandHandler(CutPaste_Update));
      RegisterCommandHandlers("ClearAll", "Standard", new CommandHandler(ClearAll_Invoke), new CommandHandler(ClearAll_Update));
      RegisterCommandHandlers("GoToError", "Standard", new CommandHandler(GoToError_Invoke), new CommandHandler(GoToError_Update));
    }

    #endregion

    #region ITextSearchProvider Members

    public int ItemCount {
      // Returns 0 when the editor offers no search target, so search treats the window as empty.
      get { return SearchTarget != null ? SearchTarget.ItemCount : 0; }
    }

    public ITextSearchProvider NextTarget {
      get {
        ITextSearchProvider target = edOutput as ITextSearchProvider;
        return (target != null) ? target.NextTarget : null;
      }
    }

    public ITextSearchProvider SearchTarget {
      get {
        ITextSearchProvider target = edOutput as ITextSearchProvider;
        return (target != null) ? target.SearchTarget : null;
      }
    }

    /// <summary>
    /// The filter is ignored; searching relies only on the editor's own target.
    /// </summary>
    public void SetSearchFilter(string filter) {
    }

    #endregion

    #region IClipboardUser Members

    public bool CanCopy {
      get {
        IClipboardUser textEditor = edOutput as IClipboardUser;
        // Copy is offered only while the editor itself is the focused child of this control.
        return ((textEditor != null) && (ActiveControl == edOutput)) ? textEditor.CanCopy : false;
      }
    }

    public bool CanCut {
      get { return false; }
    }

    public bool CanPaste {
      get { return false; }
    }

    public void Copy() {
      IClipboardUser textEditor = edOutput as IClipboardUser;
      if (textEditor != null)
        textEditor.Copy();
    }

    public void Cut() {
    }

    public void Paste() {
    }

    #endregion

    #region Methods    
    
    /// <summary>
    /// Checks and forces visible the toolbar item named PaneName, even one hidden from the menu,
    /// and unchecks all others; it expects every link to hold a BarCheckItem, and InitTabAndMenu
    /// adds only those.
    /// </summary>
    private void CheckPane(string PaneName) {
      foreach (DevExpress.XtraBars.LinkPersistInfo link in toolBar.LinksPersistInfo) {
        DevExpress.XtraBars.BarCheckItem item = link.Item as DevExpress.XtraBars.BarCheckItem;
        if (item.Name == PaneName) {
          item.Checked = true;
          item.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
        }
        else
          item.Checked = false;
      }
    }

    private int GetCurrentLine() {
      // Zero-based caret line, the same numbering as the keys of StudioOutputPane.Errors
      // (UpdatePane treats LinesCount - 1 as the last line).
      return edOutput.CaretPosition.Y;
    }

    private void GoToError(int line) {
      StudioOutputPane pane = ((OutputService)ServiceManager.Output).GetPane(ServiceManager.Output.ActivePane) as StudioOutputPane;
      if (pane == null)
        return;
      // Lines with no recorded error do nothing.
      if (pane.Errors.ContainsKey(line))
        ((ErrorListService)ServiceManager.ErrorList).NavigateToError(pane.Errors[line]);
    }

    private bool CanGotoError(int line) {
      StudioOutputPane pane = ((OutputService)ServiceManager.Output).GetPane(ServiceManager.Output.ActivePane) as StudioOutputPane;
      if (pane == null)
        return false;      
      IError err = pane.Errors.ContainsKey(line) ? pane.Errors[line] : null;      
      // True only when the line has an error and that error either has no provider or its provider
      // allows navigation; an error whose ErrorProvider is null counts as navigable.
      return ((err != null) && ((err.ErrorProvider == null) || err.ErrorProvider.CanNavigate(err)));
    }

    /// <summary>
    /// Per pane it creates a toolbar check item (Name = pane name, Tag = pane) and a context menu
    /// check button (Name = pane name + "Menu", Tag = the toolbar item), so the menu reaches the
    /// pane through two Tag hops.
    /// </summary>
    private void InitTabAndMenu() {
      foreach (StudioOutputPane spane in ((StudioOutputService)ServiceManager.Output).Panes) {
        DevExpress.XtraBars.BarCheckItem check = new DevExpress.XtraBars.BarCheckItem(barManager);
        check.Caption = spane.Caption;
        check.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        if (spane.Icon != null) {
          imageList.Images.Add(spane.Icon);
          // The index of the icon just appended: the first pane with an icon gets 0, while panes
          // without one add nothing and get -1.
          check.ImageIndex = imageList.Images.Count - 1;
        }
        else
          check.ImageIndex = -1;

        check.Name = spane.Name;
        check.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItem_ItemClick);
        toolBar.LinksPersistInfo.Add(new DevExpress.XtraBars.LinkPersistInfo(check, true));
        check.Tag = spane;

        // Hidden panes still get an item, set to Never, so the context menu can show them again
        // later.
        check.Visibility = spane.Visible ? DevExpress.XtraBars.BarItemVisibility.Always : DevExpress.XtraBars.BarItemVisibility.Never;

        DevExpress.XtraBars.BarButtonItem menuItem = new DevExpress.XtraBars.BarButtonItem(contextTabMenu.Manager, spane.Caption);
        menuItem.Name = spane.Name + "Menu";
        menuItem.Tag = check;
        menuItem.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
        menuItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.menuItem_ItemClick);
        contextTabMenu.LinksPersistInfo.Add(new DevExpress.XtraBars.LinkPersistInfo(menuItem));
      }

    }

    private void InitEditor() {
      ITextEditorService textEditors = ServiceManager.TextEditors;
      if (textEditors != null) {
        // The editor must be a Control; the cast result is used without a null check.
        Control control = textEditors.CreateEditor(TextEditorType.Plain) as Control;
        control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        control.Font = WinUtils.FontCourier;
        control.Name = "edOutput";
        control.Size = new Size(148, 148);
        control.TabIndex = 0;
        edOutput = control as ITextEditor;

        // Text reaches the editor only from code, through UpdatePane and TextFlushed.
        edOutput.ReadOnly = true;
        
        // we don't attach command bar here to suppress shortcut keys handling
        edOutput.SetProperty("PopupMenuBar", null);
        // we don't want border to be visible in output pane
        edOutput.SetProperty("BorderVisible", false);
        // we want carriage position to be always visible on output pane (e.g. when user clicks on it)
        edOutput.SetProperty("HoldCaret", true);
        edOutput.SetProperty("BackColor", SystemColors.Window);

        // Mouse actions drive double-click navigation and store the caret position for group
        // panes.
        edOutput.MouseAction += new EventHandler<TextMouseEventArgs>(edOutput_MouseAction);

        this.SuspendLayout();
        // Layout is suspended only around the single add and resumed without forcing an immediate
        // layout pass.
        this.Controls.Add(control);
        this.ResumeLayout(false);
      }
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.contextTabMenu = new DevExpress.XtraBars.PopupMenu();
      this.barManager = new DevExpress.XtraBars.BarManager();
      this.toolBar = new DevExpress.XtraBars.Bar();
      this.barAndDockingController = new Devart.Shell.Controls.StyledBarAndDockingController(this.components);
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
      this.SuspendLayout();
      // 
      // contextTabMenu
      // 
      contextTabMenu.Manager = barManager;
      contextTabMenu.Name = "contextTabMenu";
      contextTabMenu.BeforePopup += new System.ComponentModel.CancelEventHandler(contextTabMenu_Popup);
      // 
      // barManager
      // 
      barManager.AllowCustomization = false;
      barManager.AllowQuickCustomization = false;
      barManager.AllowShowToolbarsPopup = false;
      barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.toolBar});
      barManager.Controller = barAndDockingController;
      barManager.DockControls.Add(this.barDockControlTop);
      barManager.Form = this;
      barManager.MaxItemId = 0;
      barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.None;
      // 
      // toolBar
      // 
      toolBar.BarName = "toolBar";
      toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
      toolBar.DockCol = 0;
      toolBar.DockRow = 0;
      toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      toolBar.OptionsBar.AllowQuickCustomization = false;
      toolBar.OptionsBar.DisableClose = true;
      toolBar.OptionsBar.DisableCustomization = true;
      toolBar.OptionsBar.DrawDragBorder = false;
      toolBar.OptionsBar.UseWholeRow = true;
      // 
      // barAndDockingController
      // 
      barAndDockingController.PropertiesBar.AllowLinkLighting = false;
      barAndDockingController.PropertiesBar.ScaleIcons = false;
      // 
      // OutputControl
      //
      this.BackColor = SystemColors.ControlDark;
      Controls.AddRange(new Control[] { barDockControlTop });
      this.Name = "OutputControl";
      this.HandleCreated += new EventHandler(OutputControl_HandleCreated);
      this.Resize += new EventHandler(OutputControl_Resize);
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion

    #region Commands handlers

    private void CutPaste_Update(ICommand command, ref CommandStatus status, object instance) {
      // Hides Cut and Paste whatever the status is.
      command.Visible = false;
    }

    private void ClearAll_Update(ICommand command, ref CommandStatus status, object instance) {
      // Enabled only when the editor holds text; the invoke handler clears the active pane through
      // the output service rather than the editor.
      command.Enabled = (!edOutput.IsEmpty);
      command.Visible = true;
    }

    private void ClearAll_Invoke(ICommand command, ref CommandStatus status, object instance) {      
      ServiceManager.Output.Clear(ServiceManager.Output.ActivePane);
    }

    private void GoToError_Update(ICommand command, ref CommandStatus status, object instance) {
      // Re-evaluated from the current caret line, so the command is enabled only on a line that
      // holds a navigable error.
      command.Enabled = CanGotoError(GetCurrentLine());
      command.Visible = true;
    }

    private void GoToError_Invoke(ICommand command, ref CommandStatus status, object instance) {
      GoToError(GetCurrentLine());
    }

    #endregion

    #region Event handlers

    private void OutputControl_Resize(object sender, EventArgs e) {
      Control editor = edOutput as Control;
      // Repaints the editor after the window changes size.
      if (editor != null)
        editor.Refresh();
    }

    private void contextTabMenu_Popup(object sender, CancelEventArgs e) {
      // Before the menu opens, each button's Down state is set from whether its toolbar item,
      // found by name through the Tag, is currently Always visible.
      foreach (DevExpress.XtraBars.BarButtonItemLink itemLink in contextTabMenu.ItemLinks)
        itemLink.Item.Down = (barManager.Items[((DevExpress.XtraBars.BarItem)itemLink.Item.Tag).Name].Visibility == DevExpress.XtraBars.BarItemVisibility.Always);
    }

    private void menuItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
      // Toggles the toolbar item's visibility together with its pane's Visible flag.
      DevExpress.XtraBars.BarItem currentItem = e.Item.Tag as DevExpress.XtraBars.BarItem;
      int visItems = 0;
      foreach (DevExpress.XtraBars.LinkPersistInfo link in toolBar.LinksPersistInfo)
        if (link.Item.Visibility == DevExpress.XtraBars.BarItemVisibility.Always)
          visItems++;
      // Hiding the last visible item is refused: with visItems 1 and the clicked item visible,
      // nothing changes.
      if ((visItems == 1) && (currentItem.Visibility == DevExpress.XtraBars.BarItemVisibility.Always))
        return;
      if (currentItem.Visibility == DevExpress.XtraBars.BarItemVisibility.Always) {
        currentItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
        ((OutputPane)currentItem.Tag).Visible = false;
      }
      else {
        currentItem.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
        ((OutputPane)currentItem.Tag).Visible = true;
      }
      // If the toggled pane was active, the active pane becomes the last Always-visible item in
      // toolbar order, since the loop does not break; otherwise a pane that was just shown becomes
      // active.
      if (currentItem.Name == ServiceManager.Output.ActivePane) {
        foreach (DevExpress.XtraBars.LinkPersistInfo link in toolBar.LinksPersistInfo)
          if (link.Item.Visibility == DevExpress.XtraBars.BarItemVisibility.Always)
            ServiceManager.Output.ActivePane = link.Item.Name;
      }
      else if (currentItem.Visibility == DevExpress.XtraBars.BarItemVisibility.Always) {
        ServiceManager.Output.ActivePane = currentItem.Name;
      }      
    }

    private void barItem_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
      ((DevExpress.XtraBars.BarCheckItem)e.Item).Checked = true;
      // Sets the pane name as the service's active pane; CheckPane unchecks the other items when
      // UpdatePane runs.
      ServiceManager.Output.ActivePane = e.Item.Name;
    }

    private void edOutput_MouseAction(object sender, TextMouseEventArgs e) {
      // A left double-click jumps to the error on the caret line.
      if (e.MouseDown && (e.Button == MouseButtons.Left) && e.DoubleClick)
        GoToError(GetCurrentLine());
      else if (!e.MouseDown) {
        StudioOutputPane pane = ((OutputService)ServiceManager.Output).GetPane(ServiceManager.Output.ActivePane) as StudioOutputPane;
        if ((pane != null) && pane.IsGroup) {
          pane.CarriagePosition = edOutput.CaretPosition;
          pane.ToScroll = false;
        }
      }
    }

    private void OutputControl_HandleCreated(object sender, EventArgs e) {
      // Loads the active pane once the window handle exists.
      this.OutputControl_UpdatePane(this, EventArgs.Empty);
    }

    private void OutputControl_UpdatePane(object sender, EventArgs e) {
      StudioOutputPane pane = ((OutputService)ServiceManager.Output).GetPane(ServiceManager.Output.ActivePane) as StudioOutputPane;
      if (pane == null)
        return;

      CheckPane(pane.Name);
      if (edOutput != null) {
        edOutput.Text = pane.Text.ToString();
        Point p = pane.CarriagePosition;
        // (-1, -1) means the pane has no saved caret; the caret then goes to the last line and
        // keeps its column.
        if ((p.X == -1) && (p.Y == -1))
          edOutput.CaretPosition = new Point(edOutput.CaretPosition.X, edOutput.LinesCount - 1);
        else
          edOutput.CaretPosition = p;
      }
    }

    private void OutputControl_TextFlushed(object sender, OutputEventArgs e) {      
      // Text flushed after the control is disposed is ignored.
      if(IsDisposed)
        return;

      // Works on the pane named in the event, which may differ from the active pane the editor is
      // showing.
      StudioOutputPane pane = ((OutputService)ServiceManager.Output).GetPane(e.Pane) as StudioOutputPane;
      // A caret on the last line turns auto-scroll back on: with LinesCount 10 and caret Y 9,
      // ToScroll becomes true.
      if (!pane.ToScroll && (!(edOutput.CaretPosition.Y < (edOutput.LinesCount - 1))))
        pane.ToScroll = true;

      // A refresh replaces the whole text and moves the caret to e.Line unconditionally; an append
      // moves it only when ToScroll is set, and e.Line of -1 leaves the caret where it is.
      if (e.Refresh) {
        edOutput.Text = pane.Text.ToString();
        if (e.Line > -1)
          edOutput.CaretPosition = new Point(edOutput.CaretPosition.X, e.Line);
      }
      else if (!String.IsNullOrEmpty(e.Text)) {
        edOutput.AppendText(e.Text);
        if ((e.Line > -1) && pane.ToScroll)
          edOutput.CaretPosition = new Point(edOutput.CaretPosition.X, e.Line);
      }

      // Saved so UpdatePane can restore this caret when the pane is shown again.
      pane.CarriagePosition = edOutput.CaretPosition;
    }

    #endregion

  }

  #endregion
}
