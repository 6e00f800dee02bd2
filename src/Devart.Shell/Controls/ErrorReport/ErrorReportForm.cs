using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Devart.Shell.Utils;

namespace Devart.Shell.ErrorReport
{
  // Tells the user about an unexpected error and offers to send the report: Send answers
  // DialogResult.Yes, Don't Send DialogResult.No. The link shows the report's contents. When the
  // program is terminating or the error is fatal the user may also ask for a restart.
  public class ErrorReportForm : Form
  {
    private readonly Image image;
    private readonly Form contentsForm;
    private readonly CheckBox chkAddition = new CheckBox();
    private readonly CheckBox chkRestart = new CheckBox();

    public ErrorReportForm(string applicationName, string productName, Form contentsForm, bool terminating, bool fatalError, Image image)
    {
      this.image = image;
      this.contentsForm = contentsForm;
      // applicationName wins when set; otherwise productName names the dialog, the header and the
      // restart text.
      string name = string.IsNullOrEmpty(applicationName) ? productName : applicationName;
      SuspendLayout();
      Font = WinUtils.FontTahoma;
      Text = name;
      ClientSize = new Size(460, 220);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MinimizeBox = MaximizeBox = false;
      StartPosition = FormStartPosition.CenterScreen;
      // TopMost keeps the dialog from being hidden behind other windows while the error is
      // reported.
      TopMost = true;

      Label lbHeader = NewLabel(string.Format(CultureInfo.CurrentCulture,
        terminating ? StringsRes.ErrorReportClosing : StringsRes.ErrorReportProblem, name), 12, 32);
      lbHeader.Font = WinUtils.FontTahomaBold;
      Label lbTell = NewLabel(ShellRes.ErrorReportForm_lbTell_Text, 50, 42);
      LinkLabel lbSeeReport = new LinkLabel();
      lbSeeReport.AutoSize = true;
      lbSeeReport.Location = new Point(56, 96);
      lbSeeReport.Text = ShellRes.ErrorReportForm_lbSeeReport_Text;
      // This form owns contentsForm: it is shown again on every click and disposed when this form
      // closes.
      lbSeeReport.LinkClicked += delegate { this.contentsForm.ShowDialog(this); };
      SetUpCheck(chkAddition, ShellRes.ErrorReportForm_chkAddition_Text, 120, true);
      // Restart is pre-checked only for fatal errors; when the program is only terminating, it
      // starts unchecked.
      SetUpCheck(chkRestart, string.Format(CultureInfo.CurrentCulture, StringsRes.ErrorReportRestart, name), 144, fatalError);
      // Hidden unless terminating or fatal, and then NeedRestart reads false whatever the box
      // holds.
      chkRestart.Visible = terminating || fatalError;

      // Send is 170 wide at 460-268=192 and ends at 362; Don't Send starts at 367, leaving a
      // 5-pixel gap.
      Button btSend = NewButton(ShellRes.ErrorReportForm_btSend_Text, ClientSize.Width - 268, 170, DialogResult.Yes);
      Button btDontSend = NewButton(ShellRes.ErrorReportForm_btDontSend_Text, ClientSize.Width - 93, 85, DialogResult.No);
      Controls.AddRange(new Control[] { lbHeader, lbTell, lbSeeReport, chkAddition, chkRestart, btSend, btDontSend });
      AcceptButton = btSend;
      CancelButton = btDontSend;
      ResumeLayout(false);
    }

    // Whether the user wants to add the steps to reproduce the error to the report.
    public bool ShowAdditional { get { return chkAddition.Checked; } }

    public bool NeedRestart { get { return chkRestart.Visible && chkRestart.Checked; } }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (image != null)
        e.Graphics.DrawImage(image, new Rectangle(12, 12, 32, 32));
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);
      // Calls base first, then disposes contentsForm, which this form owns.
      contentsForm.Dispose();
    }

    private Label NewLabel(string text, int top, int height)
    {
      Label label = new Label();
      // Labels start at x 56 and keep a 12-pixel right margin, so the width is 460-68=392.
      label.Bounds = new Rectangle(56, top, ClientSize.Width - 68, height);
      label.Text = text;
      return label;
    }

    private void SetUpCheck(CheckBox check, string text, int top, bool isChecked)
    {
      check.Bounds = new Rectangle(56, top, ClientSize.Width - 68, 20);
      check.Text = text;
      check.Checked = isChecked;
      check.FlatStyle = FlatStyle.System;
    }

    private Button NewButton(string text, int left, int width, DialogResult result)
    {
      Button button = new Button();
      button.Text = text;
      button.DialogResult = result;
      button.FlatStyle = FlatStyle.System;
      button.Bounds = new Rectangle(left, ClientSize.Height - 33, width, 25);
      return button;
    }
  }
}
