// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Windows.Forms;
using DevExpress.XtraBars.Controls;

namespace DevExpress.XtraBars
{
  public class BarCustomContainerItemLink : BarItemLink
  {
    internal BarCustomContainerItemLink(BarCustomContainerItem item) : base(item)
    {
    }

    // The drop-down that shows the container's links under this link.
    public CustomControl SubControl => (Tool as ToolStripDropDownItem)?.DropDown as CustomControl;
  }
}
