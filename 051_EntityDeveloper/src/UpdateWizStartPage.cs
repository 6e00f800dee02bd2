using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using Devart.Shell.Controls;
using Devart.Shell.Interfaces;
using Devart.Shell.UIHelpers;
using System.Data;
using SetupHelpers;
using Microsoft.Win32;
using EntityDeveloper.Properties;

namespace EntityDeveloper
{
    internal class UpdateWizStartPage :WizardPage
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lbClickNext;
        private System.Windows.Forms.Label lbWelcome;
        private System.Windows.Forms.Label lbChooseWay;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.RadioButton rbImport;
        private System.Windows.Forms.Label lbImport;
        private System.Windows.Forms.Label lbDatabaseFirst;
        private System.Windows.Forms.Label lbModelFirst;
        private System.Windows.Forms.RadioButton rbModelFirst;
        private System.Windows.Forms.RadioButton rbDatabaseFirst;
        private System.Windows.Forms.CheckBox chkQuestion;
        private System.Windows.Forms.Label lbQuestionDescription;
        private System.Windows.Forms.Label lbWarning;
        private System.Windows.Forms.PictureBox pbWarning;
        private System.Windows.Forms.PictureBox pbImage;
        private System.Windows.Forms.CheckBox chkScriptQuestion;
        private System.Windows.Forms.Label lbScriptQuestion;

        public UpdateWizStartPage( UpdateWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            // Set after InitializeComponent, so font scaling applies to the finished layout.
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            // This is the first page, so there is nothing to go back to.
            CanPrev = false;

            lbWelcome.Text = String.Format("Welcome to {0} {1}", "Entity Developer", Wizard.WizardName);

            // The designer hides all the optional controls. Each mode shows only its own set and
            // sets the texts it needs.
            switch (Wizard.WizardMode)
            {
                case UpdateWizardMode.CreateNewModel:
                    HelpKeyword = HelpKeywords.CreateWizardReference;
                    lbChooseWay.Visible = true;
                    rbDatabaseFirst.Visible = true;
                    lbDatabaseFirst.Visible = true;
                    rbModelFirst.Visible = true;
                    lbModelFirst.Visible = true;
                    // When import is not supported, the Import option stays hidden. Database First
                    // starts checked in the designer, so one option is still selected.
                    rbImport.Visible = Services.GetModelDescriptor(Wizard.Model).IsCreateWizardImportSupported;
                    lbImport.Visible = Services.GetModelDescriptor(Wizard.Model).IsCreateWizardImportSupported;
                    break;
                case UpdateWizardMode.UpdateFromDatabase:
                    HelpKeyword = HelpKeywords.UpdateFromDatabaseWizardReference;
                    chkQuestion.Text        = "&Recreate Model";
                    lbQuestionDescription.Text = "If the Recreate Model check box is selected, your model will be cleared and rebuilt.";
                    chkQuestion.Visible     = true;
                    lbQuestionDescription.Visible = true;
                    break;
                case UpdateWizardMode.UpdateToDatabase:
                case UpdateWizardMode.GenerateCreateScript:

                    // The image is swapped between BeginInit and EndInit, the same bracketing the
                    // designer code uses.
                    ((System.ComponentModel.ISupportInitialize)this.pbImage).BeginInit();
                    if (Wizard.WizardMode == UpdateWizardMode.UpdateToDatabase) {
                        this.pbImage.Image = Resources.UpdateToDatabaseWizardTitle;
                    } else {
                        this.pbImage.Image = Resources.GenerateScriptWizardTitle;
                    }
                    ((System.ComponentModel.ISupportInitialize)this.pbImage).EndInit();

                    if (Wizard.WizardMode == UpdateWizardMode.UpdateToDatabase) {
                        HelpKeyword = HelpKeywords.UpdateToDatabaseWizardReference;
                        lbWarning.Text     = String.Format("{0} creates database objects based on the existing storage part and mapping of your model.\r\nModel must have valid storage part and mapping.", Wizard.WizardName);
                    } else {
                        HelpKeyword = HelpKeywords.GenerateScriptWizardReference;
                        lbWarning.Text = String.Format("{0} creates database objects script based on the existing storage part and mapping of your model.\r\nModel must have valid storage part and mapping.", Wizard.WizardName);
                    }

                    pbWarning.Visible         = true;
                    lbWarning.Visible         = true;

                    chkScriptQuestion.Visible = true;
                    lbScriptQuestion.Visible  = true;

                    // One check box serves both modes: it drops tables before the update, or adds
                    // drop commands to the script.
                    if (Wizard.WizardMode == UpdateWizardMode.UpdateToDatabase) {
                        chkScriptQuestion.Text = "Re&create Database Tables";
                        lbScriptQuestion.Text       = "If the Recreate Database Tables check box is selected, all your database tables will be dropped before creating new ones.";
                    } else {
                        chkScriptQuestion.Text = "&Include Drop";
                        lbScriptQuestion.Text = "If the Include Drop check box is selected, the database object creation script will also contain drop commands for their deletion.";
                    }

                    chkQuestion.Text        = "&Regenerate Storage";
                    lbQuestionDescription.Text = "If the Regenerate Storage check box is selected, your storage part and model mapping will be cleared and rebuilt. It can cause the loss of your custom mapping settings.";
                    chkQuestion.Visible     = true;
                    lbQuestionDescription.Visible = true;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Going back rebuilds the page list through ResetPages, which leaves a new page current.
        /// The three radio states are read first and copied onto that page, so the user's choice is
        /// kept. The cast requires the current page after the reset to be an UpdateWizStartPage.
        /// </summary>
        protected override bool OnActivate(bool forward)
        {
            if(!forward)
            {
                bool databasesFirst = rbDatabaseFirst.Checked;
                bool modelFirst     = rbModelFirst.Checked;
                bool import         = rbImport.Checked;
                Wizard.ResetPages();
                ((UpdateWizStartPage)Wizard.Current).rbDatabaseFirst.Checked = databasesFirst;
                ((UpdateWizStartPage)Wizard.Current).rbModelFirst.Checked    = modelFirst;
                ((UpdateWizStartPage)Wizard.Current).rbImport.Checked        = import;
            }
            return base.OnActivate(forward);
        }
        protected override bool OnAfterShow(bool forward)
        {
            // Runs each time the page is shown, so values that OnDeactivate stored in the wizard
            // reappear after going back. Setting Checked here also raises
            // chkQuestion_CheckedChanged, which updates the warning.
            if (Wizard.WizardMode == UpdateWizardMode.UpdateToDatabase || Wizard.WizardMode == UpdateWizardMode.GenerateCreateScript) {
                chkQuestion.Checked = Wizard.RegenerateMapping;
                chkScriptQuestion.Checked = Wizard.GenerateDropCommands;
            } else if (Wizard.WizardMode == UpdateWizardMode.UpdateFromDatabase) {
                chkQuestion.Checked = Wizard.RecreateModel;
            }
            return base.OnAfterShow(forward);
        }
        /// <summary>
        /// Hides the base property. The constructor takes only an UpdateWizard, so the cast holds.
        /// </summary>
        new public UpdateWizard Wizard
        {
            get { return (UpdateWizard)wizard; }
        }

        /// <summary>
        /// On Next, stores this page's choices in the wizard and deletes the pages that do not
        /// apply. Going back rebuilds the page list in OnActivate.
        /// </summary>
        protected override bool OnDeactivate(bool forward)
        {
            if(forward)
            {
                // Cleared first so that every mode except CreateNewModel leaves the flag false.
                Wizard.IsModelFirstMode = false;
                switch (Wizard.WizardMode)
                {
                    case UpdateWizardMode.CreateNewModel:
                        Wizard.IsModelFirstMode = rbModelFirst.Checked;
                        if (rbDatabaseFirst.Checked)
                        {
                            Wizard.DeletePage(typeof(UpdateWizImportPage));
                            Wizard.DeletePage(typeof(UpdateWizImportResultPage));
                            Wizard.DeletePage(typeof(UpdateWizSynchronizationPage));
                            Wizard.DeletePage(typeof(UpdateWizSynchronizationSettingsPage));
                            Wizard.DeletePage(typeof(UpdateWizDbObjectNamingRulesPage));
                        }
                        else if (rbModelFirst.Checked)
                        {
                            List<ServerType> targetServers = ProvidersManager.GetSupportedServerList(Services.GetModelDescriptor(Wizard.Model).GetDatabaseProviders());
                            // All() is true for an empty list, so the sync pages are also deleted
                            // when no server is supported at all.
                            if (targetServers.All(i => ProvidersManager.IsCloud(i))) {
                                Wizard.DeletePage(typeof(UpdateWizSynchronizationPage));
                                Wizard.DeletePage(typeof(UpdateWizSynchronizationSettingsPage));
                            }

                            Wizard.DeletePage(typeof(UpdateWizImportPage));
                            Wizard.DeletePage(typeof(UpdateWizImportResultPage));
                            Wizard.DeletePage(typeof(UpdateWizConnectionPage));
                            Wizard.DeletePage(typeof(UpdateWizDatabaseFirstPage));
                            Wizard.DeletePage(typeof(UpdateWizUpdateTreePage));
                            Wizard.DeletePage(typeof(UpdateWizNamingRulesPage));
                            Wizard.DeletePage(typeof(UpdateWizExecutingUpdatePage));
                            Wizard.DeletePage(typeof(UpdateWizDiagramPage));
                        }
                        else if (rbImport.Checked)
                        {
                            Wizard.DeletePage(typeof(UpdateWizSynchronizationPage));
                            Wizard.DeletePage(typeof(UpdateWizSynchronizationSettingsPage));
                            Wizard.DeletePage(typeof(UpdateWizDbObjectNamingRulesPage));
                            Wizard.DeletePage(typeof(UpdateWizConnectionPage));
                            Wizard.DeletePage(typeof(UpdateWizDatabaseFirstPage));
                            Wizard.DeletePage(typeof(UpdateWizUpdateTreePage));
                            Wizard.DeletePage(typeof(UpdateWizNamingRulesPage));
                            Wizard.DeletePage(typeof(UpdateWizModelPropertiesPage));
                            Wizard.DeletePage(typeof(UpdateWizExecutingUpdatePage));
                            Wizard.DeletePage(typeof(UpdateWizDiagramPage));
                        }
                        break;
                    default:
                        if (Wizard.WizardMode == UpdateWizardMode.UpdateToDatabase || Wizard.WizardMode == UpdateWizardMode.GenerateCreateScript) {
                            Wizard.GenerateDropCommands = chkScriptQuestion.Checked;
                            // The flags are stored before the check below, which reads
                            // RegenerateMapping.
                            Wizard.RegenerateMapping = chkQuestion.Checked;

                            if (!Wizard.RegenerateMapping)
                                    Wizard.DeletePage(typeof(UpdateWizDbObjectNamingRulesPage));
                        } else if (Wizard.WizardMode == UpdateWizardMode.UpdateFromDatabase) {
                            Wizard.RecreateModel = chkQuestion.Checked;
                        }

                        // Script generation skips the connection attempt. The other update modes
                        // try to open the model's existing connection.
                        if (Wizard.WizardMode != UpdateWizardMode.GenerateCreateScript) {
                            if (Services.GetVendor(Wizard.Model) != null) {
                                // The connection page is deleted only when the connection is
                                // already open or Open returns normally. Any exception is
                                // swallowed, so the connection page stays and the user can enter a
                                // connection there.
                                try {
                                    Devart.Shell.ServiceManager.Wait.Start();
                                    if (Services.GetVendor(Wizard.Model).Connection.State != ConnectionState.Open)
                                        Services.GetVendor(Wizard.Model).Open();
                                    Wizard.DeletePage(typeof(UpdateWizConnectionPage));
                                }
                                catch { }
                                finally {
                                    // Runs in finally so that every Start is paired with a Stop,
                                    // even when Open fails.
                                    Devart.Shell.ServiceManager.Wait.Stop();
                                }
                            }
                        } else if (Services.GetModelDescriptor(Wizard.Model).IsSynchronizationMappingSupported && Wizard.TargetServer != null && !Wizard.RegenerateMapping) {
                            // The sync settings page is skipped only when mapping sync is
                            // supported, a target server is already set and the mapping is not
                            // regenerated.
                            Wizard.DeletePage(typeof(UpdateWizSynchronizationSettingsPage));
                        }

                        break;
                }
            }
            return base.OnDeactivate(forward);
        }

        private void chkQuestion_CheckedChanged(object sender, EventArgs e)
        {
            // The warning says the model needs a valid storage part and mapping. It is shown only
            // while Regenerate Storage is unchecked.
            if (Wizard.WizardMode == UpdateWizardMode.UpdateToDatabase || Wizard.WizardMode == UpdateWizardMode.GenerateCreateScript) {
                lbWarning.Visible   = !chkQuestion.Checked;
                pbWarning.Visible   = !chkQuestion.Checked;
            }
        }
        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // components owns the ImageList created in InitializeComponent.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateWizStartPage));
            this.lbClickNext = new System.Windows.Forms.Label();
            this.lbWelcome = new System.Windows.Forms.Label();
            this.lbChooseWay = new System.Windows.Forms.Label();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.rbImport = new System.Windows.Forms.RadioButton();
            this.lbImport = new System.Windows.Forms.Label();
            this.lbDatabaseFirst = new System.Windows.Forms.Label();
            this.lbModelFirst = new System.Windows.Forms.Label();
            this.rbModelFirst = new System.Windows.Forms.RadioButton();
            this.rbDatabaseFirst = new System.Windows.Forms.RadioButton();
            this.chkQuestion = new System.Windows.Forms.CheckBox();
            this.lbQuestionDescription = new System.Windows.Forms.Label();
            this.lbWarning = new System.Windows.Forms.Label();
            this.pbWarning = new System.Windows.Forms.PictureBox();
            this.pbImage = new System.Windows.Forms.PictureBox();
            this.chkScriptQuestion = new System.Windows.Forms.CheckBox();
            this.lbScriptQuestion = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
            this.SuspendLayout();
            // 
            // lbClickNext
            // 
            this.lbClickNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lbClickNext.AutoSize = true;
            this.lbClickNext.Location = new System.Drawing.Point(184, 443);
            this.lbClickNext.Name = "lbClickNext";
            this.lbClickNext.Size = new System.Drawing.Size(115, 13);
            this.lbClickNext.TabIndex = 7;
            this.lbClickNext.Text = "Click Next to continue.";
            // 
            // lbWelcome
            // 
            this.lbWelcome.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbWelcome.Location = new System.Drawing.Point(184, 24);
            this.lbWelcome.Name = "lbWelcome";
            this.lbWelcome.Size = new System.Drawing.Size(318, 62);
            this.lbWelcome.TabIndex = 5;
            this.lbWelcome.Text = "Welcome to Entity Developer";
            // 
            // lbChooseWay
            // 
            this.lbChooseWay.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbChooseWay.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lbChooseWay.Location = new System.Drawing.Point(181, 89);
            this.lbChooseWay.Name = "lbChooseWay";
            this.lbChooseWay.Size = new System.Drawing.Size(310, 16);
            this.lbChooseWay.TabIndex = 6;
            this.lbChooseWay.Text = "Select how your model should be created.";
            this.lbChooseWay.Visible = false;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "CreateFromDatabase.png");
            this.imageList.Images.SetKeyName(1, "newModel.png");
            // 
            // rbImport
            // 
            this.rbImport.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.rbImport.Location = new System.Drawing.Point(184, 250);
            this.rbImport.Name = "rbImport";
            this.rbImport.Size = new System.Drawing.Size(146, 24);
            this.rbImport.TabIndex = 11;
            this.rbImport.Text = "&Import";
            this.rbImport.Visible = false;
            // 
            // lbImport
            // 
            this.lbImport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbImport.Location = new System.Drawing.Point(190, 277);
            this.lbImport.Name = "lbImport";
            this.lbImport.Size = new System.Drawing.Size(301, 16);
            this.lbImport.TabIndex = 12;
            this.lbImport.Text = "Import separately stored hbm.xml mappings into one model.";
            this.lbImport.Visible = false;
            // 
            // lbDatabaseFirst
            // 
            this.lbDatabaseFirst.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDatabaseFirst.Location = new System.Drawing.Point(190, 148);
            this.lbDatabaseFirst.Name = "lbDatabaseFirst";
            this.lbDatabaseFirst.Size = new System.Drawing.Size(301, 32);
            this.lbDatabaseFirst.TabIndex = 8;
            this.lbDatabaseFirst.Text = "Creating a model from a pre-existing database. You should be able to establish a connection to an existing database.";
            this.lbDatabaseFirst.Visible = false;
            // 
            // lbModelFirst
            // 
            this.lbModelFirst.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbModelFirst.Location = new System.Drawing.Point(190, 215);
            this.lbModelFirst.Name = "lbModelFirst";
            this.lbModelFirst.Size = new System.Drawing.Size(315, 32);
            this.lbModelFirst.TabIndex = 10;
            this.lbModelFirst.Text = "Creating a model without a pre-existing database and then generating a database fr" +
                "om the model.\r\n";
            this.lbModelFirst.Visible = false;
            // 
            // rbModelFirst
            // 
            this.rbModelFirst.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.rbModelFirst.Location = new System.Drawing.Point(184, 183);
            this.rbModelFirst.Name = "rbModelFirst";
            this.rbModelFirst.Size = new System.Drawing.Size(158, 24);
            this.rbModelFirst.TabIndex = 9;
            this.rbModelFirst.Text = "&Model First";
            this.rbModelFirst.Visible = false;
            // 
            // rbDatabaseFirst
            // 
            this.rbDatabaseFirst.Checked = true;
            this.rbDatabaseFirst.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.rbDatabaseFirst.Location = new System.Drawing.Point(184, 117);
            this.rbDatabaseFirst.Name = "rbDatabaseFirst";
            this.rbDatabaseFirst.Size = new System.Drawing.Size(146, 24);
            this.rbDatabaseFirst.TabIndex = 7;
            this.rbDatabaseFirst.TabStop = true;
            this.rbDatabaseFirst.Text = "&Database First";
            this.rbDatabaseFirst.Visible = false;
            // 
            // chkQuestion
            // 
            this.chkQuestion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkQuestion.AutoSize = true;
            this.chkQuestion.Location = new System.Drawing.Point(187, 354);
            this.chkQuestion.Name = "chkQuestion";
            this.chkQuestion.Size = new System.Drawing.Size(124, 17);
            this.chkQuestion.TabIndex = 15;
            this.chkQuestion.Text = "&Regenerate Storage";
            this.chkQuestion.UseVisualStyleBackColor = true;
            this.chkQuestion.Visible = false;
            this.chkQuestion.CheckedChanged += new System.EventHandler(this.chkQuestion_CheckedChanged);
            // 
            // lbQuestionDescription
            // 
            this.lbQuestionDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbQuestionDescription.Location = new System.Drawing.Point(203, 374);
            this.lbQuestionDescription.Name = "lbQuestionDescription";
            this.lbQuestionDescription.Size = new System.Drawing.Size(288, 48);
            this.lbQuestionDescription.TabIndex = 16;
            this.lbQuestionDescription.Text = "If the Regenerate Storage check box is selected, your storage part and model mapp" +
                "ing will be cleared and rebuilt. It can cause the loss of your custom mapping se" +
                "ttings.";
            this.lbQuestionDescription.Visible = false;
            // 
            // lbWarning
            // 
            this.lbWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbWarning.Location = new System.Drawing.Point(212, 92);
            this.lbWarning.Name = "lbWarning";
            this.lbWarning.Size = new System.Drawing.Size(276, 115);
            this.lbWarning.TabIndex = 15;
            // 
            // pbWarning
            // 
            this.pbWarning.Image = ((System.Drawing.Image)(resources.GetObject("pbWarning.Image")));
            this.pbWarning.Location = new System.Drawing.Point(182, 96);
            this.pbWarning.Name = "pbWarning";
            this.pbWarning.Size = new System.Drawing.Size(24, 24);
            this.pbWarning.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbWarning.TabIndex = 16;
            this.pbWarning.TabStop = false;
            this.pbWarning.Visible = false;
            // 
            // pbImage
            // 
            this.pbImage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.pbImage.Image = global::EntityDeveloper.Properties.Resources.UpdateFromDatabaseWizardTitle;
            this.pbImage.Location = new System.Drawing.Point(0, 0);
            this.pbImage.Name = "pbImage";
            this.pbImage.Size = new System.Drawing.Size(164, 466);
            this.pbImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbImage.TabIndex = 17;
            this.pbImage.TabStop = false;
            // 
            // chkScriptQuestion
            // 
            this.chkScriptQuestion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkScriptQuestion.AutoSize = true;
            this.chkScriptQuestion.Location = new System.Drawing.Point(187, 296);
            this.chkScriptQuestion.Name = "chkScriptQuestion";
            this.chkScriptQuestion.Size = new System.Drawing.Size(119, 17);
            this.chkScriptQuestion.TabIndex = 13;
            this.chkScriptQuestion.Text = "Re&create Database";
            this.chkScriptQuestion.UseVisualStyleBackColor = true;
            this.chkScriptQuestion.Visible = false;
            // 
            // lbScriptQuestion
            // 
            this.lbScriptQuestion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbScriptQuestion.Location = new System.Drawing.Point(203, 316);
            this.lbScriptQuestion.Name = "lbScriptQuestion";
            this.lbScriptQuestion.Size = new System.Drawing.Size(288, 29);
            this.lbScriptQuestion.TabIndex = 14;
            this.lbScriptQuestion.Text = "If the Recreate Tables check box is selected, your database tables will be dropped an" +
                "d recreated.";
            this.lbScriptQuestion.Visible = false;
            // 
            // UpdateWizStartPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lbScriptQuestion);
            this.Controls.Add(this.chkScriptQuestion);
            this.Controls.Add(this.pbImage);
            this.Controls.Add(this.pbWarning);
            this.Controls.Add(this.lbQuestionDescription);
            this.Controls.Add(this.chkQuestion);
            this.Controls.Add(this.rbImport);
            this.Controls.Add(this.lbImport);
            this.Controls.Add(this.lbDatabaseFirst);
            this.Controls.Add(this.lbModelFirst);
            this.Controls.Add(this.rbModelFirst);
            this.Controls.Add(this.rbDatabaseFirst);
            this.Controls.Add(this.lbChooseWay);
            this.Controls.Add(this.lbWelcome);
            this.Controls.Add(this.lbClickNext);
            this.Controls.Add(this.lbWarning);
            this.Name = "UpdateWizStartPage";
            this.Size = new System.Drawing.Size(505, 466);
            ((System.ComponentModel.ISupportInitialize)(this.pbWarning)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
