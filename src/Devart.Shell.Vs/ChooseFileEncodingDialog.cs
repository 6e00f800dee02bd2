using System;
using System.Text;
using System.Windows.Forms;

namespace Devart.Shell.Vs
{
  // Asks which encoding a file is opened with: the file's name and the encodings the system knows.
  internal class ChooseFileEncodingDialog : Form
  {
    private readonly Label fileLabel = new Label();
    private readonly ComboBox encodings = new ComboBox();

    public ChooseFileEncodingDialog()
    {
      Text = "Encoding";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      MinimizeBox = MaximizeBox = false;
      ClientSize = new System.Drawing.Size(380, 110);
      fileLabel.SetBounds(10, 10, 360, 20);
      encodings.SetBounds(10, 35, 360, 20);
      encodings.DropDownStyle = ComboBoxStyle.DropDownList;
      // Every encoding the system lists, in the order GetEncodings returns them.
      foreach (EncodingInfo info in Encoding.GetEncodings())
        encodings.Items.Add(new EncodingItem(info.GetEncoding()));
      Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
      Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
      ok.SetBounds(214, 75, 75, 25);
      cancel.SetBounds(295, 75, 75, 25);
      AcceptButton = ok;
      CancelButton = cancel;
      Controls.AddRange(new Control[] { fileLabel, encodings, ok, cancel });
    }

    public string FilePath
    {
      get { return fileLabel.Text; }
      set { fileLabel.Text = value; }
    }

    public Encoding Encoding
    {
      get
      {
        // Null when nothing is selected.
        EncodingItem item = encodings.SelectedItem as EncodingItem;
        return item == null ? null : item.Encoding;
      }
      set
      {
        // Cleared first, so null or a code page not in the list leaves nothing selected.
        encodings.SelectedItem = null;
        if (value != null)
          foreach (EncodingItem item in encodings.Items)
            if (item.Encoding.CodePage == value.CodePage)
            {
              encodings.SelectedItem = item;
              break;
            }
      }
    }

    private sealed class EncodingItem
    {
      public readonly Encoding Encoding;

      public EncodingItem(Encoding encoding)
      {
        Encoding = encoding;
      }

      /// <summary>
      /// The combo box shows this text for each item.
      /// </summary>
      public override string ToString()
      {
        return Encoding.EncodingName;
      }
    }
  }
}
