// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
namespace DevExpress.XtraTreeList
{
  // How a tree list is drawn: check boxes before the nodes, the column headers, the grid lines.
  public class TreeListOptionsView
  {
    public bool ExpandButtonCentered { get; set; } = true;
    public bool ShowIndicator { get; set; } = true;
    public bool ShowCheckBoxes { get; set; }
    public bool ShowColumns { get; set; } = true;
    public bool ShowHorzLines { get; set; } = true;
    public bool ShowVertLines { get; set; } = true;
  }

  // Which context menus a tree list offers.
  public class TreeListOptionsMenu
  {
    public bool EnableColumnMenu { get; set; } = true;
    public bool EnableFooterMenu { get; set; } = true;
  }

  // Whether the cells of a tree list can be edited, and how keys and checks act.
  public class TreeListOptionsBehavior
  {
    public bool Editable { get; set; } = true;
    // Typing letters moves the focus to the next node whose first column starts with them.
    public bool AllowIncrementalSearch { get; set; }
    // A click on an Indeterminate check box leaves it Indeterminate (else it becomes Checked).
    public bool AllowIndeterminateCheckState { get; set; }
    public bool AutoSelectAllInEditor { get; set; } = true;
    public bool ResizeNodes { get; set; } = true;
    public bool ShowToolTips { get; set; } = true;
  }

  // With MultiSelect, Ctrl+click adds nodes to the selection and Shift+click selects a range.
  public class TreeListOptionsSelection
  {
    public bool MultiSelect { get; set; }
    // The focused look is drawn on the focused cell only, not on the whole focused row.
    public bool InvertSelection { get; set; }
  }
}
