using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.Utils.Menu;

namespace Devart.Shell
{
  public class BarDropDownItem : BarButtonItem
  {
    public BarDropDownItem()
			: base()
		{
      // DropDown style gives the button a separate arrow part that opens the attached drop-down
      // control.
      ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
      PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
		}

    /// <summary>
    /// Gets a value indicating whether an end user can click the current link to show associated drop-down link.
    /// </summary>
    public override bool CanDown
    {
      get
      {
        // Always true, so the drop-down can be opened from the button itself.
        return true;
      }
    }
  }
}
