// Stand-in for DevExpress Utils (not available here), written from its callers.
namespace DevExpress.Utils.Menu
{
    // A menu entry that holds other entries.
    public class DXSubMenuItem : DXMenuItem
    {
        public DXSubMenuItem() : this("")
        {
        }

        public DXSubMenuItem(string caption) : base(caption)
        {
        }

        public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();
    }
}
