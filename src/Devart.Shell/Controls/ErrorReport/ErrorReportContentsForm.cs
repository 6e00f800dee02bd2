using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Utils;

namespace Devart.Shell.ErrorReport
{
  // Dialog showing the contents of an error report (an ErrorContentControl) with a Close button.
  public class ErrorReportContentsForm : Form
  {
    public ErrorReportContentsForm(Control content)
    {
      SuspendLayout();
      Font = WinUtils.FontTahoma;
      Text = ShellRes.ErrorReportContentsForm_this_Text;
      ClientSize = new Size(600, 400);
      MinimizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      Button btClose = new Button();
      btClose.Text = ShellRes.ErrorReportContentsForm_btClose_Text;
      btClose.DialogResult = DialogResult.Cancel;
      btClose.FlatStyle = FlatStyle.System;
      btClose.Size = new Size(75, 25);
      btClose.Location = new Point(ClientSize.Width - 83, ClientSize.Height - 33);
      btClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      // content fills the area above the button with 8-pixel margins: 584 by 351 at a client size
      // of 600 by 400.
      content.Bounds = new Rectangle(8, 8, ClientSize.Width - 16, btClose.Top - 16);
      content.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      Controls.AddRange(new Control[] { content, btClose });
      // Close is the only button, so both Enter and Escape trigger it.
      AcceptButton = CancelButton = btClose;
      ResumeLayout(false);
    }
  }
}
