// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System.Drawing;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraGrid.Drawing
{
  // What a view paints with: the graphics cache and the area to paint.
  public class ViewDrawArgs
  {
    public ViewDrawArgs(GraphicsCache cache, Rectangle bounds)
    {
      Cache = cache;
      Bounds = bounds;
    }

    public GraphicsCache Cache { get; private set; }
    public Graphics Graphics { get { return Cache.Graphics; } }
    public Rectangle Bounds { get; private set; }
  }
}
