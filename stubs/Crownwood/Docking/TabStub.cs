// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

namespace Crownwood.DotNetMagic.Docking
{
  // Strip of buttons, one per auto-hidden content; clicking or hovering slides the content out.
  [ToolboxItem(false)]
  public class TabStub : Control
  {
    private readonly AutoHidePanel panel;
    private readonly TabPageCollection pages = new TabPageCollection();
    private int hover = -1;

    internal TabStub(AutoHidePanel panel)
    {
      this.panel = panel;
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
      pages.Inserted = delegate { Invalidate(); };
      pages.Removed = delegate { Invalidate(); };
    }

    public TabPageCollection TabPages { get { return pages; } }

    private bool Vertical { get { return panel.Dock == DockStyle.Left || panel.Dock == DockStyle.Right; } }

    private Rectangle ButtonRect(int index)
    {
      int pos = 2;
      for (int i = 0; i < index; i++)
        pos += ButtonLength(i) + 2;
      int length = ButtonLength(index);
      return Vertical ? new Rectangle(1, pos, Width - 2, length) : new Rectangle(pos, 1, length, Height - 2);
    }

    private int ButtonLength(int index)
    {
      return TextRenderer.MeasureText(pages[index].Title, Font).Width + 24;
    }

    private int IndexAt(Point point)
    {
      for (int i = 0; i < pages.Count; i++)
        if (ButtonRect(i).Contains(point))
          return i;
      return -1;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      for (int i = 0; i < pages.Count; i++)
      {
        Rectangle r = ButtonRect(i);
        e.Graphics.FillRectangle(i == hover ? SystemBrushes.ControlLightLight : SystemBrushes.Control, r);
        e.Graphics.DrawRectangle(SystemPens.ControlDark, r);
        Image image = pages[i].DisplayImage(null);
        if (image != null)
          e.Graphics.DrawImage(image, new Rectangle(r.X + 2, r.Y + 2, 16, 16));
        using (StringFormat format = new StringFormat())
        {
          if (Vertical)
            format.FormatFlags = StringFormatFlags.DirectionVertical;
          RectangleF textRect = Vertical ? new RectangleF(r.X, r.Y + 20, r.Width, r.Height - 20) : new RectangleF(r.X + 20, r.Y + 3, r.Width - 20, r.Height - 3);
          e.Graphics.DrawString(pages[i].Title, Font, SystemBrushes.ControlText, textRect, format);
        }
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      int index = IndexAt(e.Location);
      if (index != hover)
      {
        hover = index;
        Invalidate();
        if (index >= 0)
          panel.OnPageOver(this, index);
      }
    }

    protected override void OnMouseLeave(System.EventArgs e)
    {
      base.OnMouseLeave(e);
      hover = -1;
      Invalidate();
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown(e);
      int index = IndexAt(e.Location);
      if (index >= 0)
        panel.OnPageClicked(this, index);
    }
  }
}
