using System.Drawing;
using System.Drawing.Drawing2D;

namespace Devart.Diagram.Theme
{
  // The 16x16 icons that diagram shapes show in their headers and member rows, drawn with GDI+
  // once per call on a transparent background (callers cache them).
  public static class ThemedImages
  {
    // An enumeration: a list box with three value rows, each with a bullet.
    public static Bitmap EnumType
    {
      get
      {
        var bmp = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(bmp))
        {
          g.Clear(Color.Transparent);
          g.SmoothingMode = SmoothingMode.AntiAlias;
          var frame = new Rectangle(1, 1, 13, 13);
          using (var fill = new LinearGradientBrush(frame, Color.White, Color.FromArgb(255, 226, 170), 90f))
            g.FillRectangle(fill, frame);
          using (var border = new Pen(Color.FromArgb(190, 130, 20)))
            g.DrawRectangle(border, frame);
          g.SmoothingMode = SmoothingMode.None;
          using (var bullet = new SolidBrush(Color.FromArgb(200, 120, 0)))
          using (var line = new Pen(Color.FromArgb(90, 90, 90)))
            for (int y = 4; y <= 10; y += 3)
            {
              g.FillRectangle(bullet, 4, y, 2, 2);
              g.DrawLine(line, 7, y + 1, 11, y + 1);
            }
        }
        return bmp;
      }
    }

    // A navigation property: an arrow from a member row to the related entity.
    public static Bitmap RelationProperty
    {
      get
      {
        var bmp = new Bitmap(16, 16);
        using (var g = Graphics.FromImage(bmp))
        {
          g.Clear(Color.Transparent);
          g.SmoothingMode = SmoothingMode.AntiAlias;
          using (var fill = new SolidBrush(Color.FromArgb(120, 170, 230)))
          using (var border = new Pen(Color.FromArgb(40, 90, 160)))
          {
            g.FillRectangle(fill, 1, 5, 4, 6);
            g.DrawRectangle(border, 1, 5, 4, 6);
            g.FillRectangle(fill, 11, 3, 4, 10);
            g.DrawRectangle(border, 11, 3, 4, 10);
          }
          using (var arrow = new SolidBrush(Color.FromArgb(30, 30, 30)))
          using (var line = new Pen(arrow))
          {
            g.DrawLine(line, 5, 8, 8, 8);
            g.FillPolygon(arrow, new[] { new PointF(7.5f, 5.5f), new PointF(10.5f, 8f), new PointF(7.5f, 10.5f) });
          }
        }
        return bmp;
      }
    }
  }
}
