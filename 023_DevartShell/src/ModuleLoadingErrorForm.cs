/*
 * Shows a dialog saying a module failed to load. The dialog offers to skip that module on later
 * starts and has a details area that expands and collapses. The constructor builds error details
 * from the exception and lays the form out at full height. It records the expanded and collapsed
 * heights and then collapses the form. The details link switches between those two heights, and
 * the send button forwards the report. Callers read DisableModuleLoading after the dialog closes.
 */
#region Imports

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Globalization;
using Devart.Common;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using Devart.Shell.ErrorReport;

#endregion

namespace Devart.Shell
{
	public class ModuleLoadingErrorForm : SizeableDialog
	{
		#region Fields
		private Devart.Shell.Controls.TextLabel lbMessage;
		private CheckBox chkDisableLoading;
		private Button btClose;
		private Button btSend;
		private CheckBox chkAddition;
		private LinkLabel lbDetails;
		private Control errorInfoControl;
		private LineControl lbSeparator;
		private System.ComponentModel.Container components = null;
		private Icon icon;
		private UnexpectedError error;
		private int normalClientHeight;
		private int expandedClientHeight;
		/// <summary>
		/// Top-left point where OnPaint draws the stop icon, after filling that area with the back
		/// color.
		/// </summary>
		private Point iconDrawOrigin = new Point(16, 12);
		#endregion

		#region Public
		public ModuleLoadingErrorForm(Guid moduleId, Exception ex)
		{
			// If building the error report throws, error stays null and an empty Control stands
			// in, so the layout code below still has a control to size and position.
			try
			{
				error = new UnexpectedError(ex, this, false, false);
			}
			catch
			{
			}
			if (error != null)
				errorInfoControl = error.CreateErrorContentControl();
			else
				errorInfoControl = new Control();

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			InitializeStrings();

			SuspendLayout();
			// The form is sized to full height first; btSend sits 8 pixels below errorInfoControl,
			// so this height takes in the whole details area.
			ClientSize = new Size(600, btSend.Bottom + 8);
			errorInfoControl.Size = new Size(ClientSize.Width - errorInfoControl.Left * 2,
				errorInfoControl.Height);
			ResumeLayout(false);
			Text = ServiceManager.Shell.ApplicationName;
			IModuleInfo moduleInfo = ServiceManager.Modules.GetModuleInfo(moduleId);
			string moduleName = null;
			if (moduleInfo != null)
				moduleName = moduleInfo.Name;
			if (string.IsNullOrEmpty(moduleName))
				moduleName = moduleId.ToString("B");
			AcceptButton = btClose;
			CancelButton = btClose;
			// Both heights must be read before HideDetails shrinks the form. The collapsed height
			// ends at errorInfoControl's top (130 in the designer layout), which cuts the details
			// off.
			expandedClientHeight = ClientSize.Height;
			normalClientHeight = errorInfoControl.Top;
			HideDetails();

			string exeName = Path.GetFileNameWithoutExtension(Application.ExecutablePath);
			lbMessage.Text = string.Format(CultureInfo.CurrentCulture, ShellSR.ModuleLoadFailed, moduleName);
			// With no report the details link is hidden, so ShowDetails never runs and the send
			// button, which uses error, stays hidden.
			if (error == null)
				lbDetails.Visible = false;
			chkDisableLoading.Text = ShellSR.ModuleLoadDisable +
				string.Format(ShellSR.ModuleResetNote, exeName);

			icon = WinUtils.LoadStdIcon(MessageBoxIcon.Hand);
		}

		#endregion

		#region Properties
		public bool DisableModuleLoading
		{
			get { return chkDisableLoading.Checked; }
		}
		#endregion

		#region Methods
		#region Protected
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			UnsafeNativeMethods.MessageBeep(48);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (icon != null)
			{
				Graphics g = e.Graphics;
				Brush brush = new SolidBrush(this.BackColor);
				g.FillRectangle(brush, this.iconDrawOrigin.X, this.iconDrawOrigin.Y,
					icon.Width, icon.Height);
				g.DrawIcon(icon, this.iconDrawOrigin.X, this.iconDrawOrigin.Y);
				brush.Dispose();
			}
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			// Keeps the stored heights in step with DPI scaling so the show and hide sizes still
			// fit the scaled controls; with factor 1.25, a stored 200 becomes 250.
			expandedClientHeight = (int)Math.Round(expandedClientHeight * factor.Height);
			normalClientHeight = (int)Math.Round(normalClientHeight * factor.Height);

			base.ScaleControl(factor, specified);
		}
		#endregion

		#region Private
		private void ShowDetails()
		{
			errorInfoControl.Visible = true;
			btSend.Visible = true;
			chkAddition.Visible = true;
			// The form grows back to the full height recorded in the constructor, and the link
			// text switches to the hide wording.
			ClientSize = new Size(ClientSize.Width, expandedClientHeight);
			lbDetails.Text = ShellSR.HideDetails;
			lbSeparator.Visible = true;
		}

		private void HideDetails()
		{
			// Shrinks the form to the collapsed height, which ends where the details area begins.
			ClientSize = new Size(ClientSize.Width, normalClientHeight);
			errorInfoControl.Visible = false;
			btSend.Visible = false;
			chkAddition.Visible = false;
			lbSeparator.Visible = false;
			lbDetails.Text = ShellSR.ShowDetails;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbMessage = new Devart.Shell.Controls.TextLabel();
			this.btClose = new System.Windows.Forms.Button();
			this.btSend = new System.Windows.Forms.Button();
			this.chkAddition = new System.Windows.Forms.CheckBox();
			this.chkDisableLoading = new System.Windows.Forms.CheckBox();
			this.lbDetails = new System.Windows.Forms.LinkLabel();
			this.lbSeparator = new Devart.Shell.Controls.LineControl();
			this.SuspendLayout();
			// 
			// lbMessage
			// 
			this.lbMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.lbMessage.Location = new System.Drawing.Point(64, 8);
			this.lbMessage.Name = "lbMessage";
			this.lbMessage.Size = new System.Drawing.Size(520, 50);
			this.lbMessage.TabIndex = 0;
			this.lbMessage.TabStop = false;
			this.lbMessage.ReadOnly = true;
			this.lbMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lbMessage.Multiline = true;
			this.lbMessage.ScrollBars = System.Windows.Forms.ScrollBars.None;
			this.lbMessage.WordWrap = true;
			this.lbMessage.Visible = true;
			// 
			// errorInfoControl
			// 
			this.errorInfoControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.errorInfoControl.Location = new System.Drawing.Point(8, 130);
			this.errorInfoControl.Name = "errorInfoControl";
			this.errorInfoControl.TabIndex = 5;
			this.errorInfoControl.TabStop = true;
			// 
			// lbSeparator
			// 
			this.lbSeparator.Location = new System.Drawing.Point(16, 128);
			this.lbSeparator.Name = "lbSeparator";
			this.lbSeparator.Size = new System.Drawing.Size(568, 2);
			this.lbSeparator.Visible = false;
			// 
			// btClose
			// 
			this.btClose.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.btClose.DialogResult = System.Windows.Forms.DialogResult.No;
			this.btClose.Location = new System.Drawing.Point(262, 96);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(76, 24);
			this.btClose.TabIndex = 3;
			this.btClose.TabStop = true;
			this.btClose.Text = Devart.Shell.GlossaryRes.CloseButton;
			// 
			// chkDisableLoading
			// 
			this.chkDisableLoading.AutoSize = true;
			this.chkDisableLoading.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
			this.chkDisableLoading.Checked = true;
			this.chkDisableLoading.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkDisableLoading.Location = new System.Drawing.Point(16, 68);
			this.chkDisableLoading.Name = "chkDisableLoading";
			this.chkDisableLoading.Size = new System.Drawing.Size(200, 21);
			this.chkDisableLoading.TabIndex = 6;
			this.chkDisableLoading.TabStop = true;
			this.chkDisableLoading.Visible = true;
			this.chkDisableLoading.Checked = false;
			// 
			// lbDetails
			// 
			this.lbDetails.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.lbDetails.AutoSize = true;
			this.lbDetails.LinkColor = System.Drawing.Color.Blue;
			this.lbDetails.Location = new System.Drawing.Point(510, 104);
			this.lbDetails.Name = "lbDetails";
			this.lbDetails.Size = new System.Drawing.Size(70, 16);
			this.lbDetails.TabIndex = 4;
			this.lbDetails.TabStop = true;
			this.lbDetails.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lbDetails.Visible = true;
			this.lbDetails.VisitedLinkColor = System.Drawing.Color.Blue;
			this.lbDetails.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbDetails_LinkClicked);
			// 
			// btSend
			// 
			this.btSend.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			this.btSend.Click += new System.EventHandler(this.btSend_Click);
			this.btSend.Location = new System.Drawing.Point(470, errorInfoControl.Bottom + 8);
			this.btSend.Name = "btSend";
			this.btSend.Size = new System.Drawing.Size(112, 24);
			this.btSend.TabIndex = 7;
			this.btSend.TabStop = true;
			this.btSend.Text = "&Send Error Report";
			// 
			// chkAddition
			// 
			this.chkAddition.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left)));
			this.chkAddition.Checked = true;
			this.chkAddition.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkAddition.Location = new System.Drawing.Point(16, errorInfoControl.Bottom + 8);
			this.chkAddition.Name = "chkAddition";
			this.chkAddition.Size = new System.Drawing.Size(224, 24);
			this.chkAddition.TabIndex = 6;
			this.chkAddition.TabStop = true;
			this.chkAddition.Visible = true;
			this.chkAddition.Text = "S&pecify additional information";
			// 
			// ModuleLoadingErrorForm
			// 
			this.Controls.AddRange(new Control[] { this.lbMessage, this.btClose, this.btSend,
				this.chkAddition, this.chkDisableLoading, this.lbDetails, this.errorInfoControl,
				this.lbSeparator });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ModuleLoadingErrorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}
		#endregion

		private void InitializeStrings()
		{
			this.btSend.Text = Devart.Shell.ShellRes.ModuleLoadingErrorForm_btSend_Text;
			this.chkAddition.Text = Devart.Shell.ShellRes.ModuleLoadingErrorForm_chkAddition_Text;
		}
		
		private void lbDetails_LinkClicked(object sender,
			LinkLabelLinkClickedEventArgs e)
		{
			// The visibility of errorInfoControl serves as the expanded or collapsed state.
			if (errorInfoControl.Visible)
				HideDetails();
			else
				ShowDetails();
		}

		private void btSend_Click(object sender, EventArgs e)
		{
			// Copies the additional-info choice into the report before sending; the dialog stays
			// open afterwards.
			error.SpecifyAdditionalInfo = chkAddition.Checked;
			error.SendErrorReport();
		}
		#endregion
		#endregion
	}
}
