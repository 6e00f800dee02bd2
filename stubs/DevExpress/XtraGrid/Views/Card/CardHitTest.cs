// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Card
{
  public enum CardHitTest { None = 0, Card = 1, CardCaption = 2, CardExpandButton = 3, Field = 4, FieldCaption = 5, FieldValue = 6, FieldPopupActionArea = 7 }
}
