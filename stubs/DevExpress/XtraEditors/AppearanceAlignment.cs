// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    // Turns an appearance's text alignment into a Windows Forms content alignment.
    internal static class AppearanceAlignment
    {
        public static ContentAlignment ToContentAlignment(TextOptions options, ContentAlignment defaultAlignment)
        {
            int col = options.HAlignment == HorzAlignment.Near ? 0 : options.HAlignment == HorzAlignment.Center ? 1 : options.HAlignment == HorzAlignment.Far ? 2 : -1;
            int row = options.VAlignment == VertAlignment.Top ? 0 : options.VAlignment == VertAlignment.Center ? 1 : options.VAlignment == VertAlignment.Bottom ? 2 : -1;
            int defCol, defRow;
            switch (defaultAlignment)
            {
                case ContentAlignment.TopLeft: defRow = 0; defCol = 0; break;
                case ContentAlignment.MiddleLeft: defRow = 1; defCol = 0; break;
                default: defRow = 1; defCol = 1; break;
            }
            if (col < 0) col = defCol;
            if (row < 0) row = defRow;
            return (ContentAlignment)(1 << (row * 4 + col));
        }
    }
}
