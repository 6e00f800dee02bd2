// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Layout.ViewInfo
{
  public enum LayoutViewHitTest { None, Card, CardCaption, Field, FieldCaption, FieldValue }
}
