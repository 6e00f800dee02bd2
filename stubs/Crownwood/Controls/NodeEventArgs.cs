// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;

namespace Crownwood.DotNetMagic.Controls
{
  public delegate void NodeEventHandler(TreeControl tc, NodeEventArgs e);

  public class NodeEventArgs : EventArgs
  {
    public NodeEventArgs(Node node)
    {
      Node = node;
    }

    public Node Node { get; private set; }
  }
}
