using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Devart.Shell.Controls
{
  // A busy indicator: spokes around a circle, the highlighted spoke turning while Active.
  public class LoadingCircle : Control
  {
    public enum StylePresets
    {
      Custom,
      MacOSX
    }

    private readonly Timer timer = new Timer();
    private int position;
    private int numberSpoke = 12;
    private Color color = Color.DarkGray;
    private StylePresets stylePreset = StylePresets.Custom;

    public LoadingCircle()
    {
      // Double buffering with all painting in WM_PAINT keeps each tick from flickering.
      // ResizeRedraw repaints on resize, because the spokes are centred on the control.
      SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint |
        ControlStyles.SupportsTransparentBackColor | ControlStyles.ResizeRedraw, true);
      InnerCircleRadius = 8;
      OuterCircleRadius = 18;
      SpokeThickness = 4;
      RotationSpeed = 80;
      // Each tick moves the highlighted spoke one step, wrapping at NumberSpoke. Ticks come only
      // while Active.
      timer.Tick += delegate { position = (position + 1) % NumberSpoke; Invalidate(); };
    }

    public int InnerCircleRadius { get; set; }
    public int OuterCircleRadius { get; set; }
    public int SpokeThickness { get; set; }

    public Color Color
    {
      get { return color; }
      set { color = value; Invalidate(); }
    }

    public int NumberSpoke
    {
      get { return numberSpoke; }
      // At least one spoke, so the modulo here, in the tick and in OnPaint never divides by zero.
      // The position is brought back into range of the new count.
      set { numberSpoke = Math.Max(1, value); position %= numberSpoke; Invalidate(); }
    }

    // Milliseconds between two steps of the turning spoke.
    public int RotationSpeed
    {
      get { return timer.Interval; }
      // Timer.Interval rejects values below 1, so they are raised to 1.
      set { timer.Interval = Math.Max(1, value); }
    }

    public bool Active
    {
      get { return timer.Enabled; }
      set { timer.Enabled = value; Invalidate(); }
    }

    // A preset sets the radii, spoke count and thickness and the speed together.
    public StylePresets StylePreset
    {
      get { return stylePreset; }
      set
      {
        // Custom changes no other setting and keeps the current ones.
        stylePreset = value;
        if (value == StylePresets.MacOSX)
        {
          InnerCircleRadius = 5;
          OuterCircleRadius = 11;
          NumberSpoke = 12;
          SpokeThickness = 2;
          RotationSpeed = 100;
        }
        Invalidate();
      }
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
      PointF center = new PointF(Width / 2f, Height / 2f);
      for (int i = 0; i < NumberSpoke; i++)
      {
        // Spoke i lies at 2πi/n. Angle 0 points right, and angles grow clockwise because screen y
        // runs down.
        double angle = 2 * Math.PI * i / NumberSpoke;
        // The spoke at the current position is darkest; the ones behind it fade out.
        int age = (position - i + NumberSpoke) % NumberSpoke;
        // With 12 spokes, age 0 gives alpha 255 and age 11 gives 255 - 2200/12 = 72. When
        // inactive, every spoke is drawn at 60.
        int alpha = Active ? 255 - age * 200 / NumberSpoke : 60;
        using (Pen pen = new Pen(Color.FromArgb(alpha, color), SpokeThickness))
        {
          pen.StartCap = pen.EndCap = LineCap.Round;
          e.Graphics.DrawLine(pen,
            center.X + (float)(InnerCircleRadius * Math.Cos(angle)), center.Y + (float)(InnerCircleRadius * Math.Sin(angle)),
            center.X + (float)(OuterCircleRadius * Math.Cos(angle)), center.Y + (float)(OuterCircleRadius * Math.Sin(angle)));
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      // The timer lives and dies with the control.
      if (disposing)
        timer.Dispose();
      base.Dispose(disposing);
    }
  }
}
