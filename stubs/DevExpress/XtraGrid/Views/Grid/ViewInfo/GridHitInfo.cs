// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
  // What lies under a point of a grid view.
  public class GridHitInfo : BaseHitInfo
  {
    public GridHitTest HitTest { get; set; }
    public bool InRow { get { return HitTest == GridHitTest.Row || HitTest == GridHitTest.RowCell || HitTest == GridHitTest.RowIndicator || HitTest == GridHitTest.RowGroupButton || HitTest == GridHitTest.RowGroupCell || HitTest == GridHitTest.CellButton; } }
    public bool InRowCell { get { return HitTest == GridHitTest.RowCell || HitTest == GridHitTest.CellButton; } }
    public bool InColumn { get { return HitTest == GridHitTest.Column || HitTest == GridHitTest.ColumnEdge || HitTest == GridHitTest.ColumnFilterButton; } }
    public bool InColumnPanel { get { return InColumn || HitTest == GridHitTest.ColumnPanel || HitTest == GridHitTest.ColumnButton; } }
    public bool InGroupRow { get { return HitTest == GridHitTest.RowGroupButton || HitTest == GridHitTest.RowGroupCell; } }
    public bool InFilterPanel { get { return HitTest == GridHitTest.FilterPanel; } }
    public bool InGroupPanel { get { return HitTest == GridHitTest.GroupPanel || HitTest == GridHitTest.GroupPanelColumn; } }
    public bool InGroupColumn { get { return HitTest == GridHitTest.GroupPanelColumn; } }
  }
}
