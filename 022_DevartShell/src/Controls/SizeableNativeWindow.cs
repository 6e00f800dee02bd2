using System;
using System.Windows.Forms;
using System.Drawing;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// Provides a low-level encapsulation of a window handle and a window procedure.
  /// </summary>
  internal class SizeableNativeWindow : NativeWindow
  {
    /// <summary>
    /// Processes Windows messages.
    /// </summary>
    /// <param name="m">The Windows <see cref="T:System.Windows.Forms.Message"/> to process.</param>
    protected override void WndProc(ref Message m)
    {
      if (m.Msg == (int)MsgID.WM_SIZE)
      {
        // In WM_SIZE, the low word of LParam is the client width and the high word is the client
        // height.
        int sizeFull = m.LParam.ToInt32();

        int width = sizeFull & 0xffff;
        // The height is taken as the upper 16 bits; for example, LParam 0x01F40320 gives a width
        // of 800 and a height of 500.
        int height = sizeFull >> 16;

        // The size is stored before the event is raised so handlers read the new value; the
        // message still reaches the base handler afterwards.
        size = new Size(width, height);
        OnSizeChanged();
      }

      base.WndProc(ref m);
    }

    #region properties
    private Size size;

    /// <summary>
    /// Gets or sets the size of the client area of the window associated with this <see cref="T:System.Windows.Forms.NativeWindow"/>.
    /// </summary>
    public Size Size
    {
      get
      {
        return size;
      }
      set
      {
        size = value;
      }
    }
    #endregion

    #region events
    /// <summary>
    /// Occurs when the size of the client area of the window associated with this <see cref="T:System.Windows.Forms.NativeWindow"/> has changed.
    /// </summary>
    public event EventHandler SizeChanged;

    private void OnSizeChanged()
    {
      if (SizeChanged != null)
        SizeChanged(this, EventArgs.Empty);
    }
    #endregion
  }
}
