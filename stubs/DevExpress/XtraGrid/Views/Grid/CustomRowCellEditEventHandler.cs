// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Grid
{
  public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);

  public class CustomRowCellEditEventArgs : EventArgs
  {
    public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem repositoryItem)
    {
      RowHandle = rowHandle;
      Column = column;
      RepositoryItem = repositoryItem;
    }

    public int RowHandle { get; private set; }
    public GridColumn Column { get; private set; }
    public RepositoryItem RepositoryItem { get; set; }
  }
}
