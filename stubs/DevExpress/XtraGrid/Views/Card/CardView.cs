// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Card.Handler;
using DevExpress.XtraGrid.Views.Card.ViewInfo;

namespace DevExpress.XtraGrid.Views.Card
{
  // The card view: a card per record. Here each card is shown as one line of its fields, with
  // the card caption in the row header.
  public class CardView : ColumnView
  {
    private CardViewInfo fViewInfo;
    private BaseViewHandler cardHandler;

    public CardView()
    {
      fViewInfo = new CardViewInfo(this);
      CardCaptionFormat = "Record N {0}";
      VertScrollVisibility = ScrollVisibility.Auto;
    }

    protected override ColumnViewOptionsBehavior CreateOptionsBehavior() { return new CardOptionsBehavior(this); }
    protected override ColumnViewOptionsView CreateOptionsView() { return new CardOptionsView(this); }

    public new CardOptionsBehavior OptionsBehavior { get { return (CardOptionsBehavior)base.OptionsBehavior; } }
    public new CardOptionsView OptionsView { get { return (CardOptionsView)base.OptionsView; } }
    public new CardViewInfo ViewInfo { get { return fViewInfo; } }
    protected override BaseViewInfo GetViewInfo() { return fViewInfo; }
    public string CardCaptionFormat { get; set; }
    public ScrollVisibility VertScrollVisibility { get; set; }

    protected internal override BaseViewHandler Handler
    {
      get { if (cardHandler == null) cardHandler = new CardHandler(this); return cardHandler; }
    }

    internal override bool ShowIndicatorCore { get { return OptionsView.ShowCardCaption; } }
    internal override bool ShowVertLinesCore { get { return OptionsView.ShowLines; } }
    internal override bool RowAutoHeightCore { get { return OptionsBehavior.FieldAutoHeight; } }

    public string GetCardCaption(int rowHandle)
    {
      return string.Format(CardCaptionFormat ?? "{0}", GetVisibleIndex(rowHandle) + 1, rowHandle);
    }

    public void InvalidateCard(int rowHandle)
    {
      if (IsVisible) GridControl.Cells.InvalidateRowHandle(rowHandle);
    }

    public new CardHitInfo CalcHitInfo(Point pt) { return (CardHitInfo)CalcHitInfoCore(pt); }
    public CardHitInfo CalcHitInfo(int x, int y) { return CalcHitInfo(new Point(x, y)); }

    /// <summary>
    /// Only field values, field captions and the card caption are reported in this stub; DevExpress
    /// also reports other card parts, such as the expand button.
    /// </summary>
    protected override BaseHitInfo CalcHitInfoCore(Point pt)
    {
      CardHitInfo hi = new CardHitInfo();
      hi.View = this;
      hi.HitPoint = pt;
      if (!IsVisible) return hi;
      DataGridView cells = GridControl.Cells;
      Point cp = cells.PointToClient(GridControl.PointToScreen(pt));
      DataGridView.HitTestInfo h = cells.HitTest(cp.X, cp.Y);
      if (h.RowIndex >= 0) hi.RowHandle = GetVisibleRowHandle(h.RowIndex);
      if (h.Type == DataGridViewHitTestType.Cell)
      {
        hi.Column = GridControl.Cells.ColumnAt(h.ColumnIndex);
        hi.HitTest = CardHitTest.FieldValue;
      }
      else if (h.Type == DataGridViewHitTestType.RowHeader) hi.HitTest = CardHitTest.CardCaption;
      else if (h.Type == DataGridViewHitTestType.ColumnHeader)
      {
        hi.Column = GridControl.Cells.ColumnAt(h.ColumnIndex);
        hi.HitTest = CardHitTest.FieldCaption;
      }
      return hi;
    }

    protected virtual CardQuickCustomizationForm CreateCardQuickCustomizationForm() { return new CardQuickCustomizationForm(this); }

    public void ShowQuickCustomization()
    {
      CardQuickCustomizationForm f = CreateCardQuickCustomizationForm();
      f.ShowAt(GridControl == null ? Cursor.Position : GridControl.PointToScreen(Point.Empty));
    }
  }
}
