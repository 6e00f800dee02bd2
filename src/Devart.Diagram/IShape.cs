using System.Drawing;
using System.Windows.Forms;

namespace Devart.Diagram
{
  public interface IShape : ITreeItem<IShape>
  {
    Controller Controller { get; }
    ViewService ViewService { get; }
    PointD Location { get; set; }
    SizeD Size { get; set; }
    RectangleF Bounds { get; }
    RectangleF AbsoluteBounds { get; }
    RectangleF SelectBounds { get; }
    AnchorStyles AnchorStyles { get; set; }
    ShapeAlignStyle AlignStyle { get; set; }
    VisibilityMode VisibilityMode { get; set; }
    bool Visible { get; set; }
    bool IsShown { get; }
    Cursor Cursor { get; set; }
    string HintText { get; set; }
    ShapeSelectionMode SelectionMode { get; set; }
    float SelectionThreshold { get; set; }
    Color ForeColor { get; set; }
    void BeginUpdate();
    void EndUpdate();
    void Invalidate();
    void Draw(GdiCanvas canvas);
    IShape HitTest(PointF point);
  }
}
