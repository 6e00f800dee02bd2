// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Columns;

namespace DevExpress.XtraGrid.Drawing
{
  // A column header to paint: its column, bounds, caption and caption area.
  public class GridColumnInfoArgs : StyleObjectInfoArgs
  {
    public class HeaderLayout
    {
      public int StartRow { get; set; }
      public int RowCount { get; set; } = 1;
    }

    private Rectangle captionRect;

    public GridColumnInfoArgs(GridColumn column)
    {
      Column = column;
      Info = new HeaderLayout();
      if (column != null)
      {
        Caption = column.OptionsColumn.ShowCaption ? column.Caption : string.Empty;
        Appearance.Assign(column.AppearanceHeader);
      }
    }

    public GridColumn Column { get; private set; }
    public HeaderLayout Info { get; private set; }
    public string Caption { get; set; } = string.Empty;

    public Rectangle CaptionRect
    {
      get { return captionRect.IsEmpty ? new Rectangle(Bounds.X + 4, Bounds.Y + 2, Bounds.Width - 8, Bounds.Height - 4) : captionRect; }
      set { captionRect = value; }
    }
  }
}
