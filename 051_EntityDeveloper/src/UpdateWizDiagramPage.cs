/*
 * Chooses which entities go on the model diagram: all classes, one diagram per server schema, or a
 * custom set picked in an embedded frame. On forward activation it binds the frame to the model
 * and labels the split option with the vendor's root object name. It disables that option when the
 * server does not support schemas. On forward deactivation it clears, then sets, the wizard's
 * AddedClasses and SplitDiagramsBySchemas to match the checked radio button.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EntityDeveloper.Orm.Common;
using EntityDeveloper.Orm.Common.Synchronizing;
using System.Data.Common;
using EntityDeveloper.EditorDialogs;
using System.Linq;

namespace EntityDeveloper {
	internal class UpdateWizDiagramPage : UpdateWizardPageBase {
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lbHeaderBorder;
		private System.Windows.Forms.Label lbQuestion;
		private System.Windows.Forms.Label lbAllObjects;
		private System.Windows.Forms.Label lbSplitBySchemas;
		private System.Windows.Forms.RadioButton rbSplitBySchemas;
		private System.Windows.Forms.RadioButton rbAllObjects;
		private CustomDiagramFrame customDiagramFrame;
		private System.Windows.Forms.RadioButton rbCustom;
		private System.Windows.Forms.Label lbCustom;

		public UpdateWizDiagramPage(UpdateWizard wizard) : base(wizard) {
			InitializeComponent();

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;

			HelpKeyword = HelpKeywords.CreateWizardDiagramPage;
		}

		protected override bool OnActivate(bool forward) {
			if (forward) {
				customDiagramFrame.Model = Wizard.Model;
				customDiagramFrame.Initialize();

				string rootObjectName = Services.GetVendor(Wizard.Model).ServerInfo.RootObjectName;
				// The first letter is upper-cased with the invariant culture and an s is added, so
				// 'schema' gives '&Split By Schemas'.
				rbSplitBySchemas.Text = string.Format("&Split By {0}s", char.ToUpper(rootObjectName[0], System.Globalization.CultureInfo.InvariantCulture).ToString() + rootObjectName.Substring(1));
				lbSplitBySchemas.Text = string.Format("Entities of the model are grouped according to {0}s on the server, and for each group a separate diagram is created.", Services.GetVendor(Wizard.Model).ServerInfo.RootObjectName);

				// The split option is only disabled, never re-enabled, by this method.
				if(!Services.GetVendor(Wizard.Model).ServerInfo.IsSchemasSupported) {
					rbSplitBySchemas.Enabled = false;
					lbSplitBySchemas.Enabled = false;
				}
			}

			return base.OnActivate(forward);
		}

		protected override bool OnDeactivate(bool forward) {
			if (forward) {
				// Both outputs are reset first, so an earlier pass through this page leaves no
				// stale choice.
				Wizard.SplitDiagramsBySchemas = false;
				Wizard.AddedClasses.Clear();

				// Splitting leaves AddedClasses empty. Custom keeps only the frame's objects that
				// are of type Class.
				if(rbAllObjects.Checked)
					Wizard.AddedClasses = Wizard.Model.Classes.ToList();
				else if(rbSplitBySchemas.Checked)
					Wizard.SplitDiagramsBySchemas = true;
				else if(rbCustom.Checked)
					Wizard.AddedClasses = customDiagramFrame.GetDiagramObjects().OfType<Class>().ToList();
			}

			return base.OnDeactivate(forward);
		}

		/// <summary>
		/// The custom frame is usable only while Custom is checked; the designer starts it
		/// disabled.
		/// </summary>
		private void rbCustom_CheckedChanged(object sender, System.EventArgs e) {
			customDiagramFrame.Enabled = rbCustom.Checked;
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
		private void InitializeComponent() {
			this.lbHeaderBorder = new System.Windows.Forms.Label();
			this.lbQuestion = new System.Windows.Forms.Label();
			this.lbAllObjects = new System.Windows.Forms.Label();
			this.lbSplitBySchemas = new System.Windows.Forms.Label();
			this.rbSplitBySchemas = new System.Windows.Forms.RadioButton();
			this.rbAllObjects = new System.Windows.Forms.RadioButton();
			this.rbCustom = new System.Windows.Forms.RadioButton();
			this.customDiagramFrame = new EntityDeveloper.EditorDialogs.CustomDiagramFrame();
			this.lbCustom = new System.Windows.Forms.Label();
			this.pnHeader.SuspendLayout();
			this.pnPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnPage
			// 
			this.pnPage.Controls.Add(this.lbCustom);
			this.pnPage.Controls.Add(this.customDiagramFrame);
			this.pnPage.Controls.Add(this.rbCustom);
			this.pnPage.Controls.Add(this.lbAllObjects);
			this.pnPage.Controls.Add(this.lbSplitBySchemas);
			this.pnPage.Controls.Add(this.rbSplitBySchemas);
			this.pnPage.Controls.Add(this.rbAllObjects);
			this.pnPage.Controls.Add(this.lbQuestion);
			this.pnPage.Location = new System.Drawing.Point(0, 60);
			this.pnPage.Margin = new System.Windows.Forms.Padding(4);
			this.pnPage.Size = new System.Drawing.Size(492, 339);
			// 
			// lbHeaderTitle
			// 
			this.lbHeaderTitle.Size = new System.Drawing.Size(190, 13);
			this.lbHeaderTitle.Text = "Choose Model Diagram Contents";
			// 
			// lbHeaderSubtitle
			// 
			this.lbHeaderSubtitle.Size = new System.Drawing.Size(435, 32);
			this.lbHeaderSubtitle.Text = "On this page you can choose model diagram content.";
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
			this.lbQuestion.Location = new System.Drawing.Point(21, 7);
			this.lbQuestion.Name = "lbQuestion";
			this.lbQuestion.Size = new System.Drawing.Size(238, 13);
			this.lbQuestion.TabIndex = 0;
			this.lbQuestion.Text = "What should the model diagram contain?";
			// 
			// lbAllObjects
			// 
			this.lbAllObjects.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right) ) );
			this.lbAllObjects.Location = new System.Drawing.Point(58, 62);
			this.lbAllObjects.Name = "lbAllObjects";
			this.lbAllObjects.Size = new System.Drawing.Size(434, 17);
			this.lbAllObjects.TabIndex = 2;
			this.lbAllObjects.Text = "Diagram contains all entities from the model.";
			// 
			// lbSplitBySchemas
			// 
			this.lbSplitBySchemas.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right) ) );
			this.lbSplitBySchemas.Location = new System.Drawing.Point(58, 107);
			this.lbSplitBySchemas.Name = "lbSplitBySchemas";
			this.lbSplitBySchemas.Size = new System.Drawing.Size(434, 26);
			this.lbSplitBySchemas.TabIndex = 4;
			this.lbSplitBySchemas.Text = "lbSplitBySchemas Text";
			// 
			// rbSplitBySchemas
			// 
			this.rbSplitBySchemas.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (System.Byte)( 204 ) ));
			this.rbSplitBySchemas.Location = new System.Drawing.Point(38, 80);
			this.rbSplitBySchemas.Name = "rbSplitBySchemas";
			this.rbSplitBySchemas.Size = new System.Drawing.Size(158, 24);
			this.rbSplitBySchemas.TabIndex = 3;
			this.rbSplitBySchemas.Text = "&Split By Schemas";
			// 
			// rbAllObjects
			// 
			this.rbAllObjects.Checked = true;
			this.rbAllObjects.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (System.Byte)( 204 ) ));
			this.rbAllObjects.Location = new System.Drawing.Point(38, 35);
			this.rbAllObjects.Name = "rbAllObjects";
			this.rbAllObjects.Size = new System.Drawing.Size(206, 24);
			this.rbAllObjects.TabIndex = 1;
			this.rbAllObjects.TabStop = true;
			this.rbAllObjects.Text = "&All Entities";
			// 
			// rbCustom
			// 
			this.rbCustom.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ( (System.Byte)( 204 ) ));
			this.rbCustom.Location = new System.Drawing.Point(38, 139);
			this.rbCustom.Name = "rbCustom";
			this.rbCustom.Size = new System.Drawing.Size(158, 24);
			this.rbCustom.TabIndex = 5;
			this.rbCustom.Text = "&Custom";
            this.rbCustom.CheckedChanged += new System.EventHandler(this.rbCustom_CheckedChanged);
			// 
			// customDiagramFrame
			// 
			this.customDiagramFrame.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right) ) );
			this.customDiagramFrame.Enabled = false;
			this.customDiagramFrame.Location = new System.Drawing.Point(61, 186);
			this.customDiagramFrame.Model = null;
			this.customDiagramFrame.Name = "customDiagramFrame";
			this.customDiagramFrame.Size = new System.Drawing.Size(230, 150);
			this.customDiagramFrame.TabIndex = 6;
			// 
			// lbCustom
			// 
			this.lbCustom.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right) ) );
			this.lbCustom.Location = new System.Drawing.Point(58, 166);
			this.lbCustom.Name = "lbCustom";
			this.lbCustom.Size = new System.Drawing.Size(434, 17);
			this.lbCustom.TabIndex = 7;
			this.lbCustom.Text = "Diagram contains only the entities selected by user.";
			// 
			// UpdateWizDiagramPage
			// 
			this.Name = "UpdateWizDiagramPage";
			this.Size = new System.Drawing.Size(492, 399);
			this.pnHeader.ResumeLayout(false);
			this.pnHeader.PerformLayout();
			this.pnPage.ResumeLayout(false);
			this.pnPage.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion
    }
}
