// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Grid
{
  public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);

  public class RowCellStyleEventArgs : EventArgs
  {
    public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance)
    {
      RowHandle = rowHandle;
      Column = column;
      Appearance = appearance;
    }

    public int RowHandle { get; private set; }
    public GridColumn Column { get; private set; }
    public AppearanceObject Appearance { get; private set; }
  }
}
