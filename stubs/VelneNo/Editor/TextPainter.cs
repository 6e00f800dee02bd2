// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;

namespace VelneNo.Editor
{
  // The colours the next token is painted with, and the line height of the edit's font.
  public class TextPainter
  {
    private readonly Control owner;

    public TextPainter(Control owner)
    {
      this.owner = owner;
    }

    public Color TextColor { get; set; }
    public Color BackColor { get; set; }
    public int LineHeight { get { return owner.Font.Height; } }
  }
}
