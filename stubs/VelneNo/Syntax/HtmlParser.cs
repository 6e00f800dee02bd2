// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Syntax
{
  // HTML: XML lexing with case-insensitive tag names, which are keywords.
  public class HtmlParser : XmlParser
  {
    public HtmlParser()
    {
      Scheme.CaseSensitive = false;
      Scheme.AddKeywords("a body br div form h1 h2 h3 head hr html img input li link meta ol option p script select " +
        "span style table tbody td textarea th thead title tr ul");
    }
  }
}
