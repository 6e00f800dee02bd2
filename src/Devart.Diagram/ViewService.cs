using System.Drawing;

namespace Devart.Diagram
{
  // Paint-side services of one diagram view: palette, text measuring, zoom and invalidation.
  public class ViewService : ServiceProviderBase
  {
    private readonly Diagram diagram;

    public ViewService(Diagram diagram)
    {
      this.diagram = diagram;
      Palette = new Palette();
      FontHelper = new FontHelper();
      MeasureConverter = new MeasureConverter();
      DrawService = new DrawService(diagram);
      // Boxes are drawn in the default skin until the document's options choose another.
      AddService(typeof(ShapeSkin), ShapeSkin.DefaultSkin);
    }

    public Palette Palette { get; }
    public DrawService DrawService { get; }
    public FontHelper FontHelper { get; }
    public MeasureConverter MeasureConverter { get; }
    public float Scale { get { return diagram != null ? diagram.Scale : 1f; } }

    public void Invalidate() { if (diagram != null) diagram.InvalidateView(RectangleF.Empty); }
    public void Invalidate(RectangleF worldRect) { if (diagram != null) diagram.InvalidateView(worldRect); }
  }
}
