// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System.Drawing;

namespace VelneNo.Common
{
  // A text range between two (column, line) points.
  public class Range
  {
    public Range(Point startPoint, Point endPoint)
    {
      StartPoint = startPoint;
      EndPoint = endPoint;
    }

    public Point StartPoint { get; set; }
    public Point EndPoint { get; set; }
  }
}
