// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraGrid.Drawing
{
  // Paints a column header: raised face, caption and sort arrow.
  public class HeaderObjectPainter : ObjectPainter
  {
    public override void DrawObject(ObjectInfoArgs e)
    {
      GridColumnInfoArgs info = e as GridColumnInfoArgs;
      Graphics g = e.Graphics;
      if (info == null || g == null) return;
      Rectangle b = info.Bounds;
      Color back = info.State == ObjectState.Hot ? ControlPaint.Light(SystemColors.Control) : info.State == ObjectState.Pressed ? SystemColors.ControlDark : SystemColors.Control;
      g.FillRectangle(e.Cache.GetSolidBrush(back), b);
      ControlPaint.DrawBorder3D(g, b, Border3DStyle.RaisedInner);
      Rectangle text = info.CaptionRect;
      if (info.Column != null && info.Column.SortOrder != ColumnSortOrder.None && b.Width > 24)
      {
        int x = b.Right - 14, y = b.Y + b.Height / 2;
        Point[] tri = info.Column.SortOrder == ColumnSortOrder.Ascending
          ? new[] { new Point(x, y + 3), new Point(x + 8, y + 3), new Point(x + 4, y - 3) }
          : new[] { new Point(x, y - 3), new Point(x + 8, y - 3), new Point(x + 4, y + 3) };
        g.FillPolygon(e.Cache.GetSolidBrush(SystemColors.ControlDark), tri);
        text.Width = System.Math.Min(text.Width, x - text.X - 2);
      }
      TextRenderer.DrawText(g, info.Caption, info.Appearance.GetFont(), text, SystemColors.ControlText,
        TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
    }
  }
}
