using System.Windows.Forms;

namespace Devart.Diagram
{
  // A point on a shape where a link attaches: Location is relative to the shape, Anchors say which
  // edges it keeps its distance to when the shape is resized.
  public class PortModel : Model
  {
    private AnchorStyles anchors = AnchorStyles.Top | AnchorStyles.Left;

    public AnchorStyles Anchors { get { return anchors; } set { Set(ref anchors, value, "Anchors"); } }
  }
}
