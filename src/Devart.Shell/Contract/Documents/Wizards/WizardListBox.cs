using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell.Wizards
{
    // Owner-drawn list of wizard steps: the selected step gets its own colours, the step under the
    // mouse may be underlined, and a click on a step raises ItemClick.
    public class WizardListBox : ListBox
    {
        /// <summary>
        /// -1 means no item is under the mouse, so OnDrawItem underlines nothing.
        /// </summary>
        private int hotIndex = -1;

        public bool DrawSelectedBackground { get; set; }
        public bool MoveSelection { get; set; }
        public bool UnderlineCandidate { get; set; }
        public bool UseHandCursor { get; set; }
        public Color SelectedItemBackgroundColor { get; set; }
        public Color SelectedTextColor { get; set; }
        public Color TextColor { get; set; }

        public event ItemClickedHandler ItemClick;

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Draw requests can arrive with -1 for an empty list, or with an index left stale
            // after items are removed.
            if (e.Index < 0 || e.Index >= Items.Count)
                return;
            bool selected = e.Index == SelectedIndex;
            Color back = selected && DrawSelectedBackground ? SelectedItemBackgroundColor : BackColor;
            using (Brush brush = new SolidBrush(back))
                e.Graphics.FillRectangle(brush, e.Bounds);
            // The selected item is never underlined, even when it is the hot one.
            FontStyle style = UnderlineCandidate && e.Index == hotIndex && !selected ? FontStyle.Underline : FontStyle.Regular;
            // A new Font is made only to change the style, and it is disposed straight after
            // drawing.
            using (Font font = new Font(Font, style))
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), font, e.Bounds,
                    selected ? SelectedTextColor : TextColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int index = IndexFromPoint(e.Location);
            // NoMatches is mapped to -1, which is the hotIndex value for no item.
            if (index == NoMatches)
                index = -1;
            // Repaint only when the hot item changes, not on every mouse move.
            if (index != hotIndex)
            {
                hotIndex = index;
                Cursor = UseHandCursor && index >= 0 ? Cursors.Hand : Cursors.Default;
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Invalidating here removes the underline once the mouse has left.
            hotIndex = -1;
            Invalidate();
        }

        // Without MoveSelection a click does not change the selection itself; the owner decides
        // through ItemClick.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Remember the selection before the base handler moves it, so that it can be restored.
            int selected = SelectedIndex;
            base.OnMouseDown(e);
            int index = IndexFromPoint(e.Location);
            if (!MoveSelection && SelectedIndex != selected)
                SelectedIndex = selected;
            // Only a left click on an item raises ItemClick; clicks on empty space do nothing.
            if (index != NoMatches && e.Button == MouseButtons.Left && ItemClick != null)
                ItemClick(this, index);
        }
    }
}
