// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Grid
{
  public class GridOptionsCustomization
  {
    public bool AllowColumnMoving { get; set; } = true;
    public bool AllowColumnResizing { get; set; } = true;
    public bool AllowFilter { get; set; } = true;
    public bool AllowGroup { get; set; } = true;
    public bool AllowSort { get; set; } = true;
  }
}
