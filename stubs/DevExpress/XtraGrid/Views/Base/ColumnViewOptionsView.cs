// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Base
{
  public class ColumnViewOptionsView
  {
    protected readonly ColumnView View;
    private ShowFilterPanelMode showFilterPanelMode;

    public ColumnViewOptionsView(ColumnView view) { View = view; }

    public ShowFilterPanelMode ShowFilterPanelMode { get { return showFilterPanelMode; } set { showFilterPanelMode = value; Changed(); } }

    protected void Changed() { if (View != null) View.LayoutChanged(); }
  }
}
