// Stand-in for DevExpress Utils (not available here), written from its callers.
namespace DevExpress.Utils
{
    public enum VertAlignment { Default, Top, Center, Bottom }
}
