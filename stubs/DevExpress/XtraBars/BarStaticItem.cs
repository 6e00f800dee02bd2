// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraBars
{
  // A text label in a bar (a status label in the status bar).
  public class BarStaticItem : BarItem
  {
    BorderStyles border = BorderStyles.Default;
    StringAlignment textAlignment = StringAlignment.Center;

    public BorderStyles Border
    {
      get { return border; }
      set
      {
        border = value;
        Update();
      }
    }

    public StringAlignment TextAlignment
    {
      get { return textAlignment; }
      set
      {
        textAlignment = value;
        Update();
      }
    }

    internal override ToolStripItem CreateToolItem(BarItemLink link, LinkPlace place)
    {
      return place == LinkPlace.StatusBar ? new ToolStripStatusLabel() : new ToolStripLabel();
    }

    internal override void UpdateToolItem(BarItemLink link, ToolStripItem tool, LinkPlace place)
    {
      base.UpdateToolItem(link, tool, place);
      tool.TextAlign = textAlignment == StringAlignment.Near ? ContentAlignment.MiddleLeft
        : textAlignment == StringAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter;
      ToolStripStatusLabel label = tool as ToolStripStatusLabel;
      if (label != null)
        label.BorderSides = border == BorderStyles.NoBorder ? ToolStripStatusLabelBorderSides.None : ToolStripStatusLabelBorderSides.All;
    }
  }
}
