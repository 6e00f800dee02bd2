// Stand-in for DevExpress Utils (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using DevExpress.Utils.Paint;

namespace DevExpress.Utils.Drawing
{
    // A graphics surface with cached brushes and pens, disposed together with the cache.
    public class GraphicsCache : IDisposable
    {
        readonly Dictionary<Color, SolidBrush> brushes = new Dictionary<Color, SolidBrush>();
        readonly Dictionary<Color, Pen> pens = new Dictionary<Color, Pen>();

        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
            Paint = new XPaint();
        }

        public Graphics Graphics { get; }
        public XPaint Paint { get; set; }

        public Brush GetSolidBrush(Color color)
        {
            SolidBrush brush;
            if (!brushes.TryGetValue(color, out brush))
                brushes[color] = brush = new SolidBrush(color);
            return brush;
        }

        public Pen GetPen(Color color)
        {
            Pen pen;
            if (!pens.TryGetValue(color, out pen))
                pens[color] = pen = new Pen(color);
            return pen;
        }

        public void FillRectangle(Brush brush, Rectangle bounds) => Graphics.FillRectangle(brush, bounds);
        public void FillRectangle(Color color, Rectangle bounds) => Graphics.FillRectangle(GetSolidBrush(color), bounds);
        public void DrawRectangle(Pen pen, Rectangle bounds) => Graphics.DrawRectangle(pen, bounds);

        public void DrawString(string text, Font font, Brush brush, Rectangle bounds, StringFormat format)
        {
            Paint.DrawString(Graphics, text, font, brush, bounds, format);
        }

        public void Dispose()
        {
            foreach (SolidBrush brush in brushes.Values)
                brush.Dispose();
            foreach (Pen pen in pens.Values)
                pen.Dispose();
            brushes.Clear();
            pens.Clear();
        }
    }
}
