// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
  // Child nodes of a node or the root nodes of a tree.
  public class NodeCollection : CollectionWithEvents
  {
    private readonly Node ownerNode;
    private readonly TreeControl ownerTree;

    internal NodeCollection(Node ownerNode, TreeControl ownerTree)
    {
      this.ownerNode = ownerNode;
      this.ownerTree = ownerTree;
    }

    public Node this[int index] { get { return (Node)List[index]; } }

    public Node Add(Node node)
    {
      List.Add(node);
      return node;
    }

    public void Insert(int index, Node node) { List.Insert(index, node); }
    public void Remove(Node node) { List.Remove(node); }
    public bool Contains(Node node) { return List.Contains(node); }
    public int IndexOf(Node node) { return List.IndexOf(node); }

    private TreeControl Tree
    {
      get { return ownerTree ?? (ownerNode == null ? null : ownerNode.TreeControl); }
    }

    protected override void OnInsert(int index, object value)
    {
      Node node = (Node)value;
      if (node.ParentCollection != null && node.ParentCollection != this)
        node.ParentCollection.Remove(node);
      base.OnInsert(index, value);
    }

    protected override void OnInsertComplete(int index, object value)
    {
      Node node = (Node)value;
      node.Attach(this, ownerNode);
      base.OnInsertComplete(index, value);
      Changed();
    }

    protected override void OnRemoveComplete(int index, object value)
    {
      Node node = (Node)value;
      TreeControl tree = Tree;
      node.Attach(null, null);
      if (tree != null)
        tree.NodeRemoved(node);
      base.OnRemoveComplete(index, value);
      Changed();
    }

    protected override void OnClear()
    {
      TreeControl tree = Tree;
      foreach (Node node in InnerList)
      {
        node.Attach(null, null);
        if (tree != null)
          tree.NodeRemoved(node);
      }
      base.OnClear();
    }

    protected override void OnClearComplete()
    {
      base.OnClearComplete();
      Changed();
    }

    internal TreeControl TreeOwner { get { return Tree; } }

    private void Changed()
    {
      TreeControl tree = Tree;
      if (tree != null)
        tree.NodesChanged();
    }
  }
}
