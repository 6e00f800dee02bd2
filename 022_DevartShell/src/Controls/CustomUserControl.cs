/*
 * User control that starts out double buffered and makes the DoubleBuffered switch public to
 * callers.
 */
using System.Windows.Forms;

namespace Devart.Shell.Controls
{
  public class CustomUserControl : UserControl
  {
    public CustomUserControl()
    {
      DoubleBuffered = true;
    }

    public bool DoubleBuffered
    {
      get { return base.DoubleBuffered; }
      set { base.DoubleBuffered = value; }
    }
  }
}
