// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
  public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);

  public class FocusedColumnChangedEventArgs : EventArgs
  {
    public FocusedColumnChangedEventArgs(GridColumn prevFocusedColumn, GridColumn focusedColumn)
    {
      PrevFocusedColumn = prevFocusedColumn;
      FocusedColumn = focusedColumn;
    }

    public GridColumn PrevFocusedColumn { get; private set; }
    public GridColumn FocusedColumn { get; private set; }
  }
}
