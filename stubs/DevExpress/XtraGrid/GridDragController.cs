// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid
{
  // The column header drag of a grid: what is dragged, and a way to drop it nowhere.
  public class GridDragController
  {
    public bool IsDragging { get { return DragObject != null; } }
    public object DragObject { get; private set; }
    public bool Canceled { get; private set; }

    internal void StartDrag(object dragObject) { DragObject = dragObject; Canceled = false; }
    internal void EndDrag() { DragObject = null; }
    public void CancelDrag() { if (DragObject != null) Canceled = true; DragObject = null; }
  }
}
