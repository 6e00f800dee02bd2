// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Drawing;

namespace VelneNo.Editor
{
  // One view of a text source (a source may be shown by several edits).
  public interface ISyntaxEdit
  {
    ICollapsable Outlining { get; }
    Point Position { get; set; }
  }
}
