// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Base
{
  public class ColumnViewOptionsSelection
  {
    protected readonly ColumnView View;
    private bool multiSelect;

    public ColumnViewOptionsSelection(ColumnView view) { View = view; }

    public bool MultiSelect
    {
      get { return multiSelect; }
      set
      {
        if (multiSelect == value) return;
        multiSelect = value;
        if (View != null) { View.ClearSelection(); View.LayoutChanged(); }
      }
    }
  }
}
