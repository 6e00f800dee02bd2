/*
 * Shows the import results by hosting a result frame from the model's dialog provider in the page
 * panel. The frame is created once and reused; on each forward activation it is given
 * Wizard.ErrorLog, which the import page stored, before OnActivate runs.
 */
using System.Drawing;
using System.Windows.Forms;
using Devart.Ole.UndoManager;
using Devart.Common;
using Devart.XData;
using Devart.XGrid;
using System.Data.Common;

namespace EntityDeveloper
{
    internal class UpdateWizImportResultPage : UpdateWizardPageBase
    {
        private System.ComponentModel.IContainer components = null;
        private FixedPanel pnErrors;
        private System.Windows.Forms.Label label1;

        public UpdateWizImportResultPage(UpdateWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null until the first forward activation with a model, then reused.
        /// </summary>
        private REWizBaseFrame importResultFrame;

        protected override bool OnActivate(bool forward)
        {
            if (forward)
            {
                if (Wizard.Model != null)
                {
                    if (importResultFrame == null)
                    {
                        importResultFrame = Services.GetDialogProvider(Wizard.Model).CreateREWizardImportResultFrame();
                        importResultFrame.Model = Wizard.Model;
                    }
                    if (importResultFrame.HelpKeyword != HelpKeywords.None)
                    {
                        HelpKeyword = importResultFrame.HelpKeyword;
                    }
                    // The log is assigned before OnActivate, so the frame sees the current import
                    // results on every forward visit.
                    importResultFrame.Data = Wizard.ErrorLog;
                    importResultFrame.OnActivate();
                    // Display the frame to show.
                    pnPage.SuspendLayout();
                    // Clearing the panel also removes the designer's label1 and pnErrors, so only
                    // the frame is displayed.
                    pnPage.Controls.Clear();
                    pnPage.Controls.Add(importResultFrame);
                    importResultFrame.Dock = DockStyle.Fill;
                    pnPage.ResumeLayout();
                }
            }
            return base.OnActivate(forward);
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
        /// Designer layout; its placeholder label and panel are replaced at run time by the result
        /// frame.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.pnErrors = new FixedPanel();
            this.pnHeader.SuspendLayout();
            this.pnPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnPage
            // 
            this.pnPage.Controls.Add(this.pnErrors);
            this.pnPage.Controls.Add(this.label1);
            // 
            // lbHeaderTitle
            // 
            this.lbHeaderTitle.Size = new System.Drawing.Size(89, 13);
            this.lbHeaderTitle.Text = "Import results";
            // 
            // lbHeaderSubtitle
            // 
            this.lbHeaderSubtitle.Text = "This page contains the results of import.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "label1";
            // 
            // pnErrors
            // 
            this.pnErrors.Location = new System.Drawing.Point(19, 31);
            this.pnErrors.Name = "pnErrors";
            this.pnErrors.Size = new System.Drawing.Size(461, 246);
            this.pnErrors.TabIndex = 1;
            // 
            // UpdateWizImportResultPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "UpdateWizImportErrorPage";
            this.pnHeader.ResumeLayout(false);
            this.pnHeader.PerformLayout();
            this.pnPage.ResumeLayout(false);
            this.pnPage.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
