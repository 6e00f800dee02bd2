using System;
using System.Collections;
using System.Collections.Generic;
using Crownwood.DotNetMagic.Controls;

namespace Devart.Shell.Controls
{
  // A tree of one or more hierarchies (a project view, search results): a root per hierarchy, its nodes
  // below as the hierarchy lists them. Selected nodes are remembered so the view can go back and forward.
  public class HierarchyControl : TreeControl
  {
    private readonly List<IHierarchy> hierarchies = new List<IHierarchy>();
    private readonly List<INode> history = new List<INode>();
    /// <summary>
    /// -1 means the history is empty; otherwise it is the index of the current entry.
    /// </summary>
    private int historyIndex = -1;
    /// <summary>
    /// Set while moving through history, so the selection this causes is not recorded as a new
    /// entry.
    /// </summary>
    private bool navigating;

    public HierarchyControl()
    {
      AfterSelectionChanged += OnTreeSelectionChanged;
      BeforeExpand += OnTreeBeforeExpand;
    }

    public bool AllowDefaultAction { get; set; }
    public bool ReadOnly { get; set; }

    public event EventHandler SelectionChanged;
    public event EventHandler CanNavigateChanged;

    public IList<INode> SelectedNodes
    {
      get
      {
        List<INode> result = new List<INode>();
        // Tree nodes whose tag is not an INode, such as hierarchy roots and blank placeholders,
        // are left out.
        foreach (Node node in base.SelectedNodes)
        {
          INode item = node.Tag as INode;
          if (item != null)
            result.Add(item);
        }
        return result;
      }
    }

    public void AddHierarchy(IHierarchy hierarchy)
    {
      // A null hierarchy, or one already added, is ignored, so each hierarchy has exactly one
      // root.
      if (hierarchy == null || hierarchies.Contains(hierarchy))
        return;
      hierarchies.Add(hierarchy);
      Node root = new Node(hierarchy.Name);
      root.Tag = hierarchy;
      Nodes.Add(root);
      // Only the root's children are listed now; deeper levels wait until their parent is
      // expanded.
      AddChildren(root, GetChildren(hierarchy, null));
    }

    public void RemoveHierarchy(IHierarchy hierarchy)
    {
      if (hierarchy == null || !hierarchies.Remove(hierarchy))
        return;
      foreach (Node node in Nodes)
        if (node.Tag == hierarchy)
        {
          Nodes.Remove(node);
          break;
        }
    }

    public void ClearHierarchies()
    {
      hierarchies.Clear();
      Nodes.Clear();
      history.Clear();
      historyIndex = -1;
      OnCanNavigateChanged();
    }

    // The names from the top node down to the node, separated by \u0001.
    public string GetNodePath(INode node)
    {
      // A node not in the tree gives an empty path.
      Node treeNode = Find(Nodes, node);
      string path = string.Empty;
      for (; treeNode != null; treeNode = treeNode.Parent)
        path = path.Length == 0 ? treeNode.Text : treeNode.Text + Constants.PathSeparator + path;
      return path;
    }

    public void SelectNode(INode node, bool clearCurrent)
    {
      // Only nodes already created are found, so a node under a parent that was never expanded is
      // skipped silently.
      Node treeNode = Find(Nodes, node);
      if (treeNode == null)
        return;
      // Ancestors are expanded so the selected node is visible.
      for (Node parent = treeNode.Parent; parent != null; parent = parent.Parent)
        parent.Expand();
      SelectedNode = treeNode;
    }

    public bool CanNavigateBack
    {
      get { return historyIndex > 0; }
    }

    public bool CanNavigateForward
    {
      get { return historyIndex < history.Count - 1; }
    }

    public void NavigateBack()
    {
      if (CanNavigateBack)
        NavigateTo(historyIndex - 1);
    }

    public void NavigateForward()
    {
      if (CanNavigateForward)
        NavigateTo(historyIndex + 1);
    }

    private void NavigateTo(int index)
    {
      // The index is set before selecting, so the selection handler sees the new current entry and
      // adds nothing.
      historyIndex = index;
      navigating = true;
      try
      {
        SelectNode(history[index], true);
      }
      finally
      {
        navigating = false;
      }
      OnCanNavigateChanged();
    }

    private void OnTreeSelectionChanged(object sender, EventArgs e)
    {
      INode selected = SelectedNode == null ? null : SelectedNode.Tag as INode;
      // Records only INode selections, and never a reselection of the current entry.
      if (selected != null && !navigating && (historyIndex < 0 || history[historyIndex] != selected))
      {
        // Selecting after going back drops the forward entries. For example, with history A, B, C
        // at index 0, selecting D leaves A, D at index 1.
        history.RemoveRange(historyIndex + 1, history.Count - historyIndex - 1);
        history.Add(selected);
        historyIndex = history.Count - 1;
        OnCanNavigateChanged();
      }
      if (SelectionChanged != null)
        SelectionChanged(this, EventArgs.Empty);
    }

    private void OnTreeBeforeExpand(TreeControl tc, CancelNodeEventArgs e)
    {
      Node node = e.Node;
      // A single untagged child is the placeholder added by AddChildren; replacing it lists the
      // real children only once.
      if (node.Nodes.Count == 1 && node.Nodes[0].Tag == null)
      {
        node.Nodes.Clear();
        AddChildren(node, GetChildren(FindHierarchy(node), node.Tag as INode));
      }
    }

    private void OnCanNavigateChanged()
    {
      if (CanNavigateChanged != null)
        CanNavigateChanged(this, EventArgs.Empty);
    }

    private static IList GetChildren(IHierarchy hierarchy, INode node)
    {
      return hierarchy == null ? null : hierarchy.GetChildren(node);
    }

    private static IHierarchy FindHierarchy(Node node)
    {
      // The top node's tag is the hierarchy the node belongs to.
      while (node.Parent != null)
        node = node.Parent;
      return node.Tag as IHierarchy;
    }

    // Children are listed when their parent is first expanded; until then a blank node stands for them.
    private static void AddChildren(Node parent, IList children)
    {
      if (children == null)
        return;
      foreach (INode child in children)
      {
        Node node = new Node(child.Name);
        node.Tag = child;
        // The blank child makes every node show as expandable; a node with no children ends up
        // empty once expanded.
        node.Nodes.Add(new Node());
        parent.Nodes.Add(node);
      }
    }

    /// <summary>
    /// Depth-first search that compares tags by reference.
    /// </summary>
    private static Node Find(NodeCollection nodes, INode item)
    {
      foreach (Node node in nodes)
      {
        if (node.Tag == item)
          return node;
        Node found = Find(node.Nodes, item);
        if (found != null)
          return found;
      }
      return null;
    }
  }
}
