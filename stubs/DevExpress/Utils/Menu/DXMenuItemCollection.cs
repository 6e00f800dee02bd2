// Stand-in for DevExpress Utils (not available here), written from its callers.
using System.Collections.ObjectModel;

namespace DevExpress.Utils.Menu
{
    public class DXMenuItemCollection : Collection<DXMenuItem>
    {
    }
}
