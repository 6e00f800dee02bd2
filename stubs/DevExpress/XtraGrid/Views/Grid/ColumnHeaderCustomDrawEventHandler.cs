// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;

namespace DevExpress.XtraGrid.Views.Grid
{
  public delegate void ColumnHeaderCustomDrawEventHandler(object sender, ColumnHeaderCustomDrawEventArgs e);

  // A column header about to be painted; a handler that paints it sets Handled.
  public class ColumnHeaderCustomDrawEventArgs : EventArgs
  {
    public ColumnHeaderCustomDrawEventArgs(GraphicsCache cache, ObjectPainter painter, GridColumnInfoArgs info)
    {
      Cache = cache;
      Painter = painter;
      Info = info;
    }

    public GraphicsCache Cache { get; private set; }
    public Graphics Graphics { get { return Cache.Graphics; } }
    public ObjectPainter Painter { get; private set; }
    public GridColumnInfoArgs Info { get; private set; }
    public GridColumn Column { get { return Info.Column; } }
    public Rectangle Bounds { get { return Info.Bounds; } }
    public AppearanceObject Appearance { get { return Info.Appearance; } }
    public bool Handled { get; set; }
  }
}
