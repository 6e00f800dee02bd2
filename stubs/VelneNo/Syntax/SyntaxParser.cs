// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Syntax.Lexer;

namespace VelneNo.Syntax
{
  // Base of the parsers: tokenizes the source text, builds the tree from the tokens that are
  // neither white space nor comments, and answers position and declaration queries on it.
  public abstract class SyntaxParser : Lexer.Lexer, ISyntaxParser, ISyntaxTree
  {
    private SyntaxNode root = new SyntaxNode(string.Empty, 0, Point.Empty);
    private List<LexToken> tokens = new List<LexToken>();

    public ISyntaxTree SyntaxTree { get { return this; } }
    public ISyntaxNode Root { get { return root; } }
    public SyntaxOptions Options { get; set; } = SyntaxOptions.DisableInheritEmpty;
    public event EventHandler TextReparsed;

    public void ReparseText()
    {
      string text = Source != null ? Source.Text : string.Empty;
      tokens = new List<LexToken>(Tokenize(text));
      List<LexToken> significant = new List<LexToken>();
      foreach (LexToken token in tokens)
        if (token.Style != WhitespaceStyle && token.Style != CommentStyle)
          significant.Add(token);
      root = new SyntaxNode(string.Empty, 0, Point.Empty);
      Parse(root, significant);
      root.EndPosition = tokens.Count == 0 ? Point.Empty : EndOf(tokens[tokens.Count - 1]);
      if (TextReparsed != null)
        TextReparsed(this, EventArgs.Empty);
    }

    protected abstract void Parse(SyntaxNode root, IList<LexToken> tokens);

    protected static Point EndOf(LexToken token)
    {
      int k = token.Text.LastIndexOf('\n');
      if (k < 0)
        return new Point(token.Position.X + token.Text.Length, token.Position.Y);
      int lines = token.Text.Split('\n').Length - 1;
      return new Point(token.Text.Length - k - 1, token.Position.Y + lines);
    }

    // The innermost node whose span holds the position.
    public ISyntaxNode GetNodeAt(Point position)
    {
      SyntaxNode node = root;
      for (bool found = true; found; )
      {
        found = false;
        foreach (SyntaxNode child in node.ChildList)
          if (child.Contains(position))
          {
            node = child;
            found = true;
            break;
          }
      }
      return node;
    }

    // The declaration of the name (of the word at the position when the name is empty): the one
    // in the innermost scope around the position, else the first in the text.
    public object FindDeclaration(string name, Point position)
    {
      if (string.IsNullOrEmpty(name))
      {
        LexToken token = tokens.Find(t => t.Style == IdentifierStyle &&
          t.Position.Y == position.Y && t.Position.X <= position.X && position.X <= t.Position.X + t.Text.Length);
        if (token == null)
          return null;
        name = token.Text;
      }
      for (ISyntaxNode scope = GetNodeAt(position); scope != null; scope = scope.Parent)
      {
        ISyntaxNode found = Find(scope, name);
        if (found != null)
          return found;
      }
      return null;
    }

    private static ISyntaxNode Find(ISyntaxNode node, string name)
    {
      foreach (ISyntaxNode child in node.ChildList)
      {
        if (child.Name == name)
          return child;
        ISyntaxNode found = Find(child, name);
        if (found != null)
          return found;
      }
      return null;
    }
  }
}
