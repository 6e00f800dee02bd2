// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Drawing
{
    // Draws an Image edit value in the bounds, as the item's SizeMode says.
    public class PictureEditPainter : BaseEditPainter
    {
        protected override void DrawContent(ControlGraphicsInfoArgs info)
        {
            Image img = info.ViewInfo.EditValue as Image;
            if (img == null) return;
            Rectangle b = info.ViewInfo.Bounds;
            PictureSizeMode mode = ((RepositoryItemPictureEdit)info.ViewInfo.Item).SizeMode;
            if (mode == PictureSizeMode.Stretch) { info.Graphics.DrawImage(img, b); return; }
            // Unlike the library, StretchHorizontal and StretchVertical draw at natural size here.
            Size s = img.Size;
            if (mode == PictureSizeMode.Zoom || (mode == PictureSizeMode.Squeeze && (s.Width > b.Width || s.Height > b.Height)))
            {
                double k = Math.Min((double)b.Width / s.Width, (double)b.Height / s.Height);
                s = new Size((int)(s.Width * k), (int)(s.Height * k));
            }
            Rectangle r = new Rectangle(b.X + (b.Width - s.Width) / 2, b.Y + (b.Height - s.Height) / 2, s.Width, s.Height);
            Region clip = info.Graphics.Clip;
            info.Graphics.SetClip(b);
            info.Graphics.DrawImage(img, r);
            info.Graphics.Clip = clip;
        }
    }
}
