// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
    // Shows an Image edit value.
    public class RepositoryItemPictureEdit : RepositoryItem
    {
        internal static readonly EditorClassInfo PictureEditInfo = new EditorClassInfo("PictureEdit", typeof(PictureEdit), typeof(RepositoryItemPictureEdit), typeof(BaseEditViewInfo), new PictureEditPainter(), true);

        protected override EditorClassInfo EditorClassInfo { get { return PictureEditInfo; } }
        public PictureSizeMode SizeMode { get; set; }
        // Row height a grid gives this editor; 0 means the image height.
        public int CustomHeight { get; set; }

        public override string GetDisplayText(object editValue) { return string.Empty; }

        public override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            RepositoryItemPictureEdit source = item as RepositoryItemPictureEdit;
            if (source != null) { SizeMode = source.SizeMode; CustomHeight = source.CustomHeight; }
        }
    }
}
