using System.Drawing;
using System.Windows.Forms;

namespace Devart.Diagram
{
  // A mouse event in diagram (world) coordinates, with the shape under the mouse.
  public class DiagramMouseEventArgs : MouseEventArgs
  {
    public DiagramMouseEventArgs(MouseEventArgs e, PointF point, IShape shape)
      : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
    {
      Point = point;
      Shape = shape;
    }

    public PointF Point { get; }
    public IShape Shape { get; }
  }

  // The mouse event an interaction handler receives.
  public class InteractionEventArgs : DiagramMouseEventArgs
  {
    public InteractionEventArgs(MouseEventArgs e, PointF point, IShape shape) : base(e, point, shape) { }
  }
}
