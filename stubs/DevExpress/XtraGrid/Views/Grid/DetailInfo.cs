// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Grid
{
  // The parent row of a detail view.
  public class DetailInfo
  {
    public MasterRowInfo MasterRow { get; set; }
  }

  public class MasterRowInfo
  {
    public int ParentControllerRow { get; set; }
  }
}
