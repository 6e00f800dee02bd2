// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System.Drawing;
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Card.ViewInfo
{
  // Layout of a card view: where each card is.
  public class CardViewInfo : BaseViewInfo
  {
    public CardViewInfo(CardView view) : base(view) { Cards = new CardInfoCollection(this); }

    public new CardView View { get { return (CardView)base.View; } }
    public CardInfoCollection Cards { get; private set; }
  }

  public class CardInfoCollection
  {
    private readonly CardViewInfo owner;

    internal CardInfoCollection(CardViewInfo owner) { this.owner = owner; }

    public CardInfo CardInfoByRow(int rowHandle)
    {
      CardView v = owner.View;
      if (!v.IsVisible || !v.IsValidRowHandle(rowHandle)) return null;
      Rectangle r = v.GridControl.Cells.GetRowBounds(rowHandle);
      return r.IsEmpty ? null : new CardInfo(rowHandle, r);
    }
  }

  public class CardInfo
  {
    public CardInfo(int rowHandle, Rectangle bounds)
    {
      RowHandle = rowHandle;
      Bounds = bounds;
    }

    public int RowHandle { get; private set; }
    public Rectangle Bounds { get; private set; }
    public Rectangle ClientBounds { get { return Rectangle.Inflate(Bounds, -1, -1); } }
  }
}
