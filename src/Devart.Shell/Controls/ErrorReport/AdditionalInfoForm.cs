using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Utils;

namespace Devart.Shell.ErrorReport
{
  // Asks for the steps that led to an error and for comments, added to the error report.
  // OK answers DialogResult.Yes.
  public class AdditionalInfoForm : Form
  {
    private readonly TextBox edSteps = new TextBox();
    private readonly TextBox edComments = new TextBox();

    public AdditionalInfoForm()
    {
      SuspendLayout();
      Font = WinUtils.FontTahoma;
      Text = ShellRes.AdditionalInfoForm_this_Text;
      ClientSize = new Size(460, 330);
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      // Top, Left and Right make the boxes widen with the form; the comments box also gets Bottom,
      // so it takes the extra height.
      AnchorStyles all = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      Label lbSteps = NewLabel(ShellRes.AdditionalInfoForm_lbSteps_Text, 8);
      SetUpBox(edSteps, 26, 130, all);
      Label lbComments = NewLabel(ShellRes.AdditionalInfoForm_lbComments_Text, 164);
      SetUpBox(edComments, 182, 104, all | AnchorStyles.Bottom);
      // Buttons are placed from the right edge: Cancel at 460-83=377 and OK at 294, each 75 pixels
      // wide.
      Button btOk = NewButton(ShellRes.AdditionalInfoForm_btOk_Text, ClientSize.Width - 166, DialogResult.Yes);
      Button btCancel = NewButton(ShellRes.AdditionalInfoForm_btCancel_Text, ClientSize.Width - 83, DialogResult.Cancel);
      Controls.AddRange(new Control[] { lbSteps, edSteps, lbComments, edComments, btOk, btCancel });
      // No AcceptButton is set; Escape maps to Cancel.
      CancelButton = btCancel;
      ResumeLayout(false);
    }

    /// <summary>
    /// Trimmed, so input made only of whitespace comes back empty.
    /// </summary>
    public string Steps { get { return edSteps.Text.Trim(); } }
    public string Comments { get { return edComments.Text.Trim(); } }

    private static Label NewLabel(string text, int top)
    {
      Label label = new Label();
      label.AutoSize = true;
      label.Location = new Point(8, top);
      label.Text = text;
      return label;
    }

    private void SetUpBox(TextBox box, int top, int height, AnchorStyles anchor)
    {
      box.Multiline = true;
      box.AcceptsReturn = true;
      box.ScrollBars = ScrollBars.Vertical;
      box.Anchor = anchor;
      // Leaves 8-pixel margins on both sides: the width is ClientSize.Width - 16, which is 444 at
      // 460.
      box.Bounds = new Rectangle(8, top, ClientSize.Width - 16, height);
    }

    private Button NewButton(string text, int left, DialogResult result)
    {
      Button button = new Button();
      button.Text = text;
      button.DialogResult = result;
      button.FlatStyle = FlatStyle.System;
      button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      button.Bounds = new Rectangle(left, ClientSize.Height - 33, 75, 25);
      return button;
    }
  }
}
