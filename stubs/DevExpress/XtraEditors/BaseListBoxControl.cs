// Stand-in for DevExpress XtraEditors (not available here), written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    // A self-drawn list of Items (or of a DataSource list), optionally sorted and filtered; all
    // indexes are of the items shown.
    public class BaseListBoxControl : BaseStyleControl
    {
        readonly ListBoxItemCollection items = new ListBoxItemCollection();
        readonly ListBoxScrollInfo scrollInfo = new ListBoxScrollInfo();
        readonly List<object> shown = new List<object>();
        readonly List<int> selected = new List<int>();
        readonly List<int> heights = new List<int>();
        readonly SelectedIndexCollection selectedIndices;
        readonly SelectedItemCollection selectedItems;
        IList dataSource;
        SelectionMode selectionMode = SelectionMode.One;
        SortOrder sortOrder;
        FilterModes filterMode;
        string filter;
        int focusedIndex = -1, topIndex, itemHeight, updateCount, anchorIndex = -1, hOffset;
        bool horizontalScrollbar, showToolTips = true;
        string toolTipText;

        public BaseListBoxControl()
        {
            selectedIndices = new SelectedIndexCollection(this);
            selectedItems = new SelectedItemCollection(this);
            items.Changed += delegate { if (dataSource == null) RefreshItems(); };
            scrollInfo.VScroll.ValueChanged += delegate { if (topIndex != scrollInfo.VScroll.Value) { topIndex = scrollInfo.VScroll.Value; Invalidate(); } };
            scrollInfo.HScroll.ValueChanged += delegate { hOffset = scrollInfo.HScroll.Value; Invalidate(); };
            Controls.Add(scrollInfo.VScroll);
            Controls.Add(scrollInfo.HScroll);
            SetStyle(ControlStyles.Selectable | ControlStyles.StandardClick | ControlStyles.StandardDoubleClick, true);
            BackColor = SystemColors.Window;
            Size = new Size(120, 95);
        }

        protected override BaseStyleControlViewInfo CreateViewInfo() { return new BaseListBoxViewInfo(this); }
        new BaseListBoxViewInfo ViewInfo { get { return (BaseListBoxViewInfo)base.ViewInfo; } }

        public ListBoxItemCollection Items { get { return items; } }
        public ListBoxScrollInfo ScrollInfo { get { return scrollInfo; } }
        public int ItemCount { get { return shown.Count; } }
        public object GetItem(int index) { return index >= 0 && index < shown.Count ? shown[index] : null; }
        /// <summary>
        /// Item text here is always the item's ToString(). DevExpress takes it from DisplayMember
        /// when one is set, and this stub has no DisplayMember.
        /// </summary>
        public virtual string GetItemText(int index) { object o = GetItem(index); return o == null ? string.Empty : o.ToString(); }

        // A list (an array, a List...) shown instead of Items; null goes back to Items.
        public object DataSource
        {
            get { return dataSource; }
            // Only an IList is kept, so a source such as a DataTable becomes null and the list
            // shows Items again. DevExpress also binds IListSource sources such as a DataTable.
            set { dataSource = value as IList; RefreshItems(); }
        }

        public SortOrder SortOrder { get { return sortOrder; } set { sortOrder = value; RefreshItems(); } }
        public FilterModes FilterMode { get { return filterMode; } set { filterMode = value; RefreshItems(); } }

        // Shows only the items whose text matches (per FilterMode, ignoring case); null or empty shows all.
        public void SetFilter(string text) { filter = text; RefreshItems(); }

        public SelectionMode SelectionMode
        {
            get { return selectionMode; }
            set { selectionMode = value; if (value == SelectionMode.None) ClearSelection(); else if (value == SelectionMode.One && selected.Count > 1) SetSelectedIndexCore(SelectedIndex); }
        }

        public int ItemHeight
        {
            get { return itemHeight > 0 ? itemHeight : Font.Height + 3; }
            set { itemHeight = value; RefreshItems(); }
        }

        public bool HorizontalScrollbar { get { return horizontalScrollbar; } set { horizontalScrollbar = value; UpdateScrollBars(); } }
        public bool ShowToolTips { get { return showToolTips; } set { showToolTips = value; } }
        // Focusing the list selects its first item when none is selected.
        public bool ForceSelectionOnFocus { get; set; }
        internal int FocusedIndex { get { return focusedIndex; } }

        public event EventHandler SelectedIndexChanged;
        public event EventHandler SelectedValueChanged;
        public event ListBoxDrawItemEventHandler DrawItem;
        public event MeasureItemEventHandler MeasureItem;

        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (--updateCount == 0) RefreshItems(); }

        // Rebuilds the shown list from Items or DataSource, keeping the selected objects selected.
        protected void RefreshItems()
        {
            if (updateCount > 0) return;
            List<object> wasSelected = new List<object>();
            foreach (int i in selected) wasSelected.Add(shown[i]);
            object wasFocused = GetItem(focusedIndex);
            shown.Clear();
            foreach (object o in (IEnumerable)dataSource ?? items)
                if (Matches(o)) shown.Add(o);
            if (sortOrder != SortOrder.None)
            {
                shown.Sort((a, b) => string.Compare(ItemText(a), ItemText(b), StringComparison.CurrentCultureIgnoreCase));
                if (sortOrder == SortOrder.Descending) shown.Reverse();
            }
            List<int> before = new List<int>(selected);
            selected.Clear();
            // Equal items (two entries with the same text) each keep their own selection.
            foreach (object o in wasSelected) { int i = -1; do i = shown.IndexOf(o, i + 1); while (i >= 0 && selected.Contains(i)); if (i >= 0) selected.Add(i); }
            selected.Sort();
            focusedIndex = wasFocused == null ? -1 : shown.IndexOf(wasFocused);
            MeasureItems();
            topIndex = Math.Max(0, Math.Min(topIndex, shown.Count - 1));
            UpdateScrollBars();
            Invalidate();
            if (!SameSelection(before)) OnSelectionChanged();
        }

        string ItemText(object o) { return o == null ? string.Empty : o.ToString(); }

        bool Matches(object o)
        {
            if (string.IsNullOrEmpty(filter)) return true;
            string text = ItemText(o);
            return filterMode == FilterModes.StartsWith ? text.StartsWith(filter, StringComparison.CurrentCultureIgnoreCase)
                : text.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        void MeasureItems()
        {
            heights.Clear();
            if (MeasureItem == null || !IsHandleCreated) return;
            using (Graphics g = CreateGraphics())
                for (int i = 0; i < shown.Count; i++)
                {
                    MeasureItemEventArgs e = new MeasureItemEventArgs(g, i, ItemHeight);
                    MeasureItem(this, e);
                    heights.Add(Math.Max(1, e.ItemHeight));
                }
        }

        int HeightOf(int index) { return index < heights.Count ? heights[index] : ItemHeight; }

        // The client area the items are drawn in: inside the border, less the scroll bars.
        protected Rectangle ItemsRect
        {
            get
            {
                Rectangle r = ClientRectangle;
                r.Inflate(-BorderWidth, -BorderWidth);
                if (scrollInfo.VScroll.Visible) r.Width -= scrollInfo.VScroll.Width;
                if (scrollInfo.HScroll.Visible) r.Height -= scrollInfo.HScroll.Height;
                return r;
            }
        }

        int VisibleCountFrom(int top)
        {
            int h = 0, n = 0, avail = ItemsRect.Height;
            for (int i = top; i < shown.Count && h + HeightOf(i) <= avail; i++) { h += HeightOf(i); n++; }
            return Math.Max(1, n);
        }

        int MaxTextWidth()
        {
            int w = 0;
            foreach (object o in shown) w = Math.Max(w, TextRenderer.MeasureText(ItemText(o), Font).Width);
            return w + ViewInfo.ImageWidth + 6;
        }

        void UpdateScrollBars()
        {
            if (!IsHandleCreated && Parent == null) return;
            Rectangle all = ClientRectangle;
            all.Inflate(-BorderWidth, -BorderWidth);
            VScrollBar v = scrollInfo.VScroll;
            HScrollBar hs = scrollInfo.HScroll;
            int total = 0;
            for (int i = 0; i < shown.Count; i++) total += HeightOf(i);
            int textWidth = horizontalScrollbar ? MaxTextWidth() : 0;
            bool needH = horizontalScrollbar && textWidth > all.Width;
            bool needV = total > all.Height - (needH ? hs.Height : 0);
            if (horizontalScrollbar && !needH && needV) needH = textWidth > all.Width - v.Width;
            v.Visible = needV;
            hs.Visible = needH;
            Rectangle r = ItemsRect;
            if (needV)
            {
                v.Bounds = new Rectangle(r.Right, r.Top, v.Width, r.Height);
                v.Minimum = 0;
                v.LargeChange = VisibleCountFrom(Math.Max(0, shown.Count - 1));
                v.Maximum = Math.Max(0, shown.Count - 1);
                v.SmallChange = 1;
                int maxTop = Math.Max(0, shown.Count - VisibleCountFrom(topIndex));
                if (topIndex > shown.Count - 1) topIndex = maxTop;
                v.Value = Math.Min(topIndex, v.Maximum);
            }
            else topIndex = 0;
            if (needH)
            {
                hs.Bounds = new Rectangle(r.Left, r.Bottom, r.Width, hs.Height);
                hs.Minimum = 0;
                hs.LargeChange = Math.Max(1, r.Width);
                hs.Maximum = textWidth;
                hOffset = Math.Min(hOffset, Math.Max(0, textWidth - r.Width));
                hs.Value = hOffset;
            }
            else hOffset = 0;
        }

        public int TopIndex
        {
            get { return topIndex; }
            set
            {
                int t = Math.Max(0, Math.Min(value, shown.Count - 1));
                if (t == topIndex) return;
                topIndex = t;
                if (scrollInfo.VScroll.Visible) scrollInfo.VScroll.Value = Math.Min(t, scrollInfo.VScroll.Maximum);
                Invalidate();
            }
        }

        public Rectangle GetItemRectangle(int index)
        {
            Rectangle r = ItemsRect;
            if (index < 0 || index >= shown.Count) return Rectangle.Empty;
            int y = r.Y;
            if (index >= topIndex) for (int i = topIndex; i < index; i++) y += HeightOf(i);
            else for (int i = index; i < topIndex; i++) y -= HeightOf(i);
            int w = horizontalScrollbar ? Math.Max(r.Width, MaxTextWidth()) : r.Width;
            return new Rectangle(r.X - hOffset, y, w, HeightOf(index));
        }

        public int IndexFromPoint(Point p)
        {
            Rectangle r = ItemsRect;
            if (!r.Contains(p)) return -1;
            int y = r.Y;
            for (int i = topIndex; i < shown.Count; i++)
            {
                y += HeightOf(i);
                if (p.Y < y) return i;
            }
            return -1;
        }

        public void MakeItemVisible(int index)
        {
            if (index < 0 || index >= shown.Count) return;
            if (index < topIndex) TopIndex = index;
            else
            {
                int top = topIndex;
                while (top < index && index >= top + VisibleCountFrom(top)) top++;
                TopIndex = top;
            }
        }

        // Selection.
        public int SelectedIndex
        {
            get
            {
                if (selected.Contains(focusedIndex)) return focusedIndex;
                return selected.Count > 0 ? selected[0] : -1;
            }
            set { SetSelectedIndexCore(value); }
        }

        public object SelectedItem
        {
            get { return GetItem(SelectedIndex); }
            set { SetSelectedIndexCore(shown.IndexOf(value)); }
        }

        public SelectedIndexCollection SelectedIndices { get { return selectedIndices; } }
        public SelectedItemCollection SelectedItems { get { return selectedItems; } }

        void SetSelectedIndexCore(int index)
        {
            if (index >= shown.Count) index = -1;
            List<int> before = new List<int>(selected);
            selected.Clear();
            if (index >= 0 && selectionMode != SelectionMode.None) selected.Add(index);
            focusedIndex = index;
            anchorIndex = index;
            MakeItemVisible(index);
            Invalidate();
            if (!SameSelection(before)) OnSelectionChanged();
        }

        public void SetSelected(int index, bool value)
        {
            if (index < 0 || index >= shown.Count || selectionMode == SelectionMode.None) return;
            if (selectionMode == SelectionMode.One) { if (value) SetSelectedIndexCore(index); else if (selected.Contains(index)) { selected.Remove(index); Invalidate(); OnSelectionChanged(); } return; }
            if (value == selected.Contains(index)) return;
            if (value) { selected.Add(index); selected.Sort(); } else selected.Remove(index);
            focusedIndex = index;
            Invalidate();
            OnSelectionChanged();
        }

        public void UnSelectAll() { ClearSelection(); }

        void ClearSelection()
        {
            if (selected.Count == 0) return;
            selected.Clear();
            Invalidate();
            OnSelectionChanged();
        }

        bool SameSelection(List<int> before)
        {
            if (before.Count != selected.Count) return false;
            for (int i = 0; i < before.Count; i++) if (before[i] != selected[i]) return false;
            return true;
        }

        protected virtual void OnSelectionChanged()
        {
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
            SelectedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        // Mouse and keyboard.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (CanFocus) Focus();
            int i = IndexFromPoint(e.Location);
            if (i >= 0 && e.Button == MouseButtons.Left) ClickItem(i, ModifierKeys);
            base.OnMouseDown(e);
        }

        void ClickItem(int i, Keys modifiers)
        {
            switch (selectionMode)
            {
                case SelectionMode.None: return;
                case SelectionMode.One: SetSelectedIndexCore(i); return;
                case SelectionMode.MultiSimple: SetSelected(i, !selected.Contains(i)); anchorIndex = i; return;
            }
            if ((modifiers & Keys.Shift) != 0 && anchorIndex >= 0) SelectRange(anchorIndex, i, (modifiers & Keys.Control) != 0);
            else if ((modifiers & Keys.Control) != 0) { SetSelected(i, !selected.Contains(i)); anchorIndex = i; }
            else SetSelectedIndexCore(i);
        }

        void SelectRange(int from, int to, bool add)
        {
            List<int> before = new List<int>(selected);
            if (!add) selected.Clear();
            for (int k = Math.Min(from, to); k <= Math.Max(from, to); k++) if (!selected.Contains(k)) selected.Add(k);
            selected.Sort();
            focusedIndex = to;
            MakeItemVisible(to);
            Invalidate();
            if (!SameSelection(before)) OnSelectionChanged();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            TopIndex = Math.Max(0, Math.Min(topIndex - Math.Sign(e.Delta) * SystemInformation.MouseWheelScrollLines, shown.Count - VisibleCountFrom(0)));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!showToolTips) return;
            int i = IndexFromPoint(e.Location);
            string tip = null;
            if (i >= 0)
            {
                Rectangle r = ViewInfo.GetItemByIndex(i).TextRect;
                string text = GetItemText(i);
                if (TextRenderer.MeasureText(text, Font).Width > ItemsRect.Right - r.X) tip = text;
            }
            if (tip != toolTipText) { toolTipText = tip; BaseEdit.SharedToolTip.SetToolTip(this, tip); }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up: case Keys.Down: case Keys.PageUp: case Keys.PageDown: case Keys.Home: case Keys.End: return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled || shown.Count == 0) return;
            int i = focusedIndex < 0 ? 0 : focusedIndex, page = Math.Max(1, VisibleCountFrom(topIndex) - 1);
            switch (e.KeyCode)
            {
                case Keys.Up: i--; break;
                case Keys.Down: i++; break;
                case Keys.PageUp: i -= page; break;
                case Keys.PageDown: i += page; break;
                case Keys.Home: i = 0; break;
                case Keys.End: i = shown.Count - 1; break;
                case Keys.Space:
                    if (selectionMode == SelectionMode.MultiSimple || (e.Control && selectionMode == SelectionMode.MultiExtended)) SetSelected(i, !selected.Contains(i));
                    return;
                default: return;
            }
            i = Math.Max(0, Math.Min(shown.Count - 1, i));
            e.Handled = true;
            if (selectionMode == SelectionMode.MultiExtended && e.Shift && anchorIndex >= 0) SelectRange(anchorIndex, i, false);
            else if (selectionMode == SelectionMode.MultiSimple || (selectionMode == SelectionMode.MultiExtended && e.Control)) { focusedIndex = i; MakeItemVisible(i); Invalidate(); }
            else SetSelectedIndexCore(i);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (ForceSelectionOnFocus && selected.Count == 0 && shown.Count > 0) SetSelectedIndexCore(0);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
        protected override void OnResize(EventArgs e) { base.OnResize(e); UpdateScrollBars(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); RefreshItems(); }
        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); RefreshItems(); }
        protected override void OnEnabledChanged(EventArgs e) { base.OnEnabledChanged(e); Invalidate(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            Color back = Appearance.Options.UseBackColor ? Appearance.BackColor : BackColor;
            using (SolidBrush b = new SolidBrush(Enabled ? back : SystemColors.Control)) e.Graphics.FillRectangle(b, ClientRectangle);
            Rectangle area = ItemsRect;
            GraphicsState gs = e.Graphics.Save();
            e.Graphics.SetClip(area);
            using (GraphicsCache cache = new GraphicsCache(e.Graphics))
            {
                BaseListBoxViewInfo vi = ViewInfo;
                for (int i = topIndex; i < shown.Count; i++)
                {
                    BaseListBoxViewInfo.ItemInfo info = vi.GetItemByIndex(i);
                    if (info.Bounds.Top >= area.Bottom) break;
                    ListBoxDrawItemEventArgs de = new ListBoxDrawItemEventArgs(e.Graphics, ItemAppearance(info.State, back), info.Bounds, info.Item, i, info.State);
                    DrawItem?.Invoke(this, de);
                    if (!de.Handled) vi.ItemPainter.DrawObject(new ListBoxItemObjectInfoArgs(vi, info, cache, Appearance));
                }
            }
            e.Graphics.Restore(gs);
            DrawBorder(e.Graphics);
            base.OnPaint(e);
        }

        // The font and colors an item is painted in for its state, as a DrawItem handler gets them.
        DevExpress.Utils.AppearanceObject ItemAppearance(DrawItemState state, Color back)
        {
            DevExpress.Utils.AppearanceObject a = new DevExpress.Utils.AppearanceObject();
            a.Assign(Appearance);
            if (!Appearance.Options.UseFont) a.Font = Font;
            bool selected = (state & DrawItemState.Selected) != 0;
            a.BackColor = selected ? (Focused ? SystemColors.Highlight : SystemColors.ControlLight) : back;
            a.ForeColor = !Enabled ? SystemColors.GrayText : selected && Focused ? SystemColors.HighlightText
                : Appearance.Options.UseForeColor ? Appearance.ForeColor : SystemColors.WindowText;
            return a;
        }

        // The shown indexes that are selected, in order.
        public class SelectedIndexCollection : IEnumerable<int>
        {
            readonly BaseListBoxControl owner;
            internal SelectedIndexCollection(BaseListBoxControl owner) { this.owner = owner; }
            public int Count { get { return owner.selected.Count; } }
            public int this[int index] { get { return owner.selected[index]; } }
            public bool Contains(int index) { return owner.selected.Contains(index); }
            public IEnumerator<int> GetEnumerator() { return owner.selected.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }

        // The selected items, in shown order.
        public class SelectedItemCollection : ICollection
        {
            readonly BaseListBoxControl owner;
            internal SelectedItemCollection(BaseListBoxControl owner) { this.owner = owner; }
            public int Count { get { return owner.selected.Count; } }
            public object this[int index] { get { return owner.shown[owner.selected[index]]; } }
            public IEnumerator GetEnumerator() { foreach (int i in owner.selected) yield return owner.shown[i]; }
            public void CopyTo(Array array, int index) { foreach (object o in this) array.SetValue(o, index++); }
            object ICollection.SyncRoot { get { return this; } }
            bool ICollection.IsSynchronized { get { return false; } }
        }
    }
}
