// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base
{
  public delegate void CustomColumnSortEventHandler(object sender, CustomColumnSortEventArgs e);

  public class CustomColumnSortEventArgs : EventArgs
  {
    public CustomColumnSortEventArgs(GridColumn column, object value1, object value2, object rowObject1, object rowObject2,
      int listSourceRowIndex1, int listSourceRowIndex2, ColumnSortOrder sortOrder)
    {
      Column = column;
      Value1 = value1;
      Value2 = value2;
      RowObject1 = rowObject1;
      RowObject2 = rowObject2;
      ListSourceRowIndex1 = listSourceRowIndex1;
      ListSourceRowIndex2 = listSourceRowIndex2;
      SortOrder = sortOrder;
    }

    public GridColumn Column { get; private set; }
    public object Value1 { get; private set; }
    public object Value2 { get; private set; }
    public object RowObject1 { get; private set; }
    public object RowObject2 { get; private set; }
    public int ListSourceRowIndex1 { get; private set; }
    public int ListSourceRowIndex2 { get; private set; }
    public ColumnSortOrder SortOrder { get; private set; }
    public int Result { get; set; }
    public bool Handled { get; set; }
  }
}
