// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Drawing;

namespace VelneNo.Editor
{
  // Maps text points to display points. The edit neither wraps nor folds lines, so both are equal.
  public class DisplayStrings
  {
    public Point PointToDisplayPoint(int x, int y)
    {
      return new Point(x, y);
    }
  }
}
