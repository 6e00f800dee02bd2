// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System.Drawing;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
  // What lies under a point of a view: the row and column there.
  public class BaseHitInfo
  {
    public BaseHitInfo()
    {
      RowHandle = GridControl.InvalidRowHandle;
    }

    public Point HitPoint { get; set; }
    public int RowHandle { get; set; }
    public GridColumn Column { get; set; }
    public BaseView View { get; set; }
    public virtual bool IsValid { get { return View != null; } }
  }
}
