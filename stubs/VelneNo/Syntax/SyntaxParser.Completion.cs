// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using VelneNo.Syntax.CodeCompletion;
using VelneNo.Syntax.ResultsMembers;

namespace VelneNo.Syntax
{
  // Code completion and indentation of a parser, and its scheme given as XML text.
  public abstract partial class SyntaxParser
  {
    private char[] codeCompletionChars;

    public char[] CodeCompletionChars
    {
      get { if (codeCompletionChars == null) ResetCodeCompletionChars(); return codeCompletionChars; }
      set { codeCompletionChars = value ?? new char[0]; }
    }

    public virtual void ResetCodeCompletionChars()
    {
      CodeCompletionChars = SyntaxParserConsts.NetCodeCompletionChars.ToCharArray();
    }

    // Whether typing the character opens completion (interval: the delay before it opens).
    public virtual bool IsCodeCompletionChar(char ch, byte style, ref int interval)
    {
      return style != CommentStyle && style != StringStyle && Array.IndexOf(CodeCompletionChars, ch) >= 0;
    }

    // Fills the completion list for the position (after a '.' the members of what precedes it).
    public virtual void CodeCompletion(string text, short[] textData, Point position, CodeCompletionArgs e)
    {
      if (e.KeyChar != '.' || position.X < 1 || text == null)
        return;
      int end = Math.Min(position.X - 1, text.Length), start = end;
      while (start > 0 && (char.IsLetterOrDigit(text[start - 1]) || text[start - 1] == '_'))
        start--;
      IListMembers members = CreateListMembers();
      AddMembers(members, text.Substring(start, end - start), position);
      if (members.Count == 0)
        return;
      e.CompletionType = CodeCompletionType.ListMembers;
      e.StartPosition = e.DisplayPosition = e.EndPosition = position;
      e.Provider = members;
      e.NeedShow = true;
    }

    // Adds the members of the declaration named word: the children of its node, or of the node
    // of its declared type.
    protected virtual void AddMembers(IListMembers members, string word, Point position)
    {
      ISyntaxNode node = FindDeclaration(word, position) as ISyntaxNode;
      ISyntaxAttribute type = node == null ? null : node.FindAttribute("Type") ?? node.FindAttribute(NetNodeType.TypeName.ToString());
      if (type != null && type.Value != null)
        node = FindDeclaration(type.Value.ToString(), position) as ISyntaxNode ?? node;
      if (node == null)
        return;
      foreach (ISyntaxNode child in node.ChildList.Where(c => !string.IsNullOrEmpty(c.Name)))
      {
        IListMember member = members.CreateListMember();
        member.Name = member.DisplayText = child.Name;
        member.Description = ((NetNodeType)child.NodeType).ToString();
        members.Add(member);
      }
    }

    public IListMembers CreateListMembers()
    {
      return new ListMembers();
    }

    // The indent (in columns) of a new line at the line index: one step for each node around it.
    public virtual int GetSmartIndent(int index, bool autoIndent)
    {
      return GetSmartIndent(new SyntaxNodes(Root.ChildList), index, autoIndent);
    }

    protected virtual int GetSmartIndent(ISyntaxNodes nodes, int index, bool autoIndent)
    {
      if (!autoIndent)
        return 0;
      foreach (ISyntaxNode node in nodes)
        if (node.Position.Y < index && index <= node.Range.EndPoint.Y)
          return 4 + GetSmartIndent(new SyntaxNodes(node.ChildList), index, autoIndent);
      return 0;
    }

    // The scheme as XML text (see LexScheme.LoadStream).
    public string XmlScheme
    {
      set { using (StringReader reader = new StringReader(value)) Scheme.LoadStream(reader); }
    }

    public bool UseScheme { get; set; }
  }
}
