// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using DevExpress.XtraGrid.Views.Base.ViewInfo;

namespace DevExpress.XtraGrid.Views.Card
{
  // What lies under a point of a card view.
  public class CardHitInfo : BaseHitInfo
  {
    public CardHitTest HitTest { get; set; }
    public bool InCard { get { return HitTest != CardHitTest.None; } }
    public bool InField { get { return HitTest == CardHitTest.Field || HitTest == CardHitTest.FieldCaption || HitTest == CardHitTest.FieldValue; } }
  }
}
