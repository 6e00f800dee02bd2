// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraGrid.Views.Base
{
  public delegate void RowObjectCustomDrawEventHandler(object sender, RowObjectCustomDrawEventArgs e);

  // A row element (a group row) about to be painted; a handler that paints it sets Handled.
  public class RowObjectCustomDrawEventArgs : EventArgs
  {
    public RowObjectCustomDrawEventArgs(GraphicsCache cache, ObjectPainter painter, ObjectInfoArgs info, AppearanceObject appearance, int rowHandle)
    {
      Cache = cache;
      Painter = painter;
      Info = info;
      Appearance = appearance;
      RowHandle = rowHandle;
    }

    public GraphicsCache Cache { get; private set; }
    public Graphics Graphics { get { return Cache.Graphics; } }
    public ObjectPainter Painter { get; private set; }
    public ObjectInfoArgs Info { get; private set; }
    public AppearanceObject Appearance { get; private set; }
    public int RowHandle { get; private set; }
    public Rectangle Bounds { get { return Info.Bounds; } }
    public bool Handled { get; set; }
  }
}
