// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
    // Lets a handler draw one list item itself; setting Handled skips the default drawing.
    public class ListBoxDrawItemEventArgs : EventArgs
    {
        public ListBoxDrawItemEventArgs(Graphics graphics, AppearanceObject appearance, Rectangle bounds, object item, int index, DrawItemState state)
        { Graphics = graphics; Appearance = appearance; Bounds = bounds; Item = item; Index = index; State = state; }

        public Graphics Graphics { get; private set; }
        public AppearanceObject Appearance { get; private set; }
        public Rectangle Bounds { get; private set; }
        public object Item { get; private set; }
        public int Index { get; private set; }
        public DrawItemState State { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void ListBoxDrawItemEventHandler(object sender, ListBoxDrawItemEventArgs e);
}
