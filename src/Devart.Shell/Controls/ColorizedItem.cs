using System.Drawing;

namespace Devart.Shell.Controls
{
  // A piece of a multi-colour ListBox row.
  public class ColorizedItem
  {
    public ColorizedItem(string text, Color foreColor)
    {
      Text = text;
      ForeColor = foreColor;
    }

    public string Text { get; set; }
    public Color ForeColor { get; set; }
  }
}
