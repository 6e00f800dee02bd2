/*
 * Hosts a ProgressControl on a wizard page and feeds it each Progress event the wizard raises. The
 * control's display form comes from the wizard's ProgressType property when the wizard supports
 * it, and stays Bar otherwise. A centered button minimizes the application's main window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Common;

namespace Devart.Shell.Wizards
{
	/// <summary>
	/// Class implementing the page of the wizard on which the interface for tracking the progress of 
	/// its operation is displayed.
	/// </summary>
	public class ProgressPage : WizardPage
	{
		private const int SW_MINIMIZE = 6;

		private ProgressControl pbProgress;
		private Button btMinimize;
		bool asyncronous = false;

		/// <param name="wizard">Wizard.</param>
		public ProgressPage(IWizard wizard) : base(wizard)
		{
			InitializeComponent();
			InitializeStrings();
			ProgressType progressType = pbProgress.ProgressType;
			if (wizard != null)
				Wizard.Progress += new EventHandler<WizardProgressEventArgs>(Wizard_Progress);
			asyncronous = ((Wizard)Wizard).IsAsynchronous;
			if (((IPropertyProvider)Wizard).IsPropertySupported(Constants.WizardPropertyProgressType))
				progressType = (ProgressType)((IPropertyProvider)Wizard).GetProperty(Constants.WizardPropertyProgressType);
			// The double bar and the loading circle both reach below the button's starting spot,
			// so the button is moved down 50 pixels before the type is applied.
			if (progressType != ProgressType.Bar)
				btMinimize.Top += 50;
			pbProgress.ProgressType = progressType;
		}

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				// A new delegate for the same method and target removes the subscription made in
				// the constructor.
				Wizard.Progress -= new System.EventHandler<WizardProgressEventArgs>(Wizard_Progress);
				pbProgress.Dispose();
			}
		}

		/// <summary>
		/// Centers the minimize button on the page.
		/// </summary>
		protected override void AdjustControls()
		{
			base.AdjustControls();
			if (btMinimize != null)
				btMinimize.Left = (Width - btMinimize.Width) / 2;
		}

		#region Methods of Component Designer

		private void InitializeComponent()
		{
			this.pbProgress = new ProgressControl();
			this.btMinimize = new Button();

			this.SuspendLayout();
			//
			//pbProgress
			//
			this.pbProgress.Location = new Point(36, 75);
			this.pbProgress.Name = "pbProgress";
			this.pbProgress.Size = new Size(416, 112);
			this.pbProgress.TabIndex = 0;
			this.pbProgress.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.pbProgress.Visible = true;

			this.btMinimize.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.btMinimize.Name = "btMinimize";
			this.btMinimize.Location = new Point(196, 139);
			this.btMinimize.Size = new System.Drawing.Size(124, 24);
			this.btMinimize.TabIndex = 1;
			this.btMinimize.FlatStyle = FlatStyle.System;
			this.btMinimize.Click += new EventHandler(btMinimize_Click);
			this.btMinimize.Text = "Minimize Application";
			this.btMinimize.FlatStyle = FlatStyle.System;

			//
			//ProgressPage
			//
			this.Controls.AddRange(new Control[] { this.btMinimize, this.pbProgress });
			this.Name = "ProgressPage";
			this.ResumeLayout(false);
		}

		#endregion

		private void InitializeStrings()
		{
			btMinimize.Text = WizardRes.ProgressPage_btMinimize_Text;
		}

		private void Wizard_Progress(object sender, WizardProgressEventArgs e)
		{
			pbProgress.ShowProgress(e);
			// When the wizard is not asynchronous, pumping pending messages here lets the page
			// repaint the new progress before the handler returns.
			if (!asyncronous)
				Application.DoEvents();
		}

		private void btMinimize_Click(object sender, System.EventArgs e)
		{
			UnsafeNativeMethods.ShowWindow(Devart.Shell.ServiceManager.MainWindow.Handle, SW_MINIMIZE);
		}
	}
}
