// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Windows.Forms;

namespace DevExpress.XtraBars.Controls
{
  // The drop-down window of a sub menu or popup menu.
  public class CustomControl : ToolStripDropDownMenu
  {
    ToolStripItem placeholder;

    // Shown while the menu has no links yet, so the owning item still opens (links may be made
    // just before the menu opens).
    internal ToolStripItem Placeholder => placeholder ?? (placeholder = new ToolStripMenuItem { Enabled = false });

    public void LayoutChanged()
    {
      PerformLayout();
      Invalidate();
    }
  }
}
