using System.Drawing;

namespace Devart.Diagram
{
  // A panel that casts a soft shadow (down-right) under ShadowBounds, given relative to the panel;
  // an empty ShadowBounds means the whole panel.
  public class CustomShadowPanelShape : PanelShape
  {
    public CustomShadowPanelShape(ViewService viewService, Controller controller) : base(viewService, controller) { }

    public RectangleF ShadowBounds { get; set; }
    public bool ShadowVisible { get; set; } = true;
    public float ShadowOffset { get; set; } = 4f;

    protected override void DrawShape(GdiCanvas canvas, RectangleF r)
    {
      if (ShadowVisible && !canvas.IsPrinting && r.Width > 0 && r.Height > 0)
      {
        RectangleF s = ShadowBounds.IsEmpty ? r : new RectangleF(r.X + ShadowBounds.X, r.Y + ShadowBounds.Y, ShadowBounds.Width, ShadowBounds.Height);
        for (int i = 3; i >= 1; i--)
        {
          var rs = new RectangleF(s.X + ShadowOffset - i + 1, s.Y + ShadowOffset - i + 1, s.Width + i - 1, s.Height + i - 1);
          using (var path = CreatePath(rs))
            canvas.UsedGraphics.FillPath(ViewService.Palette.GetBrush(Color.FromArgb(22, Color.Black)), path);
        }
      }
      base.DrawShape(canvas, r);
    }
  }
}
