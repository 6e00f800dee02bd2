// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
namespace DevExpress.XtraTreeList
{
  // How a tree list is drawn.
  public class TreeListOptionsView
  {
    public bool ExpandButtonCentered { get; set; } = true;
    public bool ShowIndicator { get; set; } = true;
  }

  // Which context menus a tree list offers.
  public class TreeListOptionsMenu
  {
    public bool EnableColumnMenu { get; set; } = true;
    public bool EnableFooterMenu { get; set; } = true;
  }

  // Whether the cells of a tree list can be edited at all.
  public class TreeListOptionsBehavior
  {
    public bool Editable { get; set; } = true;
  }
}
