// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax.Parsers
{
  // JScript .NET: classes with typed members, and functions outside classes.
  public class JsParser : CLikeParser
  {
    public JsParser()
      : base("abstract boolean break byte case catch char class const continue debugger default delete do double else " +
        "enum export extends false final finally float for function get if implements import in instanceof int interface " +
        "internal long new null package private protected public return set short static super switch this throw true " +
        "try typeof var void while with", true)
    {
    }
  }
}
