/*
 * Asks whether a new model is generated from a database or starts empty, and trims the wizard's
 * page list to match. Returning to this page resets the wizard's pages and deletes the import,
 * synchronization and database naming-rule pages. Moving forward with Empty Model deletes four
 * more pages, including the update tree and diagram pages.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EntityDeveloper.Orm.Common;
using EntityDeveloper.Orm.Common.Actions;
using EntityDeveloper.Orm.Common.Actions.Synchronization;
using EntityDeveloper.Common;
using System.Data.Common;
using System.Data.Entity;

namespace EntityDeveloper {
	internal class UpdateWizDatabaseFirstPage : UpdateWizardPageBase {
        private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lbHeaderBorder;
		private System.Windows.Forms.Label lbQuestion;
		private System.Windows.Forms.Label lbGenerate;
		private System.Windows.Forms.Label lbEmptyModel;
		private System.Windows.Forms.RadioButton rbEmptyModel;
		private System.Windows.Forms.RadioButton rbGenerate;

        public UpdateWizDatabaseFirstPage(UpdateWizard wizard) : base(wizard) {
			InitializeComponent();
            // Scaling is set here because InitializeComponent sets no AutoScale values for this
            // page.
            AutoScaleDimensions = new SizeF(6, 13);
            AutoScaleMode = AutoScaleMode.Font;
			HelpKeyword = HelpKeywords.CreateWizardDatabaseFirst;
		}

		protected override bool OnActivate(bool forward) {
            // This runs only when the user comes back from a later page. ResetPages runs before
            // the deletions.
            if (!forward) {
                Wizard.ResetPages();
		        Wizard.DeletePage(typeof(UpdateWizImportPage));
                Wizard.DeletePage(typeof(UpdateWizImportResultPage));
                Wizard.DeletePage(typeof(UpdateWizSynchronizationPage));
                Wizard.DeletePage(typeof(UpdateWizSynchronizationSettingsPage));
                Wizard.DeletePage(typeof(UpdateWizDbObjectNamingRulesPage));
            }

            return base.OnActivate(forward);
		}

		protected override bool OnDeactivate(bool forward) {
			// Generate From Database is checked by default and leaves the page list unchanged.
			// Only the empty-model choice removes these four pages.
			if (forward && rbEmptyModel.Checked) {
                Wizard.DeletePage(typeof(UpdateWizUpdateTreePage));
                Wizard.DeletePage(typeof(UpdateWizNamingRulesPage));
				Wizard.DeletePage(typeof(UpdateWizExecutingUpdatePage));
				Wizard.DeletePage(typeof(UpdateWizDiagramPage));
			}

			// Backward moves and the generate choice fall straight through to the base.
			return base.OnDeactivate(forward);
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
			this.lbHeaderBorder = new System.Windows.Forms.Label();
			this.lbQuestion = new System.Windows.Forms.Label();
			this.lbGenerate = new System.Windows.Forms.Label();
			this.lbEmptyModel = new System.Windows.Forms.Label();
			this.rbEmptyModel = new System.Windows.Forms.RadioButton();
			this.rbGenerate = new System.Windows.Forms.RadioButton();
			this.pnHeader.SuspendLayout();
			this.pnPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnPage
			// 
			this.pnPage.Controls.Add(this.lbGenerate);
			this.pnPage.Controls.Add(this.lbEmptyModel);
			this.pnPage.Controls.Add(this.rbEmptyModel);
			this.pnPage.Controls.Add(this.rbGenerate);
			this.pnPage.Controls.Add(this.lbQuestion);
			this.pnPage.Location = new System.Drawing.Point(0, 77);
			this.pnPage.Margin = new System.Windows.Forms.Padding(4);
			this.pnPage.Size = new System.Drawing.Size(492, 275);
			// 
			// lbHeaderTitle
			// 
			this.lbHeaderTitle.Size = new System.Drawing.Size(139, 13);
			this.lbHeaderTitle.Text = "Choose Model Contents";
			// 
			// lbHeaderSubtitle
			// 
			this.lbHeaderSubtitle.Size = new System.Drawing.Size(435, 32);
			this.lbHeaderSubtitle.Text = "On this page you can choose model content.";
			// 
			// lbHeaderBorder
			// 
			this.lbHeaderBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbHeaderBorder.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lbHeaderBorder.Location = new System.Drawing.Point(0, 57);
			this.lbHeaderBorder.Name = "lbHeaderBorder";
			this.lbHeaderBorder.Size = new System.Drawing.Size(492, 2);
			this.lbHeaderBorder.TabIndex = 0;
			// 
			// lbQuestion
			// 
			this.lbQuestion.AutoSize = true;
			this.lbQuestion.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (System.Byte)( 204 ) ));
			this.lbQuestion.Location = new System.Drawing.Point(21, 23);
			this.lbQuestion.Name = "lbQuestion";
			this.lbQuestion.Size = new System.Drawing.Size(188, 13);
			this.lbQuestion.TabIndex = 0;
			this.lbQuestion.Text = "What should the model contain?";
			// 
			// lbGenerate
			// 
			this.lbGenerate.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right) ) );
			this.lbGenerate.Location = new System.Drawing.Point(44, 80);
			this.lbGenerate.Name = "lbGenerate";
			this.lbGenerate.Size = new System.Drawing.Size(434, 32);
			this.lbGenerate.TabIndex = 2;
			this.lbGenerate.Text = "Generates the model from a database. This wizard also lets you specify the databas" +
    "e objects to include in the model.";
			// 
			// lbEmptyModel
			// 
			this.lbEmptyModel.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right) ) );
			this.lbEmptyModel.Location = new System.Drawing.Point(44, 142);
			this.lbEmptyModel.Name = "lbEmptyModel";
			this.lbEmptyModel.Size = new System.Drawing.Size(434, 44);
			this.lbEmptyModel.TabIndex = 4;
			this.lbEmptyModel.Text = "Creates an empty model as a starting point for designing a model visually. You ca" +
    "n add database objects to the model later by the help of Database Explorer or Up" +
    "date From Database Wizard.";
			// 
			// rbEmptyModel
			// 
			this.rbEmptyModel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (System.Byte)( 204 ) ));
			this.rbEmptyModel.Location = new System.Drawing.Point(24, 115);
			this.rbEmptyModel.Name = "rbEmptyModel";
			this.rbEmptyModel.Size = new System.Drawing.Size(158, 24);
			this.rbEmptyModel.TabIndex = 3;
			this.rbEmptyModel.Text = "&Empty Model";
			// 
			// rbGenerate
			// 
			this.rbGenerate.Checked = true;
			this.rbGenerate.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (System.Byte)( 204 ) ));
			this.rbGenerate.Location = new System.Drawing.Point(24, 53);
			this.rbGenerate.Name = "rbGenerate";
			this.rbGenerate.Size = new System.Drawing.Size(206, 24);
			this.rbGenerate.TabIndex = 1;
			this.rbGenerate.TabStop = true;
			this.rbGenerate.Text = "&Generate From Database";
			// 
			// UpdateWizDatabaseFirstPage
			// 
			this.Name = "UpdateWizDatabaseFirstPage";
			this.pnHeader.ResumeLayout(false);
			this.pnHeader.PerformLayout();
			this.pnPage.ResumeLayout(false);
			this.pnPage.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
    }
}
