// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using VelneNo.Syntax.DataSources;
using VelneNo.Syntax.Lexer;

namespace VelneNo.Syntax
{
  // Base of the parsers: lexes the source text (its own lexer procs decide the tokens, see
  // SyntaxParser.Lexing), builds the tree from the tokens that are neither white space, comments
  // nor skipped (ParseUnit, by default Parse over those tokens), and answers position and
  // declaration queries on it.
  public abstract partial class SyntaxParser : Lexer.Lexer, ISyntaxParser, ISyntaxTree
  {
    private SyntaxNode root = new SyntaxNode(string.Empty, 0, Point.Empty);
    private readonly List<ISyntaxNode> stack = new List<ISyntaxNode>();
    private readonly List<string> syntaxErrors = new List<string>();
    private string text;

    public ISyntaxTree SyntaxTree { get { return this; } }
    public ISyntaxNode Root { get { return root; } }
    public SyntaxOptions Options { get; set; } = SyntaxOptions.DisableInheritEmpty;
    public event EventHandler TextReparsed;
    public event EventHandler EnabledChanged;

    // The text parsed: the attached text source's, else the lines given in Strings, else Text as set.
    public string Text
    {
      get { return Source != null ? Source.Text : Strings != null ? Strings.Text : text ?? string.Empty; }
      set { text = value; Strings = null; }
    }

    public StringList Strings { get; set; }
    public IList<string> SyntaxErrors { get { return syntaxErrors; } }

    public virtual void Reset()
    {
      State = 0;
      syntaxErrors.Clear();
    }

    protected SyntaxParser()
    {
      EnsureLexer();
    }

    public virtual void ReparseText()
    {
      EnsureLexer();
      Reset();
      StartLexing(Text);
      root = new SyntaxNode(string.Empty, 0, Point.Empty);
      stack.Clear();
      stack.Add(root);
      ParseUnit();
      EnsureToken(int.MaxValue - 1);
      if (SyntaxNode.Compare(root.EndPosition, Point.Empty) == 0)
        root.EndPosition = lastToken == null ? Point.Empty : EndOf(lastToken);
      TextReparsed?.Invoke(this, EventArgs.Empty);
    }

    // Builds the tree from the tokens (by default with Parse) and tells whether the text was well formed.
    protected virtual bool ParseUnit()
    {
      Parse(root, RemainingTokens);
      MoveToEnd();
      return syntaxErrors.Count == 0;
    }

    protected virtual void Parse(SyntaxNode root, IList<LexToken> tokens)
    {
    }

    protected void OnEnabledChanged()
    {
      EnabledChanged?.Invoke(this, EventArgs.Empty);
    }

    protected static Point EndOf(LexToken token)
    {
      int k = token.Text.LastIndexOf('\n');
      if (k < 0)
        return new Point(token.Position.X + token.Text.Length, token.Position.Y);
      int lines = token.Text.Split('\n').Length - 1;
      return new Point(token.Text.Length - k - 1, token.Position.Y + lines);
    }

    #region tree building
    public ISyntaxNode Current { get { return stack.Count == 0 ? root : stack[stack.Count - 1]; } }
    public void Push(ISyntaxNode node) { stack.Add(node); }
    public ISyntaxNode Pop() { ISyntaxNode node = Current; if (stack.Count > 1) stack.RemoveAt(stack.Count - 1); return node; }

    protected void AddNode(ISyntaxNode node)
    {
      ((SyntaxNode)Current).AddChild((SyntaxNode)node);
    }

    protected void AddAttribute(ISyntaxAttribute attribute)
    {
      Current.AddAttribute(attribute);
    }

    protected void SyntaxError(string message)
    {
      Point p = Eof ? prevPosition : TokenPosition;
      syntaxErrors.Add(string.Format("({0},{1}): {2}", p.Y + 1, p.X + 1, message));
    }

    // Drops the scopes left open; false when some were (the text was not well formed).
    protected bool ClearStack()
    {
      bool balanced = stack.Count <= 1;
      stack.RemoveRange(1, Math.Max(0, stack.Count - 1));
      return balanced;
    }

    // Closes the nodes under node that were left without an end: each ends where its next sibling
    // starts, the last where its parent ends.
    protected bool FixupRegions(ISyntaxNode node)
    {
      for (int i = 0; i < node.ChildList.Count; i++)
      {
        ISyntaxNode child = node.ChildList[i];
        if (SyntaxNode.Compare(child.Range.EndPoint, child.Range.StartPoint) < 0)
          child.Range.EndPoint = i + 1 < node.ChildList.Count ? node.ChildList[i + 1].Position : node.Range.EndPoint;
        FixupRegions(child);
      }
      return true;
    }
    #endregion

    #region queries
    // The innermost node whose span holds the position.
    public ISyntaxNode GetNodeAt(Point position)
    {
      ISyntaxNode node = root;
      for (bool found = true; found; )
      {
        found = false;
        foreach (ISyntaxNode child in node.ChildList)
          if (SyntaxNode.Compare(child.Position, position) <= 0 && SyntaxNode.Compare(position, child.Range.EndPoint) <= 0)
          {
            node = child;
            found = true;
            break;
          }
      }
      return node;
    }

    // Reparses and finds the node at the position; the block text and the kind of completion
    // asked for do not narrow the reparse.
    public virtual bool ReparseBlock(Point position, string text, out ISyntaxNode node, CodeCompletion.CodeCompletionType completionType)
    {
      ReparseText();
      node = GetNodeAt(position);
      return node != null;
    }

    // The declaration of the name (of the word at the position when the name is empty): the one
    // in the innermost scope around the position, else the first in the text.
    public object FindDeclaration(string name, Point position)
    {
      if (string.IsNullOrEmpty(name))
      {
        LexToken token = parseTokens.Find(t => t.Style == IdentifierStyle &&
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
    #endregion
  }
}
