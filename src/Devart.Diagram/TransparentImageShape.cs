using System.Drawing;

namespace Devart.Diagram
{
  public class TransparentImageShape : Shape
  {
    private Image image;
    private Bitmap transparent;
    private bool makeTransparent;

    public TransparentImageShape(ViewService viewService, Controller controller) : base(viewService, controller) { }

    public Image Image
    {
      get { return image; }
      set { image = value; transparent = null; }
    }

    // The colour of the bottom-left pixel becomes transparent, as with Bitmap.MakeTransparent().
    public void MakeTransparent()
    {
      makeTransparent = true;
      transparent = null;
    }

    protected override void DrawShape(GdiCanvas canvas, RectangleF r)
    {
      if (image == null) return;
      Image img = image;
      if (makeTransparent && image is Bitmap)
      {
        if (transparent == null) { transparent = new Bitmap(image); transparent.MakeTransparent(); }
        img = transparent;
      }
      canvas.UsedGraphics.DrawImage(img, r);
    }
  }
}
