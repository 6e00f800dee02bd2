// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using DevExpress.XtraGrid.Views.Base.Handler;

namespace DevExpress.XtraGrid.Views.Grid.Handler
{
  public class GridHandler : BaseViewHandler
  {
    public GridHandler(GridView view) : base(view) { }

    public new GridView View { get { return (GridView)base.View; } }
  }
}
