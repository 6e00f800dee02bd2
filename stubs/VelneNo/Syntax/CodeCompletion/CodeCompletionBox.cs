// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VelneNo.Editor;

namespace VelneNo.Syntax.CodeCompletion
{
  // The list an edit offers words or snippets in, below the caret. Up/Down choose, Enter or Tab
  // (or a double click) insert the chosen item, Escape closes the list.
  public class CodeCompletionBox : ListBox
  {
    private readonly SyntaxEdit owner;

    public CodeCompletionBox(SyntaxEdit owner)
    {
      this.owner = owner;
      Visible = false;
      TabStop = false;
      IntegralHeight = false;
      Size = new Size(220, 120);
      FormattingEnabled = true;
      Format += delegate(object sender, ListControlConvertEventArgs e)
      {
        if (e.ListItem is ICodeSnippet)
          e.Value = ((ICodeSnippet)e.ListItem).Name;
      };
    }

    public void ShowItems(IEnumerable<object> items)
    {
      Items.Clear();
      foreach (object item in items)
        Items.Add(item);
      if (Items.Count == 0)
      {
        Hide();
        return;
      }
      SelectedIndex = 0;
      Control host = owner.Parent ?? owner;
      if (Parent != host)
        host.Controls.Add(this);
      Point caret = owner.GetPositionFromCharIndex(owner.SelectionStart);
      Location = host.PointToClient(owner.PointToScreen(new Point(caret.X, caret.Y + owner.Font.Height + 2)));
      Show();
      BringToFront();
    }

    // Handles a key pressed in the edit while the list is shown.
    internal bool ProcessKey(Keys key)
    {
      switch (key)
      {
        case Keys.Up:
        case Keys.Down:
          SelectedIndex = System.Math.Max(0, System.Math.Min(Items.Count - 1, SelectedIndex + (key == Keys.Up ? -1 : 1)));
          return true;
        case Keys.Enter:
        case Keys.Tab:
          Accept();
          return true;
        case Keys.Escape:
          Hide();
          return true;
      }
      return false;
    }

    protected override void OnDoubleClick(System.EventArgs e)
    {
      base.OnDoubleClick(e);
      Accept();
    }

    private void Accept()
    {
      object item = SelectedItem;
      Hide();
      owner.Focus();
      if (item != null)
        owner.InsertCompletion(item);
    }
  }
}
