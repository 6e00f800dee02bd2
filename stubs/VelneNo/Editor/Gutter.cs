// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
namespace VelneNo.Editor
{
  // Options of the edit's left margin (line numbers, breakpoints, outlining buttons).
  public class Gutter
  {
    public bool Visible { get; set; } = true;
  }
}
