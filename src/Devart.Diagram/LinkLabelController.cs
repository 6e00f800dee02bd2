using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Diagram
{
  // A hyperlink-style label: underlined text in DefaultColor (PressedColor while pressed) that
  // raises Click when the mouse is released over it. AutoSize fits the shape to the text.
  public class LinkLabelController : Controller
  {
    private Font font = SystemFonts.DefaultFont;
    private bool isPressed;

    public LinkLabelController(ControllerService controllerService) : base(controllerService) { }

    public event EventHandler Click;

    private LabelShape Label { get { return (LabelShape)Shape; } }

    public string Text { get { return Label.Text; } set { Label.Text = value; Refresh(); } }
    public Font Font { get { return font; } set { font = value; Refresh(); } }
    public Color DefaultColor { get; set; } = Color.Blue;
    public Color PressedColor { get; set; } = Color.Purple;
    public bool AutoSize { get; set; }
    public bool EnableEllipsis { get { return Label.EnableEllipsis; } set { Label.EnableEllipsis = value; } }
    public bool IsPressed { get { return isPressed; } set { if (isPressed != value) { isPressed = value; Refresh(); } } }

    protected override IShape CreateShape()
    {
      return new LabelShape(ControllerService.ViewService, this) { Cursor = Cursors.Hand };
    }

    protected override void RegisterCommandHandlers()
    {
      base.RegisterCommandHandlers();
      var up = new AnonymousCommandHandler(this, ControllerService, typeof(MouseUpCommand));
      up.CommandExecute += (s, e) =>
      {
        IsPressed = true;
        Click?.Invoke(this, EventArgs.Empty);
        e.Command.Handled = true;
        e.Result = true;
      };
      CommandHandlers.Add(up);
    }

    protected override void FillShape(IShape shapeToFill)
    {
      Label.Font = font.Underline ? font : new Font(font, font.Style | FontStyle.Underline);
      Label.ForeColor = isPressed ? PressedColor : DefaultColor;
      if (AutoSize && !string.IsNullOrEmpty(Label.Text))
      {
        var size = ControllerService.ViewService.FontHelper.MeasureString(Label.Text, Label.Font, new Dimension(10000), StringFormat.GenericDefault);
        Label.Size = size + new SizeD(2, 2);
      }
    }
  }
}
