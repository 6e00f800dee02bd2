/*
 * Edits naming rules for database objects and their members, both kept in the model's model-first
 * settings. On forward activation it may append the vendor's current schema to the object rules'
 * list of prefixes to remove. It then loads both rule sets into the naming rules frame. On forward
 * deactivation the frame's AcceptChanges is called; an exception shows its message and returns
 * false.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EntityDeveloper.Orm.Common;
using EntityDeveloper.Orm.Common.Actions;

namespace EntityDeveloper {
	internal class UpdateWizDbObjectNamingRulesPage: UpdateWizardPageBase {
		// Required designer variable.
        private System.ComponentModel.IContainer components = null;
		private NamingRulesFrame ruleSettingsFrame;
		public UpdateWizDbObjectNamingRulesPage(UpdateWizard wizard): base(wizard) {
			InitializeComponent();

			// These captions match the text the designer already sets for the two groups.
			ruleSettingsFrame.ObjectGroupText = "Table and Procedure &Names";
			ruleSettingsFrame.MemberGroupText = "Table &Columns' Names";

			// Only the create, update-to-database and script-generation modes are accepted. The
			// import modes and any other mode throw.
			switch (Wizard.WizardMode) {
				case UpdateWizardMode.CreateNewModel: 
					HelpKeyword = HelpKeywords.CreateWizardDbObjectNamingRules;
					break;
				case UpdateWizardMode.UpdateToDatabase: 
					HelpKeyword = HelpKeywords.UpdateToDatabaseDbObjectNamingRules;
					break;
				case UpdateWizardMode.GenerateCreateScript: 
					HelpKeyword = HelpKeywords.GenerateScriptWizardDbObjectNamingRules;
					break;
                case UpdateWizardMode.ImportLanguage:
                case UpdateWizardMode.ImportDatabase:
                default:
					throw new NotSupportedException("Wizard.WizardMode");
			}
		}

		protected override bool OnDeactivate(bool forward) {
			if (forward) {
				try {
					// If AcceptChanges throws, its message is shown and base.OnDeactivate is
					// skipped.
					ruleSettingsFrame.AcceptChanges();
				} catch (Exception e) {
					this.wizard.ShowError(e.Message);
					return false;
				}
			}

			return base.OnDeactivate (forward);
		}

		protected override bool OnActivate(bool forward) {
			// Returning from a later page neither appends the schema nor reloads the frame.
			if (forward) {
                Vendor vendor = Services.GetVendor(this.Wizard.Model);

                // All three must hold: a vendor exists, UseSchemaAsPrefix is on in the
                // database-first settings, and the server supports schemas.
                if (vendor != null && this.Wizard.Model.Settings.DatabaseFirstSettings.UseSchemaAsPrefix && vendor.ServerInfo.IsSchemasSupported) {
                    string schema = vendor.CurrentSchema;

                    if (!string.IsNullOrEmpty(schema)) {
                        // RemovePrefixes is a semicolon-separated list. For schema 'dbo', an empty
                        // list becomes 'dbo', and 'tbl_' becomes 'tbl_;dbo'.
                        if (string.IsNullOrEmpty(this.Wizard.Model.Settings.ModelFirstSettings.DbObjectRules.RemovePrefixes)) {
                            this.Wizard.Model.Settings.ModelFirstSettings.DbObjectRules.RemovePrefixes = schema;
                        } else {
                            this.Wizard.Model.Settings.ModelFirstSettings.DbObjectRules.RemovePrefixes = this.Wizard.Model.Settings.ModelFirstSettings.DbObjectRules.RemovePrefixes + ';' + schema;
                        }
                    }
                }

				// The frame receives the object rules and the member rules from the model-first
				// settings.
				ruleSettingsFrame.InitFrame(this.Wizard.Model.Settings.ModelFirstSettings.DbObjectRules, this.Wizard.Model.Settings.ModelFirstSettings.DbObjectMemberRules);
			}

            return base.OnActivate(forward);
		} 

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            if( disposing ) {
                if (components != null) 
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.ruleSettingsFrame = new EntityDeveloper.NamingRulesFrame();
			this.pnHeader.SuspendLayout();
			this.pnPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnHeader
			// 
			this.pnHeader.Size = new System.Drawing.Size(508, 59);
			// 
			// pnPage
			// 
			this.pnPage.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) ) ) );
			this.pnPage.Controls.Add(this.ruleSettingsFrame);
			this.pnPage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnPage.Size = new System.Drawing.Size(508, 317);
			// 
			// lbHeaderTitle
			// 
			this.lbHeaderTitle.Size = new System.Drawing.Size(116, 13);
			this.lbHeaderTitle.Text = "Set up naming rules";
			// 
			// lbHeaderSubtitle
			// 
			this.lbHeaderSubtitle.Size = new System.Drawing.Size(450, 32);
			this.lbHeaderSubtitle.Text = "On this page, specify naming rules for database objects and their elements.";
			// 
			// ruleSettingsFrame
			// 
			this.ruleSettingsFrame.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ruleSettingsFrame.Location = new System.Drawing.Point(0, 0);
			this.ruleSettingsFrame.MemberGroupText = "Table &Columns\' Names";
			this.ruleSettingsFrame.MinimumSize = new System.Drawing.Size(510, 316);
			this.ruleSettingsFrame.Name = "ruleSettingsFrame";
			this.ruleSettingsFrame.ObjectGroupText = "Table and Procedure &Names";
			this.ruleSettingsFrame.Size = new System.Drawing.Size(510, 317);
			this.ruleSettingsFrame.TabIndex = 0;
			// 
			// UpdateWizDbObjectNamingRulesPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "UpdateWizDbObjectNamingRulesPage";
			this.Size = new System.Drawing.Size(508, 376);
			this.pnHeader.ResumeLayout(false);
			this.pnHeader.PerformLayout();
			this.pnPage.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
    }
}
