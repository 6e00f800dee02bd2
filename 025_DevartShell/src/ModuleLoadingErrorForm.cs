/*
 * Tells the user that a module failed to load and offers collapsible error details and an error
 * report. The constructor wraps the exception in UnexpectedError, which supplies the details
 * control and sends the report. It then hides the disable check box and moves the controls below
 * it up. The collapsed and expanded client heights are recorded after layout, lbDetails switches
 * between them, and ScaleControl rescales both heights so the switch keeps working after DPI
 * scaling.
 */
namespace Devart.Shell
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Globalization;

	using Devart.Common;
	using Devart.Shell.Utils;
	using Devart.Shell.Controls;
	using Devart.Shell.ErrorReport;

	public class ModuleLoadingErrorForm : SizeableDialog
	{
		private TextLabel lbMessage;
		private CheckBox chkDisableLoading;
		private Button btClose;
		private Button btSend;
		private CheckBox chkAddition;
		private LinkLabel lbDetails;
		private Control errorInfoControl;
		private LineControl lbSeparator;
		private Icon icon;
		
		private UnexpectedError error = null;
		private System.Drawing.Point iconDrawOrigin = new Point(16, 12);
		private int normalClientHeight;
		private int expandedClientHeight;

		public bool DisableModuleLoading
		{
			get { return chkDisableLoading.Checked; }
		}

		public ModuleLoadingErrorForm(Guid moduleId, Exception ex)
		{
			try 
			{
				// If UnexpectedError cannot be built, the failure is ignored; an empty Control
				// takes the details area and the details link is hidden further down.
				error = new UnexpectedError(ex, this, false, false);
			}
			catch
			{
			}
			
			if (error != null)
				errorInfoControl = error.CreateErrorContentControl();
			else
				errorInfoControl = new Control();
			
			InitializeComponent();
			InitializeStrings();
			SuspendLayout();
			// With the check box hidden, the controls below it move up 20 px. The height ends 8 px
			// below btSend and the width is 600; a details Left of 8 gives a details width of 584.
			chkDisableLoading.Visible = false;
			btClose.Location = new Point(btClose.Left, btClose.Top - 20);
			lbDetails.Location = new Point(lbDetails.Left, lbDetails.Top - 20);
			errorInfoControl.Location = new Point(errorInfoControl.Left, errorInfoControl.Top - 20);
			lbSeparator.Location = new Point(lbSeparator.Left, lbSeparator.Top - 20);
			btSend.Location = new Point(btSend.Left, btSend.Top - 20);
			chkAddition.Location = new Point(chkAddition.Left, chkAddition.Top - 20);
			ClientSize = new Size(600, btSend.Bottom + 8);
			errorInfoControl.Size = new Size(ClientSize.Width - errorInfoControl.Left * 2, errorInfoControl.Height);
			ResumeLayout(false);

			Text = ServiceManager.Shell.ApplicationName;
			IModuleInfo info = ServiceManager.Modules.GetModuleInfo(moduleId);
			string moduleName = null;
			if (info != null)
				moduleName = info.Name;
			// With no registered name, the module id is shown in braces format.
			if (String.IsNullOrEmpty(moduleName))
				moduleName = moduleId.ToString("B");

			AcceptButton = btClose;
			CancelButton = btClose;

			// The heights are taken while the details are still shown; the collapsed height stops
			// at the top of the details control, so everything from there down is clipped.
			expandedClientHeight = ClientSize.Height;
			normalClientHeight = errorInfoControl.Top;
			HideDetails();

			string applicationName = System.IO.Path.GetFileNameWithoutExtension(Application.ExecutablePath);
			lbMessage.Text = String.Format(CultureInfo.CurrentCulture, ShellSR.ModuleLoadFailed, moduleName);

			if (error == null)
				lbDetails.Visible = false;

			chkDisableLoading.Text = ShellSR.ModuleLoadDisable + String.Format(ShellSR.ModuleResetNote, applicationName);
			icon = WinUtils.LoadStdIcon(MessageBoxIcon.Hand);
		}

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
			Devart.Common.UnsafeNativeMethods.MessageBeep(0x30);
		}

		/// <summary>
		/// The icon is painted by hand at iconDrawOrigin after its area is filled with the back
		/// color.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (icon != null)
			{
				Graphics gr = e.Graphics;
				Brush brush = new SolidBrush(this.BackColor);
				gr.FillRectangle(brush, iconDrawOrigin.X, iconDrawOrigin.Y, icon.Width, icon.Height);
				gr.DrawIcon(icon, iconDrawOrigin.X, iconDrawOrigin.Y);
				brush.Dispose();
			}
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			// The stored heights are scaled and rounded together with the layout, so ShowDetails
			// and HideDetails set sizes that match the scaled controls.
			expandedClientHeight = (int)Math.Round(expandedClientHeight * factor.Height);
			normalClientHeight = (int)Math.Round(normalClientHeight * factor.Height);
			base.ScaleControl(factor, specified);
		}

		private void ShowDetails()
		{
			errorInfoControl.Visible = true;
			btSend.Visible = true;
			chkAddition.Visible = true;
			ClientSize = new Size(ClientSize.Width, this.expandedClientHeight);
			lbDetails.Text = ShellSR.HideDetails;
			lbSeparator.Visible = true;
		}

		private void HideDetails()
		{			
			ClientSize = new Size(ClientSize.Width, this.normalClientHeight);
			errorInfoControl.Visible = false;
			btSend.Visible = false;
			chkAddition.Visible = false;
			lbSeparator.Visible = false;
			lbDetails.Text = ShellSR.ShowDetails;
		}

		#region Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		
		private void InitializeComponent()
		{
			this.lbMessage = new TextLabel();
			this.btClose = new Button();
			this.btSend = new Button();
			this.chkAddition = new CheckBox();
			this.chkDisableLoading = new CheckBox();
			this.lbDetails = new LinkLabel();
			this.lbSeparator = new LineControl();
			this.SuspendLayout();
			// 
			// lbMessage
			// 
			this.lbMessage.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
			this.lbMessage.Location = new System.Drawing.Point(64, 8);
			this.lbMessage.Name = "lbMessage";
			this.lbMessage.Size = new System.Drawing.Size(520, 50);
			this.lbMessage.TabIndex = 0;
			this.lbMessage.TabStop = false;
			this.lbMessage.ReadOnly = true;
			this.lbMessage.BorderStyle = BorderStyle.None;

			this.lbMessage.Multiline = true;
			this.lbMessage.ScrollBars = ScrollBars.None;
			this.lbMessage.WordWrap = true;

			this.lbMessage.Visible = true;

			// 
			// errorInfoControl
			// 
			this.errorInfoControl.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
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
			this.btClose.Anchor = (AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right;
			this.btClose.DialogResult = DialogResult.No;
			this.btClose.Location = new System.Drawing.Point(262, 96);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(76, 24);
			this.btClose.TabIndex = 3;
			this.btClose.TabStop = true;
			this.btClose.Text = GlossaryRes.CloseButton;
			this.btClose.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// btSend
			// 
			this.btSend.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btSend.Click += new EventHandler(btSend_Click);
			this.btSend.Location = new System.Drawing.Point(470, errorInfoControl.Bottom + 8);
			this.btSend.Name = "btSend";
			this.btSend.Size = new System.Drawing.Size(112, 24);
			this.btSend.TabIndex = 7;
			this.btSend.TabStop = true;
			this.btSend.Text = "&Send Error Report";
			this.btSend.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// chkAddition
			// 
			this.chkAddition.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			this.chkAddition.Checked = true;
			this.chkAddition.CheckState = CheckState.Checked;
			this.chkAddition.Location = new System.Drawing.Point(16, errorInfoControl.Bottom + 8);
			this.chkAddition.Name = "chkAddition";
			this.chkAddition.Size = new System.Drawing.Size(224, 24);
			this.chkAddition.TabIndex = 6;
			this.chkAddition.TabStop = true;
			this.chkAddition.Visible = true;
			this.chkAddition.Text = "S&pecify additional information";
			// 
			// chkDisableLoading
			// 
			this.chkDisableLoading.AutoSize = true;
			this.chkDisableLoading.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
			this.chkDisableLoading.Checked = true;
			this.chkDisableLoading.CheckState = CheckState.Checked;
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
			this.lbDetails.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lbDetails.AutoSize = true;
			this.lbDetails.LinkColor = Color.Blue;
			this.lbDetails.Location = new System.Drawing.Point(510, 104);
			this.lbDetails.Name = "lbDetails";
			this.lbDetails.Size = new System.Drawing.Size(70, 16);
			this.lbDetails.TabIndex = 4;
			this.lbDetails.TabStop = true;
			this.lbDetails.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.lbDetails.Visible = true;
			this.lbDetails.VisitedLinkColor = Color.Blue;
			this.lbDetails.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lbDetails_LinkClicked);
			// 
			// ModuleLoadingErrorForm
			// 
			this.Controls.AddRange(new Control[] { 
					 this.lbMessage,
					 this.btClose,
					 this.btSend,
					 this.chkAddition,
					 this.chkDisableLoading,
					 this.lbDetails,
					 this.errorInfoControl,
					 this.lbSeparator});
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ModuleLoadingErrorForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ResumeLayout(false);
		}

		private void InitializeStrings()
		{
			btSend.Text = ShellRes.ModuleLoadingErrorForm_btSend_Text;
			chkAddition.Text = ShellRes.ModuleLoadingErrorForm_chkAddition_Text;
		}
		#endregion

		private void lbDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Whether the details control is visible decides which way the link switches.
			if (errorInfoControl.Visible)
			{
				HideDetails();
				return;
			}
			ShowDetails();
		}

		private void btSend_Click(object sender, EventArgs e)
		{
			// btSend can only become visible through ShowDetails, and the link that calls
			// ShowDetails is hidden when error is null.
			error.SpecifyAdditionalInfo = chkAddition.Checked;
			error.SendErrorReport();
		}
	}
}
