// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Reflection;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    // A list box whose items show an image from ImageList before their text.
    public class BaseImageListBoxControl : BaseListBoxControl
    {
        object imageList;
        string imageIndexMember = string.Empty;

        protected override BaseStyleControlViewInfo CreateViewInfo() { return new ImageListBoxViewInfo(this); }

        // An ImageList the item image indexes point into.
        public object ImageList { get { return imageList; } set { imageList = value; RefreshItems(); } }
        // The property of a data item that holds its image index.
        public string ImageIndexMember { get { return imageIndexMember; } set { imageIndexMember = value ?? string.Empty; Invalidate(); } }

        // An ImageListBoxItem's ImageIndex, else the ImageIndexMember property of the item, else -1.
        public int GetItemImageIndex(object item)
        {
            ImageListBoxItem ii = item as ImageListBoxItem;
            if (ii != null) return ii.ImageIndex;
            if (item == null || imageIndexMember.Length == 0) return -1;
            PropertyInfo p = item.GetType().GetProperty(imageIndexMember);
            object v = p == null ? null : p.GetValue(item, null);
            return v == null ? -1 : Convert.ToInt32(v);
        }
    }
}
