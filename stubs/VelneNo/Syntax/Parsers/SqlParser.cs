// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Collections.Generic;
using VelneNo.Syntax.Lexer;

namespace VelneNo.Syntax.Parsers
{
  // Transact-SQL: CREATE PROCEDURE/FUNCTION gives a method node, CREATE TABLE/VIEW a class node.
  public class SqlParser : SyntaxParser
  {
    public SqlParser()
    {
      Scheme.CaseSensitive = false;
      Scheme.LineComment = "--";
      Scheme.BlockCommentStart = "/*";
      Scheme.BlockCommentEnd = "*/";
      Scheme.EscapeChar = '\0';
      Scheme.IdentifierChars = "_@#$";
      Scheme.AddKeywords("add alter and as asc begin between by case check column commit constraint create cross " +
        "database declare default delete desc distinct drop else end exec execute exists foreign from function go " +
        "grant group having if in index inner insert into is join key left like not null on or order outer primary " +
        "proc procedure references return right rollback select set table then top transaction trigger truncate " +
        "union unique update values view when where while");
    }

    protected override void Parse(SyntaxNode root, IList<LexToken> tokens)
    {
      for (int i = 0; i + 2 < tokens.Count; i++)
      {
        if (string.Compare(tokens[i].Text, "create", true) != 0)
          continue;
        int j = i + 1;
        while (j + 1 < tokens.Count && (string.Compare(tokens[j].Text, "or", true) == 0 || string.Compare(tokens[j].Text, "alter", true) == 0 ||
          string.Compare(tokens[j].Text, "replace", true) == 0))
          j++;
        string kind = tokens[j].Text.ToLowerInvariant();
        NetNodeType type = kind == "table" || kind == "view" ? NetNodeType.ClassType : NetNodeType.MethodDef;
        if (j + 1 >= tokens.Count || (type == NetNodeType.MethodDef && kind != "procedure" && kind != "proc" && kind != "function"))
          continue;
        int k = j + 1;
        string name = tokens[k].Text;
        while (k + 2 < tokens.Count && tokens[k + 1].Text == ".")
          name += "." + tokens[k += 2].Text;
        SyntaxNode node = root.AddChild(new SyntaxNode(name, (int)type, tokens[i].Position));
        node.EndPosition = EndOf(tokens[k]);
      }
    }
  }
}
