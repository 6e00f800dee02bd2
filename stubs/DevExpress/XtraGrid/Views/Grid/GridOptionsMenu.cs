// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Grid
{
  public class GridOptionsMenu
  {
    public bool EnableColumnMenu { get; set; } = true;
    public bool EnableFooterMenu { get; set; } = true;
    public bool EnableGroupPanelMenu { get; set; } = true;
  }
}
