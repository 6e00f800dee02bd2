// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System.Windows.Forms;

namespace DevExpress.XtraGrid.Views.Base.Handler
{
  // Keyboard handling of a view: the view's key events, then its default keys.
  public class BaseViewHandler
  {
    public BaseViewHandler(ColumnView view) { View = view; }

    public ColumnView View { get; private set; }

    public virtual bool ProcessKey(KeyEventArgs e)
    {
      OnKeyDown(e);
      return e.Handled;
    }

    public virtual bool ProcessKeyPress(KeyPressEventArgs e)
    {
      OnKeyPress(e);
      return e.Handled;
    }

    protected virtual void OnKeyDown(KeyEventArgs e)
    {
      View.RaiseKeyDown(e);
      if (!e.Handled) View.ProcessKeyDefault(e);
    }

    protected virtual void OnKeyPress(KeyPressEventArgs e)
    {
      View.RaiseKeyPress(e);
      if (!e.Handled) View.ProcessKeyPressDefault(e);
    }
  }
}
