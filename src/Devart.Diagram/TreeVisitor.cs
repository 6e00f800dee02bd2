using System;
using System.Linq;

namespace Devart.Diagram
{
  // Walks a model tree depth first; the callback returns whether to descend into the node.
  public static class TreeVisitor
  {
    public static void Visit(IModel root, Func<IModel, bool> visit)
    {
      if (root == null) return;
      foreach (var child in root.Children.ToArray())
        if (visit(child)) Visit(child, visit);
    }
  }
}
