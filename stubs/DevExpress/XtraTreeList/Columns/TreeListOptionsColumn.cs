// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
namespace DevExpress.XtraTreeList.Columns
{
  // What a user may do with a column and its cells.
  public class TreeListOptionsColumn
  {
    public bool AllowEdit { get; set; } = true;
    public bool AllowMove { get; set; } = true;
    public bool AllowSort { get; set; } = true;
    public bool ReadOnly { get; set; }
    // BestFitColumns leaves the width of such a column as it is.
    public bool FixedWidth { get; set; }
    public bool AllowMoveToCustomizationForm { get; set; } = true;
    public bool ShowInCustomizationForm { get; set; } = true;
  }
}
