// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax
{
  // Names of the scope attributes a parser puts on block nodes.
  public static class SyntaxConsts
  {
    public const string DeclarationScope = "Declaration_Scope";
    public const string DefinitionScope = "Definition_Scope";
    public const string DefinitionScopeEnd = "Definition_Scope_End";
    public const string BlockScope = "Block_Scope";
  }
}
