// Stand-in for DevExpress Utils (not available here), written from its callers.
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
    // What a painter draws: where, in which state, and on which cache.
    public class ObjectInfoArgs
    {
        public Rectangle Bounds { get; set; }
        public virtual ObjectState State { get; set; }
        public GraphicsCache Cache { get; set; }
        public Graphics Graphics => Cache?.Graphics;
    }
}
