// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
  // Draggable bar between two groups of a sequence; dragging moves space from one to the other.
  [ToolboxItem(false)]
  public class ResizeBar : Control
  {
    private readonly TabGroupSequence sequence;
    private readonly int index;
    private Point dragStart;
    private bool dragging;

    internal ResizeBar(TabGroupSequence sequence, int index)
    {
      this.sequence = sequence;
      this.index = index;
      BackColor = SystemColors.Control;
      Cursor = sequence.Vertical ? Cursors.HSplit : Cursors.VSplit;
    }

    internal int Index { get { return index; } }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      if (e.Button == MouseButtons.Left)
      {
        dragging = true;
        dragStart = PointToScreen(e.Location);
        Capture = true;
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      if (!dragging)
        return;
      Point now = PointToScreen(e.Location);
      int delta = sequence.Vertical ? now.Y - dragStart.Y : now.X - dragStart.X;
      if (delta != 0 && sequence.MoveSpace(index, delta))
        dragStart = now;
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (dragging)
      {
        dragging = false;
        Capture = false;
        sequence.OnResizeFinished();
      }
    }
  }
}
