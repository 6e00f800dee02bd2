/*
 * Hosts a wizard in a modal dialog. StartExecution binds the wizard, sizes the form for the
 * navigator, sizing and template options, shows the first page and then blocks in ShowDialog.
 * Button clicks, list clicks and wizard events lead to NextPage, PrevPage, Finish, Cancel or
 * GotoPage. Each asks the wizard to move, then swaps the current page control into pnPage and
 * refreshes the step list, the Finish text and the accept button. The action flags computed before
 * each forward move are read again when the wizard reports that execution is done.
 */
namespace Devart.Shell.Wizards
{

  #region using

  using System;
  using System.Drawing;
  using System.Windows.Forms;

  using DevExpress.XtraEditors;

  using Devart.Shell.Utils;
  using Devart.Shell.Controls;

  using System.Collections.Generic;
  using System.ComponentModel;

  #endregion

  public partial class WizardForm : SizeableDialog
  {
    #region Fields

    Panel pnBanner;
    LineControl upLine;
    Label lbStep;
    Label lbDescription;
    LineControl bottomLine;
    SimpleButton btBack;
    SimpleButton btNext;
    SimpleButton btCancel;
    SimpleButton btHelp;
    SimpleButton btFinish;
    SimpleButton btSaveTemplate;
    WizardListBox lbxPages;
    Panel pnNavigator;
    Panel pnPage;

    /// <summary>
    /// Assigned only in StartExecution; RegistryBranch, FinishAsClose and Subscribe read it, so
    /// they need StartExecution to have run.
    /// </summary>
    Wizard wizard;
    /// <summary>
    /// Re-entrancy guard set by NextClicked while NextPage runs, so a further Next click during
    /// that call is ignored. Application.DoEvents in NextPage can deliver such a click.
    /// </summary>
    bool innerNextClicked;
    /// <summary>
    /// Set from the Restart flag in wizard_ExecutionDone and cleared when NextPage reaches a page;
    /// while it is set, CheckActions yields no actions.
    /// </summary>
    bool restarting;
    /// <summary>
    /// Maps each button to the flag used to fetch its wizard-specific text and hint.
    /// </summary>
    Dictionary<Control, WizardButtons> buttons;

    /// <summary>
    /// Index in lbxPages of the current step, as returned by wizard.GetSteps; a list click on this
    /// index is ignored.
    /// </summary>
    int currentBranchStep = -1;
    /// <summary>
    /// Computed at the start of each forward move and read later by wizard_ExecutionDone to decide
    /// whether to close after a restart.
    /// </summary>
    Actions action = Actions.None;

    /// <summary>
    /// Finish button text whenever the wizard is not in the close-only state; StartExecution
    /// replaces it.
    /// </summary>
    string actionText = WizardSR.WizardExecuteBtnText;
    private Panel pnLeftIndent;
    private Panel pnBottomIndent;
    private ToolTip toolTip;
    #endregion Fields

    #region Construction

    public WizardForm()
    {
      InitializeComponent();

      InitializeStrings();

      // For a Russian UI locale, widens the page list by 14 px, its panel by 14 px and the Save
      // Template button by 15 px.
      if (!DesignMode && ServiceManager.Shell.LocaleInfo.TwoLetterISOLanguageName.Equals("ru", StringComparison.InvariantCultureIgnoreCase))
      {
        lbxPages.Size = new Size(129, 300);
        pnNavigator.Size = new Size(130, 319);
        btSaveTemplate.Size = new Size(110, 25);
      }

      Font = WinUtils.FontTahoma;
      lbStep.Font = WinUtils.FontTahomaBold;

      LayoutInfo = LayoutInfo.AutoSizeMode;

      buttons = new Dictionary<Control, WizardButtons>(5);
      buttons.Add(btBack, WizardButtons.Back);
      buttons.Add(btNext, WizardButtons.Next);
      buttons.Add(btCancel, WizardButtons.Cancel);
      buttons.Add(btFinish, WizardButtons.Finish);
      buttons.Add(btSaveTemplate, WizardButtons.AllowTemplate);
    }

    #endregion Construction

    #region Overrides

    /// <summary>
    /// Lays out Finish, Next and Back leftwards from Cancel, with 8 px gaps except a 4 px gap
    /// before Back. Example: with Cancel at left 415 and all widths 75, Finish moves to 332, Next
    /// to 249 and Back to 170.
    /// </summary>
    protected override void AdjustControls()
    {
      const int hspace = 8;

      btFinish.Location = new Point(btCancel.Left - btFinish.Width - hspace, btFinish.Top);
      btNext.Location = new Point(btFinish.Left - btNext.Width - hspace, btNext.Top);
      btBack.Location = new Point(btNext.Left - btBack.Width - hspace / 2, btBack.Top);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        Subscribe(false);

        // The page control is removed before base disposal, so disposing the form's control tree
        // does not dispose the page.
        Control current = FindPageControl();
        if (current != null)
          pnPage.Controls.Remove(current);
      }

      base.Dispose(disposing);
    }

    protected override string HelpKeyword
    {
      get
      {
        if (CurrentPage != null)
          return CurrentPage.HelpKeyword;
        else
          return base.HelpKeyword;
      }
    }

    protected override string RegistryBranch
    {
      get
      {
        return wizard.Name;
      }
    }

    #endregion Overrides

    #region private properties

    /// <summary>
    /// True only when Steps is exactly Close, not when Close is combined with other flags.
    /// </summary>
    private bool FinishAsClose
    {
      get
      {
        return wizard.Steps == UISequenceSteps.Close;
      }
    }

    private IWizardPage CurrentPage
    {
      get
      {
        return wizard.CurrentPage;
      }
    }

    #endregion private properties



    #region public methods

    /// <summary>
    /// Call order matters here: the wizard is bound first, then texts and events are set up, then
    /// the layout, then the first page, and only then the dialog is shown. Throws
    /// NotSupportedException when template saving is allowed without navigation.
    /// </summary>
    public void StartExecution(IWizard wizardToExecute, bool showNavigationButtons, string actionText)
    {
      wizard = (Wizard)wizardToExecute;

      Text = wizard.Caption;

      this.actionText = actionText;
      btFinish.Text = actionText;
      if (!string.IsNullOrEmpty(wizard.SaveTemplateCaption))
        btSaveTemplate.Text = wizard.SaveTemplateCaption;

      btBack.Visible = btNext.Visible = showNavigationButtons;

      Subscribe(true);

      foreach (KeyValuePair<Control, WizardButtons> item in buttons)
      {
        SetButtonText(item.Key, item.Value);
        SetButtonHint(item.Key, item.Value);
      }

      bool isSizable = wizard.Sizable;
      bool isNavigationSupported = wizard.IsNavigationSupported;
      bool allowSaveTemplate = wizard.AllowSaveTemplate;

      if (!isNavigationSupported && allowSaveTemplate)
        throw new NotSupportedException();

      if (isNavigationSupported)
      {
        Width += pnNavigator.Width;
        pnPage.Left = pnNavigator.Width;
        pnPage.Width -= pnNavigator.Width;

        // Sets the form height so that the page area's width-to-height ratio is about 1.37.
        // Example: a 380-wide page gives 380 / 1.37, truncated to 277, so the form grows by 277
        // minus the current page height. The form shrinks if that difference is negative.
        int height = ((int)(pnPage.Width / 1.37)) - pnPage.Height;
        Height += height;

        pnNavigator.Visible = true;

        if (!isSizable)
        {
          // A fixed dialog swaps the Help button for the caption-bar help button, which Windows
          // shows only while the minimize and maximize boxes are off. Save Template then takes the
          // Help button's old spot.
          btHelp.Visible = false;
          HelpButton = true;

          if (allowSaveTemplate)
            btSaveTemplate.Location = btHelp.Location;
        }
        else
        {
          if (!allowSaveTemplate)
            btHelp.Left += pnNavigator.Width;
        }

        if (allowSaveTemplate)
        {
          btSaveTemplate.Visible = true;

          // Undocked and stopped at the bottom line, so the navigator no longer covers the
          // bottom-left strip where Save Template sits.
          pnNavigator.Dock = DockStyle.None;
          pnNavigator.Height = bottomLine.Bounds.Top - pnNavigator.Top;
          pnNavigator.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
        }

        // Subscribed only when navigation is supported.
        wizard.SequenceChanged += wizard_SequenceChanged;
      }

      if (isSizable)
      {
        FormBorderStyle = FormBorderStyle.Sizable;

        LayoutInfo = LayoutInfo.MacroLocationsResizeableMode;

        MaximizeBox = true;

        // The minimum size is the current size plus the correction offset. Example: 614x400 with
        // correction (-100, -50) gives 514x350.
        if (wizard.MinimalSizeCorrection == Point.Empty)
          MinimumSize = Size;
        else
          MinimumSize = new Size(Size.Width + wizard.MinimalSizeCorrection.X,
            Size.Height + wizard.MinimalSizeCorrection.Y);
      }
      else
      {
        if (wizard.MinimalSizeCorrection != Point.Empty)
          Size = new Size(Size.Width + wizard.MinimalSizeCorrection.X,
            Size.Height + wizard.MinimalSizeCorrection.Y);

        // At a client width of 497 the description is 370 wide, and each extra client pixel adds
        // one. Example: a client width of 613 gives 486.
        lbDescription.Size = new Size(370 + ClientSize.Width - 497, 35);
      }

      // No page is shown yet, so CheckActions returns None and this only moves to the first page.
      NextPage();

      ShowDialog(ServiceManager.Windows.DialogOwner);
    }

    #endregion public methods

    #region Event Handlers

    protected override bool ProcessKeyPreview(ref Message msg)
    {
      // On Escape while the wizard only needs closing, the result is set to OK before the key is
      // processed further.
      if (msg.Msg == 0x100 /*WM_KEYDOWN*/ && (int)msg.WParam == 0x1B /*VK_ESC*/ && FinishAsClose)
        DialogResult = DialogResult.OK;

      return base.ProcessKeyPreview(ref msg);
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);

      // Re-pins the list 2 px inside the navigator after scaling so it still fills the panel's
      // width.
      lbxPages.Left = 2;
      lbxPages.Width = pnNavigator.Width - 2;
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      // Only a close with a Cancel result goes through Cancel, which can veto the close through
      // e.Cancel.
      if (DialogResult == DialogResult.Cancel)
        Cancel(e);

      base.OnClosing(e);
    }

    protected override void OnClosed(EventArgs e)
    {
      Subscribe(false);
      base.OnClosed(e);
    }

    #endregion Event Handlers

    #region private methods

    void NextPage()
    {
      NextPage(Actions.None);
    }

    void NextPage(Actions forceAction)
    {
      // The actions come from the page being left, before the wizard moves. Example: Steps of
      // Execute|Close gives Execute|Close; if no next page follows, the result becomes OK, Finish
      // and the page are disabled, and DoExecute runs.
      action = CheckActions() | forceAction;

      bool close = (action & Actions.Close) == Actions.Close;
      bool restart = (action & Actions.Restart) == Actions.Restart;

      try
      {
        wizard.NextPage();
      }
      catch (OperationAbortedException)
      {
        // An aborted move leaves the page, buttons and action unchanged apart from the recomputed
        // action flags.
        return;
      }

      bool execute = (action & Actions.Execute) == Actions.Execute;

      if (CurrentPage != null)
      {
        restarting = false;

        ReplacePageControl();

        if (wizard.IsNavigationSupported)
          UpdateSteps();

        UpdateAcceptButton();
        UpdateFinishButtonText();
      }
      else
      {
        if (close && !restart)
        {
          DialogResult = DialogResult.OK;
          btFinish.Enabled = false;
        }

        if (execute)
        {
          Control current = FindPageControl();
          if (current != null)
            current.Enabled = false;
        }
      }

      if (execute)
      {
        // Lets pending UI messages, such as repaints of the disabled page, run before the
        // synchronous execution.
        Application.DoEvents();

        wizard.DoExecute();
      }
    }

    void PrevPage()
    {
      bool abort = false;

      try
      {
        wizard.PrevPage();
      }
      catch (OperationAbortedException)
      {
        abort = true;
      }

      // An Abort result closes the dialog without going through Cancel, because OnClosing handles
      // only a Cancel result.
      if (abort)
        DialogResult = DialogResult.Abort;
      else
      {
        ReplacePageControl();
        UpdateAcceptButton();
        UpdateFinishButtonText();

        if (wizard.IsNavigationSupported)
          UpdateSteps();
      }
    }

    void Finish()
    {
      // Finish closes with OK when the wizard only needs closing. On an Execute step it takes a
      // normal forward move, whose CheckActions adds Execute. Otherwise it forces execution only
      // if PrepareToExecute returns true, and does nothing if it returns false.
      if (FinishAsClose)
        DialogResult = DialogResult.OK;

      else if ((wizard.Steps & UISequenceSteps.Execute) != 0)
        NextPage();

      else if (wizard.PrepareToExecute())
        NextPage(Actions.Execute);
    }

    Devart.Shell.Controls.ScalableControl FindPageControl()
    {
      // Returns null unless pnPage holds exactly one child and that child is a ScalableControl.
      if (pnPage.Controls.Count == 1)
        return pnPage.Controls[0] as Devart.Shell.Controls.ScalableControl;

      return null;
    }

    void SetButtonText(Control button, WizardButtons buttonType)
    {
      string text = wizard.GetButtonText(buttonType);
      // An empty wizard text keeps the existing caption; an empty hint sets no tooltip.
      if (!string.IsNullOrEmpty(text))
        button.Text = text;
    }

    void SetButtonHint(Control button, WizardButtons buttonType)
    {
      string text = wizard.GetButtonHint(buttonType);
      if (!string.IsNullOrEmpty(text))
        toolTip.SetToolTip(button, text);
    }

    void ReplacePageControl()
    {
      if (CurrentPage == null)
        return;

      Devart.Shell.Controls.ScalableControl oldPage = FindPageControl();
      // The same page can still be shown after an execute step disabled it, so it is only
      // re-enabled.
      if (oldPage == CurrentPage)
      {
        oldPage.Enabled = true;
        return;
      }

      lbStep.Text = CurrentPage.Caption;
      lbDescription.Text = CurrentPage.Description;

      SuspendLayout();

      if (oldPage != null)
        pnPage.Controls.Remove(oldPage);

      // Pages are expected to derive from ScalableControl.
      oldPage = CurrentPage as Devart.Shell.Controls.ScalableControl;
      pnPage.Controls.Add(oldPage);

      oldPage.Enabled = true;
      oldPage.TabIndex = 0;
      oldPage.TabStop = true;

      oldPage.Location = new Point(0, 0);
      oldPage.Anchor = AnchorStyles.None;

      // The page is scaled at the origin with no anchors, and only once a handle exists, before it
      // is sized and docked to fill the panel.
      if (IsHandleCreated)
        oldPage.PerformFontScaling();

      oldPage.Size = pnPage.ClientSize;
      oldPage.Dock = DockStyle.Fill;

      ResumeLayout(true);

      ActiveControl = oldPage;
    }

    Actions CheckActions()
    {
      if (CurrentPage == null || restarting)
        return Actions.None;

      Actions result = Actions.None;

      UISequenceSteps buttonsSequence = wizard.Steps;

      if ((buttonsSequence & UISequenceSteps.Execute) != 0)
        result |= Actions.Execute;

      // Restart takes precedence over Close. Example: Execute|Restart|Close yields
      // Execute|Restart.
      if ((buttonsSequence & UISequenceSteps.Restart) != 0)
        result |= Actions.Restart;
      else if ((buttonsSequence & UISequenceSteps.Close) != 0)
        result |= Actions.Close;

      return result;
    }

    /// <summary>
    /// Buttons whose flag is absent keep their current state.
    /// </summary>
    void UpdateButtons(WizardButtons buttons, bool enabled)
    {
      if ((buttons & WizardButtons.Next) != 0)
        btNext.Enabled = enabled;

      if ((buttons & WizardButtons.Back) != 0)
        btBack.Enabled = enabled;

      if ((buttons & WizardButtons.Finish) != 0)
        btFinish.Enabled = enabled;

      if ((buttons & WizardButtons.Cancel) != 0)
        btCancel.Enabled = enabled;

      if ((buttons & WizardButtons.AllowTemplate) != 0)
        btSaveTemplate.Enabled = enabled;
    }

    void Cancel(CancelEventArgs e)
    {
      // Does nothing when the wizard only needs closing or has already aborted.
      if (FinishAsClose || wizard.Aborted)
        return;

      // Cleared so the Cancel button's own result cannot close the dialog before the wizard agrees
      // to abort.
      DialogResult = DialogResult.None;

      try
      {
        wizard.Abort(e != null);
      }
      catch (Exception x)
      {
        // Errors raised while the form is closing are reported; errors raised from the Cancel
        // button propagate.
        if (e != null)
          ServiceManager.HandleException(this, x);
        else
          throw;
      }
      finally
      {
        if (wizard.Aborted)
        {
          // If the abort came from the Cancel button and Steps is exactly Finish, the dialog stays
          // open with Cancel disabled. Otherwise a completed abort closes with Cancel, and a
          // refused abort vetoes a pending close.
          if (e != null || wizard.Steps != UISequenceSteps.Finish)
            DialogResult = DialogResult.Cancel;
          else
            btCancel.Enabled = false;
        }
        else
        {
          if (e != null)
            e.Cancel = true;
        }
      }
    }

    public void UpdateSteps()
    {
      List<WizardPageInfo> steps = new List<WizardPageInfo>();

      // GetSteps fills the list and returns the index of the current step, which becomes the
      // selection.
      currentBranchStep = wizard.GetSteps(steps);

      lbxPages.Items.Clear();
      foreach (WizardPageInfo nextStep in steps)
        lbxPages.Items.Add(nextStep);

      lbxPages.SelectedIndex = currentBranchStep;
    }

    void GotoPage(string stepId)
    {
      // Unlike NextPage, there is no action check and no handling of OperationAbortedException
      // here.
      wizard.SetPage(stepId);

      ReplacePageControl();

      UpdateSteps();

      UpdateFinishButtonText();
      UpdateAcceptButton();
    }

    void Subscribe(bool subscribe)
    {
      if (subscribe)
      {
        wizard.ButtonsChange += wizard_ButtonsChange;
        wizard.ExecutionDone += wizard_ExecutionDone;
        wizard.ExecutionBegun += wizard_ExecutionBegun;
        wizard.NavigationRequested += wizard_NavigationRequested;
      }
      else
      {
        wizard.ButtonsChange -= wizard_ButtonsChange;
        wizard.ExecutionDone -= wizard_ExecutionDone;
        wizard.ExecutionBegun -= wizard_ExecutionBegun;
        wizard.NavigationRequested -= wizard_NavigationRequested;
      }
    }

    void UpdateFinishButtonText()
    {
      if (FinishAsClose)
        btFinish.Text = GlossaryRes.FinishBtnText;
      else
        btFinish.Text = actionText;
    }

    void UpdateAcceptButton()
    {
      // Enter triggers Finish when the wizard only needs closing or the step executes; otherwise
      // Enter triggers Next.
      if (FinishAsClose || (wizard.Steps & UISequenceSteps.Execute) == UISequenceSteps.Execute)
        AcceptButton = btFinish;
      else
        AcceptButton = btNext;
    }

    #endregion private methods
  }
}
