namespace Devart.Diagram
{
  // Always: drawn whenever its parent is; Hide: dropped when the view is zoomed far out;
  // Detail: drawn only at detailed zoom; the mouse-over modes follow the owner's state.
  public enum VisibilityMode
  {
    Always,
    Hide,
    Detail,
    VisibleOnMouseOver,
    WhenSelectedOrMouseOver
  }
}
