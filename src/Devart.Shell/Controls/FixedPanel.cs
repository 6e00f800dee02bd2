using System.Windows.Forms;
using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
  // A layout panel of the dialogs that keeps exactly the bounds it is given (see FixedControlHelper).
  public class FixedPanel : Panel
  {
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      base.SetBoundsCore(x, y, width, height, specified);
      if (FixedControlHelper.NeedBoundsUpdating(this, ref x, ref y, ref width, ref height, specified))
        UpdateBounds(x, y, width, height);
    }
  }
}
