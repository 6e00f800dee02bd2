// Stand-in for DevExpress Utils (not available here), written from its callers.
using System.Drawing;

namespace DevExpress.Utils.Paint
{
    // Draws text for a graphics cache with GDI+.
    public class XPaint
    {
        public virtual void DrawString(Graphics graphics, string text, Font font, Brush brush, Rectangle bounds, StringFormat format)
        {
            graphics.DrawString(text, font, brush, bounds, format);
        }
    }
}
