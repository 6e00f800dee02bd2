using System;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
  // Base dialog for editing a list of values: the list, Add/Replace/Delete beside it, and
  // OK/Cancel/Help. Derived dialogs add their value editor and fill and read the list.
  public class ListEditorForm : SizeableDialog
  {
    protected System.Windows.Forms.ListBox lbxValues;
    protected Button btAdd;
    protected Button btReplace;
    protected Button btDelete;
    protected Button btOK;
    protected Button btCancel;
    protected Button btHelp;

    public ListEditorForm()
    {
      SuspendLayout();
      lbxValues = new System.Windows.Forms.ListBox();
      lbxValues.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      // Off so that the anchored list can take any height as the dialog is resized, instead of
      // snapping to whole items.
      lbxValues.IntegralHeight = false;
      lbxValues.Location = new Point(8, 8);
      lbxValues.Name = "lbxValues";
      lbxValues.Size = new Size(296, 152);
      lbxValues.TabIndex = 0;

      // Add, Replace and Delete stay by the top right corner, and OK, Cancel and Help by the
      // bottom right, so they move with those edges on resize.
      AnchorStyles top = AnchorStyles.Top | AnchorStyles.Right, bottom = AnchorStyles.Bottom | AnchorStyles.Right;
      // Buttons sit 30 pixels apart (25 high plus a 5 gap). Their tab order continues after the
      // list at 0.
      btAdd = CreateButton("btAdd", ControlsRes.ListEditorForm_btAdd_Text, 8, top, 2);
      btReplace = CreateButton("btReplace", ControlsRes.ListEditorForm_btReplace_Text, 38, top, 3);
      btDelete = CreateButton("btDelete", ControlsRes.ListEditorForm_btDelete_Text, 68, top, 4);
      btOK = CreateButton("btOK", ControlsRes.ListEditorForm_btOK_Text, 106, bottom, 5);
      btCancel = CreateButton("btCancel", ControlsRes.ListEditorForm_btCancel_Text, 136, bottom, 6);
      btHelp = CreateButton("btHelp", ControlsRes.ListEditorForm_btHelp_Text, 166, bottom, 7);
      btOK.DialogResult = DialogResult.OK;
      btCancel.DialogResult = DialogResult.Cancel;
      // Help opens the topic for this dialog's F1 keyword.
      btHelp.Click += delegate { MiscUtils.ShowHelpFromF1Keyword(HelpKeyword); };

      ClientSize = new Size(395, 198);
      Controls.AddRange(new Control[] { lbxValues, btAdd, btReplace, btDelete, btOK, btCancel, btHelp });
      // Escape closes the dialog through Cancel.
      CancelButton = btCancel;
      MinimizeBox = MaximizeBox = false;
      ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      ResumeLayout(false);
    }

    /// <summary>
    /// Every button sits at x 312, just right of the list: 8 + 296 + an 8 gap. Each is 75 by 25.
    /// </summary>
    private static Button CreateButton(string name, string text, int top, AnchorStyles anchor, int tabIndex)
    {
      Button button = new Button();
      button.Anchor = anchor;
      button.FlatStyle = FlatStyle.System;
      button.Location = new Point(312, top);
      button.Name = name;
      button.Size = new Size(75, 25);
      button.TabIndex = tabIndex;
      button.Text = text;
      return button;
    }
  }
}
