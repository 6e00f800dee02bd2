// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Grid
{
  public class GridOptionsSelection : ColumnViewOptionsSelection
  {
    private GridMultiSelectMode multiSelectMode;
    private bool focusedRow = true, focusedCell = true, hideSelection = true;

    public GridOptionsSelection(ColumnView view) : base(view) { }

    public GridMultiSelectMode MultiSelectMode { get { return multiSelectMode; } set { multiSelectMode = value; View.ClearSelection(); } }
    public bool InvertSelection { get; set; }
    public bool UseIndicatorForSelection { get; set; } = true;
    public bool EnableAppearanceFocusedRow { get { return focusedRow; } set { focusedRow = value; View.Invalidate(); } }
    public bool EnableAppearanceFocusedCell { get { return focusedCell; } set { focusedCell = value; View.Invalidate(); } }
    public bool EnableAppearanceHideSelection { get { return hideSelection; } set { hideSelection = value; View.Invalidate(); } }
  }
}
