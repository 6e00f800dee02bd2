/*
 * Hosts one BaseDialogFrame editor in a dialog with OK, Cancel and Documentation buttons, sizing
 * the window around the frame and docking the frame into the panel. Pressing OK asks the frame to
 * AcceptChanges; an exception keeps the dialog open and shows the error. Unless the border is a
 * fixed dialog, the window state is restored from the registry when the handle is created and
 * saved on close, both keyed by the frame's Name.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;

namespace EntityDeveloper.EditorDialogs
{
	public class ComponentEditorForm : FormWithHelp
	{
		internal System.Windows.Forms.Button btCancel;
		protected System.Windows.Forms.Button btOK;
		private System.ComponentModel.Container components = null;
		private EntityDeveloper.FixedPanel pnFrame;
		/// <summary>
		/// The hosted editor; only the frame constructor sets it, so the parameterless constructor
		/// leaves it null.
		/// </summary>
		protected BaseDialogFrame uControl;
		protected System.Windows.Forms.Button btDocumentation;
		/// <summary>
		/// Set only after AcceptChanges returns without throwing.
		/// </summary>
		protected bool acceptedClosing = false;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btCancel = new System.Windows.Forms.Button();
			this.btOK = new System.Windows.Forms.Button();
			this.pnFrame = new EntityDeveloper.FixedPanel();
			this.btDocumentation = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btCancel.Location = new System.Drawing.Point(420, 273);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 3;
			this.btCancel.Text = "Cancel";
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOK.Location = new System.Drawing.Point(340, 273);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 23);
			this.btOK.TabIndex = 2;
			this.btOK.Text = "OK";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// pnFrame
			// 
			this.pnFrame.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnFrame.Location = new System.Drawing.Point(0, 0);
			this.pnFrame.Name = "pnFrame";
			this.pnFrame.Size = new System.Drawing.Size(504, 273);
			this.pnFrame.TabIndex = 0;
			// 
			// btDocumentation
			// 
			this.btDocumentation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btDocumentation.Location = new System.Drawing.Point(9, 273);
			this.btDocumentation.Name = "btDocumentation";
			this.btDocumentation.Size = new System.Drawing.Size(106, 23);
			this.btDocumentation.TabIndex = 1;
			this.btDocumentation.Text = "&Documentation...";
			this.btDocumentation.UseVisualStyleBackColor = true;
			this.btDocumentation.Click += new System.EventHandler(this.btDocumentation_Click);
			// 
			// ComponentEditorForm
			// 
			this.AcceptButton = this.btOK;
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(504, 305);
			this.Controls.Add(this.btDocumentation);
			this.Controls.Add(this.pnFrame);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.Name = "ComponentEditorForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Component Editor";
			this.Closed += new System.EventHandler(this.BaseEditorForm_Closed);
			this.ResumeLayout(false);

		}
		public ComponentEditorForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		public ComponentEditorForm(BaseDialogFrame control, bool isReadOnly) : base(control.HelpKeyword)
		{
			this.InitializeComponent();
			// The form's chrome is its size minus the panel's; adding it to the frame keeps the
			// frame's designed size, e.g. a frame width of 350 plus 16 of chrome minus 2 gives
			// 364.
			this.Width = control.Width + (this.Width - pnFrame.Width) - 2; 
			this.Height = control.Height + (this.Height - pnFrame.Height) - 2;
			// The starting size becomes the minimum, so the user can enlarge the window but never
			// shrink it below the frame's layout.
			this.MinimumSize = new Size(this.Width, this.Height);
			uControl = control;
			uControl.Parent = this.pnFrame;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

			uControl.Dock = DockStyle.Fill;
			Text = uControl.DialogText;
			this.btDocumentation.Visible = uControl.Documentation != null;
			base.HandleCreated += new EventHandler(BaseEditorForm_HandleCreated);
			// Read-only mode hides OK, leaving Cancel or Escape to close the dialog, and disables
			// the documentation button.
			if (isReadOnly)
			{
				uControl.SetReadOnly();
				this.btDocumentation.Enabled = false;
				this.btOK.Visible = false;
			}
		}

		private void ComponentEditorForm_DisableCommit(object sender, EnabledAcceptEventArgs arg)
		{
			this.btOK.Enabled = arg.Enabled;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void BaseEditorForm_HandleCreated(object sender, System.EventArgs e)
		{
			// A hosted frame may switch the form to FixedDialog when it is parented, as
			// PropertyFrame does, which turns off both restoring and saving.
			if (this.FormBorderStyle != FormBorderStyle.FixedDialog)
				EditorHelper.FormStateFromRegistry(this.uControl.Name, this);
		}

		private void BaseEditorForm_Closed(object sender, System.EventArgs e)
		{
			if (this.FormBorderStyle != FormBorderStyle.FixedDialog)
				EditorHelper.FormStateToRegistry(this.uControl.Name, this);
		}

		protected override bool ProcessDialogKey( Keys keyData )
		{
			if ( keyData == Keys.Escape )
			{
				Close();
				return true;
			}
			base.ProcessDialogKey( keyData );
			return false;
		}

		private void btOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				// A button click sets the form's DialogResult to OK before Click runs, so
				// resetting it to None in the catch cancels the close.
				uControl.AcceptChanges();
				acceptedClosing = true;
			}
			catch(Exception ex)
			{
                Devart.Shell.ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex);
				DialogResult = DialogResult.None;
			}
		}

		private void btDocumentation_Click(object sender, System.EventArgs e)
		{
			uControl.ShowDocumentation();
		}

		protected override void ShowContextHelp()
		{
			// With HelpKeywords.None no help is shown.
			if (uControl.HelpKeyword != HelpKeywords.None)
			{
				HelpKeywordProvider.ShowHelpFromKeyword(uControl.HelpKeyword);
			}
		}
	}
}
