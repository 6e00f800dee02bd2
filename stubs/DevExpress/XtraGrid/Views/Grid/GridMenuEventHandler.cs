// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Drawing;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Views.Grid
{
  public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);

  // A grid menu about to open at Point (grid control coordinates); clearing Allow cancels it.
  public class GridMenuEventArgs : EventArgs
  {
    public GridMenuEventArgs(GridViewMenu menu, GridMenuType menuType, Point point, GridHitInfo hitInfo)
    {
      Menu = menu;
      MenuType = menuType;
      Point = point;
      HitInfo = hitInfo;
    }

    public GridViewMenu Menu { get; set; }
    public GridMenuType MenuType { get; private set; }
    public Point Point { get; private set; }
    public GridHitInfo HitInfo { get; private set; }
    public bool Allow { get; set; } = true;
  }
}
