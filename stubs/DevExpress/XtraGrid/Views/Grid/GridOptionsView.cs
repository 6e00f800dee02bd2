// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Grid
{
  public class GridOptionsView : ColumnViewOptionsView
  {
    private bool showGroupPanel = true, showIndicator = true, showColumnHeaders = true, showVertLines = true, showHorzLines = true, rowAutoHeight;

    public GridOptionsView(ColumnView view) : base(view) { }

    public bool ShowGroupPanel { get { return showGroupPanel; } set { showGroupPanel = value; Changed(); } }
    public bool ShowIndicator { get { return showIndicator; } set { showIndicator = value; Changed(); } }
    public bool ShowColumnHeaders { get { return showColumnHeaders; } set { showColumnHeaders = value; Changed(); } }
    public bool ShowVertLines { get { return showVertLines; } set { showVertLines = value; Changed(); } }
    public bool ShowHorzLines { get { return showHorzLines; } set { showHorzLines = value; Changed(); } }
    public bool RowAutoHeight { get { return rowAutoHeight; } set { rowAutoHeight = value; Changed(); } }
  }
}
