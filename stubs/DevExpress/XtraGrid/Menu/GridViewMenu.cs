// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base.Menu;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid.Menu
{
  // A menu of a grid view; each item's Tag is the GridStringId naming its command.
  public class GridViewMenu : BaseViewMenu
  {
    public GridViewMenu(GridView view) : base(view) { View = view; }

    public GridView View { get; private set; }

    internal DXMenuItem Add(GridStringId id, string caption, bool enabled, bool beginGroup, Action action)
    {
      DXMenuItem item = new DXMenuItem(caption, (s, e) => action());
      item.Tag = id;
      item.Enabled = enabled;
      item.BeginGroup = beginGroup;
      Items.Add(item);
      return item;
    }
  }
}
