/*
 * Shows a wizard's outcome. When the page state loads, it pulls the result text, the open-result
 * checkbox settings and an optional status header from the wizard's property provider, then lays
 * out the labels and checkbox by measured text height. A provider that supports
 * ResultMessageHeader switches on the advanced layout, with a bold header and an error, warning or
 * success icon beside it. Toggling the checkbox afterwards writes the choice back to the wizard's
 * OpenResult property.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace Devart.Shell.Wizards
{
	/// <summary>
	/// Class implementing the page of the wizard on which the results of its operation are displayed.
	/// </summary>
	public class FinishPage : WizardPage
	{
		private Label lbResultHeader;
		private PictureBox pnPicture;
		bool advancedPresentation = false;
		protected Label lbOpenDescription;
		protected Label lbResultText;
		protected CheckBox chkOpen;

		public FinishPage(IWizard wizard) : base(wizard)
		{
			InitializeComponent();
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			advancedPresentation = ((IPropertyProvider)Wizard).IsPropertySupported(Constants.WizardPropertyResultMessageHeader);
			lbResultText.Text = (string)((IPropertyProvider)Wizard).GetProperty(Constants.WizardPropertyResultMessage);
			if (((IPropertyProvider)Wizard).IsPropertySupported(Constants.WizardPropertyVisibleOpenResult))
				chkOpen.Visible = (bool)((IPropertyProvider)Wizard).GetProperty(Constants.WizardPropertyVisibleOpenResult);
			else
				chkOpen.Visible = true;
			if (chkOpen.Visible)
			{
				chkOpen.Text = (string)((IPropertyProvider)Wizard).GetProperty(Constants.WizardPropertyCheckText);
				chkOpen.Enabled = (bool)((IPropertyProvider)Wizard).GetProperty(Constants.WizardPropertyEnabledOpenResult);
				chkOpen.Checked = (bool)((IPropertyProvider)Wizard).GetProperty(Constants.WizardPropertyOpenResult);
			}
			lbOpenDescription.Visible = ((IPropertyProvider)Wizard).IsPropertySupported(Constants.WizardPropertyOpenResultDescription);
			if (lbOpenDescription.Visible)
				lbOpenDescription.Text = (string)((IPropertyProvider)Wizard).GetProperty(Constants.WizardPropertyOpenResultDescription);
			if (advancedPresentation)
			{
				// A provider without ResultState is treated as success. Error is checked first, so
				// a state carrying both the Error and Warning flags gets the error icon.
				WizardResult state = ((IPropertyProvider)Wizard).IsPropertySupported(Constants.WizardPropertyResultState) ? (WizardResult)((IPropertyProvider)Wizard).GetProperty(Constants.WizardPropertyResultState) : WizardResult.Success;
				string resourceName = null;
				if ((state & WizardResult.Error) == WizardResult.Error)
					resourceName = Constants.ResourceIconError;
				else if ((state & WizardResult.Warning) == WizardResult.Warning)
					resourceName = Constants.ResourceIconWarning;
				else
					resourceName = Constants.ResourceIconSuccess;
				lbResultHeader.Text = (string)((IPropertyProvider)Wizard).GetProperty(Constants.WizardPropertyResultMessageHeader);
				lbResultHeader.Font = new Font("Tahoma", 12, FontStyle.Bold, GraphicsUnit.Point);
				lbResultHeader.Visible = true;
				pnPicture.Visible = true;

				//Load an icon from resources
				Assembly assembly = Assembly.GetExecutingAssembly();
				if (assembly != null)
				{
					Stream resourceStream = null;
					try
					{
						resourceStream = assembly.GetManifestResourceStream(resourceName);
						// Copying into a new Bitmap detaches the picture from the stream, which
						// GDI+ needs alive for as long as an image made by FromStream exists. This
						// lets the stream be closed in the finally block.
						if (resourceStream != null)
							using (Image image = Image.FromStream(resourceStream))
								pnPicture.Image = new Bitmap(image);
					}
					finally
					{
						if (resourceStream != null)
							resourceStream.Close();
					}
				}
				lbResultText.Location = new Point(lbResultHeader.Left, 74);
				lbResultText.Width = lbResultHeader.Width;
				chkOpen.Left = lbResultHeader.Left;
			}
			int height = 0;
			using (Graphics graphics = Graphics.FromHwnd(Handle))
			{
				// Measures the text wrapped to the label's current width. A result needing 350
				// pixels is cut to 200 below, so a very long message is clipped rather than
				// pushing the checkbox off the page.
				height = (int)graphics.MeasureString(lbResultText.Text, lbResultText.Font, lbResultText.Width).Height;
			}
			lbResultText.Height = height > 200 ? 200 : height;
			// The description, or the checkbox when there is none, sits 16 pixels under the result
			// text in advanced mode and 40 pixels under it in the plain one.
			Point posOpenDesc = new Point(lbResultHeader.Left, lbResultText.Bottom + (advancedPresentation ? 16 : 40));
			if (lbOpenDescription.Visible)
			{
				lbOpenDescription.Location = posOpenDesc;
				lbOpenDescription.Width = Width - lbOpenDescription.Left - 16;
				using (Graphics graphics = Graphics.FromHwnd(Handle))
				{
					lbOpenDescription.Height = (int)graphics.MeasureString(lbOpenDescription.Text, lbOpenDescription.Font, lbOpenDescription.Width).Height;
				}
				chkOpen.Location = new Point(lbOpenDescription.Left + 20, lbOpenDescription.Bottom + 8);
			}
			else
				chkOpen.Location = posOpenDesc;
		}

		private void InitializeComponent()
		{
			this.lbResultHeader = new Label();
			this.lbResultText = new Label();
			this.lbOpenDescription = new Label();
			this.chkOpen = new CheckBox();
			this.pnPicture = new PictureBox();
			this.SuspendLayout();
			//
			//pnPicture
			//
			this.pnPicture.BorderStyle = BorderStyle.None;
			this.pnPicture.Location = new Point(28, 28);
			this.pnPicture.Name = "pnPicture";
			this.pnPicture.Size = new Size(32, 32);
			this.pnPicture.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pnPicture.TabIndex = 0;
			this.pnPicture.Visible = false;
			//
			//lbResultHeader
			//
			this.lbResultHeader.AutoSize = false;
			this.lbResultHeader.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lbResultHeader.FlatStyle = FlatStyle.System;
			this.lbResultHeader.Location = new Point(72, 35);
			this.lbResultHeader.Name = "lbResultHeader";
			this.lbResultHeader.Size = new Size(411, 22);
			this.lbResultHeader.TabIndex = 1;
			this.lbResultHeader.Visible = false;
			//
			//lbResultText
			//
			this.lbResultText.AutoSize = false;
			this.lbResultText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lbResultText.FlatStyle = FlatStyle.System;
			this.lbResultText.Location = new Point(28, 16);
			this.lbResultText.Name = "lbResultText";
			this.lbResultText.Size = new Size(451, 75);
			this.lbResultText.TabIndex = 2;
			//			
			//lbOpenDescription
			//
			this.lbOpenDescription.AutoSize = false;
			this.lbOpenDescription.FlatStyle = FlatStyle.System;
			this.lbOpenDescription.Location = new Point(28, 100);
			this.lbOpenDescription.Name = "lbResultHeader";
			this.lbOpenDescription.Size = new Size(300, 22);
			this.lbOpenDescription.TabIndex = 3;
			this.lbOpenDescription.Visible = false;
			//
			//chkOpen
			//
			this.chkOpen.AutoSize = true;
			this.chkOpen.FlatStyle = FlatStyle.System;
			this.chkOpen.Location = new Point(28, 124);
			this.chkOpen.Name = "chkOpen";
			this.chkOpen.TabIndex = 4;
			this.chkOpen.CheckedChanged += new EventHandler(this.chkOpen_CheckedChanged);
			//
			//FinishPage
			//
			this.Controls.AddRange(new Control[] { this.chkOpen, this.lbOpenDescription, this.lbResultText, this.lbResultHeader, this.pnPicture });
			this.Location = new Point(0, 72);
			this.Name = "FinishPage";
			this.Size = new Size(495, 268);
			this.ResumeLayout(false);
		}

		private void chkOpen_CheckedChanged(object sender, System.EventArgs e)
		{
			// Setting Checked during loading raises this handler too; the IsLoading check keeps
			// that programmatic value from being written back to the wizard.
			if (!IsLoading)
				((IPropertyProvider)Wizard).SetProperty(Constants.WizardPropertyOpenResult, chkOpen.Checked);
		}
	}
}
