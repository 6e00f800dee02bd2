/*
 * Wraps a syntax-highlighting text editor with an optional navigation bar of two image combo
 * boxes, filled from the source's navigation bar provider. The object combo lists level-0
 * declarations and the member combo lists level-1 declarations for the chosen object. Caret moves
 * restart a 300 ms timer whose tick moves the combo selections to the caret, while choosing a
 * combo item navigates the editor to that declaration. The flags navigateToEditor and
 * navigateToCombos keep these two directions from feeding back into each other. Source must be
 * assigned before the bar is shown, because its provider supplies the combo items and images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.Common;
using Devart.Shell.LanguageService;
using Devart.Shell.Controls;
using Devart.Shell.Repository;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using VelneNo.Editor;
using VelneNo.Editor.TextSource;
using VelneNo.Syntax.CodeCompletion;
using XControls = DevExpress.XtraEditors.Controls;

namespace Devart.Shell
{
  internal class CodeEditor : TextEditor, ICodeEditor
  {
    private Panel pnlCombo;
    private ImageComboBoxEdit cbObjects;
    private ImageComboBoxEdit cbMembers;
    private ICodeNavigationBarProvider navigationBarProvider;
    private ISource source;
    /// <summary>
    /// ComboChanged moves the editor only while this is true, and UpdateCombosUISelection clears it
    /// while it sets the combo selections from the caret.
    /// </summary>
    private bool navigateToEditor;
    /// <summary>
    /// Cleared while ComboChanged navigates the editor, so the caret move that results does not
    /// restart the navigation timer.
    /// </summary>
    private bool navigateToCombos;
    /// <summary>
    /// Created only together with the navigation bar in InitializeComponent, and used to delay the
    /// combo refresh until the caret has settled.
    /// </summary>
    private Timer navigationTimer;

    #region Construction and destruction

    public CodeEditor()
    {
      navigateToEditor = true;
      navigateToCombos = true;
      syntaxEdit.Gutter.Visible = false;
      syntaxEdit.AllowBreakpoints = true;
      // Contour drawing is switched on for every edit view that shares the source, which is also
      // what SetProperty does for DrawStatementContours.
      foreach (CustomSyntaxEdit edit in syntaxEdit.Source.Edits)
      {
        edit.IsContoursEnabled = true;
      }

      // register commands
      RegisterCommandHandlers("MoveToNavigationBar", "TextEditor", MoveToDropDown_Invoke, MoveToDropDown_Update);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // destroy timer
        if (navigationTimer != null)
        {
          // The provider is released inside this block because it is attached in
          // InitializeComponent, the same method that creates the timer.
          navigationTimer.Tick -= navigationTimer_Tick;
          navigationTimer.Dispose();
          navigationTimer = null;

          // destroy navigation bars provider
          if (navigationBarProvider != null)
            navigationBarProvider.SynchRequired -= navigationBarProvider_SynchRequired;
          ((IDisposable)navigationBarProvider).Dispose();
        }

        // destroy combos
        if (cbMembers != null)
        {
          // Combo handlers are detached before base disposal, so no CloseUp or KeyDown event
          // reaches an editor that is being torn down.
          cbMembers.CloseUp -= combo_CloseUp;
          cbMembers.KeyDown -= combo_KeyDown;
        }
        if (cbObjects != null)
        {
          cbObjects.CloseUp -= combo_CloseUp;
          cbObjects.KeyDown -= combo_KeyDown;
        }

        // destroy source
        if (source != null)
        {
          ((IDisposable)source).Dispose();
          source = null;
        }
      }

      base.Dispose(disposing);    // Always call ancestor.
    }

    #endregion

    #region Initialization

    internal override bool ShowNavigationBar
    {
      set
      {
        // A request for the bar is dropped when the source has no navigation bar provider. The
        // combos are built lazily the first time the bar is both wanted and allowed, and later
        // calls only re-evaluate its visibility.
        value &= source.CodeNavigationBarProvider != null;
        base.ShowNavigationBar = value;
        if (value && AllowNavigationBar && pnlCombo == null)
        {
          InitializeComponent();
          InitializeStrings();
        }
        if (pnlCombo != null)
          TryShowNavigationBar();
      }
    }

    internal override bool HideNavigationBarIfEmpty
    {
      set
      {
        base.HideNavigationBarIfEmpty = value;
        if (pnlCombo != null)
          TryShowNavigationBar();
      }
    }

    bool IsNavigationBarVisible
    {
      get { return pnlCombo != null && pnlCombo.Visible; }
    }

    /// <summary>
    /// With HideNavigationBarIfEmpty set, a bar whose object combo holds fewer than two items is
    /// hidden, because there is nothing to choose between. Stopping the timer drops any pending
    /// caret refresh, and OnSizeChanged lays the combos out for the new visibility.
    /// </summary>
    private void TryShowNavigationBar()
    {
      bool visible = ShowNavigationBar;
      if (HideNavigationBarIfEmpty)
      {
        if (visible && cbObjects.Properties.Items.Count < 2)
          visible = false;
      }
      pnlCombo.Visible = visible;
      navigationTimer.Stop();
      OnSizeChanged(null);
    }

    /// <summary>
    /// Builds the panel, both combos and the timer, binds them to the source's provider, then fills
    /// the object combo with level-0 items. The final UpdateComboUI calls TryShowNavigationBar, so
    /// cbObjects and the timer must already exist when it runs.
    /// </summary>
    private void InitializeComponent()
    {
      // 
      // pnlCombo
      // 
      this.pnlCombo = new System.Windows.Forms.Panel();
      this.cbMembers = new DevExpress.XtraEditors.ImageComboBoxEdit();
      this.cbObjects = new DevExpress.XtraEditors.ImageComboBoxEdit();
      navigationTimer = new Timer();
      this.pnlCombo.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cbMembers.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbObjects.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // pnlCombo
      // 
      this.pnlCombo.Controls.Add(this.cbMembers);
      this.pnlCombo.Controls.Add(this.cbObjects);
      this.pnlCombo.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnlCombo.Location = new System.Drawing.Point(0, 0);
      this.pnlCombo.Name = "pnlCombo";
      this.pnlCombo.Size = new System.Drawing.Size(904, 26);
      this.pnlCombo.TabIndex = 3;
      // 
      // cbMembers
      // 
      this.cbMembers.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.cbMembers.EditValue = "";
      this.cbMembers.Location = new System.Drawing.Point(464, 2);
      this.cbMembers.Name = "cbMembers";
      this.cbMembers.ToolTip = "Subobjects";
      this.cbMembers.Properties.AutoComplete = true;
      this.cbMembers.Properties.BorderStyle = XControls.BorderStyles.Office2003;
      this.cbMembers.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbMembers.Size = new System.Drawing.Size(440, 22);
      this.cbMembers.TabIndex = 2;
      this.cbMembers.CloseUp += this.combo_CloseUp;
      this.cbMembers.KeyDown += this.combo_KeyDown;
      // 
      // cbObjects
      // 
      this.cbObjects.EditValue = "";
      this.cbObjects.Location = new System.Drawing.Point(0, 2);
      this.cbObjects.Name = "cbObjects";
      this.cbObjects.ToolTip = "Objects";
      this.cbObjects.Properties.AutoComplete = true;
      this.cbObjects.Properties.BorderStyle = XControls.BorderStyles.Office2003;
      this.cbObjects.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbObjects.Size = new System.Drawing.Size(456, 22);
      this.cbObjects.TabIndex = 1;
      this.cbObjects.CloseUp += this.combo_CloseUp;
      this.cbObjects.KeyDown += this.combo_KeyDown;
      // 
      // navigationTimer
      // 
      this.navigationTimer.Interval = 300;
      this.navigationTimer.Tick += navigationTimer_Tick;
      // 
      // CodeEditor
      // 
      this.Controls.Add(this.pnlCombo);
      this.pnlCombo.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.cbMembers.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbObjects.Properties)).EndInit();
      this.ResumeLayout(false);

      navigationBarProvider = source.CodeNavigationBarProvider;
      navigationBarProvider.SynchRequired += navigationBarProvider_SynchRequired;
      cbObjects.Properties.SmallImages = navigationBarProvider.ImageList;
      cbMembers.Properties.SmallImages = navigationBarProvider.ImageList;
      ServiceManager.Windows.AdjustControlsStyle(pnlCombo);
      OnSizeChanged(null);
      components.Add(cbMembers);
      components.Add(cbObjects);

      pnlCombo.Height = cbObjects.Height + 4;

      UpdateComboUI(cbObjects, navigationBarProvider.GetItems(0));
    }

    /// <summary>
    /// Replaces the designer tooltips with resource strings, so it must run after
    /// InitializeComponent has created the combos.
    /// </summary>
    private void InitializeStrings()
    {
      cbMembers.ToolTip = TextEditorRes.CodeEditor_cbMembers_ToolTip;
      cbObjects.ToolTip = TextEditorRes.CodeEditor_cbObjects_ToolTip;
    }

    #endregion

    #region Navigation support

    /// <summary>
    /// Stores each declaration as its item's Value so the selection handlers can read it back. Item
    /// text is formatted with level 0 for the object combo and level 1 for the member combo.
    /// </summary>
    private void UpdateComboUI(ImageComboBoxEdit cbEdit, IDeclarationList declarations)
    {
      ImageComboBoxItemCollection items = cbEdit.Properties.Items;
      // Clearing first keeps repeated refreshes from piling up duplicate entries.
      items.Clear();
      foreach (IDeclaration declaration in declarations)
      {
        ImageComboBoxItem item = new ImageComboBoxItem(navigationBarProvider.FormatItemText(cbEdit == cbObjects ? 0 : 1, declaration), declaration.ImageIndex);
        item.Value = declaration;
        items.Add(item);
      }
      // Visibility is re-checked here because the item count decides whether an empty bar is
      // hidden.
      TryShowNavigationBar();
    }

    /// <summary>
    /// The provider is first moved to the caret and the matching object is selected. The member
    /// list is then refilled for that object before its selection is set, so the member index
    /// refers to the new items.
    /// </summary>
    private void UpdateCombosUISelection()
    {
      navigateToEditor = false;
      navigationBarProvider.Synchronize(CaretPosition);
      cbObjects.SelectedIndex = navigationBarProvider.GetSelectedIndex(0);
      UpdateComboUI(cbMembers, navigationBarProvider.GetItems(1));
      cbMembers.SelectedIndex = navigationBarProvider.GetSelectedIndex(1);
      navigateToEditor = true;
    }

    /// <summary>
    /// Navigates through the declaration's root scope and then resynchronizes the provider with the
    /// new caret. Choosing an object also refills the member combo. A null declaration skips
    /// navigation, but gotoEditor still returns focus to the text.
    /// </summary>
    private void ComboChanged(ComboBoxEdit combo, IDeclaration declaration, bool gotoEditor)
    {
      if (declaration != null)
      {
        if (navigateToEditor)
        {
          navigateToCombos = false;
          // Select declaration and keep focus
          declaration.Scope.RootScope.Navigate(declaration);
          navigationBarProvider.Synchronize(CaretPosition);
          navigateToCombos = true;
        }
        if (combo == cbObjects)
          UpdateComboUI(cbMembers, navigationBarProvider.GetItems(1));
      }

      if (gotoEditor)
        SyntaxEdit.Select();
    }

    private void combo_CloseUp(object sender, CloseUpEventArgs e)
    {
      IDeclaration declaration = null;
      // Only a normal close on an image item counts as a choice. Any other close passes null,
      // which just refocuses the editor.
      if (e.CloseMode == PopupCloseMode.Normal && e.Value is ImageComboBoxItem)
        declaration = (IDeclaration)((ImageComboBoxItem)e.Value).Value;

      ComboChanged((ComboBoxEdit)sender, declaration, true);
    }

    private void combo_KeyDown(object sender, KeyEventArgs e)
    {
      ImageComboBoxEdit cbEdit = (ImageComboBoxEdit)sender;
      // While the popup is closed, Down opens it and an unmodified Return or Tab commits the
      // current item. Return always moves focus to the editor; Tab does so only from the member
      // combo.
      if (!cbEdit.IsPopupOpen)
      {
        if (e.KeyCode == Keys.Down)
        {
          cbEdit.ShowPopup();
        }
        else if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
          if (e.Modifiers == 0)
          {
            IDeclaration declaration = null;
            if (cbEdit.SelectedIndex >= 0)
              declaration = (IDeclaration)((ImageComboBoxItem)cbEdit.Properties.Items[cbEdit.SelectedIndex]).Value;
            ComboChanged(cbEdit, declaration, e.KeyCode == Keys.Return || cbEdit == cbMembers);
          }
      }
    }

    /// <summary>
    /// After a caret position change, the navigation timer will be activated for 
    /// updating combo boxes with small delay. 
    /// </summary>
    protected override void OnCaretPositionChanged(bool textChanged)
    {
      // Restarting instead of only starting pushes the refresh 300 ms past the last caret move, so
      // a burst of moves leads to a single update.
      if (ShowNavigationBar && navigateToCombos)
      {
        navigationTimer.Stop();
        navigationTimer.Start();
      }
      base.OnCaretPositionChanged(textChanged);
    }

    /// <summary>
    /// Invoke a synchronization of the combo boxes.
    /// Stop the timer after a tick.
    /// </summary>
    private void navigationTimer_Tick(object sender, EventArgs e)
    {
      UpdateCombosUISelection();
      navigationTimer.Stop();
    }

    /// <summary>
    /// Full synchronization of the combo boxes with the editor action.
    /// </summary>
    private void navigationBarProvider_SynchRequired(object sender, EventArgs e)
    {
      // Disable redrawing.
      IDeclarationList objectList = navigationBarProvider.GetItems(0);
      // The object list is fetched before redraw is turned off on both the text control and this
      // control. The finally block turns redraw back on and repaints the children even if
      // refilling throws.
      UnsafeNativeMethods.SendMessage(syntaxEdit.Handle, UnsafeNativeMethods.WM_SETREDRAW, 0, 0);
      UnsafeNativeMethods.SendMessage(Handle, UnsafeNativeMethods.WM_SETREDRAW, 0, 0);
      try
      {
        UpdateComboUI(cbObjects, objectList);
        UpdateCombosUISelection();
      }
      finally
      {
        // Enable redrawing.
        UnsafeNativeMethods.SendMessage(syntaxEdit.Handle, UnsafeNativeMethods.WM_SETREDRAW, 1, 0);
        UnsafeNativeMethods.SendMessage(Handle, UnsafeNativeMethods.WM_SETREDRAW, 1, 0);
        Invalidate(true);
      }
    }

    #endregion

    protected override void OnSizeChanged(EventArgs e)
    {
      base.OnSizeChanged(e);
      if (IsNavigationBarVisible)
      {
        pnlCombo.SuspendLayout();
        // Splits the width between the two combos with a 6-pixel gap. At Width 904 each combo gets
        // 904/2-3 = 449 pixels and cbMembers starts at 449+6 = 455, since cbObjects sits at left
        // 0.
        int width = Width / 2 - 3;
        cbObjects.Width = width;
        cbMembers.Width = width;
        cbMembers.Left = cbObjects.Left + width + 6;
        pnlCombo.ResumeLayout();
      }
    }

    protected override void OnSourceStateChanged(NotifyEventArgs e)
    {
      base.OnSourceStateChanged(e);
      // Any edit notification from the text source marks the owning source dirty.
      if ((e.State & NotifyState.Edit) != 0)
        if (source != null)
          source.IsDirty = true;
    }

    public ISource Source
    {
      get { return source; }
      set
      {
        // The old source is detached from this editor before the new one is attached and bound to
        // the text control. If a help context already exists, it gains the new source's help as a
        // sub-context.
        if (source != value)
        {
          if (source != null)
            source.Editor = null;
          source = value;
          if (source != null)
          {
            source.Editor = this;
            syntaxEdit.CodeSource = source;
            if (helpContext != null)
            {
              IHelpContextProvider provider = source as IHelpContextProvider;
              if (provider != null && provider.HelpContext != null)
                helpContext.SubContexts.Add(provider.HelpContext);
            }
          }
        }
      }
    }

    /// <summary>
    /// Customized attributes.
    /// </summary>
    /// <param name="propertyName">Attribute name.</param>
    /// <returns>Value.</returns>
    public override object GetProperty(string propertyName)
    {
      // Reads the setting from the main view only, whereas SetProperty writes it to every view.
      if (propertyName == "DrawStatementContours")
        return syntaxEdit.IsContoursEnabled;
      return base.GetProperty(propertyName);
    }

    public override void ReplaceText(Point startPos, Point endPos, string text)
    {
      // ISource will accept Undo-action on its own.
      ((ITextNotify)syntaxEdit.Source).State &= ~NotifyState.Undo;
      base.ReplaceText(startPos, endPos, text);
      // Text replaced through this method also marks the source dirty.
      if (source != null)
        source.IsDirty = true;
    }

    public override void SetProperty(string propertyName, object value)
    {
      if (propertyName == "DrawStatementContours")
      {
        foreach (CustomSyntaxEdit edit in syntaxEdit.Source.Edits)
        {
          edit.IsContoursEnabled = (bool)value;
        }
      }
      else
        base.SetProperty(propertyName, value);
    }

    protected override IHelpContext CreateHelpContext()
    {
      IHelpContext context = base.CreateHelpContext();
      // The source's own help context, when it has one, is nested under the editor's context.
      if (source != null)
      {
        IHelpContextProvider provider = source as IHelpContextProvider;
        if (provider != null && provider.HelpContext != null)
          context.SubContexts.Add(provider.HelpContext);
      }
      return context;
    }

    #region Actions

    public void CommentCode()
    {
      StartCompoundAction(TextEditorSR.CommentBlockAction);
      try
      {
        // With no selection, the caret line is selected so the command still acts on one line. The
        // compound action, closed in finally even if commenting throws, makes the change undo as a
        // single step.
        if (SyntaxEdit.Selection.IsEmpty)
          SyntaxEdit.SelectLine();
        SyntaxEdit.Selection.CommentSelection();
        SyntaxEdit.AdjustSelection();
      }
      finally
      {
        FinishCompoundAction();
      }
    }

    public void InsertCodeSnippet(object codeSnippet)
    {
      if (codeSnippet == null)
        SyntaxEdit.CodeSnippets();
      else
        SyntaxEdit.InsertCodeSnippet(codeSnippet as ICodeSnippet, syntaxEdit.Position, syntaxEdit.Position, false);
    }

    public void ToggleOutlining(bool currentBlockOnly)
    {
      foreach (CustomSyntaxEdit edit in syntaxEdit.Source.Edits)
      {
        if (edit.Outlining != null && edit.Outlining.AllowOutlining)
        {
          if (currentBlockOnly)
          {
            if (edit.Outlining.IsCollapsed(edit.Position.Y))
              edit.Outlining.Expand(edit.Position.Y);
            else
              edit.Outlining.Collapse(edit.Position.Y);
          }
          else
          {
            edit.Outlining.ToggleOutlining();
          }
        }
      }
    }

    public void UncommentCode()
    {
      StartCompoundAction(TextEditorSR.UncommentBlockAction);
      try
      {
        if (SyntaxEdit.Selection.IsEmpty)
          SyntaxEdit.SelectLine();
        else
        {
          int startPos, endPos;
          // If the display line at the bottom of the selection has a selected range, the selection
          // is first extended to that line's end before uncommenting.
          if (SyntaxEdit.Selection.GetSelectionForLine(SyntaxEdit.DisplayLines.PointToDisplayPoint(0, SyntaxEdit.Selection.SelectionRect.Bottom).Y, out startPos, out endPos))
            SyntaxEdit.Selection.SelectLineEnd();
        }
        SyntaxEdit.Selection.UncommentSelection();
        SyntaxEdit.AdjustSelection();
      }
      finally
      {
        FinishCompoundAction();
      }
    }

    public override void FinishCompoundAction()
    {
      // Once the source is dirty, the Undo flag is cleared before closing the compound action, in
      // the same way ReplaceText clears it.
      if (source != null && source.IsDirty)
        ((ITextNotify)syntaxEdit.Source).State &= ~NotifyState.Undo;
      base.FinishCompoundAction();
    }
    #endregion

    #region Properties

    public override string CurrentWord
    {
      // Asks the source's lexer for the word on the caret's line at the caret column, so a source
      // must be set.
      get { return source.Lexer.GetWord(syntaxEdit.Source.Lines.GetItem(CaretPosition.Y), CaretPosition.X); }
    }

    private void MoveToDropDown_Update(ICommand command, ref CommandStatus status, object instance)
    {
      // The command is enabled only while the bar is shown, and the status is reset to 0.
      command.Enabled = IsNavigationBarVisible;
      status = 0;
    }

    private void MoveToDropDown_Invoke(ICommand command, ref CommandStatus status, object instance)
    {
      cbObjects.Focus();
    }

    bool IIntellisenseProvider.Enabled
    {
      get { return true; }
    }

    #endregion

    #region AutoComplete implementation

    public void CompleteWord()
    {
      // Does nothing without a source. The lock serializes completion with any other code that
      // locks the same source, and the compound action groups the inserted text into one undo
      // step.
      if (source == null)
        return;
      StartCompoundAction(TextEditorSR.AutoCompletionAction);
      lock (source)
      {
        try
        {
          SyntaxEdit.CompleteWord();
        }
        finally
        {
          FinishCompoundAction();
        }
      }
    }

    public void MemberList()
    {
      // Skips the call while the completion box is already open, so the list is not requested
      // again.
      if (!SyntaxEdit.CodeCompletionBox.Visible)
        SyntaxEdit.ListMembers();
    }

    public void ParameterInfo()
    {
      SyntaxEdit.ParameterInfo();
    }

    public void QuickInfo()
    {
      SyntaxEdit.ShowQuickInfo(false);
    }

    /// <summary>
    /// The explicit ITextEditor events forward to the control's own KeyUp and KeyDown, so interface
    /// subscribers receive the standard control events.
    /// </summary>
    event KeyEventHandler ITextEditor.KeyUp
    {
      add
      {
        KeyUp += value;
      }
      remove
      {
        KeyUp -= value;
      }
    }

    event KeyEventHandler ITextEditor.KeyDown
    {
      add
      {
        KeyDown += value;
      }
      remove
      {
        KeyDown -= value;
      }
    }

#endregion
  }
}
