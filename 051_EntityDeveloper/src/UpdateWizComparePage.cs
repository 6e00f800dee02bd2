/*
 * Wizard page that runs the comparison between the database schema and the model on a
 * BackgroundWorker while a wait indicator is shown, then moves the wizard forward when the
 * comparison ends. Reached going forward, it resets progress, blocks Prev and Next, and starts the
 * worker. Reached going back, it passes straight on to the previous page. The worker stores its
 * own thread so that closing the wizard or leaving the page can abort it. Clearing that field also
 * tells the completion handler not to advance.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using static Devart.Shell.ServiceManager;
using EntityDeveloper.Common;

namespace EntityDeveloper
{
  internal class UpdateWizComparePage : UpdateWizardPageBase
  {
    #region Variables
    private BackgroundWorker background;

    /// <summary>
    /// Set by the worker to its own thread. Null means nothing is running or the run was cancelled.
    /// </summary>
    private Thread thread = null;

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label lbHeaderBorder;
    private System.Windows.Forms.GroupBox gbProgress;
    private System.Windows.Forms.ProgressBar barProgress;
    private System.Windows.Forms.Label lbMessage;
    #endregion

    #region Initialize
    public UpdateWizComparePage(UpdateWizard wizard)
      : base(wizard)
    {
      InitializeComponent();
      // Closing the wizard aborts any comparison that is still running.
      wizard.WizardClosing += new EventHandler(wizard_WizardClosing);
      Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));

      this.barProgress.Visible = false;
      this.gbProgress.Visible = false;
    }

    private void wizard_WizardClosing(object sender, EventArgs e)
    {
      CancelThread();
    }

    private void InitializeComponent()
    {
      this.lbHeaderBorder = new System.Windows.Forms.Label();
      this.gbProgress = new System.Windows.Forms.GroupBox();
      this.barProgress = new System.Windows.Forms.ProgressBar();
      this.lbMessage = new System.Windows.Forms.Label();
      this.pnHeader.SuspendLayout();
      this.pnPage.SuspendLayout();
      this.gbProgress.SuspendLayout();
      this.SuspendLayout();

      this.pnPage.Controls.Add(this.lbMessage);
      this.pnPage.Controls.Add(this.gbProgress);
      this.pnPage.Location = new System.Drawing.Point(0, 77);
      this.pnPage.Margin = new System.Windows.Forms.Padding(4);
      this.pnPage.Size = new System.Drawing.Size(656, 382);

      this.lbHeaderTitle.Size = new System.Drawing.Size(115, 13);
      this.lbHeaderTitle.Text = "Retrieve differences";

      this.lbHeaderSubtitle.Size = new System.Drawing.Size(587, 32);
      this.lbHeaderSubtitle.Text = "Compare database schema with model...";

      this.lbHeaderBorder.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.lbHeaderBorder.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.lbHeaderBorder.Location = new System.Drawing.Point(0, 57);
      this.lbHeaderBorder.Name = "lbHeaderBorder";
      this.lbHeaderBorder.Size = new System.Drawing.Size(492, 2);
      this.lbHeaderBorder.TabIndex = 0;

      this.gbProgress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.gbProgress.Controls.Add(this.barProgress);
      this.gbProgress.Location = new System.Drawing.Point(10, 22);
      this.gbProgress.Name = "gbProgress";
      this.gbProgress.Size = new System.Drawing.Size(470, 65);
      this.gbProgress.TabIndex = 105;
      this.gbProgress.TabStop = false;
      this.gbProgress.Text = "Progress";

      this.barProgress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.barProgress.Location = new System.Drawing.Point(15, 26);
      this.barProgress.Name = "barProgress";
      this.barProgress.Size = new System.Drawing.Size(441, 23);
      this.barProgress.Step = 1;
      this.barProgress.TabIndex = 1;

      this.lbMessage.AutoSize = true;
      this.lbMessage.Location = new System.Drawing.Point(79, 104);
      this.lbMessage.Name = "lbMessage";
      this.lbMessage.Size = new System.Drawing.Size(308, 13);
      this.lbMessage.TabIndex = 106;
      this.lbMessage.Text = "Retrieving differences may take several minutes. Please wait...";

      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Name = "UpdateWizComparePage";
      this.pnHeader.ResumeLayout(false);
      this.pnHeader.PerformLayout();
      this.pnPage.ResumeLayout(false);
      this.pnPage.PerformLayout();
      this.gbProgress.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion

    #region OnActivate/OnDeactivate
    protected override bool OnAfterShow(bool forward)
    {
      if (forward)
      {
        ((UpdateWizard)wizard).UpdateService = null;

        this.barProgress.Value = 0;
        Wait.Start();
        wizard.ForceUpdate();

        // A new worker is created on each forward visit; OnDeactivate disposes it and sets the
        // field to null.
        this.background = new BackgroundWorker();
        this.background.WorkerSupportsCancellation = true;
        this.background.DoWork += new DoWorkEventHandler(this.CompareModels);
        this.background.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BackgroundCompleted);
        this.background.RunWorkerAsync(this.Wizard.Model);
      }
      return base.OnAfterShow(forward);
    }

    protected override bool OnActivate(bool forward)
    {
      // Arriving backward means Prev was pressed on a later page, so this page is skipped.
      if (forward)
      {
        CanPrev = false;
        CanNext = false;
      }
      else
        this.Wizard.Prev();
      return base.OnActivate(forward);
    }

    private void CompareModels(object sender, DoWorkEventArgs e)
    {
      // Captured so that CancelThread can abort the thread; BackgroundWorker itself only offers
      // cooperative cancellation.
      thread = Thread.CurrentThread;

      try
      {
        // Fills the wizard's DbDatabaseDifference. Errors are shown to the user here rather than
        // passed to RunWorkerCompleted.
        this.Wizard.InitDbDatabaseDifference();
      }
      catch (ThreadAbortException)
      {
        // do nothing here
      }
      catch (Exception exception)
      {
        wizard.ShowError(exception.Message);
      }
    }
    
    private void BackgroundCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
      // We don't need to go next if the comparison was cancelled and Thread==null
      if (thread != null)
      {
        // Reached only when the run was not cancelled; the field is cleared before Next so later
        // cleanup finds nothing to abort.
        Wait.Stop();
        thread = null;

        CanNext = true;
        this.Wizard.Next();
      }
    }

    protected override bool OnDeactivate(bool forward)
    {
      if (background != null)
      {
        // Aborts only while the worker is still running; in every case the worker is then
        // disposed.
        if (background.IsBusy)
          CancelThread();
        background.Dispose();
        background = null;
      }
      return base.OnDeactivate(forward);
    }

    private void CancelThread()
    {
      if (thread != null)
      {
        Wait.Stop();
        // Abort raises ThreadAbortException in CompareModels, which swallows it.
        thread.Abort();
        thread = null;
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion
  }
}
