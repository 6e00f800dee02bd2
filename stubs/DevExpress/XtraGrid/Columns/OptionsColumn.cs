// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Columns
{
  public class OptionsColumn
  {
    public bool AllowEdit { get; set; } = true;
    public bool AllowFocus { get; set; } = true;
    public bool AllowMove { get; set; } = true;
    public bool AllowSize { get; set; } = true;
    public bool AllowSort { get; set; } = true;
    public bool AllowGroup { get; set; } = true;
    public bool ReadOnly { get; set; }
    public bool FixedWidth { get; set; }
    public bool ShowCaption { get; set; } = true;
    public bool ShowInCustomizationForm { get; set; } = true;
  }
}
