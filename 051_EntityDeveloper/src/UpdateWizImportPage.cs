/*
 * Hosts a model-specific import frame, created by the model's dialog provider, inside the page
 * panel. The frame is created on the first forward activation with a model and reused after that.
 * Its EnabledAcceptChanged event drives the Next button. Leaving the page copies every class in
 * the model into Wizard.AddedClasses and stores the frame's Data in Wizard.ErrorLog, which the
 * import result page reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Devart.Ole.UndoManager;
using Devart.Common;
using System.Data.Common;

namespace EntityDeveloper
{
    internal class UpdateWizImportPage : UpdateWizardPageBase
    {
        private System.ComponentModel.IContainer components = null;

        public UpdateWizImportPage(UpdateWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            wizard.WizardClosing += wizard_WizardClosing;
        }

        /// <summary>
        /// Passes the wizard's closing on to the frame, if one was created.
        /// </summary>
        private void wizard_WizardClosing(object sender, EventArgs e)
        {
            if (importFrame != null)
                importFrame.OnWizardClosing();
        }

        /// <summary>
        /// Going forward, the frame can veto leaving the page; otherwise, in either direction,
        /// AddedClasses is rebuilt from all model classes and the frame's data becomes the wizard's
        /// error log.
        /// </summary>
        protected override bool OnDeactivate(bool forward)
        {
            if (forward && importFrame != null && !importFrame.OnDeactivate())
            {
                return false;
            }
            Wizard.AddedClasses.Clear();
            Wizard.AddedClasses.AddRange(Wizard.Model.Classes);

            if (importFrame != null)
                Wizard.ErrorLog = importFrame.Data;
            return base.OnDeactivate(forward);
        }

        /// <summary>
        /// Null until the first forward activation with a model; after that it is kept for the
        /// page's lifetime.
        /// </summary>
        private REWizBaseFrame importFrame;

        protected override bool OnActivate(bool forward)
        {
            if (forward)
            {
                if (Wizard.Model != null)
                {
                    if (importFrame == null)
                    {
                        importFrame = Services.GetDialogProvider(Wizard.Model).CreateREWizardImportFrame();
                        importFrame.Model = Wizard.Model;
                    }
                    // The frame's help keyword replaces the page's only when it is not None.
                    if (importFrame.HelpKeyword != HelpKeywords.None)
                    {
                        HelpKeyword = importFrame.HelpKeyword;
                    }
                    importFrame.EnabledAcceptChanged += importFrame_EnabledAcceptChanged;
                    importFrame.OnActivate();
                    // Display the frame to show.
                    pnPage.SuspendLayout();
                    // The panel is cleared first, so the frame is its only control.
                    pnPage.Controls.Clear();
                    pnPage.Controls.Add(importFrame);
                    importFrame.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                    importFrame.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                    importFrame.Dock = DockStyle.Fill;
                    pnPage.ResumeLayout();
                }
            }
            return base.OnActivate(forward);
        }

        /// <summary>
        /// Next follows the frame's own accept state.
        /// </summary>
        private void importFrame_EnabledAcceptChanged(object sender, EnabledAcceptEventArgs e)
        {
            CanNext = e.Enabled;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pnHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbHeaderTitle
            // 
            this.lbHeaderTitle.Size = new System.Drawing.Size(105, 13);
            this.lbHeaderTitle.Text = "Import mappings";
            // 
            // lbHeaderSubtitle
            // 
            this.lbHeaderSubtitle.Size = new System.Drawing.Size(360, 32);
            this.lbHeaderSubtitle.Text = "On this page you can import separately stored mappings.";
            // 
            // UpdateWizImportPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.HelpKeyword = HelpKeywords.HibernateCreateWizardImport;
            this.Name = "UpdateWizImportPage";
            this.pnHeader.ResumeLayout(false);
            this.pnHeader.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
