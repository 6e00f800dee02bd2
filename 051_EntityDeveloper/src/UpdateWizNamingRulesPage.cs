/*
 * Wizard page that hosts a database-first naming rules frame. When entered going forward, it loads
 * the model's database-first settings into the frame. When left going forward, it commits the
 * frame's edits, and it stays on the page if the commit throws.
 */
using Devart.Shell.Interfaces;
using EntityDeveloper.Common.Wizards.ORM;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.EditorDialogs.ORM;

namespace EntityDeveloper {
	internal class UpdateWizNamingRulesPage : UpdateWizardPageBase {
		private System.ComponentModel.IContainer components;
		private DatabaseFirstNamingRulesFrame ruleSettingsFrame;

		public UpdateWizNamingRulesPage(UpdateWizard wizard) : base(wizard) {
			InitializeComponent();
		}

		protected override bool OnDeactivate(bool forward) {
			if (forward && this.Wizard.Model != null) {
				try {
					((NamingRulesFrame)ruleSettingsFrame).AcceptChanges();
				}
				catch (System.Exception ex) {
					// The commit error is shown rather than propagated, and returning false keeps
					// the wizard on this page so the rules can be corrected.
					wizard.ShowError(ex.Message);
					return false;
				}
			}
			return base.OnDeactivate(forward);
		}

		protected override bool OnActivate(bool forward) {
			if (forward) {
				ruleSettingsFrame.EntitySetPluralizationSupport = Services.GetModelDescriptor(this.Wizard.Model).IsClassEntitySetSupported;
				ruleSettingsFrame.Init(this.Wizard.Model.Settings.DatabaseFirstSettings);
			}
			return base.OnActivate(forward);
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.ruleSettingsFrame = new DatabaseFirstNamingRulesFrame();
			this.pnHeader.SuspendLayout();
			this.pnPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnPage
			// 
			this.pnPage.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
			this.pnPage.Controls.Add(this.ruleSettingsFrame);
			this.pnPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnPage.Size = new System.Drawing.Size(492, 293);
			// 
			// lbHeaderTitle
			// 
			this.lbHeaderTitle.Size = new System.Drawing.Size(116, 13);
			this.lbHeaderTitle.Text = "Set up naming rules";
			// 
			// lbHeaderSubtitle
			// 
			this.lbHeaderSubtitle.Size = new System.Drawing.Size(450, 32);
			this.lbHeaderSubtitle.Text = "On this page, specify naming rules for entities and their elements selected on the previous step.";
			// 
			// ruleSettingsFrame
			// 
			this.ruleSettingsFrame.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ruleSettingsFrame.Location = new System.Drawing.Point(5, 0);
			this.ruleSettingsFrame.Name = "ruleSettingsFrame";
			this.ruleSettingsFrame.Size = new System.Drawing.Size(492, 293);
			this.ruleSettingsFrame.TabIndex = 0;
			// 
			// UpdateWizNamingRulesPage
			// 
			this.HelpKeyword = HelpKeywords.CreateWizardNamingRules;
			this.Name = "UpdateWizNamingRulesPage";
			this.pnHeader.ResumeLayout(false);
			this.pnHeader.PerformLayout();
			this.pnPage.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
