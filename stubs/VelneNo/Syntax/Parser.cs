// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Syntax.Lexer;

namespace VelneNo.Syntax
{
  // A lexer driven by its XML scheme alone (XmlScheme): it colours keywords, comments and strings
  // and builds no syntax tree. A disabled parser leaves the text uncoloured; lexing starts in
  // DefaultState.
  public class Parser : SyntaxParser
  {
    private bool enabled = true;

    public int DefaultState { get; set; }

    public bool Enabled
    {
      get { return enabled; }
      set
      {
        if (enabled == value)
          return;
        enabled = value;
        OnEnabledChanged();
      }
    }

    public override void Reset()
    {
      base.Reset();
      State = DefaultState;
    }

    public override IList<LexToken> Tokenize(string text)
    {
      if (enabled)
        return base.Tokenize(text);
      List<LexToken> tokens = new List<LexToken>();
      if (!string.IsNullOrEmpty(text))
        tokens.Add(new LexToken(0, Point.Empty, WhitespaceStyle, text));
      return tokens;
    }
  }
}
