/*
 * Lets the user set the model's data connection in a wizard. On activation it loads the model's
 * current provider and connection string into the embedded connection frame. It then has the frame
 * check its providers against the model descriptor. When the user moves forward, it saves the
 * frame's selection. If the vendor is missing, or its provider name or connection string differs,
 * it reports the change to the model's action provider; it then opens the vendor connection. Any
 * exception shows an error and ends the method with false.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Data.Common;
using EntityDeveloper.Orm.Common;
using EntityDeveloper.Orm.Common.Actions;
namespace EntityDeveloper {
	internal class UpdateWizConnectionPage: UpdateWizardPageBase {
        // Required designer variable.
        private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lbHeaderBorder;
		private SetConnectionFrame setConnectionFrame;

		/// <summary>
		/// The help keyword depends on the wizard mode. Any mode other than these three throws, so
		/// the page can only be built for them.
		/// </summary>
		public UpdateWizConnectionPage(UpdateWizard wizard): base (wizard) {
			InitializeComponent();

			switch (Wizard.WizardMode) {
				case UpdateWizardMode.CreateNewModel: 
					HelpKeyword = HelpKeywords.CreateWizardConnectionDialog;
					break;
				case UpdateWizardMode.UpdateFromDatabase: 
					HelpKeyword = HelpKeywords.UpdateFromDatabaseConnectionDialog;
					break;
				case UpdateWizardMode.UpdateToDatabase: 
					HelpKeyword = HelpKeywords.UpdateToDatabaseConnectionDialog;
					break;
				default:
					throw new NotSupportedException("Wizard.WizardMode");
			}
		}
		protected override bool OnActivate(bool forward) {
            // The frame is prefilled only when a provider name is already set; otherwise it keeps
            // its own values.
            if (!string.IsNullOrEmpty(Wizard.Model.Connection.ProviderName)) {
                setConnectionFrame.ConnectionString = Wizard.Model.Connection.ConnectionString;
                setConnectionFrame.InvariantProviderName = Wizard.Model.Connection.ProviderName;
            }

			setConnectionFrame.CheckProvidersLoaded(Services.GetModelDescriptor(Wizard.Model));
			return base.OnActivate (forward);
		}
		protected override bool OnDeactivate(bool forward) {
			if (forward) {
				// The connection string is read before SaveSelection. This copy is used for the
				// comparison, for the change notice and for the empty check in the error path.
				string connectionString = setConnectionFrame.ConnectionString;
				bool connectionChanged = false;
				setConnectionFrame.SaveSelection();

                try {
                    // A missing vendor counts as a change, so a model without a vendor goes
                    // through ConnectionChanged before Open.
                    if (Services.GetVendor(Wizard.Model) == null) {
                        connectionChanged = true;
                    }else if (Services.GetVendor(Wizard.Model).InvariantName != setConnectionFrame.InvariantProviderName || 
                        Services.GetVendor(Wizard.Model).ConnectionString != connectionString) {
                            connectionChanged = true;
                    }

                    // When nothing changed, Open is called only if the existing connection is not
                    // already in the Open state.
                    if (connectionChanged) {
                        Services.GetActionProvider(Wizard.Model).ConnectionChanged(setConnectionFrame.InvariantProviderName, connectionString);
                        Services.GetVendor(Wizard.Model).Open();
                    } else if (Services.GetVendor(Wizard.Model).Connection.State != ConnectionState.Open) {
                        Services.GetVendor(Wizard.Model).Open();
                    }
                } catch (Exception ex) {
                    // An empty connection string gets a fixed message instead of the exception
                    // text.
                    if (string.IsNullOrEmpty(connectionString)) {
                        Wizard.ShowError("Connection properties are not properly initialized.");
                    } else {
                        Wizard.ShowError(ex.Message);
                    }
                    // Returning here skips base.OnDeactivate entirely.
                    return false;
                } finally { 
				    // HostDispose runs on both success and failure, after the open attempt.
				    setConnectionFrame.HostDispose();
                }
			}

            // Moving backward does no connection work and goes straight to the base.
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
        private void InitializeComponent() {
			this.lbHeaderBorder = new System.Windows.Forms.Label();
			this.setConnectionFrame = new EntityDeveloper.SetConnectionFrame();
			this.pnHeader.SuspendLayout();
			this.pnPage.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnHeader
			// 
			// 
			// pnPage
			// 
			this.pnPage.Controls.Add(this.setConnectionFrame);
			this.pnPage.Location = new System.Drawing.Point(0, 77);
			this.pnPage.Margin = new System.Windows.Forms.Padding(4);
			this.pnPage.Size = new System.Drawing.Size(656, 382);
			// 
			// lbHeaderTitle
			// 
			this.lbHeaderTitle.Size = new System.Drawing.Size(196, 13);
			this.lbHeaderTitle.Text = "Set up data connection properties";
			// 
			// lbHeaderSubtitle
			// 
			this.lbHeaderSubtitle.Size = new System.Drawing.Size(587, 32);
			this.lbHeaderSubtitle.Text = "On this page, specify connection settings for your model.";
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
			// setConnectionFrame
			// 
			this.setConnectionFrame.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right) ) );
			this.setConnectionFrame.CanNext = false;
			this.setConnectionFrame.Location = new System.Drawing.Point(0, 0);
			this.setConnectionFrame.Name = "setConnectionFrame";
			this.setConnectionFrame.Size = new System.Drawing.Size(489, 272);
			this.setConnectionFrame.TabIndex = 0;
			// 
			// UpdateWizConnectionPage
			// 
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "UpdateWizConnectionPage";
			this.pnHeader.ResumeLayout(false);
			this.pnHeader.PerformLayout();
			this.pnPage.ResumeLayout(false);
			this.ResumeLayout(false);

        }
        #endregion
    }
}
