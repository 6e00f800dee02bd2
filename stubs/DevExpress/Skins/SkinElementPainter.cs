// Stand-in for DevExpress Skins (not available here), written from its callers.
using System.Drawing;
using System.Drawing.Drawing2D;
using DevExpress.Utils.Drawing;

namespace DevExpress.Skins
{
    public class SkinElementPainter : ObjectPainter
    {
        public static readonly SkinElementPainter Default = new SkinElementPainter();

        public override void DrawObject(ObjectInfoArgs e)
        {
            SkinElementInfo info = (SkinElementInfo)e;
            Rectangle bounds = info.Bounds;
            if (info.Element == null || bounds.Width <= 0 || bounds.Height <= 0)
                return;
            // DevExpress draws the skin element's images. This stub only fills a vertical gradient
            // and draws a bottom border line.
            using (LinearGradientBrush brush = new LinearGradientBrush(bounds, info.Element.BackColor, info.Element.BackColor2, LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(brush, bounds);
            e.Graphics.DrawLine(e.Cache.GetPen(info.Element.BorderColor), bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
        }
    }
}
