using System;
using System.Drawing;
using System.Windows.Forms;

namespace EntityDeveloper.NHibernate.Dialogs.PropertyEditors
{
  // Asks for a type name that is not in the type list; OK is enabled only for a non-blank name, which is returned trimmed.
  public class CustomTypeDialog : Form
  {
    private readonly TextBox tbTypeName = new TextBox();
    private readonly Button bOK = new Button();
    private readonly Button bCancel = new Button();

    public CustomTypeDialog()
    {
      Label label = new Label { AutoSize = true, Location = new Point(9, 9), Text = "Type name:" };
      tbTypeName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      tbTypeName.Location = new Point(12, 26);
      tbTypeName.Size = new Size(260, 21);
      // Whitespace-only text keeps OK disabled.
      tbTypeName.TextChanged += (s, e) => bOK.Enabled = tbTypeName.Text.Trim() != "";
      bOK.Anchor = bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      bOK.DialogResult = DialogResult.OK;
      bOK.Location = new Point(116, 56);
      bOK.Text = "OK";
      // TypeName changes only on OK, and then without surrounding spaces; Cancel leaves it as
      // given.
      bOK.Click += (s, e) => TypeName = tbTypeName.Text.Trim();
      bCancel.DialogResult = DialogResult.Cancel;
      bCancel.Location = new Point(197, 56);
      bCancel.Text = "Cancel";
      AcceptButton = bOK;
      CancelButton = bCancel;
      ClientSize = new Size(284, 88);
      Controls.AddRange(new Control[] { label, tbTypeName, bOK, bCancel });
      MaximizeBox = MinimizeBox = false;
      ShowIcon = ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterScreen;
      Text = "Custom Type";
      // Set TypeName before showing the dialog to prefill the box; a null TypeName gives an empty
      // box.
      Load += (s, e) => tbTypeName.Text = TypeName;
    }

    public string TypeName { get; set; }
  }
}
