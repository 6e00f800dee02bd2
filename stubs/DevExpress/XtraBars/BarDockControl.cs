// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Helpers.Docking;

namespace DevExpress.XtraBars
{
  // A docked strip of the form edge that holds the bars docked there, row by row; it sizes itself
  // to its rows.
  public class BarDockControl : Control
  {
    Control hookedParent;

    public BarDockControl()
    {
      SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
      TabStop = false;
      BackColor = SystemColors.Control;
    }

    public BarManager Manager { get; internal set; }

    // With Options.UseBorderColor the dock area is framed in BorderColor.
    public DevExpress.Utils.AppearanceObject Appearance { get; } = new DevExpress.Utils.AppearanceObject();

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (Appearance.Options.UseBorderColor && Width > 0 && Height > 0)
        using (Pen pen = new Pen(Appearance.BorderColor))
          e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
    }

    bool Vertical => Dock == DockStyle.Left || Dock == DockStyle.Right;

    // The rows of bars, ordered by DockRow and, within a row, by DockCol.
    public List<DockRow> Rows
    {
      get
      {
        List<DockRow> rows = new List<DockRow>();
        foreach (List<Bar> row in BuildRows())
        {
          DockRow dockRow = new DockRow();
          foreach (Bar bar in row)
            dockRow.Add(new DockRowObject(bar));
          rows.Add(dockRow);
        }
        return rows;
      }
    }

    List<List<Bar>> BuildRows()
    {
      List<Bar> bars = new List<Bar>();
      foreach (Control control in Controls)
      {
        Bar bar = control.Tag as Bar;
        if (bar != null && control is ToolStrip)
          bars.Add(bar);
      }
      bars.Sort((a, b) => a.DockRow != b.DockRow ? a.DockRow.CompareTo(b.DockRow) : a.DockCol.CompareTo(b.DockCol));
      List<List<Bar>> rows = new List<List<Bar>>();
      List<Bar> current = null;
      int currentRow = int.MinValue;
      foreach (Bar bar in bars)
      {
        // A bar that takes the whole row never shares it.
        bool whole = bar.OptionsBar.UseWholeRow;
        if (current == null || bar.DockRow != currentRow || whole || current[0].OptionsBar.UseWholeRow)
        {
          current = new List<Bar>();
          rows.Add(current);
          currentRow = bar.DockRow;
        }
        current.Add(bar);
      }
      return rows;
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      base.OnLayout(levent);
      int offset = 0;
      List<List<Bar>> rows = BuildRows();
      for (int r = 0; r < rows.Count; r++)
      {
        int position = 0, thickness = 0;
        for (int c = 0; c < rows[r].Count; c++)
        {
          Bar bar = rows[r][c];
          ToolStrip strip = bar.Strip;
          if (Vertical)
          {
            if (bar.OptionsBar.UseWholeRow)
              strip.SetBounds(offset, 0, Thickness(strip, true), Height);
            else
              strip.Location = new Point(offset, position);
            position += strip.Height;
            thickness = Math.Max(thickness, strip.Width);
          }
          else
          {
            if (bar.OptionsBar.UseWholeRow)
              strip.SetBounds(0, offset, Width, Thickness(strip, false));
            else
              strip.Location = new Point(position, offset);
            position += strip.Width;
            thickness = Math.Max(thickness, strip.Height);
          }
        }
        offset += thickness;
      }
      if (Vertical && Width != offset)
        Width = offset;
      else if (!Vertical && Height != offset)
        Height = offset;
    }

    // The height (width when vertical) a strip needs for its tallest item.
    static int Thickness(ToolStrip strip, bool vertical)
    {
      int size = 16;
      foreach (ToolStripItem item in strip.Items)
        if (item.Available)
        {
          Size preferred = item.GetPreferredSize(Size.Empty);
          size = Math.Max(size, vertical ? preferred.Width + item.Margin.Horizontal : preferred.Height + item.Margin.Vertical);
        }
      return size + (vertical ? strip.Padding.Horizontal : strip.Padding.Vertical);
    }

    protected override void OnParentChanged(EventArgs e)
    {
      base.OnParentChanged(e);
      if (hookedParent != null)
        hookedParent.ControlAdded -= Parent_ControlAdded;
      hookedParent = Parent;
      if (hookedParent != null)
      {
        hookedParent.ControlAdded += Parent_ControlAdded;
        Manager?.OrderDockControls(hookedParent);
      }
    }

    // Controls docked later must not take the edge from the bars.
    void Parent_ControlAdded(object sender, ControlEventArgs e)
    {
      if (!(e.Control is BarDockControl))
        Manager?.OrderDockControls(hookedParent);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (e.Button == MouseButtons.Right)
        Manager?.ShowContextMenu(this, PointToScreen(e.Location));
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && hookedParent != null)
      {
        hookedParent.ControlAdded -= Parent_ControlAdded;
        hookedParent = null;
      }
      base.Dispose(disposing);
    }
  }
}
