/*
 * Builds and shows a modal About dialog from an AboutFormInitParameters record. The constructor
 * runs the designer layout, swaps in resource strings and fonts, then fills the labels from the
 * parameters. It hides or shows optional rows and moves the lower block of controls through
 * MoveLabels so the form fits the edition text. Links store their target in LinkData, which the
 * two click handlers open.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
	public class AboutForm : SizeableDialog
	{
		/// <summary>
		/// The dialog is owned by the window service's DialogOwner, so it is modal to that window
		/// rather than the active one.
		/// </summary>
		public static void Show(ref AboutFormInitParameters parameters)
		{
			AboutForm aboutForm = new AboutForm(ref parameters);
			IWindowService windowService = ServiceManager.GetService<IWindowService>();
			aboutForm.ShowDialog(windowService.DialogOwner);
		}

		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Label lbVersion;
		private System.Windows.Forms.Label lbCopyright;
		private System.Windows.Forms.Label lbWeb;
		private System.Windows.Forms.LinkLabel lbWebAddress;
		private System.Windows.Forms.Label lbSupport;
		private System.Windows.Forms.LinkLabel lbSupportAddress;
		private System.Windows.Forms.LinkLabel lbForumAddress;
		private System.Windows.Forms.LinkLabel lbBorder;
		private System.Windows.Forms.Label lbWarning;
		private System.Windows.Forms.Label lbBuildType;
		private System.Windows.Forms.Label lbLaysense;
		private LineControl lbBottomLine;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.Label lbEdition;

		/// <summary>
		/// The order matters: strings must exist before they are used as format patterns below, and
		/// fonts must be set before label heights are measured.
		/// </summary>
		private AboutForm(ref AboutFormInitParameters parameters)
		{
			InitializeComponent();
			InitializeStrings();
			SetFonts();
			// The title from InitializeStrings is used as a format pattern, with the product title
			// as argument {0}.
			Text = string.Format(Text, parameters.ProductTitle);
			lbName.Text = parameters.ProductFullName;

			if (string.IsNullOrEmpty(parameters.Edition))
				MoveLabels(true, 1);
			else
			{
				lbEdition.Visible = true;
				// lbEdition is AutoSize, so its height before and after the text is set gives the
				// line count. For example, 22 before and 44 after gives 2, and MoveLabels shifts
				// everything down by 32.
				int lineCount = lbEdition.Height;
				lbEdition.Text = parameters.Edition;
				lineCount = lbEdition.Height / lineCount;
				MoveLabels(false, lineCount);
			}

			// A localization label at (92, 48) takes the edition's place, and the edition is
			// hidden. Its font is set only after the label has been added to Controls.
			if (!string.IsNullOrEmpty(parameters.Localization))
			{
				Label lbLocalization = new System.Windows.Forms.Label();
				lbLocalization.AutoSize = true;
				lbLocalization.ForeColor = System.Drawing.Color.RoyalBlue;
				lbLocalization.TabStop = false;
				lbLocalization.Text = " " + parameters.Localization;
				lbEdition.Visible = false;
				SuspendLayout();
				lbLocalization.Location = new System.Drawing.Point(92, 48);
				Controls.Add(lbLocalization);
				ResumeLayout(false);

				WinUtils.FixFPU();
				lbLocalization.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point);
			}

			lbWebAddress.Text = parameters.ProductPageTitle;
			lbWebAddress.Links.Add(0, lbWebAddress.Text.Length, parameters.ProductPage);

			lbSupportAddress.Text = parameters.SupportTitle;
			lbSupportAddress.Links.Add(0, lbSupportAddress.Text.Length, parameters.Support);

			if (!string.IsNullOrEmpty(parameters.ForumAddress))
			{
				lbForumAddress.Links.Add(0, lbForumAddress.Text.Length, parameters.ForumAddress);
				lbForumAddress.Visible = true;
			}

			if (!string.IsNullOrEmpty(parameters.Status))
			{
				lbBuildType.Visible = true;
				lbBuildType.Text = parameters.Status;
			}

			Version ver = parameters.ProductVersion;
			string sver = string.Format("{0}.{1}.{2}", ver.Major, ver.Minor, ver.Build);
			if (ver.Revision != 0)
				sver += "." + ver.Revision;
			lbVersion.Text = string.Format(lbVersion.Text, sver);

			SuspendLayout();
			// Whether or not Status is set, lbBuildType's left edge is put 10 pixels right of the
			// version text.
			if (!string.IsNullOrEmpty(parameters.Status))
				lbBuildType.Location = lbVersion.Location;
			lbBuildType.Left = lbVersion.Right + 10;
			// With large system fonts, the warning grows 16 pixels upward so its text fits, and
			// the form is widened by 20.
			if (WinUtils.SystemHasLargeFonts)
			{
				lbWarning.Top -= 16;
				lbWarning.Height += 16;
				Width += 20;
			}
			ResumeLayout(false);

			// The message pattern is filled with Reserved2 as {0} and Reserved1 as {1}. It sits
			// next to the version when there is no edition, and right of the edition otherwise.
			if (parameters.Reserved1 != 0)
			{
				string msg = new StringResourceAttribute(typeof(ControlsRes), 
					Encoding.UTF8.GetString(Convert.FromBase64String(""))).GetValue();
				lbLaysense.Text = string.Format(msg, parameters.Reserved2, parameters.Reserved1);
				lbLaysense.Visible = true;
				
				string linkStr = new StringResourceAttribute(typeof(ControlsRes), 
					Encoding.UTF8.GetString(Convert.FromBase64String(""))).GetValue();
				lbBorder.Text = linkStr;
				lbBorder.Links.Add(0, lbBorder.Text.Length, parameters.AdditionalInfo);
				lbBorder.Visible = true;

				SuspendLayout();
				if (string.IsNullOrEmpty(parameters.Edition))
					lbLaysense.Location = new Point(lbVersion.Right + 10, lbVersion.Top);
				else
					lbLaysense.Location = new Point(lbEdition.Right, 50);
				ResumeLayout(false);
			}

			if (string.IsNullOrEmpty(parameters.Copyright))
				lbCopyright.Text = string.Format(ServiceManager.Shell.LocaleInfo, 
					StringsRes.DevartCopyrightFormat, "2004 - 2011");
			else
				lbCopyright.Text = parameters.Copyright;

			pictureBox.Image = MiscUtils.GetBitmap(System.Reflection.Assembly.GetExecutingAssembly(), "About.bmp");
		}

		protected override void	Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Handled is set before the base call, so a help request from this dialog is not passed on
		/// to a parent.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs e)
		{
			e.Handled = true;
			base.OnHelpRequested(e);
		}

		/// <summary>
		/// Negative steps are clamped to 0, and each step is 16 pixels. For example, up with step 1
		/// moves every lower control up 16 and shrinks the form and the picture box by 16. The top
		/// row (name and edition) never moves.
		/// </summary>
		private void MoveLabels(bool up, int step)
		{
			step = step < 0 ? 0 : step;
			int yDelta = (up ? -16*step : 16*step);

			SuspendLayout();
			lbVersion.Top += yDelta;
			lbCopyright.Top += yDelta;
			lbWeb.Top += yDelta;
			lbWebAddress.Top += yDelta;
			lbSupport.Top += yDelta;
			lbSupportAddress.Top += yDelta;
			lbForumAddress.Top += yDelta;
			lbBorder.Top += yDelta;
			Size = new Size(Size.Width, Size.Height + yDelta);
			lbBottomLine.Top += yDelta;
			pictureBox.Size = new Size(pictureBox.Width, pictureBox.Height + yDelta);
			lbWarning.Top += yDelta;
			btOk.Top += yDelta;
			ResumeLayout(false);
		}

		/// <summary>
		/// WinUtils.FixFPU is called before each new Font is created.
		/// </summary>
		private void SetFonts()
		{
			Font = WinUtils.FontTahoma;
			WinUtils.FixFPU();
			Font font8Regular = new Font("Tahoma", 8F, FontStyle.Regular, GraphicsUnit.Point);
			lbVersion.Font = font8Regular;
			lbCopyright.Font = font8Regular;
			lbWeb.Font = font8Regular;
			lbSupport.Font = font8Regular;
			WinUtils.FixFPU();
			lbWarning.Font = new Font("Tahoma", 7F, FontStyle.Regular, GraphicsUnit.Point);
			lbBuildType.Font = WinUtils.FontTahomaBold;
			WinUtils.FixFPU();
			lbName.Font = new Font("Arial", 14.25F, FontStyle.Regular, GraphicsUnit.Point);
			WinUtils.FixFPU();
			lbEdition.Font = new Font("Arial", 10F, FontStyle.Regular, GraphicsUnit.Point);
		}

		/// <summary>
		/// Shared by the web, forum and lbBorder links. The URL is the LinkData stored by Links.Add
		/// in the constructor.
		/// </summary>
		private void WebLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			MiscUtils.OpenLinkNewWindow(e.Link.LinkData.ToString());
			e.Link.Visited = true;
		}

		private void SupportLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Uses the shell to open the support target, so whichever handler is registered for
			// that string runs it.
			System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo(e.Link.LinkData.ToString());
			psi.UseShellExecute = true;
			System.Diagnostics.Process.Start(psi);
			e.Link.Visited = true;
		}

		#region Windows Forms Designer generated code
		private void InitializeComponent()
		{
			this.lbName = new System.Windows.Forms.Label();
			this.btOk = new System.Windows.Forms.Button();
			this.lbVersion = new System.Windows.Forms.Label();
			this.lbCopyright = new System.Windows.Forms.Label();
			this.lbWeb = new System.Windows.Forms.Label();
			this.lbWebAddress = new System.Windows.Forms.LinkLabel();
			this.lbSupport = new System.Windows.Forms.Label();
			this.lbSupportAddress = new System.Windows.Forms.LinkLabel();
			this.lbForumAddress = new System.Windows.Forms.LinkLabel();
			this.lbBorder = new System.Windows.Forms.LinkLabel();
			this.lbWarning = new System.Windows.Forms.Label();
			this.lbBuildType = new System.Windows.Forms.Label();
			this.lbLaysense = new System.Windows.Forms.Label();
			this.pictureBox = new System.Windows.Forms.PictureBox();
			this.lbBottomLine = new Devart.Shell.Controls.LineControl();
			this.lbEdition = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// lbName
			this.lbName.AutoSize = true;
			this.lbName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbName.ForeColor = System.Drawing.Color.RoyalBlue;
			this.lbName.Location = new System.Drawing.Point(80, 16);
			this.lbName.Size = new System.Drawing.Size(149, 22);
			this.lbName.TabIndex = 0;
			this.lbName.Text = "<ProductName>";
			// lbEdition
			this.lbEdition.AutoSize = true;
			this.lbEdition.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbEdition.ForeColor = System.Drawing.Color.RoyalBlue;
			this.lbEdition.Location = new System.Drawing.Point(96, 48);
			this.lbEdition.Size = new System.Drawing.Size(120, 22);
			this.lbEdition.TabIndex = 0;
			this.lbEdition.Visible = false;
			// btOk
			this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btOk.Location = new System.Drawing.Point(405, 296);
			this.btOk.Size = new System.Drawing.Size(75, 25);
			this.btOk.TabIndex = 2;
			this.btOk.Text = "OK";
			// lbVersion
			this.lbVersion.AutoSize = true;
			this.lbVersion.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbVersion.Location = new System.Drawing.Point(96, 72);
			this.lbVersion.Size = new System.Drawing.Size(68, 13);
			this.lbVersion.TabIndex = 1;
			this.lbVersion.Text = "Version: {0}";
			// lbCopyright
			this.lbCopyright.AutoSize = true;
			this.lbCopyright.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbCopyright.Location = new System.Drawing.Point(96, 96);
			this.lbCopyright.Size = new System.Drawing.Size(270, 13);
			this.lbCopyright.TabIndex = 1;
			// lbWeb
			this.lbWeb.AutoSize = true;
			this.lbWeb.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbWeb.Location = new System.Drawing.Point(96, 120);
			this.lbWeb.Size = new System.Drawing.Size(32, 16);
			this.lbWeb.TabIndex = 1;
			this.lbWeb.Text = "Web:";
			// lbWebAddress
			this.lbWebAddress.AutoSize = true;
			this.lbWebAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbWebAddress.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lbWebAddress.Location = new System.Drawing.Point(160, 120);
			this.lbWebAddress.Size = new System.Drawing.Size(133, 14);
			this.lbWebAddress.TabIndex = 3;
			this.lbWebAddress.TabStop = true;
			this.lbWebAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.WebLinkClicked);
			// lbWarning
			this.lbWarning.Text = "Warning: This computer program is protected by copyright law and international treaties. Unauthorized reproduction or distribution of this program, or any portion of it, may result in severe civil and criminal penalties, and will be prosecuted to the maximum extent possible under the law.";
			// lbSupport
			this.lbSupport.AutoSize = true;
			this.lbSupport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSupport.Location = new System.Drawing.Point(96, 144);
			this.lbSupport.Size = new System.Drawing.Size(40, 16);
			this.lbSupport.TabIndex = 1;
			this.lbSupport.Text = "Support: ";
			// lbSupportAddress
			this.lbSupportAddress.AutoSize = true;
			this.lbSupportAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbSupportAddress.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lbSupportAddress.Location = new System.Drawing.Point(160, 144);
			this.lbSupportAddress.Size = new System.Drawing.Size(110, 14);
			this.lbSupportAddress.TabIndex = 3;
			this.lbSupportAddress.TabStop = true;
			this.lbSupportAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SupportLinkClicked);
			// lbForumAddress
			this.lbForumAddress.AutoSize = true;
			this.lbForumAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbForumAddress.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lbForumAddress.Location = new System.Drawing.Point(160, 168);
			this.lbForumAddress.Size = new System.Drawing.Size(110, 14);
			this.lbForumAddress.TabIndex = 3;
			this.lbForumAddress.TabStop = true;
			this.lbForumAddress.Visible = false;
			this.lbForumAddress.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.WebLinkClicked);
			this.lbForumAddress.Text = "Visit online forum...";
			// lbBorder
			this.lbBorder.AutoSize = true;
			this.lbBorder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBorder.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			this.lbBorder.Location = new System.Drawing.Point(160, 192);
			this.lbBorder.Size = new System.Drawing.Size(110, 14);
			this.lbBorder.TabIndex = 3;
			this.lbBorder.TabStop = true;
			this.lbBorder.Visible = false;
			this.lbBorder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.WebLinkClicked);
			// lbWarning
			this.lbWarning.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbWarning.Location = new System.Drawing.Point(80, 226);
			this.lbWarning.Size = new System.Drawing.Size(390, 56);
			this.lbWarning.TabIndex = 1;
			// lbBuildType
			this.lbBuildType.AutoSize = true;
			this.lbBuildType.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbBuildType.ForeColor = System.Drawing.Color.Red;
			this.lbBuildType.Location = new System.Drawing.Point(187, 48);
			this.lbBuildType.Size = new System.Drawing.Size(30, 14);
			this.lbBuildType.TabIndex = 20;
			this.lbBuildType.Visible = false;
			// lbLaysense
			this.lbLaysense.AutoSize = true;
			this.lbLaysense.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbLaysense.ForeColor = System.Drawing.Color.Red;
			this.lbLaysense.Location = new System.Drawing.Point(96, 50);
			this.lbLaysense.Size = new System.Drawing.Size(75, 14);
			this.lbLaysense.TabIndex = 21;
			this.lbLaysense.Visible = false;
			// pictureBox
			this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox.Location = new System.Drawing.Point(8, 8);
			this.pictureBox.Size = new System.Drawing.Size(60, 266);
			this.pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox.TabIndex = 22;
			this.pictureBox.TabStop = false;
			// lbBottomLine
			this.lbBottomLine.Location = new System.Drawing.Point(8, 284);
			this.lbBottomLine.Size = new System.Drawing.Size(472, 2);
			// AboutForm
			this.AcceptButton = this.btOk;
			this.CancelButton = this.btOk;
			this.ClientSize = new System.Drawing.Size(490, 332);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.lbBottomLine,
                                                                                     this.pictureBox,
                                                                                     this.lbLaysense,
                                                                                     this.btOk,
                                                                                     this.lbBuildType,
                                                                                     this.lbWebAddress,
                                                                                     this.lbName,
                                                                                     this.lbEdition,
                                                                                     this.lbVersion,
                                                                                     this.lbWeb,
                                                                                     this.lbSupportAddress,
                                                                                     this.lbSupport,
                                                                                     this.lbForumAddress,
                                                                                     this.lbBorder,
                                                                                     this.lbWarning,
                                                                                     this.lbCopyright});
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Text = "About {0}";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// The constructor then passes Text and lbVersion.Text to string.Format, so those resources
		/// are used as format patterns.
		/// </summary>
		private void InitializeStrings()
		{
			lbName.Text = ControlsRes.AboutForm_lbName_Text;
			btOk.Text = ControlsRes.AboutForm_btOk_Text;
			lbVersion.Text = ControlsRes.AboutForm_lbVersion_Text;
			lbWeb.Text = ControlsRes.AboutForm_lbWeb_Text;
			lbWarning.Text = ControlsRes.AboutForm_lbWarning_Text;
			lbSupport.Text = ControlsRes.AboutForm_lbSupport_Text;
			lbForumAddress.Text = ControlsRes.AboutForm_lbForumAddress_Text;
			this.Text = ControlsRes.AboutForm_this_Text;
		}
	}
}
