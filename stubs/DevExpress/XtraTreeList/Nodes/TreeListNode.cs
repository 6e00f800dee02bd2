// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using System.Collections;
using DevExpress.XtraTreeList.Columns;

namespace DevExpress.XtraTreeList.Nodes
{
  // A row of a tree list. In virtual mode it stands for one IVirtualTreeListData object: its cells
  // are read from and written to that object, and its children are asked for when first needed.
  public class TreeListNode
  {
    readonly object data;
    TreeListNodes nodes;
    bool expanded;

    internal TreeListNode(TreeList treeList, TreeListNode parent, object data)
    {
      TreeList = treeList;
      ParentNode = parent;
      this.data = data;
    }

    public TreeList TreeList { get; private set; }
    public TreeListNode ParentNode { get; private set; }
    public object Tag { get; set; }
    internal object Data { get { return data; } }
    public int Level { get { return ParentNode == null ? 0 : ParentNode.Level + 1; } }
    public bool HasChildren { get { return Nodes.Count > 0; } }

    public TreeListNodes Nodes
    {
      get
      {
        if (nodes == null)
        {
          nodes = new TreeListNodes();
          TreeList.IVirtualTreeListData source = data as TreeList.IVirtualTreeListData;
          if (source != null)
            foreach (object child in TreeList.GetChildren(source))
              nodes.Add(new TreeListNode(TreeList, this, child));
        }
        return nodes;
      }
    }

    public bool Expanded
    {
      get { return expanded; }
      set { if (expanded != value) { expanded = value; TreeList.OnNodesChanged(); } }
    }

    public void Expand() { Expanded = true; }

    public object GetValue(TreeListColumn column)
    {
      TreeList.IVirtualTreeListData source = data as TreeList.IVirtualTreeListData;
      if (source == null || column == null)
        return null;
      VirtualTreeGetCellValueInfo info = new VirtualTreeGetCellValueInfo(data, column);
      source.VirtualTreeGetCellValue(info);
      return info.CellData;
    }

    public void SetValue(TreeListColumn column, object value)
    {
      TreeList.SetNodeValue(this, column, value);
    }
  }
}
