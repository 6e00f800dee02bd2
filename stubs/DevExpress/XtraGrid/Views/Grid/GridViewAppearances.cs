// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using DevExpress.Utils;

namespace DevExpress.XtraGrid.Views.Grid
{
  public class GridViewAppearances
  {
    public AppearanceObject Row { get; } = new AppearanceObject();
    public AppearanceObject FocusedRow { get; } = new AppearanceObject();
    public AppearanceObject FocusedCell { get; } = new AppearanceObject();
    public AppearanceObject SelectedRow { get; } = new AppearanceObject();
    public AppearanceObject GroupRow { get; } = new AppearanceObject();
    public AppearanceObject HeaderPanel { get; } = new AppearanceObject();
    public AppearanceObject Empty { get; } = new AppearanceObject();
  }
}
