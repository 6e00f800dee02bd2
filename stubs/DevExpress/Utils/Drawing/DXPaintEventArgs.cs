// Stand-in for DevExpress Utils (not available here), written from its callers.
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Drawing
{
    public class DXPaintEventArgs : PaintEventArgs
    {
        public DXPaintEventArgs(PaintEventArgs e) : base(e.Graphics, e.ClipRectangle)
        {
        }

        public DXPaintEventArgs(Graphics graphics, Rectangle clipRectangle) : base(graphics, clipRectangle)
        {
        }
    }
}
