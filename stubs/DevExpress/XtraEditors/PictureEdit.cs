// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    // Shows the Image in EditValue.
    public class PictureEdit : BaseEdit
    {
        protected override EditorClassInfo EditorClassInfo { get { return RepositoryItemPictureEdit.PictureEditInfo; } }
        public new RepositoryItemPictureEdit Properties { get { return (RepositoryItemPictureEdit)base.Properties; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            BaseEditViewInfo vi = Properties.CreateViewInfo();
            vi.EditValue = EditValue;
            vi.Bounds = ContentRect;
            using (GraphicsCache cache = new GraphicsCache(e.Graphics))
                Properties.CreatePainter().Draw(new ControlGraphicsInfoArgs(vi, cache, ContentRect));
            base.OnPaint(e);
        }
    }
}
