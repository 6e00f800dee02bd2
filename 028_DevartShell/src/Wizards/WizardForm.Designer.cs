using System;
using System.Windows.Forms;

namespace Devart.Shell.Wizards
{
  /// <summary>
  /// Designer class of the form.
  /// </summary>
  partial class WizardForm
  {
    /// <summary>
    /// Initialize controls.
    /// </summary>
    private void InitializeComponent()
    {
      this.upLine = new Devart.Shell.Controls.LineControl();
      this.lbStep = new System.Windows.Forms.Label();
      this.lbDescription = new System.Windows.Forms.Label();
      this.bottomLine = new Devart.Shell.Controls.LineControl();
      this.btBack = new DevExpress.XtraEditors.SimpleButton();
      this.btNext = new DevExpress.XtraEditors.SimpleButton();
      this.btCancel = new DevExpress.XtraEditors.SimpleButton();
      this.btHelp = new DevExpress.XtraEditors.SimpleButton();
      this.pnBanner = new System.Windows.Forms.Panel();
      this.btFinish = new DevExpress.XtraEditors.SimpleButton();
      this.btSaveTemplate = new DevExpress.XtraEditors.SimpleButton();
      this.lbxPages = new Devart.Shell.Wizards.WizardListBox();
      this.pnNavigator = new System.Windows.Forms.Panel();
      this.pnBottomIndent = new System.Windows.Forms.Panel();
      this.pnLeftIndent = new System.Windows.Forms.Panel();
      this.pnPage = new System.Windows.Forms.Panel();
      this.toolTip = new System.Windows.Forms.ToolTip();
      this.pnBanner.SuspendLayout();
      this.pnNavigator.SuspendLayout();
      this.SuspendLayout();
      // 
      // upLine
      // 
      this.upLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.upLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.upLine.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.upLine.Location = new System.Drawing.Point(0, 70);
      this.upLine.Name = "upLine";
      this.upLine.Size = new System.Drawing.Size(498, 2);
      this.upLine.TabIndex = 7;
      this.upLine.Vertical = false;
      // 
      // lbStep
      // 
      this.lbStep.AutoSize = true;
      this.lbStep.BackColor = System.Drawing.Color.Transparent;
      this.lbStep.ForeColor = System.Drawing.Color.Black;
      this.lbStep.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbStep.Location = new System.Drawing.Point(16, 8);
      this.lbStep.Name = "lbStep";
      this.lbStep.Size = new System.Drawing.Size(58, 13);
      this.lbStep.TabIndex = 0;
      this.lbStep.Text = "Step name";
      // 
      // lbDescription
      // 
      this.lbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lbDescription.BackColor = System.Drawing.Color.Transparent;
      this.lbDescription.ForeColor = System.Drawing.Color.Black;
      this.lbDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbDescription.Location = new System.Drawing.Point(48, 24);
      this.lbDescription.Name = "lbDescription";
      this.lbDescription.Size = new System.Drawing.Size(250, 35);
      this.lbDescription.TabIndex = 0;
      this.lbDescription.Text = "Step description";
      // 
      // bottomLine
      // 
      this.bottomLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.bottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.bottomLine.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.bottomLine.Location = new System.Drawing.Point(0, 342);
      this.bottomLine.Name = "bottomLine";
      this.bottomLine.Size = new System.Drawing.Size(498, 2);
      this.bottomLine.TabIndex = 8;
      this.bottomLine.Vertical = false;
      // 
      // btBack
      // 
      this.btBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btBack.Location = new System.Drawing.Point(153, 355);
      this.btBack.Name = "btBack";
      this.btBack.Size = new System.Drawing.Size(75, 25);
      this.btBack.TabIndex = 4;
      this.btBack.Click += new System.EventHandler(this.BackClicked);
      this.btBack.Text = "< &Back";
      // 
      // btNext
      // 
      this.btNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btNext.Location = new System.Drawing.Point(233, 355);
      this.btNext.Name = "btNext";
      this.btNext.Size = new System.Drawing.Size(75, 25);
      this.btNext.TabIndex = 1;
      this.btNext.Click += new System.EventHandler(this.NextClicked);
      this.btNext.Text = "&Next >";
      // 
      // btCancel
      // 
      this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(415, 355);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 25);
      this.btCancel.TabIndex = 3;
      this.btCancel.Click += new System.EventHandler(this.CancelClicked);
      this.btCancel.Text = "C&ancel";
      // 
      // btHelp
      // 
      this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btHelp.Location = new System.Drawing.Point(8, 355);
      this.btHelp.Name = "btHelp";
      this.btHelp.Size = new System.Drawing.Size(75, 25);
      this.btHelp.TabIndex = 5;
      this.btHelp.Click += new System.EventHandler(this.HelpClicked);
      this.btHelp.Text = "&Help";
      // 
      // pnBanner
      // 
      this.pnBanner.BackColor = System.Drawing.Color.White;
      this.pnBanner.Controls.Add(this.lbDescription);
      this.pnBanner.Controls.Add(this.lbStep);
      this.pnBanner.Dock = System.Windows.Forms.DockStyle.Top;
      this.pnBanner.Location = new System.Drawing.Point(0, 0);
      this.pnBanner.Name = "pnBanner";
      this.pnBanner.Size = new System.Drawing.Size(497, 70);
      this.pnBanner.TabIndex = 0;
      // 
      // btFinish
      // 
      this.btFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btFinish.Location = new System.Drawing.Point(328, 355);
      this.btFinish.Name = "btFinish";
      this.btFinish.Size = new System.Drawing.Size(75, 25);
      this.btFinish.TabIndex = 2;
      this.btFinish.Click += new System.EventHandler(this.btFinish_Click);
      // 
      // btSaveTemplate
      // 
      this.btSaveTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.btSaveTemplate.Location = new System.Drawing.Point(95, 355);
      this.btSaveTemplate.Name = "btSaveTemplate";
      this.btSaveTemplate.Visible = false;
      this.btSaveTemplate.Size = new System.Drawing.Size(95, 25);
      this.btSaveTemplate.TabIndex = 6;
      this.btSaveTemplate.Text = "Save Template";
      this.btSaveTemplate.Click += new System.EventHandler(this.btSaveTemplate_Click);
      // 
      // lbxPages
      // 
      this.lbxPages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lbxPages.BackColor = System.Drawing.SystemColors.ControlDarkDark;
      this.lbxPages.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.lbxPages.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.lbxPages.DrawSelectedBackground = true;
      this.lbxPages.IntegralHeight = false;
      this.lbxPages.ItemHeight = 28;
      this.lbxPages.Location = new System.Drawing.Point(1, 18);
      this.lbxPages.MoveSelection = false;
      this.lbxPages.Name = "lbxPages";
      this.lbxPages.SelectedItemBackgroundColor = System.Drawing.SystemColors.Control;
      this.lbxPages.SelectedTextColor = System.Drawing.Color.Black;
      this.lbxPages.Size = new System.Drawing.Size(115, 300);
      this.lbxPages.TabIndex = 0;
      this.lbxPages.TabStop = false;
      this.lbxPages.TextColor = System.Drawing.Color.White;
      this.lbxPages.UnderlineCandidate = true;
      this.lbxPages.UseHandCursor = false;
      this.lbxPages.ItemClick += new Devart.Shell.Wizards.ItemClickedHandler(this.lbxPages_ItemClick);
      this.lbxPages.Enter += new System.EventHandler(this.lbxPages_Enter);
      // 
      // pnNavigator
      // 
      this.pnNavigator.BackColor = System.Drawing.SystemColors.ControlDarkDark;
      this.pnNavigator.Controls.Add(this.lbxPages);
      this.pnNavigator.Controls.Add(this.pnBottomIndent);
      this.pnNavigator.Controls.Add(this.pnLeftIndent);
      this.pnNavigator.Dock = System.Windows.Forms.DockStyle.Left;
      this.pnNavigator.Location = new System.Drawing.Point(0, 70);
      this.pnNavigator.Name = "pnNavigator";
      this.pnNavigator.Size = new System.Drawing.Size(116, 319);
      this.pnNavigator.TabIndex = 8;
      this.pnNavigator.Visible = false;
      // 
      // pnBottomIndent
      // 
      this.pnBottomIndent.BackColor = System.Drawing.SystemColors.Control;
      this.pnBottomIndent.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.pnBottomIndent.Location = new System.Drawing.Point(1, 318);
      this.pnBottomIndent.Name = "pnBottomIndent";
      this.pnBottomIndent.Size = new System.Drawing.Size(115, 1);
      this.pnBottomIndent.TabIndex = 2;
      // 
      // pnLeftIndent
      // 
      this.pnLeftIndent.BackColor = System.Drawing.SystemColors.Control;
      this.pnLeftIndent.Dock = System.Windows.Forms.DockStyle.Left;
      this.pnLeftIndent.Location = new System.Drawing.Point(0, 0);
      this.pnLeftIndent.Name = "pnLeftIndent";
      this.pnLeftIndent.Size = new System.Drawing.Size(1, 319);
      this.pnLeftIndent.TabIndex = 1;
      // 
      // pnPage
      // 
      this.pnPage.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnPage.Location = new System.Drawing.Point(0, 72);
      this.pnPage.Name = "pnPage";
      this.pnPage.Size = new System.Drawing.Size(497, 268);
      this.pnPage.TabIndex = 9;
      // 
      // toolTip
      // 
      this.toolTip.InitialDelay = 500;
      this.toolTip.ShowAlways = true;
      // 
      // WizardForm
      // 
      this.AcceptButton = this.btNext;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(498, 389);
      this.Controls.Add(this.upLine);
      this.Controls.Add(this.pnPage);
      this.Controls.Add(this.pnNavigator);
      this.Controls.Add(this.btFinish);
      this.Controls.Add(this.pnBanner);
      this.Controls.Add(this.btHelp);
      this.Controls.Add(this.btSaveTemplate);
      this.Controls.Add(this.btCancel);
      this.Controls.Add(this.btNext);
      this.Controls.Add(this.btBack);
      this.Controls.Add(this.bottomLine);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "WizardForm";
      this.Text = "WizardForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.pnBanner.ResumeLayout(false);
      this.pnBanner.PerformLayout();
      this.pnNavigator.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Translate labels.
    /// </summary>
    private void InitializeStrings()
    {

      this.lbStep.Text = WizardRes.WizardForm_lbStep_Text;
      this.lbDescription.Text = WizardRes.WizardForm_lbDescription_Text;
      this.btBack.Text = WizardRes.WizardForm_btBack_Text;
      this.btNext.Text = WizardRes.WizardForm_btNext_Text;
      this.btCancel.Text = WizardRes.WizardForm_btCancel_Text;
      this.btHelp.Text = WizardRes.WizardForm_btHelp_Text;
      this.Text = WizardRes.WizardForm_this_Text;
      this.btSaveTemplate.Text = WizardRes.WizardForm_btSaveTemplate_Text;

    }

    /// <summary>
    /// 'Next' button event handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void NextClicked(object sender, System.EventArgs e)
    {
      if (!innerNextClicked)
      {
        innerNextClicked = true;
        try
        {
          NextPage();
        }
        finally
        {
          innerNextClicked = false;
        }
      }
    }

    /// <summary>
    /// 'Back' button event handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void BackClicked(object sender, System.EventArgs e)
    {
      PrevPage();
    }

    /// <summary>
    /// 'Cancel' button event handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CancelClicked(object sender, System.EventArgs e)
    {
      Cancel(null);
    }

    /// <summary>
    /// 'Help' button event handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void HelpClicked(object sender, System.EventArgs e)
    {
      base.ShowHelp();
    }

    private void btFinish_Click(object sender, System.EventArgs e)
    {
      Finish();
    }

    private void btSaveTemplate_Click(object sender, System.EventArgs e)
    {
      CurrentPage.SaveState();
      wizard.SaveTemplate();
    }

    private void wizard_ButtonsChange(object sender, WizardButtonsChangeEventArgs args)
    {
      UpdateButtons(args.Buttons, args.Enabled);
    }

    private void wizard_SequenceChanged(object sender, EventArgs e)
    {
      UpdateSteps();
    }

    private void lbxPages_ItemClick(WizardListBox sender, int index)
    {
      if (index != currentBranchStep)
        GotoPage(((WizardPageInfo)lbxPages.Items[index]).Id);
    }

    private void lbxPages_Enter(object sender, EventArgs e)
    {
      SelectNextControl(pnPage, true, true, true, false);
    }

    private void wizard_ExecutionDone(object sender, WizardExecutionDoneEventArgs e)
    {
      if (e.Close)
        DialogResult = DialogResult.OK;

      UISequenceSteps nextStep = wizard.Steps;
      restarting = (nextStep & UISequenceSteps.Restart) != 0;

      if ((action & Actions.Restart) == Actions.Restart && !restarting)
        DialogResult = DialogResult.OK;

      if ((int)nextStep > 0)
      {
        if ((nextStep & UISequenceSteps.Next) == UISequenceSteps.Next)
          NextPage();
        else if (restarting)
        {
          wizard.Restart();
          NextPage();
        }
      }
    }

    private void wizard_ExecutionBegun(object sender, EventArgs e)
    {
      if (wizard.IsNavigationSupported)
        UpdateSteps();
    }

    private void wizard_NavigationRequested(object sender, WizardNavigationEventArgs e)
    {
      GotoPage(e.PageId);
    }
  }
}
