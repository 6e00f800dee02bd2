// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Windows.Forms;

namespace DevExpress.XtraBars.Utils
{
  // Something docked in a bar dock control; BarControl is the control shown there, and setting it
  // to null takes it out of its dock.
  public interface IDockableObject
  {
    Control BarControl { get; set; }
  }
}
