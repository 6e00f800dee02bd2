// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax.Parsers
{
  public class JavaScriptParser : CLikeParser
  {
    public JavaScriptParser()
      : base("break case catch class const continue debugger default delete do else export extends false finally for " +
        "function if import in instanceof let new null return super switch this throw true try typeof var void while " +
        "with yield", true)
    {
      Scheme.Quotes = "\"'`";
      Scheme.IdentifierChars = "_$";
    }
  }
}
