// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using DevExpress.Utils;

namespace DevExpress.XtraTreeList
{
  // The looks of a tree list's rows: Row for every row, FocusedRow over it for the focused one.
  public class TreeListAppearanceCollection
  {
    public TreeListAppearanceObject Row { get; } = new TreeListAppearanceObject();
    public TreeListAppearanceObject FocusedRow { get; } = new TreeListAppearanceObject();
  }

  // A row appearance; its Options also tell whether the row's image and border color are in force.
  public class TreeListAppearanceObject : AppearanceObject
  {
    public TreeListAppearanceObject() { Options = new TreeListAppearanceOptions(this); }
    public new TreeListAppearanceOptions Options { get; private set; }
  }

  public class TreeListAppearanceOptions : AppearanceOptions
  {
    internal TreeListAppearanceOptions(AppearanceObject owner) : base(owner) { }
    public bool UseImage { get; set; } = true;
  }
}
