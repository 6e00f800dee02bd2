// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Card
{
  public class CardOptionsBehavior : ColumnViewOptionsBehavior
  {
    public CardOptionsBehavior(ColumnView view) : base(view) { }

    public bool AllowExpandCollapse { get; set; } = true;
    public bool AutoFocusNewCard { get; set; }
    public bool AutoHorzWidth { get; set; }
    public bool FieldAutoHeight { get; set; }
  }
}
