// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Grid
{
  public class GridOptionsNavigation
  {
    public bool UseTabKey { get; set; } = true;
    public bool EnterMoveNextColumn { get; set; }
  }
}
