// Stand-in for DevExpress Utils (not available here), written from its callers.
namespace DevExpress.Utils
{
    public enum DefaultBoolean { True, False, Default }
}
