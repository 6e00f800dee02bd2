// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid.Drawing
{
  // Paints a group row's expand box and text, indented by its level.
  public class GroupRowPainter : ObjectPainter
  {
    public override void DrawObject(ObjectInfoArgs e)
    {
      GridGroupRowInfo info = e as GridGroupRowInfo;
      Graphics g = e.Graphics;
      if (info == null || g == null) return;
      Rectangle b = info.Bounds;
      int x = b.X + info.Level * GridViewInfo.GroupLevelIndent;
      Rectangle box = new Rectangle(x + 3, b.Y + (b.Height - 9) / 2, 9, 9);
      AppearanceObject app = info.Appearance ?? AppearanceObject.ControlAppearance;
      Color fore = (info.State & ObjectState.Selected) != 0 && info.Appearance != null ? app.GetForeColor() : SystemColors.ControlText;
      g.FillRectangle(Brushes.White, box);
      g.DrawRectangle(e.Cache.GetPen(SystemColors.ControlDark), box);
      g.DrawLine(e.Cache.GetPen(Color.Black), box.X + 2, box.Y + 4, box.X + 6, box.Y + 4);
      if (!info.Expanded) g.DrawLine(e.Cache.GetPen(Color.Black), box.X + 4, box.Y + 2, box.X + 4, box.Y + 6);
      Rectangle text = new Rectangle(x + GridViewInfo.GroupLevelIndent, b.Y, b.Right - x - GridViewInfo.GroupLevelIndent, b.Height);
      TextRenderer.DrawText(g, info.GroupText, new Font(app.GetFont(), FontStyle.Bold), text, fore,
        TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
      g.DrawLine(e.Cache.GetPen(SystemColors.ControlDark), b.Left, b.Bottom - 1, b.Right, b.Bottom - 1);
    }
  }
}
