// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;
using System.Drawing;

namespace VelneNo.Syntax
{
  // A lexer that also builds a syntax tree of the text; TextReparsed follows each ReparseText.
  public interface ISyntaxParser
  {
    ISyntaxTree SyntaxTree { get; }
    SyntaxOptions Options { get; set; }
    void ReparseText();
    ISyntaxNode GetNodeAt(Point position);
    object FindDeclaration(string name, Point position);
    void CodeCompletion(string text, short[] textData, Point position, CodeCompletion.CodeCompletionArgs e);
    event EventHandler TextReparsed;
  }
}
