/*
 * Shows a SqlEditorFrame in a dialog with an Execute button that previews the query. The frame's
 * changes are committed to the model when OK is pressed, or on closing with unsaved edits after
 * asking the user. OK and FormClosing cooperate through cancelClosing: a failed commit in the OK
 * handler sets it, and the closing handler cancels exactly one close and clears it. Apply turns a
 * commit exception into a Yes/No/Cancel choice.
 */
namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
	using System;
	using Devart.Shell.Utils.Diagnostics;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using EntityDeveloper.EditorDialogs;

	internal class ModelApplyDialog : ComponentEditorForm
	{
		private SqlEditorFrame viewer;
		/// <summary>
		/// One-shot flag: set by OnOKClick, then cleared by the next OnFormClosing call.
		/// </summary>
		private bool cancelClosing;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button btExecute;

		public ModelApplyDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public ModelApplyDialog(SqlEditorFrame viewer) : base(viewer, false)
		{
			this.viewer = viewer;

			InitializeComponent();

			// Execute is enabled or disabled to follow the frame's commit state.
			viewer.AddEnabledCommitHandler(new EnabledCommitEventHandler(this.OnEnabledCommitChanged));
			this.btExecute.Click += new System.EventHandler(viewer.PreviewQuery);

			// Execute is lined up with OK's top edge and given OK's size.
			btExecute.Top = btOK.Top;
			btExecute.Size = btOK.Size;

			cancelClosing = false;

			HelpKeyword = viewer.HelpKeyword;
		}

		private void OnEnabledCommitChanged(object sender, EnabledAcceptEventArgs e)
		{
			btExecute.Enabled = e.Enabled;
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			if (cancelClosing)
			{
				cancelClosing = false;
				e.Cancel = true;
				return;
			}
			// The prompt appears only when closing with a Cancel result while the frame holds
			// changes and OK is enabled.
			if (viewer.IsModified() && btOK.Enabled && DialogResult == DialogResult.Cancel)
			{
				var result = Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner,
					"Apply changes to model?",
					"Entity Developer",
					new string[] { "Yes", "No", "Cancel" },
					1,
					2,
					MessageBoxIcon.Question);

				// Button indexes: 0 is Yes, 1 is No, 2 is Cancel. No closes without applying.
				if (result == 2)
				{
					e.Cancel = true;
					return;
				}
				if (result == 0)
				{
					if (!Apply())
						e.Cancel = true;
				}
			}
		}

		private void OnOKClick(object sender, EventArgs e)
		{
			// Without changes nothing is committed and the close goes ahead.
			if (viewer.IsModified() && (!Apply()))
			{
				cancelClosing = true;
			}
		}

		private bool Apply()
		{
			// A true result lets the close go on; false keeps the dialog open.
			bool result = false;
			try
			{
				result = viewer.Commit();
				if (result)
					DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, ex);

				int button = Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner,
					"Do you really want to apply changes to the model?",
					Text,
					new string[] { "Yes", "No", "Cancel" },
					2,
					2,
					MessageBoxIcon.Question);

				// Yes applies through UpdateModel and closes with OK, No closes with No, and
				// Cancel returns false so the dialog stays open.
				if (button != 2)
				{
					result = true;
					if (button == 0)
					{
						viewer.UpdateModel();
						DialogResult = DialogResult.OK;
					}

					if (button == 1)
					{
						DialogResult = DialogResult.No;
					}
				}
			}
			return result;
		}

		private void OnShown(object sender, EventArgs e)
		{
			// Focus is moved into the SQL editor once the form is on screen.
			viewer.FocusEditor();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btExecute = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btOK
			// 
			this.btOK.Click += new System.EventHandler(this.OnOKClick);
			// 
			// btExecute
			// 
			this.btExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btExecute.Location = new System.Drawing.Point(4, 273);
			this.btExecute.Name = "btExecute";
			this.btExecute.Size = new System.Drawing.Size(75, 23);
			this.btExecute.TabIndex = 103;
			this.btExecute.Text = "E&xecute";
			this.btExecute.UseVisualStyleBackColor = true;
			this.Controls.Add(this.btExecute);
			// 
			// SqlEditorForm
			// 
			this.Name = "SqlEditorForm";
			this.HelpButton = true;
			this.Shown += new System.EventHandler(this.OnShown);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
			this.Controls.SetChildIndex(this.btExecute, 0);
			this.Controls.SetChildIndex(this.btOK, 0);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
