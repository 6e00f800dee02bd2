// Stand-in for DevExpress Utils (not available here), written from its callers.
using System.Drawing;

namespace DevExpress.Utils.Drawing
{
    // Draws one kind of element described by an ObjectInfoArgs.
    public class ObjectPainter
    {
        public virtual Rectangle CalcObjectBounds(ObjectInfoArgs e) => e.Bounds;

        public virtual void DrawObject(ObjectInfoArgs e)
        {
        }

        public static void DrawObject(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs e)
        {
            GraphicsCache old = e.Cache;
            e.Cache = cache;
            try
            {
                painter.DrawObject(e);
            }
            finally
            {
                e.Cache = old;
            }
        }

        public static Rectangle CalcObjectBounds(Graphics graphics, ObjectPainter painter, ObjectInfoArgs e)
        {
            GraphicsCache old = e.Cache;
            using (GraphicsCache cache = new GraphicsCache(graphics))
            {
                e.Cache = cache;
                try
                {
                    e.Bounds = painter.CalcObjectBounds(e);
                }
                finally
                {
                    e.Cache = old;
                }
            }
            return e.Bounds;
        }
    }
}
