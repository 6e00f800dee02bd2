// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Editor
{
  public class SyntaxPaint
  {
    // Whether syntax errors get hint underlines.
    public bool SyntaxErrorsHints { get; set; } = true;
  }
}
