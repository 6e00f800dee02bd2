using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;

namespace EntityDeveloper.EditorDialogs
{
  // Builds the columns of the property grids; a data source tells them apart by Name.
  internal static class PropertyGridColumns
  {
    public static TreeListColumn Create(string name, string caption, int visibleIndex, RepositoryItem edit = null)
    {
      TreeListColumn column = new TreeListColumn { Name = name, FieldName = caption, Caption = caption, ColumnEdit = edit, Visible = true, VisibleIndex = visibleIndex };
      column.OptionsColumn.AllowMove = false;
      column.OptionsColumn.AllowSort = false;
      column.OptionsColumn.AllowMoveToCustomizationForm = false;
      column.OptionsColumn.ShowInCustomizationForm = false;
      return column;
    }
  }
}
