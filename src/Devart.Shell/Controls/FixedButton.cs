using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
  // A dialog button that keeps exactly the bounds it is given (see FixedControlHelper).
  public class FixedButton : SimpleButton
  {
    protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
    {
      base.SetBoundsCore(x, y, width, height, specified);
      if (FixedControlHelper.NeedBoundsUpdating(this, ref x, ref y, ref width, ref height, specified))
        UpdateBounds(x, y, width, height);
    }
  }
}
