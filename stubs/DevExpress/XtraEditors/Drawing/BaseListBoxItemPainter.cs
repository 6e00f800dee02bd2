// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Drawing
{
    public class BaseListBoxItemPainter
    {
        public virtual void DrawObject(ListBoxItemObjectInfoArgs e) { }
    }
}
