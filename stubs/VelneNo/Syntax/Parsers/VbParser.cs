// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using System.Text;
using VelneNo.Syntax.Lexer;

namespace VelneNo.Syntax.Parsers
{
  // Visual Basic .NET, line by line: blocks open at Namespace/Class/Module/Structure/Interface/
  // Enum/Sub/Function/Property and close at the matching End line; Dim, Const, Event and Delegate
  // lines in a type declare fields, constants, events and delegates.
  public class VbParser : NetSyntaxParser
  {
    private static readonly HashSet<string> modifiers = new HashSet<string>(new[] { "public", "private", "protected",
      "friend", "shared", "overrides", "overridable", "mustoverride", "notoverridable", "overloads", "readonly",
      "writeonly", "partial", "static", "shadows", "default", "withevents", "dim", "mustinherit", "notinheritable",
      "custom", "declare" }, System.StringComparer.OrdinalIgnoreCase);

    public VbParser()
    {
      Scheme.CaseSensitive = false;
      Scheme.LineComment = "'";
      Scheme.Quotes = "\"";
      Scheme.EscapeChar = '\0';
      Scheme.AddKeywords("AddHandler AndAlso And As Boolean ByRef Byte ByVal Call Case Catch Char Class Const Date " +
        "Decimal Declare Default Delegate Dim Do Double Each Else ElseIf End Enum Event Exit False Finally For Friend " +
        "Function Get Handles If Implements Imports In Inherits Integer Interface Is Let Long Loop Me Mod Module " +
        "MustInherit MustOverride MyBase New Next Not Nothing NotInheritable Object Of On Optional Or OrElse " +
        "Overloads Overridable Overrides ParamArray Partial Private Property Protected Public ReadOnly ReDim Return " +
        "Select Set Shadows Shared Short Single Static Step String Structure Sub Then Throw To True Try TypeOf Until " +
        "While With WithEvents WriteOnly");
    }

    protected bool Expected(VbLexerToken token)
    {
      return Expected((int)token);
    }

    // One statement: the tokens of one line (a braced block as a whole).
    protected override bool ParseStatement()
    {
      if (Token == LexLBrace || Token == LexRBrace)
        return base.ParseStatement();
      for (int line = TokenPosition.Y; !Eof && TokenPosition.Y == line && Token != LexRBrace; )
        MoveNext();
      return true;
    }

    private static NetNodeType? Kind(string word)
    {
      switch (word.ToLowerInvariant())
      {
        case "namespace": return NetNodeType.Namespace;
        case "class": case "module": return NetNodeType.ClassType;
        case "structure": return NetNodeType.StructType;
        case "interface": return NetNodeType.InterfaceType;
        case "enum": return NetNodeType.EnumType;
        case "sub": case "function": return NetNodeType.MethodDef;
        case "property": return NetNodeType.PropertyDef;
        case "event": return NetNodeType.EventDef;
        case "delegate": return NetNodeType.DelegateType;
        case "const": return NetNodeType.ConstDef;
        default: return null;
      }
    }

    protected override void Parse(SyntaxNode root, IList<LexToken> tokens)
    {
      Stack<SyntaxNode> open = new Stack<SyntaxNode>();
      open.Push(root);
      for (int i = 0; i < tokens.Count; )
      {
        List<LexToken> line = new List<LexToken>();
        for (int y = tokens[i].Position.Y; i < tokens.Count && tokens[i].Position.Y == y; i++)
          line.Add(tokens[i]);
        SyntaxNode top = open.Peek();
        int k = 0;
        string access = null;
        bool noBody = false, dim = false;
        for (; k < line.Count && modifiers.Contains(line[k].Text); k++)
        {
          string m = line[k].Text.ToLowerInvariant();
          if (m == "public" || m == "private" || m == "protected" || m == "friend")
            access = access ?? m;
          noBody |= m == "mustoverride" || m == "declare";
          dim |= m == "dim";
        }
        if (k >= line.Count)
          continue;
        if (string.Compare(line[k].Text, "end", true) == 0 && k + 1 < line.Count)
        {
          NetNodeType? closed = Kind(line[k + 1].Text);
          if (closed != null && closed != NetNodeType.ConstructorDef)
            foreach (SyntaxNode node in open)
              if (node.NodeType == (int)closed || (closed == NetNodeType.MethodDef && node.NodeType == (int)NetNodeType.ConstructorDef))
              {
                while (open.Peek() != node)
                  open.Pop();
                open.Pop().EndPosition = EndOf(line[line.Count - 1]);
                break;
              }
          continue;
        }
        bool inType = top.NodeType == (int)NetNodeType.ClassType || top.NodeType == (int)NetNodeType.StructType ||
          top.NodeType == (int)NetNodeType.InterfaceType;
        if (!inType && top.NodeType != 0 && top.NodeType != (int)NetNodeType.Namespace)
          continue;
        NetNodeType? kind = Kind(line[k].Text);
        int nameAt = k + 1;
        if (kind == NetNodeType.DelegateType)
          nameAt++;
        else if (kind == null && inType && (dim || access != null) && line[k].Style == IdentifierStyle)
        {
          kind = NetNodeType.FieldDef;
          nameAt = k;
        }
        if (kind == null || nameAt >= line.Count || (!inType && kind > NetNodeType.DelegateType))
          continue;
        string name = line[nameAt].Text;
        if (kind == NetNodeType.MethodDef && string.Compare(name, "new", true) == 0)
          kind = NetNodeType.ConstructorDef;
        SyntaxNode declared = top.AddChild(new SyntaxNode(name, (int)kind, line[0].Position));
        declared.EndPosition = EndOf(line[line.Count - 1]);
        if (access != null)
          declared.AddAttribute(NetNodeType.Modifiers.ToString(), access);
        if (nameAt + 1 < line.Count && line[nameAt + 1].Text == "(" && kind != NetNodeType.FieldDef)
          Params(declared, line, nameAt + 1);
        // Blocks: types, and members with bodies (not in interfaces, not MustOverride, not a
        // property without Get/Set, which is ended by the next declaration).
        bool block = kind <= NetNodeType.EnumType || (kind == NetNodeType.MethodDef || kind == NetNodeType.ConstructorDef ||
          kind == NetNodeType.PropertyDef) && top.NodeType != (int)NetNodeType.InterfaceType && !noBody && IsBlockMember(tokens, i, kind.Value);
        if (block)
          open.Push(declared);
      }
    }

    // Whether an End line for this member comes before the next member declaration.
    private static bool IsBlockMember(IList<LexToken> tokens, int i, NetNodeType kind)
    {
      string end = kind == NetNodeType.PropertyDef ? "property" : null;
      for (int y = -1; i + 1 < tokens.Count; i++)
      {
        bool first = tokens[i].Position.Y != y;
        y = tokens[i].Position.Y;
        if (!first)
          continue;
        string word = tokens[i].Text.ToLowerInvariant();
        if (word == "end")
          return end == null || string.Compare(tokens[i + 1].Text, end, true) == 0 || string.Compare(tokens[i + 1].Text, "get", true) == 0 ||
            string.Compare(tokens[i + 1].Text, "set", true) == 0;
        if (end != null && (word == "get" || word == "set"))
          return true;
        int k = i;
        while (k < tokens.Count && tokens[k].Position.Y == y && modifiers.Contains(tokens[k].Text))
          k++;
        if (k < tokens.Count && tokens[k].Position.Y == y && Kind(tokens[k].Text) >= NetNodeType.MethodDef)
          return false;
      }
      return false;
    }

    // ByRef gives Ref; Optional and ParamArray give Modifiers; the type follows As.
    private static void Params(SyntaxNode node, List<LexToken> line, int open)
    {
      SyntaxNode list = node.AddChild(new SyntaxNode(string.Empty, (int)NetNodeType.ParamList, line[open].Position));
      List<LexToken> param = new List<LexToken>();
      for (int j = open + 1, depth = 0; j < line.Count; j++)
      {
        string s = line[j].Text;
        if (depth == 0 && (s == "," || s == ")"))
        {
          AddParam(list, param);
          param.Clear();
          if (s == ")")
            break;
          continue;
        }
        depth += s == "(" ? 1 : s == ")" ? -1 : 0;
        param.Add(line[j]);
      }
    }

    private static void AddParam(SyntaxNode list, List<LexToken> param)
    {
      string modifier = string.Empty, byRef = null, name = null;
      StringBuilder type = null;
      foreach (LexToken token in param)
      {
        string s = token.Text.ToLowerInvariant();
        if (s == "=")
          break;
        if (type != null)
          type.Append(token.Text);
        else if (s == "byref")
          byRef = token.Text;
        else if (s == "optional" || s == "paramarray")
          modifier += (modifier.Length > 0 ? " " : string.Empty) + token.Text;
        else if (s == "as")
          type = new StringBuilder();
        else if (name == null && token.Style == IdentifierStyle)
          name = token.Text;
      }
      if (name == null)
        return;
      SyntaxNode node = list.AddChild(new SyntaxNode(name, (int)NetNodeType.ParamDef, param[0].Position));
      if (modifier.Length > 0)
        node.AddAttribute(NetNodeType.Modifiers.ToString(), modifier);
      if (byRef != null)
        node.AddAttribute(NetNodeType.Ref.ToString(), byRef);
      if (type != null)
        node.AddAttribute(NetNodeType.TypeName.ToString(), type.ToString());
    }
  }
}
