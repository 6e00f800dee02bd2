// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Drawing;

namespace VelneNo.Syntax.Lexer
{
  // How the text of one lexer style is painted; a token's style is its index in LexScheme.Styles.
  public interface ILexStyle
  {
    string Name { get; }
    Color ForeColor { get; set; }
    Color BackColor { get; set; }
    FontStyle FontStyle { get; set; }
    bool PlainText { get; set; }
  }

  public class LexStyle : ILexStyle
  {
    public LexStyle(string name, Color foreColor, Color backColor, FontStyle fontStyle, bool plainText)
    {
      Name = name; ForeColor = foreColor; BackColor = backColor; FontStyle = fontStyle; PlainText = plainText;
    }

    public string Name { get; private set; }
    public Color ForeColor { get; set; }
    public Color BackColor { get; set; }
    public FontStyle FontStyle { get; set; }
    public bool PlainText { get; set; }
  }
}
