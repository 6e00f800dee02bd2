// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
namespace Crownwood.DotNetMagic.Controls
{
  public delegate void StartDragEventHandler(TreeControl tc, StartDragEventArgs e);

  // The user started dragging a node (pressed the left button on it and moved).
  public class StartDragEventArgs : NodeEventArgs
  {
    public StartDragEventArgs(Node node) : base(node)
    {
    }

    public System.Windows.Forms.DragDropEffects Effect { get; set; }
  }
}
