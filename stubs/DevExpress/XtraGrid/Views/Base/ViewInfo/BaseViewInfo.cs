// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraGrid.Views.Base.ViewInfo
{
  // Layout of a view on its grid control.
  public class BaseViewInfo
  {
    // Lends a Graphics for measuring: the given one, or one of the grid control.
    public class GraphicsInfo
    {
      private readonly BaseViewInfo owner;
      private Graphics own;

      internal GraphicsInfo(BaseViewInfo owner) { this.owner = owner; }

      public Graphics AddGraphics(Graphics g)
      {
        if (g != null) return g;
        if (own == null)
        {
          Control c = owner.View.GridControl;
          own = c != null ? c.CreateGraphics() : Graphics.FromImage(new Bitmap(1, 1));
        }
        return own;
      }

      public void ReleaseGraphics()
      {
        if (own != null) own.Dispose();
        own = null;
      }
    }

    public BaseViewInfo(BaseView view)
    {
      View = view;
      GInfo = new GraphicsInfo(this);
    }

    public BaseView View { get; private set; }
    public GraphicsInfo GInfo { get; private set; }
    public virtual bool IsReady { get { return View.IsVisible; } }

    // The size a detail view of the given parent row gets: the whole view area here.
    public virtual Size CalcDetailRowSize(int parentControllerRow)
    {
      Control c = View.GridControl;
      return c == null ? Size.Empty : c.ClientSize;
    }
  }
}
