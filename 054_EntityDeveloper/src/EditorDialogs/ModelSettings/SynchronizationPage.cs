/*
 * Settings page that turns storage synchronization on or off in a model's ModelFirstSettings and
 * hosts a frame for its details. Init must run before AcceptChanges: it stores the model both use
 * and loads the checkbox and frame.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EntityDeveloper.Dialogs;

namespace EntityDeveloper.EditorDialogs.ModelSettings
{
	public class SynchronizationPage : UserControlWithHelp, IModelSettingsPage
	{
		private IContainer components;
		private CheckBox cbSynchronization;
		private SynchronizationSettingsFrame synchronizationSettingsFrame;

		public SynchronizationPage()
		{
			InitializeComponent();
		}

		public void Init(ContextModel model)
		{
			// Stored first, because every later line here reads it.
			Model = model;

			HelpKeyword = HelpKeyword = Services.GetDialogProvider(Model).ModelSettingsSynchronizationHelpKeyword;

			cbSynchronization.Checked = Model.Settings.ModelFirstSettings.StorageSynchronizationEnabled;
			// Set directly because assigning Checked raises CheckedChanged only when the value
			// actually changes.
			synchronizationSettingsFrame.Enabled = cbSynchronization.Checked;
			synchronizationSettingsFrame.Model = Model;
		}

		public void AcceptChanges()
		{
			Model.Settings.ModelFirstSettings.StorageSynchronizationEnabled = cbSynchronization.Checked;

			// When synchronization is off, edits made in the frame are not committed.
			if (Model.Settings.ModelFirstSettings.StorageSynchronizationEnabled)
			{
				synchronizationSettingsFrame.AcceptChanges(true);
			}
		}

		public ContextModel Model
		{
			get; private set;
		}

		private void cbSynchronization_CheckedChanged(object sender, EventArgs e)
		{
			// Greys out the frame's controls while synchronization is unchecked.
			synchronizationSettingsFrame.Enabled = cbSynchronization.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbSynchronization = new System.Windows.Forms.CheckBox();
			this.synchronizationSettingsFrame = new EntityDeveloper.Dialogs.SynchronizationSettingsFrame();
			this.SuspendLayout();
			// 
			// cbSynchronization
			// 
			this.cbSynchronization.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbSynchronization.Location = new System.Drawing.Point(10, 10);
			this.cbSynchronization.Name = "cbSynchronization";
			this.cbSynchronization.Size = new System.Drawing.Size(497, 38);
			this.cbSynchronization.TabIndex = 0;
			this.cbSynchronization.Text = "&Enable automatic synchronization of storage part and mapping of the model with i" +
    "ts conceptual part";
			this.cbSynchronization.UseVisualStyleBackColor = true;
			this.cbSynchronization.CheckedChanged += new System.EventHandler(this.cbSynchronization_CheckedChanged);
			// 
			// synchronizationSettingsFrame
			// 
			this.synchronizationSettingsFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
			this.synchronizationSettingsFrame.Location = new System.Drawing.Point(5, 53);
			this.synchronizationSettingsFrame.Model = null;
			this.synchronizationSettingsFrame.Name = "synchronizationSettingsFrame";
			this.synchronizationSettingsFrame.Size = new System.Drawing.Size(415, 350);
			this.synchronizationSettingsFrame.TabIndex = 1;
			// 
			// SynchronizationPage
			// 
			this.Controls.Add(this.synchronizationSettingsFrame);
			this.Controls.Add(this.cbSynchronization);
			this.Name = "SynchronizationPage";
			this.Size = new System.Drawing.Size(507, 427);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
