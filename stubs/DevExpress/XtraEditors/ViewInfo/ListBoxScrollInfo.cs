// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System.Windows.Forms;

namespace DevExpress.XtraEditors.ViewInfo
{
    // The scroll bars of a list box and their events.
    public class ListBoxScrollInfo
    {
        internal ListBoxScrollInfo()
        {
            VScroll = new VScrollBar();
            HScroll = new HScrollBar();
            VScroll.Visible = HScroll.Visible = false;
            VScroll.TabStop = HScroll.TabStop = false;
        }

        internal VScrollBar VScroll { get; private set; }
        internal HScrollBar HScroll { get; private set; }

        public event ScrollEventHandler VScroll_Scroll { add { VScroll.Scroll += value; } remove { VScroll.Scroll -= value; } }
        public event System.EventHandler VScroll_ValueChanged { add { VScroll.ValueChanged += value; } remove { VScroll.ValueChanged -= value; } }
        public event ScrollEventHandler HScroll_Scroll { add { HScroll.Scroll += value; } remove { HScroll.Scroll -= value; } }
    }
}
