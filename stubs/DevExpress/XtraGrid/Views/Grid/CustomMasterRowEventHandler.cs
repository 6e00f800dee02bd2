// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;

namespace DevExpress.XtraGrid.Views.Grid
{
  public delegate void CustomMasterRowEventHandler(object sender, CustomMasterRowEventArgs e);

  public class CustomMasterRowEventArgs : EventArgs
  {
    public CustomMasterRowEventArgs(int rowHandle, int relationIndex)
    {
      RowHandle = rowHandle;
      RelationIndex = relationIndex;
    }

    public int RowHandle { get; private set; }
    public int RelationIndex { get; private set; }
  }
}
