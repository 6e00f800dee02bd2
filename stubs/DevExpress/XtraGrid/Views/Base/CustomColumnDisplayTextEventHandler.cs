// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
  public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);

  public class CustomColumnDisplayTextEventArgs : EventArgs
  {
    public CustomColumnDisplayTextEventArgs(GridColumn column, object value, string displayText, int rowHandle, int listSourceRowIndex)
    {
      Column = column;
      Value = value;
      DisplayText = displayText;
      RowHandle = rowHandle;
      ListSourceRowIndex = listSourceRowIndex;
    }

    public GridColumn Column { get; private set; }
    public object Value { get; private set; }
    public string DisplayText { get; set; }
    public int RowHandle { get; private set; }
    public int ListSourceRowIndex { get; private set; }
  }
}
