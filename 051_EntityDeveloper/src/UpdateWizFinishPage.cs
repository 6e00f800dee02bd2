/*
 * Final wizard page: it shows the outcome for the current mode and, for a newly created model
 * under Visual Studio, offers to download a NuGet package. The constructor marks the page as the
 * finish page and picks the help keyword and side image by mode. OnActivate fills in the result
 * text and icon for update-to-database, or fills the NuGet check box from the event args returned
 * by Wizard.OnNuGetPackagePageShown. OnDeactivate going forward closes the model's vendor and,
 * when the box is checked, hands the same args back through Wizard.OnNuGetPackagePageAccepted.
 * nuGetEventArgs carries that state between the two calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Common;

namespace EntityDeveloper
{
    internal class UpdateWizFinishPage : WizardPage
    {
        /// <summary>
        /// Set in OnActivate for create mode under Visual Studio and passed back in OnDeactivate;
        /// it may be null when the wizard returns no package.
        /// </summary>
        private UpdateWizardNuGetEventArgs nuGetEventArgs;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbClickFinish;
        private System.Windows.Forms.Label lbFinished;
        private System.Windows.Forms.PictureBox pbResult;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.Label lbNuGetDescription;
        private System.Windows.Forms.CheckBox chkNuGetPackage;

        public UpdateWizFinishPage(UpdateWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            // Only create-new-model mode keeps Prev enabled on this page.
            IsFinish = true;
            if (Wizard.WizardMode != UpdateWizardMode.CreateNewModel)
            {
                CanPrev = false;
            }
            // Within each of the first two cases the ternary's condition is fixed, so create mode
            // gets CreateWizardFinishedSuccessfully and update-from-database gets
            // UpdateFromDatabaseFinishedSuccessfully. Both hide the result icon. The two database
            // modes swap in their own side image and share one help keyword, and any other mode
            // throws.
            switch (Wizard.WizardMode)
            {
                case UpdateWizardMode.CreateNewModel:
                    {
                        this.pbResult.Visible = false;
                        HelpKeyword = (Wizard.WizardMode == UpdateWizardMode.CreateNewModel) ? HelpKeywords.CreateWizardFinishedSuccessfully : HelpKeywords.UpdateFromDatabaseFinishedSuccessfully;
                        break;
                    }
                case UpdateWizardMode.UpdateFromDatabase:
                    {
                        this.pbResult.Visible = false;
                        HelpKeyword = (Wizard.WizardMode == UpdateWizardMode.CreateNewModel) ? HelpKeywords.CreateWizardFinishedSuccessfully : HelpKeywords.UpdateFromDatabaseFinishedSuccessfully;
                        break;
                    }
                case UpdateWizardMode.UpdateToDatabase:
                    {
                        HelpKeyword = HelpKeywords.UpdateToDatabaseFinishedSuccessfully;
                        ((System.ComponentModel.ISupportInitialize)this.pbImage).BeginInit();
                        this.pbImage.Image = global::EntityDeveloper.Properties.Resources.UpdateToDatabaseWizardTitle;
                        ((System.ComponentModel.ISupportInitialize)this.pbImage).EndInit();
                        break;
                    }
                case UpdateWizardMode.GenerateCreateScript:
                    {
                        HelpKeyword = HelpKeywords.UpdateToDatabaseFinishedSuccessfully;
                        ((System.ComponentModel.ISupportInitialize)this.pbImage).BeginInit();
                        this.pbImage.Image = global::EntityDeveloper.Properties.Resources.GenerateScriptWizardTitle;
                        ((System.ComponentModel.ISupportInitialize)this.pbImage).EndInit();
                        break;
                    }
                default:
                    {
                        throw new NotSupportedException("WizardMode");
                    }
            }
        }

        /// <summary>
        /// Only update-to-database sets the icon and text from Wizard.HasErrors;
        /// update-from-database and script generation keep the designer text "Wizard finished
        /// successfully".
        /// </summary>
        protected override bool OnActivate(bool forward)
        {
            if (forward)
            {
                if (Wizard.WizardMode == UpdateWizardMode.UpdateToDatabase)
                {
                    if (Wizard.HasErrors)
                    {
                        pbResult.Image = global::EntityDeveloper.Properties.Resources.Error32;
                        lbFinished.Text = "Wizard finished with errors";
                    }
                    else
                    {
                        pbResult.Image = global::EntityDeveloper.Properties.Resources.Success32;
                        lbFinished.Text = "Wizard finished successfully";
                    }
                }
                else if (Wizard.WizardMode == UpdateWizardMode.CreateNewModel)
                {
                    lbFinished.Text = "The model is successfully created.";
                    // The NuGet controls are used only under Visual Studio. The box is enabled
                    // only when the package manager is available, and its checked state follows
                    // IsNeeded. A package that is needed but cannot be loaded is logged to the
                    // error list as Information.
                    if (StartupInfo.IsUnderVs)
                    {
                        nuGetEventArgs = Wizard.OnNuGetPackagePageShown();
                        if (nuGetEventArgs != null &&
                            !string.IsNullOrEmpty(nuGetEventArgs.PackageName))
                        {
                            chkNuGetPackage.Text = "&Download '" + nuGetEventArgs.PackageName + "' NuGet package";
                            chkNuGetPackage.Enabled = nuGetEventArgs.IsAvailable;
                            chkNuGetPackage.Checked = nuGetEventArgs.IsNeeded;
                            chkNuGetPackage.Visible = true;
                            lbNuGetDescription.Enabled = nuGetEventArgs.IsAvailable;
                            lbNuGetDescription.Visible = true;
                            if (nuGetEventArgs.IsNeeded && !nuGetEventArgs.IsAvailable)
                            {
                                var message = string.Format(
                                    "NuGet Package Manager is not available. " +
                                    "Can't load NuGet package '{0}'.", nuGetEventArgs.PackageName);
                                ErrorList.AddModelEntry(nuGetEventArgs.Model, message,
                                    Devart.Shell.ErrorCategory.Information, null);
                            }
                        }
                        else
                        {
                            // With no package name, the box is hidden and unchecked, so
                            // OnDeactivate does not pass null args to the wizard.
                            chkNuGetPackage.Checked = false;
                            chkNuGetPackage.Visible = false;
                            lbNuGetDescription.Visible = false;
                        }
                    }
                }
            }
            return base.OnActivate(forward);
        }

        /// <summary>
        /// Going forward, the vendor for the model is closed if one exists. The NuGet call requires
        /// the box to be checked, which can only happen after OnActivate found args with a package
        /// name, so nuGetEventArgs is not null there.
        /// </summary>
        protected override bool OnDeactivate(bool forward)
        {
            if (forward)
            {
                if (Services.GetVendor(Wizard.Model) != null)
                {
                    Services.GetVendor(Wizard.Model).Close();
                }
                if (Wizard.WizardMode == UpdateWizardMode.CreateNewModel &&
                    StartupInfo.IsUnderVs &&
                    chkNuGetPackage.Checked)
                {
                    nuGetEventArgs.IsNeeded = chkNuGetPackage.Checked;
                    Wizard.OnNuGetPackagePageAccepted(nuGetEventArgs);
                }
            }
            return base.OnDeactivate(forward);
        }

        /// <summary>
        /// Hides the base property to give the wizard as UpdateWizard, which the mode and NuGet
        /// members need.
        /// </summary>
        new private UpdateWizard Wizard
        {
            get { return (UpdateWizard)wizard; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the NuGet controls start hidden and disabled, and the side image
        /// defaults to the update-from-database title, which the constructor replaces for the two
        /// database modes.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbClickFinish = new System.Windows.Forms.Label();
            this.lbFinished = new System.Windows.Forms.Label();
            this.pbResult = new System.Windows.Forms.PictureBox();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.lbNuGetDescription = new System.Windows.Forms.Label();
            this.chkNuGetPackage = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbResult)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // lbClickFinish
            // 
            this.lbClickFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbClickFinish.AutoSize = true;
            this.lbClickFinish.Location = new System.Drawing.Point(184, 329);
            this.lbClickFinish.Name = "lbClickFinish";
            this.lbClickFinish.Size = new System.Drawing.Size(161, 13);
            this.lbClickFinish.TabIndex = 7;
            this.lbClickFinish.Text = "Click Finish to close this window.";
            // 
            // lbFinished
            // 
            this.lbFinished.AutoSize = true;
            this.lbFinished.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbFinished.Location = new System.Drawing.Point(222, 24);
            this.lbFinished.Name = "lbFinished";
            this.lbFinished.Size = new System.Drawing.Size(251, 18);
            this.lbFinished.TabIndex = 5;
            this.lbFinished.Text = "Wizard finished successfully";
            this.lbFinished.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // pbResult
            // 
            this.pbResult.Location = new System.Drawing.Point(187, 19);
            this.pbResult.Name = "pbResult";
            this.pbResult.Size = new System.Drawing.Size(32, 32);
            this.pbResult.TabIndex = 13;
            this.pbResult.TabStop = false;
            // 
            // pbImage
            // 
            this.pbImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.pbImage.Image = global::EntityDeveloper.Properties.Resources.UpdateFromDatabaseWizardTitle;
            this.pbImage.Location = new System.Drawing.Point(0, 0);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(166, 352);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbImage.TabIndex = 18;
            this.pbImage.TabStop = false;
            // 
            // lbNuGetDescription
            // 
            this.lbNuGetDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbNuGetDescription.Enabled = false;
            this.lbNuGetDescription.Location = new System.Drawing.Point(204, 264);
            this.lbNuGetDescription.Name = "lbNuGetDescription";
            this.lbNuGetDescription.Size = new System.Drawing.Size(269, 57);
            this.lbNuGetDescription.TabIndex = 20;
            this.lbNuGetDescription.Text = "If this check box is selected, the NuGet package will be downloaded and installed to your project. It can take some time, and it requires an active Internet connection.";
            this.lbNuGetDescription.Visible = false;
            // 
            // chkNuGetPackage
            // 
            this.chkNuGetPackage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkNuGetPackage.AutoSize = true;
            this.chkNuGetPackage.Enabled = false;
            this.chkNuGetPackage.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.chkNuGetPackage.Location = new System.Drawing.Point(188, 244);
            this.chkNuGetPackage.Name = "chkNuGetPackage";
            this.chkNuGetPackage.Size = new System.Drawing.Size(169, 17);
            this.chkNuGetPackage.TabIndex = 19;
            this.chkNuGetPackage.Text = "&Download NuGet package";
            this.chkNuGetPackage.UseVisualStyleBackColor = true;
            this.chkNuGetPackage.Visible = false;
            // 
            // UpdateWizFinishPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lbNuGetDescription);
            this.Controls.Add(this.chkNuGetPackage);
            this.Controls.Add(this.pbImage);
            this.Controls.Add(this.pbResult);
            this.Controls.Add(this.lbFinished);
            this.Controls.Add(this.lbClickFinish);
            this.Name = "UpdateWizFinishPage";
            ((System.ComponentModel.ISupportInitialize)(this.pbResult)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
