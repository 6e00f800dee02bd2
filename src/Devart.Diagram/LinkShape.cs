using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Devart.Diagram
{
  // A polyline from the in end through the bends to the out end, in absolute coordinates, with a
  // decoration at each end. Location and Size follow the bounding box of the points.
  public class LinkShape : Shape
  {
    /// <summary>
    /// Never null: SetPoints turns null into an empty array.
    /// </summary>
    private PointF[] points = new PointF[0];

    public LinkShape(ViewService viewService, Controller controller) : base(viewService, controller)
    {
      Pen = Pens.Black;
      SelectionMode = ShapeSelectionMode.Bounds;
    }

    public Pen Pen { get; set; }
    public PathDecoration InDecoration { get; set; }
    public PathDecoration OutDecoration { get; set; }
    public List<PointF> Bends { get; } = new List<PointF>();
    public PointF[] Points { get { return points; } }

    /// <summary>
    /// Bounds follow the points relative to the parent's absolute location. For example, points
    /// (10,20) and (50,5) with the parent at (4,0) give Location (6,5) and Size (40,15).
    /// </summary>
    public void SetPoints(PointF[] value)
    {
      // Invalidates before the points change, so the area of the old line is repainted.
      Invalidate();
      points = value ?? new PointF[0];
      // An empty array keeps the previous Location and Size.
      if (points.Length == 0) return;
      float x = points.Min(p => p.X), y = points.Min(p => p.Y);
      PointF origin = Parent != null ? Parent.AbsoluteBounds.Location : PointF.Empty;
      // Location and Size are applied in one batch.
      BeginUpdate();
      Location = PointD.FromPointF(new PointF(x - origin.X, y - origin.Y));
      Size = SizeD.FromSizeF(new SizeF(points.Max(p => p.X) - x, points.Max(p => p.Y) - y));
      EndUpdate();
    }

    public override RectangleF SelectBounds
    {
      get
      {
        // The selectable area reaches 12 units past the bounding box on every side, so thin or
        // straight links can still be picked.
        var r = AbsoluteBounds;
        r.Inflate(12, 12);
        return r;
      }
    }

    /// <summary>
    /// Returns degrees in screen coordinates with y pointing down. From (0,0) to (0,10) gives 90;
    /// from (0,0) to (10,0) gives 0.
    /// </summary>
    public static float Angle(PointF from, PointF to)
    {
      return (float)(Math.Atan2(to.Y - from.Y, to.X - from.X) * 180 / Math.PI);
    }

    protected override void DrawShape(GdiCanvas canvas, RectangleF bounds)
    {
      if (points.Length < 2) return;
      var g = canvas.UsedGraphics;
      var pen = Pen ?? Pens.Black;
      // The halo is 4 wider than the line and is drawn first, so the line stays on top.
      if (Controller != null && Controller.IsSelected)
        using (var halo = new Pen(Color.FromArgb(90, SystemColors.Highlight), pen.Width + 4)) g.DrawLines(halo, points);
      g.DrawLines(pen, points);
      int n = points.Length;
      // Each decoration is angled along its last segment and points away from the line, toward its
      // end.
      if (InDecoration != null) InDecoration.DrawAtPoint(canvas, points[0], Angle(points[1], points[0]));
      if (OutDecoration != null) OutDecoration.DrawAtPoint(canvas, points[n - 1], Angle(points[n - 2], points[n - 1]));
    }

    public override bool Contains(PointF p)
    {
      // The hit distance is 4 screen pixels whatever the zoom: at a scale of 2 it is 2 drawing
      // units.
      float tolerance = 4f / (ViewService != null ? ViewService.Scale : 1f);
      for (int i = 0; i + 1 < points.Length; i++)
        if (Distance(p, points[i], points[i + 1]) <= tolerance) return true;
      return false;
    }

    // The index of the segment nearest to the point.
    public int NearestSegment(PointF p)
    {
      int best = 0;
      float d = float.MaxValue;
      for (int i = 0; i + 1 < points.Length; i++)
      {
        float di = Distance(p, points[i], points[i + 1]);
        if (di < d) { d = di; best = i; }
      }
      return best;
    }

    /// <summary>
    /// Distance from p to the segment ab, with the projection clamped to the ends. For p=(5,3),
    /// a=(0,0), b=(10,0): t=0.5 and the distance is 3. A zero-length segment measures to a.
    /// </summary>
    private static float Distance(PointF p, PointF a, PointF b)
    {
      float dx = b.X - a.X, dy = b.Y - a.Y, len = dx * dx + dy * dy;
      float t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len));
      float ex = a.X + t * dx - p.X, ey = a.Y + t * dy - p.Y;
      return (float)Math.Sqrt(ex * ex + ey * ey);
    }
  }
}
