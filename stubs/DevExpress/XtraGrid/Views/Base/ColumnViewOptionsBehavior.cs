// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
namespace DevExpress.XtraGrid.Views.Base
{
  public class ColumnViewOptionsBehavior
  {
    private readonly ColumnView view;
    private bool editable = true, readOnly;

    public ColumnViewOptionsBehavior(ColumnView view) { this.view = view; }

    public bool Editable { get { return editable; } set { editable = value; Changed(); } }
    public bool ReadOnly { get { return readOnly; } set { readOnly = value; Changed(); } }
    public bool AutoSelectAllInEditor { get; set; } = true;
    public bool ImmediateUpdateRowPosition { get; set; } = true;
    public bool AllowIncrementalSearch { get; set; }

    private void Changed()
    {
      if (view == null) return;
      if (!view.Editable) view.HideEditor();
      view.Invalidate();
    }
  }
}
