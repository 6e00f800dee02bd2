/*
 * Runs the wizard's update service on a background worker and shows its progress on this page.
 * Showing the page going forward starts a BackgroundWorker whose DoWork handler, CreateModel,
 * clears the model in create mode, subscribes to the service's InitProgress and StepProgress
 * events and calls Execute. Those events arrive on the worker thread: InitProgress sets the step
 * count and resets the bar through Invoke, and StepProgress reports throttled percentages through
 * ReportProgress. Closing the wizard sets the cancelled flag, which StepProgress hands back to the
 * service as a cancel request. When the worker completes without cancellation, the page collects
 * journal results in update-from-database mode and moves to the next page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Common;
using System.Data.Common;
using EntityDeveloper.UpdatingServices;

namespace EntityDeveloper
{
    internal class UpdateWizExecutingUpdatePage : UpdateWizardPageBase
    {
        /// <summary>
        /// Created on each forward show in OnAfterShow and disposed in OnDeactivate, so it is null
        /// while the page is not running work.
        /// </summary>
        private BackgroundWorker background;
        /// <summary>
        /// Set from the wizard's closing event; read on the worker thread by StepProgress and on
        /// the UI thread by BackgroundCompleted, which does nothing when it is set.
        /// </summary>
        private bool cancelled;
        /// <summary>
        /// Step count from the last InitProgress, used as the divisor when a step is turned into a
        /// percentage.
        /// </summary>
        private int totalSteps;
        /// <summary>
        /// Last percentage passed to ReportProgress, so the same value is not reported twice.
        /// </summary>
        private int lastProgressValue;
        /// <summary>
        /// Environment.TickCount at the last progress check, used to space checks more than 300 ms
        /// apart.
        /// </summary>
        private int lastTicks;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox gbProgress;
        private System.Windows.Forms.ProgressBar barProgress;
        private System.Windows.Forms.Label lbProgress;

        public UpdateWizExecutingUpdatePage(UpdateWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            wizard.WizardClosing += wizard_WizardClosing;

            // The header texts depend on the mode, and any mode other than these three throws, so
            // the page cannot be built for other modes.
            switch (Wizard.WizardMode)
            {
                case UpdateWizardMode.CreateNewModel:
                    {
                        lbHeaderTitle.Text = "The model is being created";
                        lbHeaderSubtitle.Text = "Please wait while the wizard generates the model.";
                        break;
                    }
                case UpdateWizardMode.UpdateFromDatabase:
                    {
                        lbHeaderTitle.Text = "The model is being updated";
                        lbHeaderSubtitle.Text = "Please wait while the wizard updates the model.";
                        break;
                    }
                case UpdateWizardMode.UpdateToDatabase:
                    {
                        lbHeaderTitle.Text = "The database is being updated";
                        lbHeaderSubtitle.Text = "Please wait while the wizard updates the database.";
                        break;
                    }
                default:
                    {
                        throw new NotSupportedException("Wizard.WizardMode");
                    }
            }
        }

        private void wizard_WizardClosing(object sender, EventArgs e)
        {
            cancelled = true;
        }

        /// <summary>
        /// Requests cancellation of a running worker and disposes it, so that a later forward show
        /// starts a fresh worker.
        /// </summary>
        protected override bool OnDeactivate(bool forward)
        {
            if (background != null)
            {
                if (background.IsBusy)
                    background.CancelAsync();

                background.Dispose();
                background = null;
            }

            return base.OnDeactivate(forward);
        }

        /// <summary>
        /// Resets the bar and the cancelled flag before starting work; Wizard.Model is passed as
        /// the worker argument, though CreateModel reads Wizard.Model directly.
        /// </summary>
        protected override bool OnAfterShow(bool forward)
        {
            if (forward)
            {
                barProgress.Value = 0;
                cancelled = false;
                Wizard.ForceUpdate();

                background = new BackgroundWorker
                {
                    WorkerSupportsCancellation = true,
                    WorkerReportsProgress = true,
                };
                background.DoWork += CreateModel;
                background.RunWorkerCompleted += BackgroundCompleted;
                background.RunWorkerAsync(Wizard.Model);
                background.ProgressChanged += background_ProgressChanged;
            }

            return base.OnAfterShow(forward);
        }

        /// <summary>
        /// Going forward, Prev and Next are disabled while work runs, and only BackgroundCompleted
        /// enables Next again; arriving backward calls Wizard.Prev at once, so the page is passed
        /// over when going back.
        /// </summary>
        protected override bool OnActivate(bool forward)
        {
            if (forward)
            {
                CanPrev = false;
                CanNext = false;
            }
            else
            {
                Wizard.Prev();
            }

            return base.OnActivate(forward);
        }

        /// <summary>
        /// Runs on the worker thread. An OperationAbortException ends the work with no message, any
        /// other exception is shown as an error, and the wait indicator started here is stopped in
        /// finally in every case.
        /// </summary>
        private void CreateModel(object sender, DoWorkEventArgs e)
        {
            try
            {
                if (Wizard.WizardMode == UpdateWizardMode.CreateNewModel)
                    Wizard.Model.Clear();
                Devart.Shell.ServiceManager.Wait.Start();
                Wizard.UpdateService.InitProgress += UpdateService_InitProgress;
                Wizard.UpdateService.StepProgress += UpdateService_StepProgress;
                Wizard.UpdateService.Execute();
            }
            catch (OperationAbortException)
            {
            }
            catch (Exception ex)
            {
                wizard.ShowError(ex.Message);
            }
            finally
            {
                Devart.Shell.ServiceManager.Wait.Stop();
            }
        }

        /// <summary>
        /// Runs on the worker thread for each step. A percentage is computed only when more than
        /// 300 ms have passed since the last check, and reported only if it changed: for example
        /// step 25 of 200 gives 25 * 100 / 200 = 12, which is skipped if 12 was last reported. The
        /// out value tells the service whether to stop.
        /// </summary>
        private void UpdateService_StepProgress(object sender,
            int currentStep, Exception stepError, out bool cancelExecution)
        {
            int currentTicks = Environment.TickCount;
            if (currentTicks - lastTicks > 300) // 0.3 second
            {
                lastTicks = currentTicks;
                int progressValue = currentStep * 100 / totalSteps;

                if (progressValue != lastProgressValue)
                {
                    lastProgressValue = progressValue;
                    background.ReportProgress(progressValue);
                }
            }

            // A failed step is reported as a failed update is, on the UI thread.
            if (stepError != null)
                Invoke((MethodInvoker)delegate { wizard.ShowError(stepError.Message); });

            // The service reads this to stop once the wizard is closing.
            cancelExecution = cancelled;
        }

        /// <summary>
        /// Resets the throttle state for a new run, then updates the controls through a synchronous
        /// Invoke because this handler runs on the worker thread.
        /// </summary>
        private void UpdateService_InitProgress(object sender, int stepsCount, string progressCaption)
        {
            lastProgressValue = 0;
            totalSteps = stepsCount;
            lastTicks = Environment.TickCount;
            MethodInvoker action = delegate
            {
                barProgress.Value = 0;
                // Fixed at 100 because StepProgress reports percentages rather than raw step
                // numbers.
                barProgress.Maximum = 100;
                lbProgress.Text = progressCaption;
            };
            Invoke(action);
        }

        /// <summary>
        /// If the run was cancelled, nothing happens and the page stays as it is. In
        /// update-from-database mode, AddedClasses is rebuilt from the Class objects in the model
        /// builder's journal, and journal items with a comment are posted as Information entries
        /// when an error list service exists.
        /// </summary>
        private void BackgroundCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!cancelled)
            {
                if (Wizard.WizardMode == UpdateWizardMode.UpdateFromDatabase)
                {
                    Wizard.AddedClasses.Clear();
                    Wizard.AddedClasses.AddRange(
                        Services.GetModelBuilder(Wizard.Model).Journal.Select(o => o.Object).OfType<Class>());

                    if (Services.GetErrorListService() != null)
                    {
                        foreach (ModelBuilder.JournalItem item in
                            Services.GetModelBuilder(Wizard.Model).Journal.Where(i => !string.IsNullOrEmpty(i.Comment)))
                        {
                            Services.GetErrorListService().AddModelEntry(
                                Wizard.Model, item.Comment, Devart.Shell.ErrorCategory.Information, item.Object);
                        }
                    }
                }
                // Next must be enabled before Wizard.Next is called, since OnActivate disabled it.
                CanNext = true;
                Wizard.Next();
            }
        }

        /// <summary>
        /// Raised on the UI thread from ReportProgress; the value is always a 0 to 100 percentage.
        /// </summary>
        private void background_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            barProgress.Value = e.ProgressPercentage;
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
        /// Designer layout; the header texts set here are the create-mode texts, which the
        /// constructor overwrites for the other modes.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbProgress = new System.Windows.Forms.GroupBox();
            this.barProgress = new System.Windows.Forms.ProgressBar();
            this.lbProgress = new System.Windows.Forms.Label();
            this.pnHeader.SuspendLayout();
            this.pnPage.SuspendLayout();
            this.gbProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnPage
            // 
            this.pnPage.Controls.Add(this.gbProgress);
            // 
            // lbHeaderTitle
            // 
            this.lbHeaderTitle.Size = new System.Drawing.Size(159, 13);
            this.lbHeaderTitle.Text = "The model is being created";
            // 
            // lbHeaderSubtitle
            // 
            this.lbHeaderSubtitle.Size = new System.Drawing.Size(360, 32);
            this.lbHeaderSubtitle.Text = "Please wait while the wizard generates the model.";
            // 
            // gbProgress
            // 
            this.gbProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbProgress.Controls.Add(this.lbProgress);
            this.gbProgress.Controls.Add(this.barProgress);
            this.gbProgress.Location = new System.Drawing.Point(10, 22);
            this.gbProgress.Name = "gbProgress";
            this.gbProgress.Size = new System.Drawing.Size(470, 72);
            this.gbProgress.TabIndex = 103;
            this.gbProgress.TabStop = false;
            this.gbProgress.Text = "Progress";
            // 
            // barProgress
            // 
            this.barProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.barProgress.Location = new System.Drawing.Point(10, 38);
            this.barProgress.Name = "barProgress";
            this.barProgress.Size = new System.Drawing.Size(441, 23);
            this.barProgress.Step = 1;
            this.barProgress.TabIndex = 1;
            // 
            // lbProgress
            // 
            this.lbProgress.AutoSize = true;
            this.lbProgress.Location = new System.Drawing.Point(10, 20);
            this.lbProgress.Name = "lbProgress";
            this.lbProgress.Size = new System.Drawing.Size(0, 13);
            this.lbProgress.TabIndex = 2;
            // 
            // UpdateWizExecutingUpdatePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "UpdateWizExecutingUpdatePage";
            this.pnHeader.ResumeLayout(false);
            this.pnHeader.PerformLayout();
            this.pnPage.ResumeLayout(false);
            this.gbProgress.ResumeLayout(false);
            this.gbProgress.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
