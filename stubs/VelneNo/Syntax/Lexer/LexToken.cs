// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Drawing;

namespace VelneNo.Syntax.Lexer
{
  // One token: its offset, (column, line) position, lexer style and text.
  public class LexToken
  {
    public LexToken(int start, Point position, int style, string text)
    {
      Start = start;
      Position = position;
      Style = style;
      Text = text;
    }

    public int Start { get; private set; }
    public Point Position { get; private set; }
    public int Style { get; private set; }
    public string Text { get; private set; }
    public int End { get { return Start + Text.Length; } }
  }
}
