// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
namespace Crownwood.DotNetMagic.Controls
{
  public delegate void CancelNodeEventHandler(TreeControl tc, CancelNodeEventArgs e);

  // A node is about to expand or collapse; Cancel keeps it as it is.
  public class CancelNodeEventArgs : NodeEventArgs
  {
    public CancelNodeEventArgs(Node node) : base(node)
    {
    }

    public bool Cancel { get; set; }
  }
}
