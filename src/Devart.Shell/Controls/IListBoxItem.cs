using System.Drawing;

namespace Devart.Shell.Controls
{
  // One row of the shell ListBox: text in a colour, with an image index into its ImageList (-1: none).
  public interface IListBoxItem
  {
    string Text { get; }
    Color ForeColor { get; }
    int ImageIndex { get; }
  }
}
