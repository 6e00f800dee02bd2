// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using DevExpress.XtraGrid.Views.Base.Handler;

namespace DevExpress.XtraGrid.Views.Card.Handler
{
  public class CardHandler : BaseViewHandler
  {
    public CardHandler(CardView view) : base(view) { }

    public new CardView View { get { return (CardView)base.View; } }
  }
}
