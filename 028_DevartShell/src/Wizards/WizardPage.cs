/*
 * Base class for wizard pages that keeps a page's caption, description, help keyword, id and the
 * wizard passed to its constructor. LoadState reads and clears a one-shot reload flag, then calls
 * the overridable LoadStateInternal with IsLoading set, so subclasses can tell when values are
 * being filled in by loading. UpdateButtons passes CanContinue to the wizard's Next button.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.Shell.Wizards
{
	public abstract class WizardPage : ScalableControl, IWizardPage
	{
		#region Initialization

		protected WizardPage(IWizard wizard)
		{
			this.wizard = wizard;

			InitializeComponent();
		}

		#endregion

		#region IWizardPage Members

		public string Caption {
			get
			{
				return this.caption; 
			}
			set 
			{ 
				this.caption = value;  
			}
		}

		public string Description 
		{
			get 
			{
				return description; 
			}
			set 
			{ 
				description = value; 
			}
		}
		
		public virtual string HelpKeyword 
		{ 
			get 
			{
				return helpKeyword; 
			}
			set 
			{
				helpKeyword = value;
			}
		}

		public string Id 
		{
			get 
			{
				return id;
			}
			set 
			{
				id = value;
			}
		}

		#endregion

		#region Properties

		protected IWizard Wizard
		{
			get
			{
				return wizard;
			}
		}

		protected virtual bool CanContinue
		{
			// The base page always reports true, so Next stays enabled unless a subclass overrides
			// this.
			get { return true; }
			set { }
		}

		protected bool IsLoading
		{
			get { return isLoading; }
		}

		#endregion

		public void LoadState()
		{
			// The flag starts true, so the first load passes true, as does any load after
			// NextTimeReload; later loads pass false.
			bool reload = nextTimeReload;
			nextTimeReload = false;
			isLoading = true;
			try
			{
				LoadStateInternal(reload);
			}
			finally
			{
				// Runs even if LoadStateInternal throws, so IsLoading never stays set.
				isLoading = false;
			}
		}
		
		public virtual void SaveState()
		{
		}

		public void NextTimeReload()
		{
			nextTimeReload = true;
		}

		protected virtual void LoadStateInternal(bool reload)
		{
		}

		protected virtual void UpdateButtons()
		{
			this.Wizard.SetButtonsState(WizardButtons.Next, CanContinue);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			// Runs once the window handle exists.
			ServiceManager.Windows.AdjustControlsStyle(this);
		}

		#region Designer support

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// WizardPage
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "WizardPage";
			this.Size = new System.Drawing.Size(488, 270);
			this.ResumeLayout(false);

		}

		#endregion

		private string caption;
		private string description;
		private string helpKeyword;
		private IWizard wizard;
		private string id;
		
		private bool nextTimeReload = true;
		private bool isLoading = false;
	}
}
