// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Editor
{
  // The token being drawn: its lexer style and text.
  public class DrawInfo
  {
    public DrawInfo(int style, string text)
    {
      Style = style;
      Text = text;
    }

    public int Style { get; private set; }
    public string Text { get; private set; }
  }
}
