using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// Represents a group box that paints its caption through a back buffer using the current visual style.
  /// </summary>
  public class CustomGroupBox : GroupBox
  {
    /// <summary>
    /// Visual style to which this instance corresponds.
    /// </summary>
    private VisualStyleElement groupBoxElement;
    /// <summary>
    /// Visual styles renderer.
    /// </summary>
    private VisualStyleRenderer visualStyleRenderer;
    private string text;

    private IntPtr backDc;
    private IntPtr backHbm;
    private Size lastBufferSize;
    private Graphics backGraphics;

    private bool useThemeTextColor = true; //user not specify color
    private Color textColor;

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomGroupBox"/> class.
    /// </summary>
    public CustomGroupBox()
    {
      groupBoxElement = VisualStyleElement.Button.GroupBox.Normal;
      
      UpdateTextColor();
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Control"/> and its child controls and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        DestroyBackBuffer();
      }

      base.Dispose(disposing); 
    }

    /// <summary>
    /// Gets or sets the text associated with this control.
    /// </summary>
    /// <returns>The text associated with this control.</returns>
    public override string Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;            
            Invalidate();
        }
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.ForeColorChanged"/> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnForeColorChanged(EventArgs e)
    {
      base.OnForeColorChanged(e);
      
      useThemeTextColor = false;
      UpdateTextColor();
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.EnabledChanged"/> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnEnabledChanged(EventArgs e)
    {
      base.OnEnabledChanged(e);

      UpdateTextColor();

      Invalidate();
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
    protected override void OnPaint(PaintEventArgs e)
    {
      CheckBackBuffer();
      PaintEventArgs ee = new PaintEventArgs(backGraphics, e.ClipRectangle);

      //paint background to avoid screen flashing
      PaintBackground(backGraphics, e.ClipRectangle);

      //remove text and paint background and border
      string savedText = text;
      // The caption is blanked while the base paints so that only the frame and background are
      // drawn, then restored so Text keeps its value.
      text = String.Empty;
      base.OnPaint(ee);
      text = savedText;

      //paint text background
      SolidBrush brush = new SolidBrush(this.BackColor);

      SizeF sz = ee.Graphics.MeasureString(text, this.Font);
      // The caption box starts 6 pixels in from the left edge and is one pixel wider and taller
      // than the measured text, so the filled rectangle covers the frame line behind it.
      Rectangle textBounds = new Rectangle(6, 0, (int)sz.Width + 1, (int)sz.Height + 1);

      ee.Graphics.FillRectangle(brush, textBounds);

      //paint text
      TextFormatFlags flags = TextFormatFlags.TextBoxControl
        | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform;

      if (!ShowKeyboardCues)
        flags |= TextFormatFlags.HidePrefix;

      TextRenderer.DrawText(ee.Graphics, text, Font, textBounds, textColor, flags);

      //draw backBuffer
      Bitmap bitmap = Image.FromHbitmap(backHbm);
      e.Graphics.DrawImage(bitmap, 0, 0);

      brush.Dispose();
      bitmap.Dispose();
    }

    /// <summary>
    /// Paints the background to avoid screen flashing.
    /// </summary>
    /// <param name="g">The Graphics object to paint on.</param>
    /// <param name="bounds">Paint bounds.</param>
    protected virtual void PaintBackground(Graphics g, Rectangle bounds)
    {
      SolidBrush brush = new SolidBrush(this.BackColor);
      g.FillRectangle(brush, bounds);
      brush.Dispose();
    }

    /// <summary>
    /// Processes Windows messages.
    /// </summary>
    /// <param name="m">The Windows <see cref="T:System.Windows.Forms.Message"/> to process.</param>
    protected override void WndProc(ref Message m)
    {
      if (m.Msg == (int)MsgID.WM_PAINT)
      {
        Rectangle updateRect = Rectangle.Empty;
        // When there is no update region the message falls through to the base handler, which
        // validates the window.
        if (Devart.Common.UnsafeNativeMethods.GetUpdateRect(Handle, ref updateRect, 0) != 0)
        {
          Devart.Common.NativeMethods.PAINTSTRUCT ps = new Devart.Common.NativeMethods.PAINTSTRUCT();
          IntPtr hdc = Devart.Common.UnsafeNativeMethods.BeginPaint(Handle, ref ps);

          if (hdc != IntPtr.Zero)
          {
            // An empty update rectangle is treated as a request to repaint the whole control.
            if (updateRect == Rectangle.Empty)
              updateRect = new Rectangle(Point.Empty, Size);

            Graphics g = Graphics.FromHdc(hdc);
            PaintEventArgs e = new PaintEventArgs(g, updateRect);
            OnPaint(e);
            g.Dispose();
          }
          Devart.Common.UnsafeNativeMethods.EndPaint(Handle, ref ps);
          m.Result = new IntPtr(0);
          return;
        }
      }

      // Background erasing is skipped because OnPaint fills the background itself; erasing here
      // would make the control flash.
      if (m.Msg == (int)MsgID.WM_ERASEBKGND)
      {
        m.Result = new IntPtr(0);
        return; 
      }

      if (m.Msg == (int) MsgID.WM_THEMECHANGED)
      {
        UpdateTextColor();
      }

      base.WndProc(ref m);
    }

    private void CheckBackBuffer()
    {
      // The buffer is created on first paint or after it was destroyed; afterwards it only grows
      // and never shrinks.
      if (lastBufferSize == Size.Empty || backDc == IntPtr.Zero)
      {
        InitBackBuffer(Width, Height);
      }
      else
      {
        int newWidth = Width;
        int newHeight = Height;

        bool recreateBackBuffer = false;
        if (Width > lastBufferSize.Width)
        {
          // Growing with 50 pixels of slack avoids recreating the bitmap on every pixel of a
          // resize drag; for example, a width of 300 over a 250 buffer gives a new width of 350.
          newWidth = Width + 50;
          recreateBackBuffer = true;
        }
        if (Height > lastBufferSize.Height)
        {
          newHeight = Height + 50;
          recreateBackBuffer = true;
        }

        if (recreateBackBuffer)
          InitBackBuffer(newWidth, newHeight);
      }
    }

    private void InitBackBuffer(int width, int height)
    {
      // Any old buffer is released first so its GDI handles are not leaked when the size grows.
      if (backDc != IntPtr.Zero)
        DestroyBackBuffer();

      // The memory DC and bitmap are made compatible with the window's screen DC, so the final
      // blit needs no format conversion.
      IntPtr screenDc = Devart.Common.UnsafeNativeMethods.GetDC(Handle);
      backDc = Devart.Common.UnsafeNativeMethods.CreateCompatibleDC(screenDc);
      backHbm = Devart.Common.UnsafeNativeMethods.CreateCompatibleBitmap(screenDc, width, height);
      lastBufferSize = new Size(width, height);

      Devart.Common.UnsafeNativeMethods.ReleaseDC(Handle, screenDc);
      Devart.Common.UnsafeNativeMethods.SelectObject(backDc, backHbm);
      backGraphics = Graphics.FromHdc(backDc);
    }

    private void DestroyBackBuffer()
    {
      // The Graphics is disposed before its DC is deleted, and the DC before the bitmap selected
      // into it.
      if (backGraphics != null)
      {
        backGraphics.Dispose();
        backGraphics = null;
      }
      if (backDc != IntPtr.Zero)
      {
        Devart.Common.UnsafeNativeMethods.DeleteDC(backDc);
        backDc = IntPtr.Zero;
      }
      if (backHbm != IntPtr.Zero)
      {
        Devart.Common.UnsafeNativeMethods.DeleteObject(backHbm);
        backHbm = IntPtr.Zero;
      }
    }

    private void InitializeRenderer(int state)
    {
      if (visualStyleRenderer == null)
        visualStyleRenderer = new VisualStyleRenderer(groupBoxElement.ClassName, groupBoxElement.Part, state);
      else
        visualStyleRenderer.SetParameters(groupBoxElement.ClassName, groupBoxElement.Part, state);
    }

    private void UpdateTextColor()
    {
      if (Enabled)
      {
        // The theme color is used only while the user has not set ForeColor; once ForeColor
        // changes, useThemeTextColor stays false.
        if (Application.RenderWithVisualStyles && useThemeTextColor)
        {
          GroupBoxState state = Enabled ? GroupBoxState.Normal : GroupBoxState.Disabled;
          InitializeRenderer((int)state);
          textColor = visualStyleRenderer.GetColor(ColorProperty.TextColor);
        }
        else
          textColor = ForeColor;
      }
      else
        textColor = DisabledTextColor(BackColor);
    }

    /// <summary>
    /// On a background darker than the system control color, a darkened back color is used so the
    /// disabled caption stays visible; otherwise ControlDark is used.
    /// </summary>
    private static Color DisabledTextColor(Color backColor)
    {
      Color foreColor = SystemColors.ControlDark;

      if (CustomGroupBox.GetLuminocity(backColor) < CustomGroupBox.GetLuminocity(SystemColors.Control))
        foreColor = ControlPaint.Dark(backColor);

      return foreColor;
    }

    /// <summary>
    /// This maps (max + min) of the RGB channels from the range 0..510 onto 0..240, rounded; for
    /// example, white gives (510*240+255)/510 = 240 and black gives 0.
    /// </summary>
    private static int GetLuminocity(Color col)
    {
      int max = Math.Max(Math.Max(col.R, col.G), col.B);
      int min = Math.Min(Math.Min(col.R, col.G), col.B);

      return (((max + min) * 240) + 255) / 510;
    }
  }
}
