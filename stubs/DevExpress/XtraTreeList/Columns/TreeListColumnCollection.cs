// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using System.Collections.ObjectModel;

namespace DevExpress.XtraTreeList.Columns
{
  // The columns of a tree list.
  public class TreeListColumnCollection : Collection<TreeListColumn>
  {
    readonly TreeList owner;
    internal TreeListColumnCollection(TreeList owner) { this.owner = owner; }

    public void AddRange(TreeListColumn[] columns) { foreach (TreeListColumn c in columns) Add(c); }

    public TreeListColumn this[string name]
    {
      get { foreach (TreeListColumn c in this) if (c.Name == name || c.FieldName == name) return c; return null; }
    }

    protected override void InsertItem(int index, TreeListColumn item) { base.InsertItem(index, item); item.TreeList = owner; owner.OnColumnsChanged(); }
    protected override void SetItem(int index, TreeListColumn item) { this[index].TreeList = null; base.SetItem(index, item); item.TreeList = owner; owner.OnColumnsChanged(); }
    protected override void RemoveItem(int index) { this[index].TreeList = null; base.RemoveItem(index); owner.OnColumnsChanged(); }
    protected override void ClearItems() { foreach (TreeListColumn c in this) c.TreeList = null; base.ClearItems(); owner.OnColumnsChanged(); }
  }
}
