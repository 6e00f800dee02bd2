/*
 * Wizard page that asks whether and where to save the current settings to a .settings file. On
 * reload it reads the chosen action from "WizardPropertyActionType", adjusts the description and
 * radio buttons, proposes a file name and takes the folder from "WizardPropertySettingsPath".
 * Edits, the browse dialog and the save choice keep Next (Import) or Finish (Export, Reset)
 * enabled only while both name and folder are filled in. SaveState writes path, name and save
 * choice back to wizard properties and hands checkFileName to the wizard.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Devart.Shell.Utils;
using System.ComponentModel;
using Devart.Shell;

using System.Drawing;
using System.Globalization;

namespace Devart.Shell.Wizards {
  internal class SaveSettingsPage : WizardPage {
    /// <summary>
    /// True after the name or folder was typed or regenerated, false right after the browse dialog
    /// supplied them; passed to UserSettingsWizard.CheckFileName in SaveState.
    /// </summary>
    private bool checkFileName;
    private Label lbDescription;
    private Label lbFileNameDescription;
    private Label lbPathDescription;
    private RadioButton rbSave;
    private TextBox tbFileName;
    private TextBox tbPath;
    private RadioButton rbDontSave;
    private Button btnBrowse;
    private IContainer components = null;

    /// <summary>
    /// We create an instance of the class
    /// </summary>
    public SaveSettingsPage(IWizard wizard) : base(wizard) {
      InitializeComponent();
      InitializeStrings();
      SubscribeEvents();
      this.rbSave.Font = WinUtils.FontTahomaBold;
      this.rbDontSave.Font = WinUtils.FontTahomaBold;
    }

    private bool PathEmpty {
      // True when either text box is null or empty; both must be filled to go on.
      get { return String.IsNullOrEmpty(tbFileName.Text) || String.IsNullOrEmpty(tbPath.Text); }
    }

    private void btnBrowse_Click(object sender, EventArgs e) {
      // The dialog gets the current folder and name; when it returns true, the wizard properties
      // hold the chosen values, which are copied back into the boxes.
      if (((UserSettingsWizard)Wizard).ShowSettingsDialog(DialogType.SaveDialog, tbPath.Text, tbFileName.Text)) {
        tbFileName.Text = Wizard.GetProperty("WizardPropertySettingsFileName").ToString();
        tbPath.Text = Wizard.GetProperty("WizardPropertySettingsPath").ToString();
        // Cleared after the boxes are set, because setting them fires TextBox_TextChanged, which
        // sets the flag to true.
        checkFileName = false;
      }
    }

    private void TextBox_TextChanged(object sender, EventArgs e) {
      SetNextFinishButtonState(!PathEmpty);
      checkFileName = true;
    }

    protected override void LoadStateInternal(bool reload) {
      base.LoadStateInternal(reload);
      SetNextFinishButtonState(true);
      base.Wizard.SetButtonsState(WizardButtons.Back, true);
      // Without reload only the button states are refreshed; the texts and proposed name stay as
      // the user left them.
      if (!reload)
        return;
      checkFileName = true;
      ActionType actionType = (ActionType)this.Wizard.GetProperty("WizardPropertyActionType");
      if (actionType == ActionType.Import)
        this.lbDescription.Text = ShellRes.SaveSettingsPage_lbDescription_Text;
      else if (actionType == ActionType.Reset)
        this.lbDescription.Text = ShellSR.SaveSettingsPage_lbDescription_TextLoadDefault;
      UpdateControls(actionType);
      // Filling the boxes raises TextChanged, which sets checkFileName again and recomputes the
      // buttons from the new text.
      UpdateControlsContent(actionType);
    }

    public override void SaveState() {
      base.SaveState();
      this.Wizard.SetProperty("WizardPropertySettingsPath", this.tbPath.Text);
      this.Wizard.SetProperty("WizardPropertySettingsFileName", this.tbFileName.Text);
      this.Wizard.SetProperty("WizardPropertySettingsNeedSave", this.rbSave.Checked);
      ((UserSettingsWizard)this.Wizard).CheckFileName = this.checkFileName;
    }

    private void SetNextFinishButtonState(bool enable) {
      ActionType actionType = (ActionType)this.Wizard.GetProperty("WizardPropertyActionType");
      if (actionType == ActionType.Import) {
        base.Wizard.SetButtonsState(WizardButtons.Finish, false);
        // Import uses Next and never Finish here; the button needs both name and folder to be
        // non-empty.
        base.Wizard.SetButtonsState(WizardButtons.Next, enable && !PathEmpty);
      } else if (actionType == ActionType.Export || actionType == ActionType.Reset) {
        base.Wizard.SetButtonsState(WizardButtons.Next, false);
        base.Wizard.SetButtonsState(WizardButtons.Finish, enable && !PathEmpty);
      }
    }

    private void UpdateControls(ActionType actionType) {
      // The save or don't-save choice and its description appear only for Import and Reset; for
      // Export the buttons are hidden and rbSave stays checked.
      this.rbDontSave.Visible = this.lbDescription.Visible = this.rbSave.Visible = actionType == ActionType.Import || actionType == ActionType.Reset;
      // Checked on every reload, so an earlier don't-save choice does not carry over.
      this.rbSave.Checked = true;
      if (actionType == ActionType.Import)
        this.rbDontSave.Text = ShellSR.UserSettingsImportDontSave;
      else if (actionType == ActionType.Reset)
        this.rbDontSave.Text = ShellSR.UserSettingsResetDontSave;      
    }

    private void rbSave_CheckedChanged(object sender, EventArgs e) {
      SetBrowseControlsState(rbSave.Checked);
      SetNextFinishButtonState(rbSave.Checked ? !(String.IsNullOrEmpty(tbFileName.Text) || String.IsNullOrEmpty(tbPath.Text)) : true);
    }

    private void SetBrowseControlsState(bool enabled) {
      this.tbFileName.Enabled = this.tbPath.Enabled = this.lbFileNameDescription.Enabled = this.lbPathDescription.Enabled = this.btnBrowse.Enabled = enabled;
    }

    private void UpdateControlsContent(ActionType actionType) {
      this.tbFileName.Text = GenerateFileName(actionType);
      this.tbPath.Text = (string)this.Wizard.GetProperty("WizardPropertySettingsPath");
    }

    private string GenerateFileName(ActionType actionType) {
      DateTime currentDate = DateTime.Now;
      string delimiter = "-";
      // The base is "Exported" for Export and "CurrentSettings" otherwise, followed by the
      // invariant-culture date, giving for example "Exported-yyyy-MM-dd".
      string fileNameBase = (actionType == ActionType.Export ? "Exported" : "CurrentSettings") + delimiter + currentDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
      string currentPath = (string)this.Wizard.GetProperty("WizardPropertySettingsPath");
      string mask = "*.settings";
      List<string> files = new List<string>(FileUtils.GetFiles(currentPath, mask, false));
      // A numeric suffix is added whenever the folder holds any .settings file, even if the plain
      // base name is free.
      if (files.Count > 0) {
        string currentFileName = null;
        int i = 1;
        // Tries -1, -2 and so on until Path.Combine(folder, name + ".settings") is not in the
        // list; with "Exported-<date>-1.settings" present, the result is
        // "Exported-<date>-2.settings".
        while (true) {
          currentFileName = fileNameBase + delimiter + i.ToString();
          if (!files.Contains(Path.Combine(currentPath, currentFileName + ".settings"))) {
            fileNameBase = currentFileName;
            break;
          }
          ++i;
        }
      }
      return fileNameBase + ".settings";
    }

    private void SubscribeEvents() {
      this.rbSave.CheckedChanged += new System.EventHandler(this.rbSave_CheckedChanged);
      this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
      this.tbFileName.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
      this.tbPath.TextChanged += new System.EventHandler(this.TextBox_TextChanged);
    }  

    #region Component Designer generated code
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.lbDescription = new System.Windows.Forms.Label();
      this.lbFileNameDescription = new System.Windows.Forms.Label();
      this.lbPathDescription = new System.Windows.Forms.Label();
      this.rbSave = new System.Windows.Forms.RadioButton();
      this.tbFileName = new System.Windows.Forms.TextBox();
      this.tbPath = new System.Windows.Forms.TextBox();
      this.rbDontSave = new System.Windows.Forms.RadioButton();
      this.btnBrowse = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // lbDescription
      //
      this.lbDescription.AutoSize = true;
      this.lbDescription.Location = new System.Drawing.Point(37, 27);
      this.lbDescription.Name = "lbDescription";
      this.lbDescription.Size = new System.Drawing.Size(0, 13);
      this.lbDescription.TabIndex = 7;
      this.lbDescription.Text = "Would you like to save your current settings before importing new settings?";
      this.lbDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
      // 
      // lbFileNameDescription
      // 
      this.lbFileNameDescription.AutoSize = true;
      this.lbFileNameDescription.Location = new System.Drawing.Point(56, 96);
      this.lbFileNameDescription.Name = "lbFileNameDescription";
      this.lbFileNameDescription.Size = new System.Drawing.Size(0, 13);
      this.lbFileNameDescription.TabIndex = 2;
      this.lbFileNameDescription.Text = "Settings file &name:";
      this.lbFileNameDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
      // 
      // lbPathDescription
      // 
      this.lbPathDescription.AutoSize = true;
      this.lbPathDescription.Location = new System.Drawing.Point(56, 137);
      this.lbPathDescription.Name = "lbPathDescription";
      this.lbPathDescription.Size = new System.Drawing.Size(0, 13);
      this.lbPathDescription.TabIndex = 4;
      this.lbPathDescription.Text = "Store my settings in this &directory:";
      this.lbPathDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
      // 
      // rbSave
      // 
      this.rbSave.AutoSize = true;
      this.rbSave.Location = new System.Drawing.Point(40, 76);
      this.rbSave.Name = "rbSave";
      this.rbSave.Size = new System.Drawing.Size(14, 13);
      this.rbSave.TabIndex = 0;
      this.rbSave.TabStop = true;
      this.rbSave.UseVisualStyleBackColor = true;
      this.rbSave.Text = "Yes, &save my current settings";
      this.rbSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
      // 
      // tbFileName
      // 
      this.tbFileName.Location = new System.Drawing.Point(59, 112);
      this.tbFileName.Name = "tbFileName";
      this.tbFileName.Size = new System.Drawing.Size(282, 20);
      this.tbFileName.TabIndex = 3;
      // 
      // tbPath
      // 
      this.tbPath.Location = new System.Drawing.Point(59, 153);
      this.tbPath.Name = "tbPath";
      this.tbPath.Size = new System.Drawing.Size(282, 20);
      this.tbPath.TabIndex = 5;
      // 
      // rbDontSave
      // 
      this.rbDontSave.AutoSize = true;
      this.rbDontSave.Location = new System.Drawing.Point(43, 190);
      this.rbDontSave.Name = "rbDontSave";
      this.rbDontSave.Size = new System.Drawing.Size(14, 13);
      this.rbDontSave.TabIndex = 1;
      this.rbDontSave.TabStop = true;
      this.rbDontSave.UseVisualStyleBackColor = true;
      this.rbDontSave.Text = "No, just import new settings, over&writing my current settings";
      this.rbDontSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
      // 
      // btnBrowse
      // 
      this.btnBrowse.Location = new System.Drawing.Point(347, 152);
      this.btnBrowse.Name = "btnBrowse";
      this.btnBrowse.Size = new System.Drawing.Size(75, 23);
      this.btnBrowse.TabIndex = 6;
      this.btnBrowse.UseVisualStyleBackColor = true;
      this.btnBrowse.Text = "B&rowse ...";
      this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
      // 
      // SaveSettingsPage
      // 
      this.Controls.Add(this.btnBrowse);
      this.Controls.Add(this.rbDontSave);
      this.Controls.Add(this.tbPath);
      this.Controls.Add(this.tbFileName);
      this.Controls.Add(this.rbSave);
      this.Controls.Add(this.lbPathDescription);
      this.Controls.Add(this.lbFileNameDescription);
      this.Controls.Add(this.lbDescription);
      this.Name = "SaveSettingsPage";
      this.Size = new System.Drawing.Size(523, 273);
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    private void InitializeStrings() {
      lbDescription.Text = ShellRes.SaveSettingsPage_lbDescription_Text;
      lbFileNameDescription.Text = ShellRes.SaveSettingsPage_lbFileNameDescription_Text;
      lbPathDescription.Text = ShellRes.SaveSettingsPage_lbPathDescription_Text;
      rbSave.Text = ShellRes.SaveSettingsPage_rbSave_Text;
      rbDontSave.Text = ShellRes.SaveSettingsPage_rbDontSave_Text;
      btnBrowse.Text = ShellRes.SaveSettingsPage_btnBrowse_Text;
    }
    #endregion
  }
}
