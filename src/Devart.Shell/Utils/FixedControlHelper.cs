using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell.Utils
{
  // For controls that must keep exactly the bounds they are given: after SetBoundsCore, tells
  // whether the control ended up elsewhere (its parent's layout or a size limit moved it) and
  // fills x, y, width, height with the bounds to restore through UpdateBounds.
  public static class FixedControlHelper
  {
    public static bool NeedBoundsUpdating(Control control, ref int x, ref int y, ref int width, ref int height, BoundsSpecified specified)
    {
      Rectangle actual = control.Bounds;
      if ((specified & BoundsSpecified.X) == 0) x = actual.X;
      if ((specified & BoundsSpecified.Y) == 0) y = actual.Y;
      if ((specified & BoundsSpecified.Width) == 0) width = actual.Width;
      if ((specified & BoundsSpecified.Height) == 0) height = actual.Height;
      return actual != new Rectangle(x, y, width, height);
    }
  }
}
