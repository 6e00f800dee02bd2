// Stand-in for DevExpress XtraTreeList (not available here), written from its callers.
using System;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  // Lets a handler paint a cell itself (Handled = true) or change the text and look it is painted with.
  public class CustomDrawNodeCellEventArgs : EventArgs
  {
    public CustomDrawNodeCellEventArgs(Graphics graphics, Rectangle bounds, TreeListNode node, TreeListColumn column, object value, string text, AppearanceObject appearance, bool focused)
    {
      Graphics = graphics; Bounds = bounds; Node = node; Column = column; CellValue = value; CellText = text; Appearance = appearance; Focused = focused;
    }
    public Graphics Graphics { get; private set; }
    public Rectangle Bounds { get; private set; }
    public TreeListNode Node { get; private set; }
    public TreeListColumn Column { get; private set; }
    public object CellValue { get; private set; }
    public string CellText { get; set; }
    public AppearanceObject Appearance { get; private set; }
    public bool Focused { get; private set; }
    // The cell's editor view: its ContentRect is where the text goes.
    public CellEditViewInfo EditViewInfo { get { return new CellEditViewInfo(Bounds); } }
    public bool Handled { get; set; }
  }

  public class CellEditViewInfo
  {
    internal CellEditViewInfo(Rectangle bounds) { Bounds = bounds; }
    public Rectangle Bounds { get; private set; }
    public Rectangle ContentRect { get { return Rectangle.Inflate(Bounds, -2, 0); } }
  }

  public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);
}
