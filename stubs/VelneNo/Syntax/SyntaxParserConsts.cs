// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax
{
  public static class SyntaxParserConsts
  {
    // The characters after which .NET code completion opens: member access, generics, calls, attributes.
    public const string NetCodeCompletionChars = ".";
    public const string ExtendedNetCodeCompletionChars = ".<([ ";
  }
}
