// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using VelneNo.Syntax.Lexer;

namespace VelneNo.Syntax
{
  // XML: names may hold '-', ':' and '.'. Markup declares no .NET members, so the tree is the
  // root alone.
  public class XmlParser : SyntaxParser
  {
    public XmlParser()
    {
      Scheme.BlockCommentStart = "<!--";
      Scheme.BlockCommentEnd = "-->";
      Scheme.EscapeChar = '\0';
      Scheme.IdentifierChars = "_-:.";
    }

    protected override void Parse(SyntaxNode root, IList<LexToken> tokens)
    {
    }
  }
}
