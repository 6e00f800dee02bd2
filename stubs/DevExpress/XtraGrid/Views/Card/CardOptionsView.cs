// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Card
{
  public class CardOptionsView : ColumnViewOptionsView
  {
    private bool showCardCaption = true, showLines = true;

    public CardOptionsView(ColumnView view) : base(view) { }

    public bool ShowCardCaption { get { return showCardCaption; } set { showCardCaption = value; Changed(); } }
    public bool ShowLines { get { return showLines; } set { showLines = value; Changed(); } }
    /// <summary>
    /// Setting these does not refresh the view, unlike DevExpress.
    /// </summary>
    public bool ShowCardExpandButton { get; set; } = true;
    public bool ShowEmptyFields { get; set; } = true;
    public bool ShowHorzScrollBar { get; set; }
    public bool ShowQuickCustomizeButton { get; set; } = true;
  }
}
