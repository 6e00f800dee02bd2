/*
 * Hosts a model properties frame, chosen by the model's dialog provider according to
 * Wizard.IsModelFirstMode, in the page panel. On each forward activation a new frame is requested,
 * but the existing one is kept unless the type differs, so entered settings survive revisits
 * unless the mode changes the frame type. Leaving forward lets the frame accept or reject its
 * values, and an exception from it is shown and keeps the wizard on this page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Ole.UndoManager;
using Devart.Common;
using System.Data.Common;

namespace EntityDeveloper
{
    internal class UpdateWizModelPropertiesPage : UpdateWizardPageBase
    {
        private System.ComponentModel.IContainer components = null;

        public UpdateWizModelPropertiesPage(UpdateWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        /// <summary>
        /// Going forward with a frame, the result comes from the frame alone and base.OnDeactivate
        /// is not called; an exception is shown as an error and returns false. Going backward, or
        /// with no frame, defers to the base class.
        /// </summary>
        protected override bool OnDeactivate(bool forward)
        {
            bool result;

            if (forward && modelPropertiesFrame != null)
            {
                try
                {
                    result = modelPropertiesFrame.OnDeactivate();
                }
                catch (Exception e)
                {
                    wizard.ShowError(e.Message);
                    result = false;
                }                
            }
            else
            {
                return base.OnDeactivate(forward);
            }
            
            return result;
        }

        REWizBaseFrame modelPropertiesFrame;

        protected override bool OnActivate(bool forward)
        {
            if (forward)
            {
                if (Wizard.Model != null)
                {
                    // A frame is created on every forward activation and is kept only if there was
                    // none or its type differs from the current one.
                    REWizBaseFrame newModelPropertiesFrame = Services.GetDialogProvider(Wizard.Model).CreateREWizardPropertiesFrame(Wizard.IsModelFirstMode);
                    if (modelPropertiesFrame == null || modelPropertiesFrame.GetType() != newModelPropertiesFrame.GetType())
                    {
                        modelPropertiesFrame = newModelPropertiesFrame;
                        ModelUtils.CheckArgumentNull(Wizard.Model, "Wizard.Model");
                        modelPropertiesFrame.Model = Wizard.Model;
                    }

                    // Unlike the import pages, the frame's help keyword is taken even when it is
                    // None.
                    HelpKeyword = modelPropertiesFrame.HelpKeyword;
                    modelPropertiesFrame.OnActivate();
                    
                    // Display the frame to show.
                    pnPage.SuspendLayout();
                    pnPage.Controls.Clear();
                    pnPage.Controls.Add(modelPropertiesFrame);
                    // Scaling and docking are set after the frame is added to the panel, inside
                    // the suspended layout.
                    modelPropertiesFrame.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                    modelPropertiesFrame.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
                    modelPropertiesFrame.Dock = DockStyle.Fill;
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
        /// Designer layout for the header texts; the page body is filled by the frame at run time.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbHeaderTitle
            // 
            this.lbHeaderTitle.Size = new System.Drawing.Size(103, 13);
            this.lbHeaderTitle.Text = "Model properties";
            // 
            // lbHeaderSubtitle
            // 
            this.lbHeaderSubtitle.Size = new System.Drawing.Size(360, 32);
            this.lbHeaderSubtitle.Text = "On this page you can set the properties of the model.";
            // 
            // UpdateWizModelPropertiesPage
            // 
            this.Name = "UpdateWizModelPropertiesPage";
            this.pnHeader.ResumeLayout(false);
            this.pnHeader.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
