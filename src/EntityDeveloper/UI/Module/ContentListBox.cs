using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;

namespace EntityDeveloper.StartPage
{
    // A list of the start page's content (recent models, actions) whose items its owner draws: an
    // item is drawn as a link over the frame's background unless DrawContentItem draws it; a click
    // (or Enter) on an item raises ItemActivated; the status bar shows the item's status text while
    // the mouse is over it.
    internal class ContentListBox : ListBox, IContentControl
    {
        private readonly Func<IEnumerable<object>> content;
        /// <summary>
        /// -1 means no item is under the mouse.
        /// </summary>
        private int hotIndex = -1;

        public ContentListBox(Func<IEnumerable<object>> content)
        {
            this.content = content;
            DrawMode = DrawMode.OwnerDrawFixed;
            BorderStyle = BorderStyle.None;
            IntegralHeight = false;
            ItemHeight = 20;
        }

        public event DrawItemHandler DrawContentItem;
        public event ItemNotificationHandler ItemActivated;
        public event StatusTextRequestedHandler StatusTextRequested;

        public IFrameControl Frame { get; set; }

        public Size MinimalSize
        {
            // The list is at least one row high even when empty, plus 2. Three items of 20 give
            // 62.
            get { return new Size(200, ItemHeight * Math.Max(1, Items.Count) + 2); }
        }

        public void Fill()
        {
            BeginUpdate();
            Items.Clear();
            // The content is read again on every Fill; BeginUpdate/EndUpdate keeps the clear and
            // refill to one redraw.
            foreach (object item in content())
                Items.Add(item);
            EndUpdate();
        }

        public string GetStatusText(int index)
        {
            string text = GetItemText(Items[index]);
            // Handlers can replace the text through the ref argument.
            if (StatusTextRequested != null)
                StatusTextRequested(index, ref text);
            return text;
        }

        public bool Activate(int index)
        {
            // False for an index out of range (-1 from IndexFromPoint or no selection) or with no
            // subscriber; otherwise the handler's result.
            return index >= 0 && index < Items.Count && ItemActivated != null && ItemActivated(index);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // ListBox may ask to draw an index with no item, such as -1 when the list is empty.
            if (e.Index < 0 || e.Index >= Items.Count)
                return;
            bool doNotDrawBackground = false;
            // True means the handler drew the item. It can also set doNotDrawBackground to keep
            // its own background under the link drawn below.
            if (DrawContentItem != null && DrawContentItem(this, e, ref doNotDrawBackground))
                return;
            if (!doNotDrawBackground)
            {
                if (Frame != null)
                    Frame.DrawBackground(this, e.Graphics, e.Bounds, Location);
                else
                    e.DrawBackground();
            }
            // The hot item is underlined; the font is disposed after drawing.
            using (Font font = new Font(Font, e.Index == hotIndex ? FontStyle.Underline : FontStyle.Regular))
                TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), font, e.Bounds, SystemColors.HotTrack,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int index = IndexFromPoint(e.Location);
            // The repaint and status text change only when the hot item changes.
            if (index == hotIndex)
                return;
            hotIndex = index;
            Invalidate();
            IStatusBarService statusBar = ServiceManager.TryGetService<IStatusBarService>();
            // With no status bar service, only the hot item is updated.
            if (statusBar != null)
                statusBar.SetText(index >= 0 ? GetStatusText(index) : string.Empty);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hotIndex = -1;
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left)
                Activate(IndexFromPoint(e.Location));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Enter)
                e.Handled = Activate(SelectedIndex);
        }
    }
}
