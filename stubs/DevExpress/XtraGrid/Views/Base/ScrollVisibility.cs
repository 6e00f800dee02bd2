// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Base
{
  public enum ScrollVisibility { Never, Always, Auto }
}
