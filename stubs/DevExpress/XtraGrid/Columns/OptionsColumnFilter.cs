// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Columns
{
  public class OptionsColumnFilter
  {
    public bool AllowFilter { get; set; } = true;
  }
}
