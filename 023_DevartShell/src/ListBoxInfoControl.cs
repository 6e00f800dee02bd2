/*
 * Shows a list box that selects a run of items from the first to a chosen one, with a label under
 * it that reports how many actions that run covers, using undo or redo wording by the Undo flag.
 * Mouse movement, the keyboard, the wheel and the scroll bar all move the end of the run through
 * HighilghtListItems, and the scroll field keeps the last top row so scroll direction can be told.
 * A left mouse release or Return raises ItemClick. VisibleHeight gives the height a host needs to
 * show up to twelve rows and the label.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Globalization;

namespace Devart.Shell
{
    public class ListBoxInfoControl : PanelControl
    {
        /// <summary>
        /// Caps the rows VisibleHeight allows for and is the step of PageUp and PageDown.
        /// </summary>
        private const int maxVisibleItemsCount = 12;
        private Label lbItemsInfo;
        private ListBoxControl lbxItems;
        /// <summary>
        /// The top row seen after the last key or scroll event, compared with the new scroll value
        /// to tell direction.
        /// </summary>
        private int scroll;
        /// <summary>
        /// Set by a wheel event and consumed by the next vertical scroll value change, so only
        /// wheel-driven scrolling moves the selection there.
        /// </summary>
        private bool inMouseWheel;
        private bool isMouseWheelForward;
        private bool undo;

        public ListBoxInfoControl() : base()
        {
            InitializeComponent();

            lbxItems.ScrollInfo.VScroll_Scroll += new ScrollEventHandler(vScrollBar_Scroll);
            lbxItems.ScrollInfo.VScroll_ValueChanged += new EventHandler(vScrollBar_ValueChanged);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lbxItems.ScrollInfo.VScroll_Scroll -= new ScrollEventHandler(vScrollBar_Scroll);
                lbxItems.ScrollInfo.VScroll_ValueChanged -= new EventHandler(vScrollBar_ValueChanged);
            }
            base.Dispose(disposing);
        }

        public ListBoxItemCollection Items
        {
            get { return lbxItems.Items; }
        }

        public int SelectedIndex
        {
            // Since items 0 through n are selected, the count minus one gives n, and -1 when
            // nothing is selected.
            get { return lbxItems.SelectedIndices.Count - 1; }
            set { HighilghtListItems(value); }
        }

        /// <summary>
        /// Rows are capped at 12, and a single item counts as two. With ItemHeight 14, 20 items
        /// give 168 plus the label height, and one item gives 28 plus it.
        /// </summary>
        public int VisibleHeight
        {
            get 
            {
                int count = lbxItems.Items.Count;
                if (count > maxVisibleItemsCount) count = maxVisibleItemsCount;
                if (count == 1) count++;

                return count * lbxItems.ItemHeight + lbItemsInfo.Height;
            }
        }

        public bool Undo
        {
            get { return undo; }
            set { undo = value; }
        }

        public event EventHandler ItemClick;
        private void OnItemClick()
        {
            if (ItemClick != null) ItemClick(this, EventArgs.Empty);
        }

        /// <summary>
        /// Selects every item from 0 to index and sets the label: index 0 uses the single-action
        /// text, and index 4 formats the plural text with 5.
        /// </summary>
        private void HighilghtListItems(int index)
        {
            // IndexFromPoint yields a negative value off the items, and such indexes change
            // nothing.
            if (index < 0) return;

            lbxItems.BeginUpdate();

            lbxItems.SelectedIndex = index;
            for (int i = 0; i <= index; i++)
                lbxItems.SetSelected(i, true);

            lbxItems.EndUpdate();

            if (undo)
                lbItemsInfo.Text = 
                    index == 0 ? 
                    ShellSR.UndoSingleAction : 
                    string.Format(CultureInfo.CurrentCulture, ShellSR.UndoActions, index + 1);
            else
                lbItemsInfo.Text = 
                    index == 0 ? 
                    ShellSR.RedoSingleAction : 
                    string.Format(CultureInfo.CurrentCulture, ShellSR.RedoActions, index + 1);
        }

        private void InitializeComponent()
        {
            this.lbxItems = new ListBoxControl();
            this.lbItemsInfo = new Label();
            this.SuspendLayout();

            this.lbxItems.Appearance.Options.UseFont = true;
            this.lbxItems.BorderStyle = BorderStyles.NoBorder;
            this.lbxItems.Dock = DockStyle.Fill;
            this.lbxItems.ItemHeight = 14;
            this.lbxItems.Name = "lbxItems";
            this.lbxItems.Location = new Point(0, 0);
            this.lbxItems.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.lbxItems.LookAndFeel.UseDefaultLookAndFeel = false;
            this.lbxItems.SelectionMode = SelectionMode.MultiSimple;
            this.lbxItems.ShowToolTips = false;
            this.lbxItems.Size = new Size(167, 22*1);
            this.lbxItems.TabIndex = 0;
            this.lbxItems.PreviewKeyDown += new PreviewKeyDownEventHandler(this.lbxItems_PreviewKeyDown);
            this.lbxItems.MouseMove += new MouseEventHandler(this.lbxItems_MouseMove);
            this.lbxItems.MouseDown += new MouseEventHandler(this.lbxItems_MouseDown);
            this.lbxItems.MouseUp += new MouseEventHandler(this.lbxItems_MouseUp);
            this.lbxItems.MouseWheel += new MouseEventHandler(this.lbxItems_MouseWheel);
            this.lbxItems.KeyDown += new KeyEventHandler(this.lbxItems_KeyDown);

            lbItemsInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            lbItemsInfo.BackColor = SystemColors.ControlLight;
            lbItemsInfo.Dock = DockStyle.Bottom;
            lbItemsInfo.Name = "lbItemsInfo";
            lbItemsInfo.Size = new Size(167, 22);
            lbItemsInfo.TabIndex = 1;
            lbItemsInfo.TextAlign = ContentAlignment.MiddleCenter;
            
            this.BorderStyle = BorderStyles.NoBorder;
            this.Controls.Add(this.lbxItems);
            this.Controls.Add(this.lbItemsInfo);
            this.ResumeLayout();
        }

        /// <summary>
        /// Return raises ItemClick. Navigation keys move the end of the run, clamped to the items:
        /// from 5, PageDown with 10 items gives 17, clamped to 9.
        /// </summary>
        private void lbxItems_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            lbxItems.Focus();

            if (e.KeyData == Keys.Return)
            {
                OnItemClick();
                return;
            }

            int index = this.lbxItems.SelectedIndex;
            switch (e.KeyData)
            {
                case Keys.Down: index++; break;
                case Keys.Up: index--; break;
                case Keys.End: index = lbxItems.ItemCount - 1; break;
                case Keys.Home: index = 0; break;
                case Keys.PageDown: index += maxVisibleItemsCount; break;
                case Keys.PageUp: index -= maxVisibleItemsCount; break;
            }

            index = Math.Max(0, Math.Min(lbxItems.ItemCount - 1, index));
            this.HighilghtListItems(index);
            // Records the top row so the next scroll event compares against where the keyboard
            // left the view.
            this.scroll = lbxItems.TopIndex;
        }

        private void lbxItems_MouseWheel(object sender, MouseEventArgs e)
        {
            inMouseWheel = true;
            isMouseWheelForward = e.Delta > 0;
        }

        /// <summary>
        /// Wheel forward ends the run at the top visible row. Backward ends it at the top row plus
        /// the rows that fit: height 168 over item height 14 is 12, so top row 3 gives 15.
        /// </summary>
        private void vScrollBar_ValueChanged(object sender, EventArgs e)
        {
            if (!inMouseWheel) return;

            inMouseWheel = false;
            if (isMouseWheelForward)
                HighilghtListItems(lbxItems.TopIndex);
            else
            {
                double number = Convert.ToDouble(lbxItems.Height / lbxItems.ItemHeight);
                HighilghtListItems(lbxItems.TopIndex + Convert.ToInt32(Math.Truncate(number)));
            }
            scroll = lbxItems.TopIndex;
        }

        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            // Scrolling down ends the run at the last fully visible row, and scrolling up ends it
            // at the new top row.
            if (e.NewValue > scroll)
            {
                double number = Convert.ToDouble(lbxItems.Height / lbxItems.ItemHeight);

                // highlight subitems - visible items -that scroll down
                HighilghtListItems(lbxItems.TopIndex + Convert.ToInt32(Math.Truncate(number)) - 1);
            }
            else if (e.NewValue < scroll)
            {
                this.HighilghtListItems(e.NewValue);
            }

            this.scroll = lbxItems.TopIndex;
        }

        private void lbxItems_MouseMove(object sender, MouseEventArgs e)
        {
            lbxItems.Focus();
            // Hovering moves the end of the run to the item under the pointer.
            HighilghtListItems(lbxItems.IndexFromPoint(e.Location));
        }

        private void lbxItems_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) OnItemClick();
        }

        private void lbxItems_MouseDown(object sender, MouseEventArgs e)
        {
            // A left press over an item deselects that item before the release raises ItemClick.
            if (e.Button == MouseButtons.Left && lbxItems.IndexFromPoint(e.Location) >= 0) lbxItems.SetSelected(lbxItems.IndexFromPoint(e.Location), false);
        }

        private void lbxItems_KeyDown(object sender, KeyEventArgs e)
        {
            // Every key is marked handled, leaving navigation to the PreviewKeyDown handler.
            e.Handled = true;
        }
    }
}
