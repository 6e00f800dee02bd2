// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using VelneNo.Syntax.Lexer;

namespace VelneNo.Syntax.Parsers
{
  // Declarations of languages with braced blocks: namespaces, types and their members (fields,
  // constants, properties, events, indexers, methods and constructors with their parameters).
  // Member bodies are skipped; where FreeFunctions is set, functions outside types count too.
  public abstract class CLikeParser : NetSyntaxParser
  {
    private static readonly Dictionary<string, NetNodeType> typeKeywords = new Dictionary<string, NetNodeType>
    {
      { "namespace", NetNodeType.Namespace }, { "class", NetNodeType.ClassType }, { "struct", NetNodeType.StructType },
      { "interface", NetNodeType.InterfaceType }, { "enum", NetNodeType.EnumType }
    };

    protected CLikeParser(string keywords, bool freeFunctions)
    {
      Scheme.LineComment = "//";
      Scheme.BlockCommentStart = "/*";
      Scheme.BlockCommentEnd = "*/";
      Scheme.AddKeywords(keywords);
      FreeFunctions = freeFunctions;
    }

    protected bool FreeFunctions { get; private set; }

    protected override void Parse(SyntaxNode root, IList<LexToken> tokens)
    {
      // Preprocessor lines (#region, #include...) are left out.
      List<LexToken> t = new List<LexToken>();
      int directiveLine = -1;
      foreach (LexToken token in tokens)
      {
        if (token.Position.Y == directiveLine)
          continue;
        if (token.Text == "#" && (t.Count == 0 || t[t.Count - 1].Position.Y != token.Position.Y))
          directiveLine = token.Position.Y;
        else
          t.Add(token);
      }
      int i = 0;
      ParseBlock(root, t, ref i);
    }

    private void ParseBlock(SyntaxNode parent, List<LexToken> t, ref int i)
    {
      while (i < t.Count)
      {
        if (t[i].Text == "}")
        {
          i++;
          if (parent.NodeType == 0)
            continue;
          parent.EndPosition = EndOf(t[i - 1]);
          return;
        }
        int start = i, depth = 0;
        for (; i < t.Count; i++)
        {
          string s = t[i].Text;
          if (s == "(" || s == "[")
            depth++;
          else if (s == ")" || s == "]")
            depth--;
          else if (depth <= 0 && (s == "{" || s == ";" || s == "}"))
            break;
        }
        string term = i < t.Count ? t[i].Text : null;
        if (term == "}")
          continue;
        SyntaxNode node = i > start ? Declare(parent, t.GetRange(start, i - start), term) : null;
        if (node != null)
        {
          parent.AddChild(node);
          node.EndPosition = EndOf(t[t.Count - 1]);
        }
        if (term == null)
          break;
        i++;
        if (term == "{")
        {
          if (node != null && IsContainer(node.NodeType))
          {
            ParseBlock(node, t, ref i);
            continue;
          }
          for (depth = 1; i < t.Count && depth > 0; i++)
            depth += t[i].Text == "{" ? 1 : t[i].Text == "}" ? -1 : 0;
        }
        if (node != null)
          node.EndPosition = EndOf(t[i - 1]);
      }
    }

    private static bool IsContainer(int nodeType)
    {
      return nodeType == (int)NetNodeType.Namespace || IsType(nodeType);
    }

    private static bool IsType(int nodeType)
    {
      return nodeType == (int)NetNodeType.ClassType || nodeType == (int)NetNodeType.StructType || nodeType == (int)NetNodeType.InterfaceType;
    }

    private SyntaxNode Declare(SyntaxNode parent, List<LexToken> head, string term)
    {
      int k = 0;
      while (k < head.Count && head[k].Text == "[")
        k = Close(head, k) + 1;
      if (k >= head.Count)
        return null;
      int paren = -1, assign = -1, arrow = -1;
      for (int j = k, depth = 0; j < head.Count; j++)
      {
        string s = head[j].Text;
        if (s == "(" && depth == 0 && paren < 0)
          paren = j;
        if (s == "(" || s == "[")
          depth++;
        else if (s == ")" || s == "]")
          depth--;
        else if (s == "=" && depth == 0)
        {
          bool isArrow = j + 1 < head.Count && head[j + 1].Text == ">";
          if (isArrow && arrow < 0)
            arrow = j;
          else if (!isArrow && assign < 0)
            assign = j;
        }
      }
      SyntaxNode node = null;
      Point position = head[k].Position;
      for (int j = k; j < head.Count - 1 && (paren < 0 || j < paren) && term == "{"; j++)
      {
        NetNodeType kind;
        if (typeKeywords.TryGetValue(head[j].Text, out kind) && head[j + 1].Style == IdentifierStyle)
        {
          StringBuilder name = new StringBuilder(head[j + 1].Text);
          for (int n = j + 2; kind == NetNodeType.Namespace && n + 1 < head.Count && head[n].Text == "."; n += 2)
            name.Append('.').Append(head[n + 1].Text);
          node = new SyntaxNode(name.ToString(), (int)kind, position);
          break;
        }
      }
      string before = paren > 0 ? NameBefore(head, paren) : null;
      if (node == null && before != null && IndexOf(head, k, "delegate") >= 0)
        node = Params(new SyntaxNode(before, (int)NetNodeType.DelegateType, position), head, paren);
      else if (node == null && IsType(parent.NodeType))
      {
        int self = IndexOf(head, k, "this");
        if (IndexOf(head, k, "event") >= 0)
          node = Member(NetNodeType.EventDef, head, assign < 0 ? head.Count : assign, position);
        else if (self >= 0 && self + 1 < head.Count && head[self + 1].Text == "[")
          node = Params(new SyntaxNode("this", (int)NetNodeType.IndexerDef, position), head, self + 1);
        else if (before != null && (assign < 0 || paren < assign) && (arrow < 0 || paren < arrow))
          node = Params(new SyntaxNode(before, (int)(before == parent.Name ? NetNodeType.ConstructorDef : NetNodeType.MethodDef), position), head, paren);
        else if (arrow >= 0 || (term == "{" && assign < 0))
          node = Member(NetNodeType.PropertyDef, head, arrow >= 0 ? arrow : head.Count, position);
        else
          node = Member(IndexOf(head, k, "const") >= 0 ? NetNodeType.ConstDef : NetNodeType.FieldDef, head, assign < 0 ? head.Count : assign, position);
      }
      else if (node == null && FreeFunctions && before != null && term == "{" && assign < 0)
        node = Params(new SyntaxNode(before, (int)NetNodeType.MethodDef, position), head, paren);
      if (node == null)
        return null;
      for (int j = k; j < head.Count && (paren < 0 || j < paren); j++)
        if (head[j].Text == "public" || head[j].Text == "private" || head[j].Text == "protected" || head[j].Text == "internal")
        {
          node.AddAttribute(NetNodeType.Modifiers.ToString(), head[j].Text);
          break;
        }
      return node;
    }

    private static SyntaxNode Member(NetNodeType kind, List<LexToken> head, int end, Point position)
    {
      for (int j = end - 1; j >= 0; j--)
        if (head[j].Style == IdentifierStyle)
          return new SyntaxNode(head[j].Text, (int)kind, position);
      return null;
    }

    // The name before an opening parenthesis, passing over generic arguments as in Foo<T>(.
    private static string NameBefore(List<LexToken> head, int paren)
    {
      int j = paren - 1;
      if (head[j].Text == ">")
        for (int depth = 0; j > 0; j--)
        {
          depth += head[j].Text == ">" ? 1 : head[j].Text == "<" ? -1 : 0;
          if (depth == 0)
          {
            j--;
            break;
          }
        }
      return j >= 0 && head[j].Style == IdentifierStyle ? head[j].Text : null;
    }

    private static int IndexOf(List<LexToken> head, int from, string text)
    {
      for (int j = from; j < head.Count; j++)
        if (head[j].Text == text)
          return j;
      return -1;
    }

    // The index of the bracket closing the one at open.
    private static int Close(List<LexToken> head, int open)
    {
      int depth = 0;
      for (int j = open; j < head.Count; j++)
      {
        string s = head[j].Text;
        depth += s == "(" || s == "[" || s == "<" ? 1 : s == ")" || s == "]" || s == ">" ? -1 : 0;
        if (depth == 0)
          return j;
      }
      return head.Count - 1;
    }

    // Adds the parameter list in the brackets opening at open: per parameter its name, type,
    // ref/out (Ref) and other modifiers (Modifiers).
    private static SyntaxNode Params(SyntaxNode node, List<LexToken> head, int open)
    {
      SyntaxNode list = node.AddChild(new SyntaxNode(string.Empty, (int)NetNodeType.ParamList, head[open].Position));
      int close = Close(head, open);
      list.EndPosition = EndOf(head[close]);
      for (int from = open + 1, j = open + 1, depth = 0; j <= close; j++)
      {
        string s = head[j].Text;
        if (j < close && (s == "(" || s == "[" || s == "<"))
          depth++;
        else if (j < close && (s == ")" || s == "]" || s == ">"))
          depth--;
        else if (j == close || (s == "," && depth == 0))
        {
          AddParam(list, head, from, j);
          from = j + 1;
        }
      }
      return node;
    }

    private static void AddParam(SyntaxNode list, List<LexToken> head, int from, int to)
    {
      while (from < to && head[from].Text == "[")
        from = Close(head, from) + 1;
      int end = IndexOf(head, from, "=");
      if (end < 0 || end > to)
        end = to;
      if (from >= end || head[end - 1].Style != IdentifierStyle)
        return;
      string modifiers = string.Empty, byRef = null;
      StringBuilder type = new StringBuilder();
      for (int j = from; j < end - 1; j++)
      {
        string s = head[j].Text;
        if (s == "ref" || s == "out" || s == "in")
          byRef = s;
        else if (s == "params" || s == "this")
          modifiers += (modifiers.Length > 0 ? " " : string.Empty) + s;
        else
        {
          if (type.Length > 0 && head[j].Style != SymbolStyle && head[j - 1].Style != SymbolStyle)
            type.Append(' ');
          type.Append(s);
        }
      }
      SyntaxNode param = list.AddChild(new SyntaxNode(head[end - 1].Text, (int)NetNodeType.ParamDef, head[from].Position));
      param.EndPosition = EndOf(head[end - 1]);
      if (modifiers.Length > 0)
        param.AddAttribute(NetNodeType.Modifiers.ToString(), modifiers);
      if (byRef != null)
        param.AddAttribute(NetNodeType.Ref.ToString(), byRef);
      if (type.Length > 0)
        param.AddAttribute(NetNodeType.TypeName.ToString(), type.ToString());
    }
  }
}
