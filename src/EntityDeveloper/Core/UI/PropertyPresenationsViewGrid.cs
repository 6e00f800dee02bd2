using DevExpress.XtraTreeList.Columns;

namespace EntityDeveloper.EditorDialogs
{
  // The Presentation view of a class's properties: the name and the display name shown for each.
  public class PropertyPresenationsViewGrid : BasePropertyViewGrid
  {
    protected TreeListColumn tlcDisplayName;

    public PropertyPresenationsViewGrid(ContextModel model) : base(model)
    {
      tlcDisplayName = PropertyGridColumns.Create("tlcDisplayName", "Display Name", 1);
      Columns.Add(tlcDisplayName);
    }

    protected override ITreeListData CreateTreeDataSource(object value)
    {
      return value is BaseClass ? new PropertyPresenationsViewDataSource((BaseClass)value) : null;
    }
  }
}
