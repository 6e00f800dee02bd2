// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
  // A group row to paint: its text ("Caption: value"), column and expanded state.
  public class GridGroupRowInfo : GridRowInfo
  {
    public GridGroupRowInfo(GridViewInfo viewInfo, int rowHandle, int level) : base(viewInfo, rowHandle, level) { }

    public string GroupText { get; set; } = string.Empty;
    public GridColumn Column { get; set; }
    public bool Expanded { get; set; }
  }
}
