// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
namespace DevExpress.XtraEditors
{
    public enum LineLocation { Default, Left, Right, Top, Bottom, Center }
}
