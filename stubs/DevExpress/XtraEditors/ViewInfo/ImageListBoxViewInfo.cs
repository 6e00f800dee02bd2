// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Windows.Forms;

namespace DevExpress.XtraEditors.ViewInfo
{
    public class ImageListBoxViewInfo : BaseListBoxViewInfo
    {
        public ImageListBoxViewInfo(BaseImageListBoxControl owner) : base(owner) { }

        public new BaseImageListBoxControl OwnerControl { get { return (BaseImageListBoxControl)base.OwnerControl; } }

        protected internal override int ImageWidth
        {
            get { ImageList images = OwnerControl.ImageList as ImageList; return images == null ? 0 : images.ImageSize.Width + 2; }
        }
    }
}
