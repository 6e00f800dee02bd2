// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Base
{
  public enum ShowFilterPanelMode { Default, ShowAlways, Never }
}
