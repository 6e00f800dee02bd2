// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax.Parsers
{
  public class CParser : CLikeParser
  {
    public CParser()
      : base("auto break case char const continue default do double else enum extern float for goto if int long " +
        "register return short signed sizeof static struct switch typedef union unsigned void volatile while", true)
    {
    }
  }
}
