// Stand-in for DevExpress XtraGrid (not available here), written from its callers.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraGrid.Scrolling
{
  // The grid's vertical position as a scroll bar: setting Value scrolls that row to the top.
  public class VCrkScrollBar : VScrollBar
  {
    private readonly GridControl grid;
    private bool syncing;

    public VCrkScrollBar(GridControl grid)
    {
      this.grid = grid;
      Visible = false;
      Width = 0;
      ValueChanged += OnValueChanged;
    }

    internal void Sync(int rowCount, int firstRow)
    {
      syncing = true;
      try
      {
        Maximum = Math.Max(rowCount - 1, 0);
        Value = Math.Max(0, Math.Min(firstRow, Maximum));
      }
      finally { syncing = false; }
    }

    private void OnValueChanged(object sender, EventArgs e)
    {
      if (!syncing) grid.Cells.ScrollToRow(Value);
    }
  }
}
