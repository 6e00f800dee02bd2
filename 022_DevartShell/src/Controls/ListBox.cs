/*
 * Draws a scrollable, owner-painted list of IListBoxItem rows of equal height, each with an
 * optional ImageList image and single- or multi-colored text. Setting DataSource or ImageList runs
 * UpdateMetrics, which works out the row height, the scroll range and the visible row range.
 * OnPaint then draws only the rows in that range, through Draw, DrawControlElements and
 * DrawItemContent. Mouse clicks and keys handled in WndProc move selectedIndex through
 * SetSelectedIndex and scroll the row into view with ScrollToItem. isItemsActive decides whether
 * the selection is drawn filled or only outlined, and in ByItem mode the parent's height is
 * snapped to whole rows.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.ComponentModel;

using WinUtils = Devart.Shell.Utils.WinUtils;

using Wintellect.PowerCollections;
using System.Runtime.InteropServices;
using Devart.Common;


namespace Devart.Shell.Controls
{
    public class ListBox: ScrollableControl
    {
        #region constants
        /// <summary>
        /// Gap in pixels used both as the item's left and top padding and between an item's image
        /// and its text.
        /// </summary>
        private const int itemElementPadding = 2;

        private static readonly Color Wheat = Color.FromArgb(0xFF, 0xFF, 0xEC, 0xB5);
        private static readonly Color DarkWheat = Color.FromArgb(0xFF, 0xE5, 0xC3, 0x65);
        private static readonly Color White = Color.FromArgb(0xFF, 0xFF, 0xFC, 0xF2);
        private static readonly Pen BorderPen = new Pen(DarkWheat);

        /// <summary>
        /// Flags for ScrollToItem; ItemOnTop makes a downward scroll put the item at the top of the
        /// viewport instead of the bottom.
        /// </summary>
        [Flags]
        private enum ScrollingOptions
        {
            Default = 0,
            ItemOnTop = 1,
            SuppressVerticalScroll =2,
            SuppressHorizontalScroll = 4
        }

        #endregion constants
        #region private fields

        /// <summary>
        /// Only Left, Top and Bottom are read: Top plus Bottom (3 pixels) is added to the row
        /// height, and Left offsets the content.
        /// </summary>
        readonly Padding itemPadding = new Padding(itemElementPadding, itemElementPadding, 0, 1);

        #region properties' back fields
        
        /// <summary>
        /// -1 means no selection; ResetMetrics returns it to -1 whenever the data source or image
        /// list changes.
        /// </summary>
        int selectedIndex = -1;
        /// <summary>
        /// When false, a selected row is drawn with an outline only, and the first arrow key press
        /// activates the selection instead of moving it.
        /// </summary>
        bool isItemsActive;

        ImageList imageList;

        /// <summary>
        /// Vertical gap between rows; every row-position calculation uses itemSize.Height +
        /// itemsPadding as the row pitch.
        /// </summary>
        int itemsPadding = 1;
        
        ScrollMode scrollMode = ScrollMode.Default;

        #endregion
        
        /// <summary>
        /// Only Height is set, by UpdateMetrics, and all rows share it.
        /// </summary>
        Size itemSize;

        Color selectionBackColor = Wheat;
        Color selectionForeColor = Color.Empty;

        /// <summary>
        /// Inclusive indices of the first and last fully visible rows, in content coordinates;
        /// recomputed on size change, scroll and wheel.
        /// </summary>
        Pair<int, int> itemsRange;

        #endregion private fields
        #region public events

        /// <summary>
        /// Raised on double click or on key code 13, carrying the selected item; not raised when
        /// nothing is selected.
        /// </summary>
        public event ListBoxEventHandler ItemSelected;
        public event EventHandler SelectedIndexChanged;
        public event EventHandler ActivationChanged;
        #endregion public events
        #region public properties

        public IList<IListBoxItem> DataSource
        {
            get { return dataSource; }
            // The new source is not observed, so later changes to the list need the property to be
            // assigned again to refresh metrics.
            set 
            { 
                dataSource = value; 
                UpdateMetrics();
            }
        }

        public ImageList ImageList
        {
            get { return imageList; }
            set 
            { 
                imageList = value; 
                UpdateMetrics();
            }
        }

        public Color SelectionBackColor
        {
            get { return selectionBackColor; }
            set { selectionBackColor = value; }
        }

        public Color SelectionForeColor
        {
            get { return selectionForeColor; }
            set { selectionForeColor = value; }
        }

        /// <summary>
        /// Painting, key handling, scrolling and range updates all require this to be true, so an
        /// empty list draws nothing.
        /// </summary>
        public bool IsDataSourceValid
        {
            get { return ((dataSource != null) && (dataSource.Count > 0)); }
        }

        public bool IsItemsActive
        {
            get { return isItemsActive; }
            set
            {
                if (isItemsActive != value)
                {
                    isItemsActive = value;
                    OnActivationChanged();
                }
            }
        }

        public int SelectedIndex
        {
            get { return selectedIndex; }
            // Scrolls first, so the row ends up at the top of the viewport, then raises
            // SelectedIndexChanged if the index differs; the value is not clamped here.
            set
            {
                ScrollToItem(value, ScrollingOptions.ItemOnTop);
                SetSelectedIndex(value);
            }
        }

        public ScrollMode ScrollMode
        {
            get { return scrollMode; }
            set { scrollMode = value; }
        }

        #endregion public properties

        /// <summary>
        /// Returns the row's bounds in client coordinates by subtracting the current scroll offsets
        /// from its content position.
        /// </summary>
        public Rectangle GetItemRectangle(int index)
        {
            Rectangle result = GetItemRect(index);
            result.Location = DisplayToViewport(result.Location);
            return result;
        }

        /// <summary>
        /// Uses the cached itemsRange, so a partially shown row just below the last full one counts
        /// as not visible.
        /// </summary>
        public bool IsItemVisible(int index)
        {
            return ((index >= itemsRange.First) && !(index > itemsRange.Second));
        }

        public ListBox()
        {
            BackColor = SystemColors.ControlDark;
            SetPredefinedProperties();
            InitializeComponent();
        }

        #region protected

        #region fields

        private IList<IListBoxItem> dataSource;
        private System.ComponentModel.IContainer components = null;

        #endregion fields

        #region protected methods

        /// <summary>
        /// Reads dataSource at selectedIndex, so the selection must still be within the current
        /// data source.
        /// </summary>
        protected virtual void OnItemSelected()
        {
            if ((selectedIndex >= 0) && (ItemSelected != null))
            {
                ListBoxEventArgs eventArgs = new ListBoxEventArgs();
                eventArgs.SelectedItem = dataSource[selectedIndex];
                ItemSelected(this, eventArgs);
            }    
        }

        protected virtual void OnSelectedIndexChanged()
        {
            if(SelectedIndexChanged != null)
                SelectedIndexChanged(this, EventArgs.Empty);
        }

        protected virtual void OnActivationChanged()
        {
            if (ActivationChanged != null)
                ActivationChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// The rectangle is narrowed to the client width minus one so the outline's right edge
        /// stays inside the control; an inactive selection gets only the outline, with no fill.
        /// </summary>
        protected virtual void DrawControlElements(bool itemSelected, Graphics g, Rectangle drawRectangle)
        {
            Rectangle drawRect = drawRectangle;
            drawRect.Width = ClientRectangle.Width - 1;
            drawRect.Height = itemSize.Height;
            if (itemSelected)
            {
                if (isItemsActive)
                {
                    using (SolidBrush sb = new SolidBrush(selectionBackColor))
                    {
                        g.FillRectangle(sb, drawRect);
                    }
                }
                using (Pen selectionPen = new Pen(selectionBackColor))
                {
                    g.DrawRectangle(selectionPen, drawRect);
                }
            }
        }

        /// <summary>
        /// Content is laid out left to right: padding, then the image, vertically centred, then
        /// text; with an 18-pixel image in a 19-pixel row the image top is Y + ceil(1/2) = Y + 1.
        /// </summary>
        protected virtual void DrawItemContent(bool itemSelected, IListBoxItem item, Graphics g, Rectangle drawRectangle)
        {
            drawRectangle.X += itemPadding.Left;
            if(imageList != null)
                if (item.ImageIndex != -1)
                {
                    Image itemImage = GetItemImage(item);
                    int imageTop = drawRectangle.Y + (int)System.Math.Ceiling((itemSize.Height - itemImage.Height) / 2F);
                    g.DrawImageUnscaled(itemImage, drawRectangle.X, imageTop);
                    drawRectangle.X += itemImage.Width + itemElementPadding;
                }
            TextFormatFlags cellFlags = TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding;
            IListBoxMultiColorItem multiColorItem = item as IListBoxMultiColorItem;
            List<ColorizedItem> colorInfo = multiColorItem != null ? multiColorItem.ColorInfo : null;
            // The selection fore color replaces item colors only for a selected row while the list
            // is active and a color has been set.
            bool customSelectionForeColor = ((itemSelected && isItemsActive) && (selectionForeColor != Color.Empty));
            if ((colorInfo == null) || (colorInfo.Count == 0))
                TextRenderer.DrawText(g, item.Text, Font, drawRectangle, customSelectionForeColor ? selectionForeColor : item.ForeColor, cellFlags);
            else 
                foreach (ColorizedItem colorizedItem in colorInfo)
                {
                    string itemText = colorizedItem.Text;
                    TextRenderer.DrawText(g, itemText, Font, drawRectangle, customSelectionForeColor ? selectionForeColor : colorizedItem.ForeColor, cellFlags);
                    Size textSize = TextRenderer.MeasureText(g, itemText, Font, drawRectangle.Size, cellFlags);
                    drawRectangle.X += textSize.Width;  
                }
        }

        protected virtual Image GetItemImage(IListBoxItem item)
        {
            return imageList.Images[item.ImageIndex];
        }

        #endregion

        #region overrides

        /// <summary>
        /// Draws one row past itemsRange.Second so a partially visible bottom row is painted; with
        /// 20-pixel rows and a height of 100, rows 0 to 5 are drawn, capped at the last index.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (IsDataSourceValid)
            {
                int maxItemIndex = System.Math.Min(itemsRange.Second + 1, dataSource.Count - 1);
                for (int i = itemsRange.First; i <= maxItemIndex; i++)
                    Draw(e.Graphics, i);
            }
        }

        protected override void  OnSizeChanged(EventArgs e)
        {
 	         base.OnSizeChanged(e);
             UpdateDrawItemsRange();
        }

        /// <summary>
        /// Marking the event handled stops the wheel from also being passed on to the parent; the
        /// range is recomputed after the base class scrolls.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            HandledMouseEventArgs he = (HandledMouseEventArgs)(object)e;
            base.OnMouseWheel(he);
            UpdateDrawItemsRange();
            he.Handled = true;
        }

        protected override void OnScroll(ScrollEventArgs e)
        {
            base.OnScroll(e);

            UpdateDrawItemsRange();
        }

        /// <summary>
        /// Select() takes focus so later key messages reach WndProc; clicks below the last row
        /// select the last row, because PointToIndex clamps the index.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)//activate listBox
        {
            Select();
            int newSelectedIndex = PointToIndex(e.Location);
            if (newSelectedIndex >= 0)
            {
                ScrollToItem(newSelectedIndex, ScrollingOptions.SuppressHorizontalScroll);
                SetSelectedIndex(newSelectedIndex);
                IsItemsActive = true;
            }
            base.OnMouseDown(e);            
            Invalidate();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick (e);
            OnItemSelected();            
        }

        /// <summary>
        /// Message 256 sends its WParam to ProcessKeyDown as a key code, message 522 is only marked
        /// processed, and message 70 carries a WINDOWPOS that is edited in place when it targets
        /// the parent in ByItem mode. The result is set to 1 after the base call so the base cannot
        /// overwrite it.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            bool wasKeyProcessed = false;
            if ((IsDataSourceValid) && (m.Msg == 256))
                wasKeyProcessed = ProcessKeyDown((int)m.WParam);
            else
                if (m.Msg == 522)
                    wasKeyProcessed = true;
                else
                    if ((IsDataSourceValid) && (scrollMode == ScrollMode.ByItem) && (m.Msg == 70))
                    {
                        NativeMethods.WINDOWPOS wp = (NativeMethods.WINDOWPOS)Marshal.PtrToStructure(m.LParam, typeof(NativeMethods.WINDOWPOS));
                        // Only the parent's own position changes are adjusted, and the edited
                        // structure is written back into the message for the base handler to use.
                        if (wp.hwnd == Parent.Handle)
                        {
                            SetParentWindowSize(ref wp);
                            Marshal.StructureToPtr(wp, m.LParam, true);
                        }
                    }
            base.WndProc(ref m);
            if (wasKeyProcessed)
                m.Result = new IntPtr(1);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion overrides

        #endregion protected

        #region private

        #region private methods
        
        /// <summary>
        /// Raises SelectedIndexChanged only on an actual change, so repeated clicks or keys on the
        /// same row stay silent.
        /// </summary>
        private void SetSelectedIndex(int newIndex)
        {
            if(selectedIndex != newIndex)
            {
                selectedIndex = newIndex;
                OnSelectedIndexChanged();
            }
        }

        /// <summary>
        /// Clamps into 0..Count-1; callers check IsDataSourceValid first, because with an empty
        /// list this would give -1.
        /// </summary>
        private void AdjustIndex(ref int index)
        {
            if (index >= dataSource.Count)
                index = dataSource.Count - 1;
            else
                if (index < 0)
                    index = 0;
        }

        /// <summary>
        /// Turns a client point into a row index by adding the vertical scroll offset and dividing
        /// by the row pitch; with a pitch of 20, scroll 40 and Y 25 it gives 65 / 20 = 3. Returns
        /// -1 when there is no data.
        /// </summary>
        private int PointToIndex(Point viewPortPoint)
        {
            int oldSelectedItem = -1;
            if (IsDataSourceValid)
            {
                int itemY = VerticalScroll.Value + viewPortPoint.Y;
                oldSelectedItem = itemY / (itemSize.Height + itemsPadding);
                if (oldSelectedItem >= dataSource.Count)
                    oldSelectedItem = dataSource.Count - 1;
            }
            return oldSelectedItem;
        }

        private void UpdateDrawItemsRange()
        {
            if (!IsDataSourceValid) return;
            // The viewport's content span runs from the scroll value to the scroll value plus the
            // control height.
            itemsRange = GetItemsRange(VerticalScroll.Value, VerticalScroll.Value + Height);
        }

        /// <summary>
        /// First is the row containing startPoint; Second is the last row that ends by endPoint,
        /// capped at Count-1. With a pitch of 20 and a span of 0..100 this gives rows 0 to
        /// floor(100/20) - 1 = 4.
        /// </summary>
        private Pair<int, int> GetItemsRange(float startPoint, float endPoint)
        {
            float itemHeight = itemSize.Height + itemsPadding;
            Pair<int, int> drawItemsRange = new Pair<int, int>();
            drawItemsRange.First = (int)Math.Floor(startPoint / itemHeight);
            drawItemsRange.Second = Math.Min((int)Math.Floor(endPoint / itemHeight) - 1, dataSource.Count - 1);
            return drawItemsRange;
        }

        /// <summary>
        /// User painting, double buffering and redraw on resize make OnPaint the only drawing path;
        /// AutoScroll with VScroll gives a vertical-only scroll bar driven by AutoScrollMinSize.
        /// </summary>
        void SetPredefinedProperties()
        {
            AutoScroll = true;
            VScroll = true;
            HScroll = false;
            BackColor = SystemColors.Window;

            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Does nothing when the row already lies fully inside the viewport. Scrolling up aligns
        /// the row's top with the viewport top; scrolling down aligns its bottom, or its top with
        /// ItemOnTop. With a viewport of 100..200 and a row at 200..219, deltaY is 219 - 200 + 1 =
        /// 20 by default, or 100 with ItemOnTop.
        /// </summary>
        private void ScrollToItem(int itemIndex, ScrollingOptions options)
        {
            if (!IsDataSourceValid) return;

            Rectangle itemRect = GetItemRect(itemIndex);

            Rectangle viewport = Rectangle.Empty;
            viewport.Location = new Point(HorizontalScroll.Value, VerticalScroll.Value);
            viewport.Size = new Size(Width, Height);

            if (((viewport.Top <= itemRect.Top) &&  !(viewport.Bottom < itemRect.Bottom))) return;

            bool scrollUp = viewport.Y > itemRect.Y;

            Point newAutoScrollPosition = new Point(HorizontalScroll.Value, VerticalScroll.Value);
            if (VScroll && !ContainsFlag(options, ScrollingOptions.SuppressVerticalScroll))
            {
                int deltaY = 0;
                if (scrollUp)
                    deltaY = itemRect.Top - viewport.Top;
                else
                {
                    deltaY = ContainsFlag(options, ScrollingOptions.ItemOnTop) ? itemRect.Top - viewport.Top : itemRect.Bottom - viewport.Bottom + 1;
                }
                newAutoScrollPosition.Y += deltaY;
            }

            AutoScrollPosition = newAutoScrollPosition;
            // Setting AutoScrollPosition does not run the OnScroll override, so it is called here
            // to recompute itemsRange and notify Scroll subscribers.
            OnScroll(new ScrollEventArgs(ScrollEventType.ThumbPosition, VerticalScroll.Value, ScrollOrientation.VerticalScroll));
        }

        private bool ContainsFlag(ScrollingOptions options, ScrollingOptions value)
        {
            return ((options & value) == value);
        }

        #region overrides

        /// <summary>
        /// While active, the requested index is used; otherwise the current index is kept and the
        /// list becomes active, so the first arrow press only highlights the existing selection.
        /// </summary>
        private void CheckSelectedIndex(int index,out int newIndex,out bool isActive)
        {
            if (this.isItemsActive)
            {
                newIndex = index;
                isActive = this.isItemsActive;
            }
            else
            {
                isActive = true;
                newIndex = selectedIndex;
            }
        }

        /// <summary>
        /// Each branch sets wasModified through its condition, so only the first matching key
        /// applies. Page keys move by the number of fully visible rows, and Ctrl jumps to the first
        /// or last row. Key code 13 counts only with an active selection, after raising
        /// ItemSelected.
        /// </summary>
        private bool ProcessKeyDown(int wParam)
        {
            bool wasModified;
            int newSelectedIndex = selectedIndex;
            bool newActivationState = isItemsActive;
            bool ctrl, shift, alt;
            WinUtils.GetControlKeys(out shift, out ctrl, out alt);
            if (wasModified = (wParam == 38))//VK_UP
                CheckSelectedIndex(selectedIndex - 1, out newSelectedIndex, out newActivationState);
            else
                if (wasModified = (wParam == 40))//VK_DOWN
                    CheckSelectedIndex(selectedIndex + 1, out newSelectedIndex, out newActivationState);
                else
                    if (wasModified = (wParam == 34))//VK_NEXT
                    {
                        newActivationState = true;
                        newSelectedIndex = ctrl ? dataSource.Count - 1 : selectedIndex + (itemsRange.Second + 1 - itemsRange.First);
                    }
                    else
                        if (wasModified = (wParam == 33))//VK_PRIOR
                        {
                            newActivationState = true;
                            newSelectedIndex = ctrl ? 0 : selectedIndex - (itemsRange.Second + 1 - itemsRange.First);
                        }
                        else
                            if (wasModified = ((wParam == 13) && (selectedIndex >= 0) && (isItemsActive)))
                                OnItemSelected();

            if (wasModified)
            {
                // Clamping happens before scrolling so GetItemRect gets a real row; for example,
                // Up from -1 while active gives -2, which becomes 0.
                AdjustIndex(ref newSelectedIndex);
                Invalidate();
                ScrollToItem(newSelectedIndex, ScrollingOptions.Default);
                SetSelectedIndex(newSelectedIndex);
                IsItemsActive = newActivationState;
            }
            return wasModified;
        }

        #region control properties

        private void ResetMetrics()
        {
            SetSelectedIndex(-1);
            itemsRange = new Pair<int, int>();
            AutoScrollMinSize = Size.Empty;
        }

        /// <summary>
        /// The row height is the larger of the font height and the image height, plus 3 pixels of
        /// padding; with a 15-pixel font and 16-pixel images it is 19, a pitch of 20, so 50 items
        /// give a scroll height of 1000.
        /// </summary>
        private void UpdateMetrics()
        {
            ResetMetrics();
            int fontHeight = Font.Height;
            int imageHeight = imageList != null ? imageList.ImageSize.Height : 0;

            itemSize.Height = Math.Max(fontHeight, imageHeight) + itemPadding.Bottom + itemPadding.Top;

            if (IsDataSourceValid)
            {
                int itemHeightWithPadding = itemSize.Height + itemsPadding;
                AutoScrollMinSize = new Size(0, dataSource.Count * itemHeightWithPadding);
                // In ByItem mode one scroll-bar arrow click moves exactly one row pitch.
                if(scrollMode == ScrollMode.ByItem)
                    VerticalScroll.SmallChange = itemHeightWithPadding;
                UpdateDrawItemsRange();
                Invalidate();
            }
        }

        /// <summary>
        /// Snaps the parent's proposed height so that the list's share of it is a whole number of
        /// row pitches, then grows it by full rows until it reaches the parent's minimum height.
        /// With a pitch of 20 and 50 pixels of other parent content, a proposed 237 becomes 237 -
        /// (187 % 20) = 230.
        /// </summary>
        private void SetParentWindowSize(ref NativeMethods.WINDOWPOS wp)
        {
            if (wp.cy > 0)
            {
                int itemHeightWithPadding = itemSize.Height + itemsPadding;
                int ctlHeightVariation = Parent.Height - Height;
                int heightAdjustment = (wp.cy - ctlHeightVariation) % itemHeightWithPadding;
                wp.cy = wp.cy - heightAdjustment;

                while (wp.cy < Parent.MinimumSize.Height)
                    wp.cy += itemHeightWithPadding;
            }
        }

        #endregion control properties
        #region drawing

        /// <summary>
        /// Draws the selection background and outline before the content so that the text lands on
        /// top of the fill.
        /// </summary>
        private void Draw(Graphics g, int index)
        {
            Rectangle drawRectangle = GetItemRectangle(index);
            bool itemSelected = (index == selectedIndex);
            DrawControlElements(itemSelected, g, drawRectangle);
            DrawItemContent(itemSelected, dataSource[index], g, drawRectangle);
        }

        /// <summary>
        /// Content coordinates: a row's top is index times the row pitch, not offset by scrolling;
        /// callers convert it with DisplayToViewport when needed.
        /// </summary>
        Rectangle GetItemRect(int index)
        {
            Rectangle result = Rectangle.Empty;
            result.Location = new Point(0, index * (itemSize.Height + itemsPadding));
            result.Height = itemSize.Height;
            result.Width = Width;
            return result;
        }

        private Point DisplayToViewport(Point displayPoint)
        {
            Point result = Point.Empty;
            result.X = displayPoint.X - HorizontalScroll.Value;
            result.Y = displayPoint.Y - VerticalScroll.Value;

            return result;
        }

        #endregion drawing
        #endregion overrides

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion private methods

        #endregion private
    }
}
