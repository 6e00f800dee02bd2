using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Utils;

namespace Devart.Shell.ErrorReport
{
  // Shows what an error report holds: its text, and the files sent with it.
  public class ErrorContentControl : UserControl
  {
    private readonly Label lReportInfo = new Label();
    private readonly TextBox edReport = new TextBox();
    private readonly Label lFileReport = new Label();
    private readonly TextBox edFiles = new TextBox();

    public ErrorContentControl()
    {
      SuspendLayout();
      Font = WinUtils.FontTahoma;
      Size = new Size(560, 300);
      lReportInfo.AutoSize = true;
      lReportInfo.Location = new Point(0, 0);
      lReportInfo.Text = ShellRes.ErrorContentControl_lReportInfo_Text;
      // The report box takes all extra space, while the file label and box stay pinned to the
      // bottom.
      SetUpBox(edReport, 16, 200, AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      edReport.ScrollBars = ScrollBars.Both;
      // With no wrapping, long report lines keep their layout and scroll horizontally.
      edReport.WordWrap = false;
      lFileReport.AutoSize = true;
      lFileReport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      lFileReport.Location = new Point(0, 224);
      lFileReport.Text = ShellRes.ErrorContentControl_lFileReport_Text;
      SetUpBox(edFiles, 240, 60, AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
      edFiles.ScrollBars = ScrollBars.Vertical;
      Controls.AddRange(new Control[] { lReportInfo, edReport, lFileReport, edFiles });
      ResumeLayout(false);
    }

    // reportText: the report; files: the paths of the files sent with it, one a line.
    public void Initialize(string reportText, string files)
    {
      edReport.Text = reportText;
      edFiles.Text = files;
    }

    private void SetUpBox(TextBox box, int top, int height, AnchorStyles anchor)
    {
      box.Multiline = true;
      box.ReadOnly = true;
      // A read-only box is shown grey by default; Window colour keeps it looking like normal text.
      box.BackColor = SystemColors.Window;
      box.Anchor = anchor;
      // Full control width at creation; the anchors keep it in step on resize.
      box.Bounds = new Rectangle(0, top, Width, height);
    }
  }
}
