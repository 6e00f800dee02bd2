// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
  // Flat image button; as a toggle button each click flips Pushed.
  [ToolboxItem(false)]
  public class ButtonWithStyle : Control
  {
    private bool pushed;
    private Image image;
    private bool hot;

    public ButtonWithStyle()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
    }

    public ButtonStyle ButtonStyle { get; set; }
    public VisualStyle Style { get; set; }

    public bool Pushed
    {
      get { return pushed; }
      set { pushed = value; Invalidate(); }
    }

    public Image Image
    {
      get { return image; }
      set { image = value; Invalidate(); }
    }

    protected override void OnClick(EventArgs e)
    {
      if (ButtonStyle == ButtonStyle.ToggleButton)
        Pushed = !pushed;
      base.OnClick(e);
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      hot = true;
      Invalidate();
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      hot = false;
      Invalidate();
      base.OnMouseLeave(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      Graphics g = e.Graphics;
      if (pushed || hot)
      {
        g.FillRectangle(pushed ? SystemBrushes.ControlLight : SystemBrushes.ControlLightLight, ClientRectangle);
        g.DrawRectangle(SystemPens.Highlight, 0, 0, Width - 1, Height - 1);
      }
      if (image != null)
        g.DrawImage(image, (Width - image.Width) / 2, (Height - image.Height) / 2, image.Width, image.Height);
      else
        TextRenderer.DrawText(g, Text, Font, ClientRectangle, ForeColor);
    }
  }
}
