/*
 * First page of the settings wizard: three radio buttons choose export, import or reset. SaveState
 * stores the chosen ActionType in the wizard property "WizardPropertyActionType", where later
 * pages read it. Finish is kept disabled while this page is shown.
 */
using System.Windows.Forms;
using Devart.Shell.Utils;
using Devart.Shell;
using System.ComponentModel;

using System.Drawing;


namespace Devart.Shell.Wizards {
  internal class MainSettingsPage : WizardPage {
    private RadioButton rbExport;
    private RadioButton rbImport;
    private RadioButton rbReset;
    private Label lbExportDescription;
    private Label lbImportDescription;
    private Label lbResetDescription;
    private bool canContinue = true;
    private IContainer components = null;

    public MainSettingsPage(IWizard wizard)
      : base(wizard) {
      InitializeComponent();
      // Resource strings replace the texts that InitializeComponent set, so this call must come
      // after it.
      InitializeStrings();
      this.rbExport.Font = WinUtils.FontTahomaBold;
      this.rbImport.Font = WinUtils.FontTahomaBold;
      this.rbReset.Font = WinUtils.FontTahomaBold;
    }

    public override void SaveState() {
      // Export is the fallback: if neither Import nor Reset is checked, Export is stored.
      ActionType actionType = ActionType.Export;
      if (this.rbImport.Checked)
        actionType = ActionType.Import;
      else if (this.rbReset.Checked)
        actionType = ActionType.Reset;
      this.Wizard.SetProperty("WizardPropertyActionType", actionType);
    }

    protected override bool CanContinue {
      get {
        return this.canContinue;
      }
      set {
        // UpdateButtons runs only when the value actually changes.
        if (this.canContinue != value) {
          this.canContinue = value;
          UpdateButtons();
        }
      }
    }

    protected override void LoadStateInternal(bool reload) {
      base.LoadStateInternal(reload);
      // Disabled after the base load so the wizard cannot be finished from this first step.
      base.Wizard.SetButtonsState(WizardButtons.Finish, false);
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.rbExport = new System.Windows.Forms.RadioButton();
      this.rbImport = new System.Windows.Forms.RadioButton();
      this.rbReset = new System.Windows.Forms.RadioButton();
      this.lbExportDescription = new System.Windows.Forms.Label();
      this.lbImportDescription = new System.Windows.Forms.Label();
      this.lbResetDescription = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // rbExport
      // 
      this.rbExport.AutoSize = true;
      this.rbExport.Location = new System.Drawing.Point(40, 60);
      this.rbExport.Name = "rbExport";
      this.rbExport.Size = new System.Drawing.Size(234, 17);
      this.rbExport.TabIndex = 2;
      this.rbExport.TabStop = true;
      this.rbExport.UseVisualStyleBackColor = true;
      this.rbExport.Text = "&Export selected environment settings";
      this.rbExport.FlatStyle = System.Windows.Forms.FlatStyle.System;
      //
      // rbImport
      // 
      this.rbImport.AutoSize = true;
      this.rbImport.Location = new System.Drawing.Point(40, 120);
      this.rbImport.Name = "rbImport";
      this.rbImport.Size = new System.Drawing.Size(233, 17);
      this.rbImport.TabIndex = 3;
      this.rbImport.TabStop = true;
      this.rbImport.UseVisualStyleBackColor = true;
      this.rbImport.Text = "&Import selected environment settings";
      this.rbImport.FlatStyle = System.Windows.Forms.FlatStyle.System;
      //
      // rbReset
      // 
      this.rbReset.AutoSize = true;
      this.rbReset.Location = new System.Drawing.Point(40, 180);
      this.rbReset.Name = "rbReset";
      this.rbReset.Size = new System.Drawing.Size(123, 17);
      this.rbReset.TabIndex = 4;
      this.rbReset.TabStop = true;
      this.rbReset.UseVisualStyleBackColor = true;
      this.rbReset.Text = "&Reset all settings";
      this.rbReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
      //
      // lbExportDescription
      // 
      this.lbExportDescription.AutoSize = true;
      this.lbExportDescription.Location = new System.Drawing.Point(56, 80);
      this.lbExportDescription.Name = "lbExportDescription";
      this.lbExportDescription.Size = new System.Drawing.Size(309, 26);
      this.lbExportDescription.TabIndex = 5;
      this.lbExportDescription.Text = "Settings will be saved out to a file so they can later be imported \r\nat any time" +
    "";
      this.lbExportDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
      //
      // lbImportDescription
      // 
      this.lbImportDescription.AutoSize = true;
      this.lbImportDescription.Location = new System.Drawing.Point(56, 140);
      this.lbImportDescription.Name = "lbImportDescription";
      this.lbImportDescription.Size = new System.Drawing.Size(283, 13);
      this.lbImportDescription.TabIndex = 6;
      this.lbImportDescription.Text = "Import settings from a file to apply them to the environment.";
      this.lbImportDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
      //
      // lbResetDescription
      // 
      this.lbResetDescription.AutoSize = true;
      this.lbResetDescription.Location = new System.Drawing.Point(56, 200);
      this.lbResetDescription.Name = "lbResetDescription";
      this.lbResetDescription.Size = new System.Drawing.Size(353, 13);
      this.lbResetDescription.TabIndex = 7;
      this.lbResetDescription.Text = "Reset all environment settings to one of the default collections of settings.";
      this.lbResetDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
      //
      // MainSettingsPage
      // 
      this.AutoSize = true;
      this.Controls.Add(this.lbResetDescription);
      this.Controls.Add(this.lbImportDescription);
      this.Controls.Add(this.lbExportDescription);
      this.Controls.Add(this.rbReset);
      this.Controls.Add(this.rbImport);
      this.Controls.Add(this.rbExport);
      this.Name = "MainSettingsPage";
      this.Size = new System.Drawing.Size(459, 270);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private void InitializeStrings() {
      rbExport.Text = ShellRes.MainSettingsPage_rbExport_Text;
      rbImport.Text = ShellRes.MainSettingsPage_rbImport_Text;
      rbReset.Text = ShellRes.MainSettingsPage_rbReset_Text;
      lbExportDescription.Text = ShellRes.MainSettingsPage_lbExportDescription_Text;
      lbImportDescription.Text = ShellRes.MainSettingsPage_lbImportDescription_Text;
      lbResetDescription.Text = ShellRes.MainSettingsPage_lbResetDescription_Text;
    }
  }
}
