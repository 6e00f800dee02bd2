using System.Drawing;

namespace Devart.Diagram
{
  // The look of the entity boxes on a diagram: border width and style, header layout, gradient and
  // title font. One of the three shared skins is registered in the ViewService and the box
  // controllers read it when they build and fill their shapes.
  public sealed class ShapeSkin
  {
    // Header hovering above the body with a rounded border, gradient fill and the inheritance
    // label under the title.
    public static readonly ShapeSkin DefaultSkin = new ShapeSkin
    {
      HoverHeader = true,
      BorderWidth = 2,
      GradientAngle = 90,
      ShowShapeLabel = true,
      TitleColor = Color.Black,
      TitleFont = new Font("Tahoma", 8.25f, FontStyle.Bold)
    };

    // One solid box: header and body share one thin border, the header is shaded diagonally.
    public static readonly ShapeSkin ClassicSkin = new ShapeSkin
    {
      BorderWidth = 1,
      GradientAngle = 240,
      TitleColor = Color.Black,
      TitleFont = new Font("Tahoma", 8.25f, FontStyle.Bold)
    };

    // Flat look: square corners, grey border, plain colours and a constant body colour.
    public static readonly ShapeSkin SimpleSkin = new ShapeSkin
    {
      BorderWidth = 1,
      IsSimpleBorder = true,
      IsBorderColorConstant = true,
      BodyColorConstant = true,
      NotGradientColors = true,
      GradientAngle = 90,
      TitleColor = Color.Black,
      TitleFont = new Font("Tahoma", 8.25f)
    };

    public bool HoverHeader { get; private set; }
    public float BorderWidth { get; private set; }
    public bool IsSimpleBorder { get; private set; }
    public bool IsBorderColorConstant { get; private set; }
    public bool BodyColorConstant { get; private set; }
    public bool NotGradientColors { get; private set; }
    public float GradientAngle { get; private set; }
    public bool ShowShapeLabel { get; private set; }
    public Color TitleColor { get; private set; }
    public Font TitleFont { get; private set; }
  }
}
