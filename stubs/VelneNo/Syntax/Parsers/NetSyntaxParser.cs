// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Drawing;
using System.Linq;
using System.Reflection;
using VelneNo.Syntax.CodeCompletion;
using VelneNo.Syntax.Reflection;

namespace VelneNo.Syntax.Parsers
{
  // A parser of a .NET language: it knows the types of the registered assemblies in the imported
  // namespaces for completion, and parses class bodies and statements.
  public abstract class NetSyntaxParser : SyntaxParser
  {
    private readonly NetTypeRepository types = new NetTypeRepository();

    public void RegisterAssembly(string name) { types.AddAssembly(name); }
    public void UnregisterAssembly(string name, bool unregisterNamespaces) { types.RemoveAssembly(name); }
    public void RegisterNamespace(string name) { types.AddNamespace(name); }
    public void UnregisterNamespace(string name) { types.RemoveNamespace(name); }

    // The members of a class body, from the current token to the end, go under the current node.
    protected virtual bool ParseClassBody()
    {
      Parse((SyntaxNode)SyntaxTree.Current, RemainingTokens);
      MoveToEnd();
      return true;
    }

    // One statement: a braced block, or the tokens up to a ';' (a '}' that closes no block ends it too).
    protected virtual bool ParseStatement()
    {
      if (Token == LexRBrace)
      {
        SyntaxError("Unexpected '}'");
        MoveNext();
        return false;
      }
      for (int depth = 0; !Eof; )
      {
        int token = Token;
        if (token == LexRBrace && depth == 0)
          return true;
        MoveNext();
        if (token == LexLBrace)
          depth++;
        else if (token == LexRBrace && --depth == 0 || token == LexSemicolon && depth == 0)
          return true;
      }
      return true;
    }

    // Beside the declarations of the text, the members of a known type of that name.
    protected override void AddMembers(IListMembers members, string word, Point position)
    {
      base.AddMembers(members, word, position);
      System.Type type = members.Count == 0 ? types.FindType(word) : null;
      if (type == null)
        return;
      foreach (MemberInfo info in type.GetMembers(BindingFlags.Public | BindingFlags.Static).Where(m => !m.Name.Contains(".") && !m.Name.StartsWith("get_") && !m.Name.StartsWith("set_")).GroupBy(m => m.Name).Select(g => g.First()))
      {
        IListMember member = members.CreateListMember();
        member.Name = member.DisplayText = info.Name;
        member.Description = info.MemberType.ToString();
        members.Add(member);
      }
    }
  }
}
