// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Layout
{
  public enum LayoutViewMode { SingleRecord, Row, Column, MultiRow, MultiColumn, Carousel }
}
