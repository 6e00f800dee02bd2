// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars.ViewInfo
{
  // The open popup windows of a bar manager (their Bounds are screen coordinates).
  public class BarPopupCollection : Collection<Control>
  {
  }
}
