// Stand-in for DevExpress XtraBars (not available here), written from its callers.
using DevExpress.XtraBars.Utils;

namespace DevExpress.XtraBars.Helpers.Docking
{
  public class DockRowObject
  {
    internal DockRowObject(IDockableObject dockable)
    {
      Dockable = dockable;
    }

    public IDockableObject Dockable { get; }
  }
}
