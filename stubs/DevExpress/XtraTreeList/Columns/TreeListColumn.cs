// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using System.ComponentModel;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraTreeList.Columns
{
  // A column of a tree list; virtual data objects tell columns apart by Name (or VisibleIndex).
  public class TreeListColumn : Component
  {
    string caption = string.Empty;
    bool visible;
    int visibleIndex = -1, width = 75;

    public TreeList TreeList { get; internal set; }
    public string Name { get; set; } = string.Empty;
    public string FieldName { get; set; } = string.Empty;
    public string Caption { get { return caption; } set { caption = value ?? string.Empty; Changed(); } }
    public int MinWidth { get; set; } = 20;
    public int Width { get { return width; } set { width = value; Changed(); } }
    public RepositoryItem ColumnEdit { get; set; }
    // The type of the column's values (Boolean: edited with a check box).
    public DevExpress.XtraTreeList.Data.UnboundColumnType UnboundType { get; set; }
    public TreeListOptionsColumn OptionsColumn { get; } = new TreeListOptionsColumn();

    public bool Visible
    {
      get { return visible; }
      set { visible = value; if (visible && visibleIndex < 0) visibleIndex = int.MaxValue; if (!visible) visibleIndex = -1; Changed(); }
    }

    public int VisibleIndex
    {
      get { return visibleIndex; }
      set { visibleIndex = value; visible = value >= 0; Changed(); }
    }

    void Changed() { if (TreeList != null) TreeList.OnColumnsChanged(); }
  }
}
