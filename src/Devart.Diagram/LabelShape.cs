using System.Drawing;

namespace Devart.Diagram
{
  public class LabelShape : Shape
  {
    public LabelShape(ViewService viewService, Controller controller) : base(viewService, controller)
    {
      Font = SystemFonts.DefaultFont;
    }

    public string Text { get; set; }
    public Font Font { get; set; }
    public bool EnableEllipsis { get; set; }
    public StringAlignment Alignment { get; set; }
    public StringAlignment LineAlignment { get; set; } = StringAlignment.Center;

    protected override void DrawShape(GdiCanvas canvas, RectangleF r)
    {
      using (var format = new StringFormat { Alignment = Alignment, LineAlignment = LineAlignment })
      {
        if (EnableEllipsis) { format.Trimming = StringTrimming.EllipsisCharacter; format.FormatFlags |= StringFormatFlags.NoWrap; }
        DrawHelper.SafeDrawString(canvas, Text, Font, ViewService.Palette.GetBrush(ForeColor), r, format);
      }
    }
  }
}
