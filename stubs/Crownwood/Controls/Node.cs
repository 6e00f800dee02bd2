// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
namespace Crownwood.DotNetMagic.Controls
{
  // One item of a TreeControl.
  public class Node
  {
    private readonly NodeCollection nodes;
    private string text = string.Empty;
    private bool visible = true;
    private bool expanded;
    private CheckState checkState = CheckState.Unchecked;
    private int imageIndex = -1;
    private int selectedImageIndex = -1;

    public Node()
    {
      nodes = new NodeCollection(this, null);
    }

    public Node(string text) : this()
    {
      this.text = text ?? string.Empty;
    }

    public NodeCollection Nodes { get { return nodes; } }
    public Node Parent { get; private set; }
    public Node ParentNode { get { return Parent; } }
    public object Tag { get; set; }
    public NodeCheckStates CheckStates { get; set; }

    internal NodeCollection ParentCollection { get; private set; }

    public TreeControl TreeControl
    {
      get { return ParentCollection == null ? null : ParentCollection.TreeOwner; }
    }

    public int Index
    {
      get { return ParentCollection == null ? -1 : ParentCollection.IndexOf(this); }
    }

    public string Text
    {
      get { return text; }
      set { text = value ?? string.Empty; Changed(); }
    }

    public bool Visible
    {
      get { return visible; }
      set
      {
        if (visible != value)
        {
          visible = value;
          Changed();
        }
      }
    }

    public int ImageIndex
    {
      get { return imageIndex; }
      set { imageIndex = value; Changed(); }
    }

    public int SelectedImageIndex
    {
      get { return selectedImageIndex; }
      set { selectedImageIndex = value; Changed(); }
    }

    // The tree is asked first (BeforeExpand/BeforeCollapse may cancel) and told after.
    public bool Expanded
    {
      get { return expanded; }
      set
      {
        if (expanded != value)
        {
          TreeControl tree = TreeControl;
          if (tree != null && !tree.OnBeforeExpandCollapse(this, value))
            return;
          expanded = value;
          Changed();
          if (tree != null)
            tree.OnAfterExpandCollapse(this);
        }
      }
    }

    // Starts editing the node's text in place, when the tree allows label editing.
    public void BeginEdit()
    {
      TreeControl tree = TreeControl;
      if (tree != null)
        tree.BeginEdit(this);
    }

    public CheckState CheckState
    {
      get { return checkState; }
      set
      {
        if (checkState != value)
        {
          checkState = value;
          Changed();
          TreeControl tree = TreeControl;
          if (tree != null)
            tree.OnAfterCheck(this);
        }
      }
    }

    public bool Checked
    {
      get { return checkState == CheckState.Checked; }
      set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
    }

    public void Expand() { Expanded = true; }
    public void Collapse() { Expanded = false; }
    public void Toggle() { Expanded = !expanded; }
    public void Remove() { if (ParentCollection != null) ParentCollection.Remove(this); }

    internal void Attach(NodeCollection collection, Node parent)
    {
      ParentCollection = collection;
      Parent = parent;
    }

    private void Changed()
    {
      TreeControl tree = TreeControl;
      if (tree != null)
        tree.NodesChanged();
    }

    public override string ToString()
    {
      return text;
    }
  }
}
