// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
  // A row of a grid view as laid out on screen.
  public class GridRowInfo : ObjectInfoArgs
  {
    public GridRowInfo(GridViewInfo viewInfo, int rowHandle, int level)
    {
      ViewInfo = viewInfo;
      RowHandle = rowHandle;
      Level = level;
      if (viewInfo != null && viewInfo.View.IsVisible) Bounds = viewInfo.View.GridControl.Cells.GetRowBounds(rowHandle);
    }

    public GridViewInfo ViewInfo { get; private set; }
    public int RowHandle { get; private set; }
    public int Level { get; private set; }
    public AppearanceObject Appearance { get; set; }
    public int RowLineHeight { get { return Bounds.Height > 0 ? Bounds.Height : 20; } }
  }

  public class GridDataRowInfo : GridRowInfo
  {
    public GridDataRowInfo(GridViewInfo viewInfo, int rowHandle, int level) : base(viewInfo, rowHandle, level) { }
  }
}
