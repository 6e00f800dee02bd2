// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes
{
  // A row of a tree list. In virtual mode it stands for one IVirtualTreeListData object: its cells
  // are read from and written to that object, and its children are asked for when first needed.
  // An unbound node (TreeList.AppendNode) keeps its cell values itself and has the children
  // appended to it; HasChildren may say it has some before they are appended.
  public class TreeListNode
  {
    readonly object data;
    readonly bool unbound;
    readonly Dictionary<TreeListColumn, object> values = new Dictionary<TreeListColumn, object>();
    TreeListNodes nodes;
    bool expanded, hasChildren;
    int stateImageIndex = -1;
    CheckState checkState;

    internal TreeListNode(TreeList treeList, TreeListNode parent, object data) : this(treeList, parent, data, false) { }

    internal TreeListNode(TreeList treeList, TreeListNode parent, object data, bool unbound)
    {
      TreeList = treeList;
      ParentNode = parent;
      this.data = data;
      this.unbound = unbound;
    }

    public TreeList TreeList { get; private set; }
    public TreeListNode ParentNode { get; private set; }
    public object Tag { get; set; }
    internal object Data { get { return data; } }
    internal bool Unbound { get { return unbound; } }
    public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }

    public bool HasChildren
    {
      get { return unbound ? hasChildren || Nodes.Count > 0 : Nodes.Count > 0; }
      set { hasChildren = value; TreeList.Invalidate(); }
    }

    public TreeListNodes Nodes
    {
      get
      {
        if (nodes == null)
        {
          nodes = new TreeListNodes();
          TreeList.IVirtualTreeListData source = unbound ? null : data as TreeList.IVirtualTreeListData;
          if (source != null)
            foreach (object child in TreeList.GetChildren(source))
              nodes.Add(new TreeListNode(TreeList, this, child));
        }
        return nodes;
      }
    }

    // Expanding raises the tree's BeforeExpand first (a handler may append the children then).
    public bool Expanded
    {
      get { return expanded; }
      set
      {
        if (expanded == value) return;
        if (value && !TreeList.RaiseBeforeExpand(this)) return;
        expanded = value;
        TreeList.OnNodesChanged();
      }
    }

    public void Expand() { Expanded = true; }

    public int StateImageIndex
    {
      get { return stateImageIndex; }
      set { stateImageIndex = value; TreeList.Invalidate(); }
    }

    public CheckState CheckState
    {
      get { return checkState; }
      set { checkState = value; TreeList.Invalidate(); }
    }

    public bool Checked
    {
      get { return checkState == CheckState.Checked; }
      set { CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
    }

    public bool Selected { get { return TreeList.IsNodeSelected(this); } }

    public object GetValue(TreeListColumn column)
    {
      if (column == null)
        return null;
      if (unbound)
      {
        object value;
        return values.TryGetValue(column, out value) ? value : null;
      }
      TreeList.IVirtualTreeListData source = data as TreeList.IVirtualTreeListData;
      if (source == null)
        return null;
      VirtualTreeGetCellValueInfo info = new VirtualTreeGetCellValueInfo(data, column);
      source.VirtualTreeGetCellValue(info);
      return info.CellData;
    }

    public void SetValue(TreeListColumn column, object value)
    {
      if (unbound)
      {
        if (column == null) return;
        values[column] = value;
        TreeList.Invalidate();
        return;
      }
      TreeList.SetNodeValue(this, column, value);
    }
  }
}
