/*
 * A dialog that lets the user choose which columns of a grid view are shown and, when reordering
 * is allowed, drag them into a new order. Each time it becomes visible it rebuilds a checked list
 * from the view's columns marked for the customization form. OK writes the checks, and in reorder
 * mode the list order, back to the view inside one update batch. Closing hides the form instead of
 * destroying it, so the same instance can be shown again. A shared counter stops the select-all
 * box and the item checks from re-triggering each other.
 */
namespace Devart.Shell.Controls
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using DevExpress.XtraEditors;
	using DevExpress.XtraGrid.Views.Base;
	using DevExpress.XtraGrid.Columns;
    using System.Collections.Generic;

    public class FormCustomizeColumns : SizeableDialog
	{
		#region Controls

		private System.Windows.Forms.CheckedListBox chkColumns;
		private SimpleButton btOk;
		private SimpleButton btCancel;
		private DevExpress.XtraEditors.CheckEdit chkAll;
		private DevExpress.XtraEditors.CheckEdit chkSort;
		#endregion
		
		/// <summary>
		/// Set once a DragOver event arrives during the current drag; the mouse-down handler uses
		/// it to tell a plain click from a drag.
		/// </summary>
		private bool wasOver;
		/// <summary>
		/// Index of the item pressed at mouse-down, or -1 when no drag is active. It is reset only
		/// after DoDragDrop returns, so the drop handler, which runs inside that call, still sees
		/// it.
		/// </summary>
		private int dragObjectIndex = -1;
		private ColumnView view;
		private bool allowReorder;
        /// <summary>
        /// Width of the check-box glyph, measured on first paint and 0 until then; presses within
        /// this distance of the leading edge do not start a drag.
        /// </summary>
        private int idealCheckSize;

        /// <summary>
        /// Re-entrancy counter. While it is above zero, the select-all and item-check handlers
        /// return at once, so setting one from the other cannot loop.
        /// </summary>
        private int lockCheckUpdate;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components = null;

        private FormCustomizeColumns()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            // Runs after InitializeComponent so the resource strings replace the designer's
            // literal texts.
            InitializeStrings();
		}

        public FormCustomizeColumns(ColumnView view, bool allowReorder)
            : this()
		{
			this.view = view;
            // Centres the dialog over the grid in screen coordinates; StartPosition is Manual, so
            // this location is kept. For example, a grid 600 wide and a form 230 wide give an x
            // offset of 300 - 115 = 185.
            Location = ((Control)view.GridControl).PointToScreen(
                new System.Drawing.Point(
                     ((Control)view.GridControl).Width / 2 - Width / 2,
                     ((Control)view.GridControl).Height / 2 - Height / 2));
			this.allowReorder = allowReorder;
            
			chkColumns.AllowDrop = allowReorder;
			chkSort.Visible = !allowReorder;
            // The sort box is hidden in reorder mode, so the select-all box moves down into its
            // space and the list grows by the same 20 pixels.
            if(allowReorder)
            {
                chkAll.Top += 20;
                chkColumns.Height += 20;
            }
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			e.Cancel = true;
			this.Hide();
			base.OnClosing (e);
		}

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // A Graphics object is needed to measure the glyph, so this is done lazily on the
            // first paint and cached.
            if(idealCheckSize == 0)
                idealCheckSize = CheckBoxRenderer.GetGlyphSize(e.Graphics,
                    System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal).Width;
        }

        #region Private methods

        /// <summary>
        /// List order is the visible customizable columns in visible order, with each hidden
        /// customizable column inserted at its AbsoluteIndex, clamped to the end. For example,
        /// visible A,B,C plus hidden D at AbsoluteIndex 1 give A,D,B,C, and a hidden E at 9 is
        /// appended. With reload, the checks mirror column visibility; without it, the current
        /// checks are carried over by matching column objects.
        /// </summary>
        private void FillItems(bool reload)
		{
			List<GridColumn> list = new List<GridColumn>(view.Columns.Count);
			foreach(GridColumn column in view.VisibleColumns)
				if(column.OptionsColumn.ShowInCustomizationForm)
					list.Add(column);

            foreach (GridColumn column in view.Columns)
                if (!column.Visible && column.OptionsColumn.ShowInCustomizationForm)
                    list.Insert(column.AbsoluteIndex < list.Count ?
                                    column.AbsoluteIndex : list.Count, column);

			if(reload)
			{
				chkColumns.Items.Clear();
                for (int i = 0; i < list.Count; i++)
                    chkColumns.Items.Add(list[i], list[i].Visible);
            }
			else
			{
				// The checked items are copied before Clear, because clearing also empties
				// CheckedItems.
				ArrayList checkedList = new ArrayList(chkColumns.CheckedItems);

                chkColumns.Items.Clear();
                for (int i = 0; i < list.Count; i++)
                {
                    GridColumn column = list[i];
                    chkColumns.Items.Add(column, checkedList.Contains(column));
                }
		}
		}

        private void InitializeStrings()
        {
            btOk.Text = ControlsRes.FormCustomizeColumns_btOk_Text;
            btCancel.Text = ControlsRes.FormCustomizeColumns_btCancel_Text;
            this.Text = ControlsRes.FormCustomizeColumns_this_Text;
            chkAll.Text = ControlsRes.FormCustomizeColumns_chkAll_Text;
            chkSort.Text = ControlsRes.FormCustomizeColumns_chkSort_Text;
        }

        #endregion

        #region InitializeComponent

        private void InitializeComponent()
		{
            this.chkColumns = new CheckedListBox();
            this.btOk = new DevExpress.XtraEditors.SimpleButton();
            this.btCancel = new DevExpress.XtraEditors.SimpleButton();
            this.chkAll = new DevExpress.XtraEditors.CheckEdit();
            this.chkSort = new DevExpress.XtraEditors.CheckEdit();
            this.SuspendLayout();
            // 
            // chkColumns
            // 
            this.chkColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chkColumns.CheckOnClick = true;
            this.chkColumns.Location = new System.Drawing.Point(8, 8);
            this.chkColumns.Name = "chkColumns";
            this.chkColumns.Size = new System.Drawing.Size(202, 214);
            this.chkColumns.IntegralHeight = false;
            this.chkColumns.TabIndex = 0;
            this.chkColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chkColumns.MouseDown += new System.Windows.Forms.MouseEventHandler(this.chkColumns_MouseDown);
            this.chkColumns.DragOver += new System.Windows.Forms.DragEventHandler(this.chkColumns_DragOver);
            this.chkColumns.DragDrop += new System.Windows.Forms.DragEventHandler(this.chkColumns_DragDrop);
            this.chkColumns.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.chkColumns_ItemCheck);
            // 
            // btOk
            // 
            this.btOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOk.Location = new System.Drawing.Point(56, 276);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(75, 25);
            this.btOk.TabIndex = 1;
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            this.btOk.Text = "OK";
            this.btOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(136, 276);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 25);
            this.btCancel.TabIndex = 2;
            this.btCancel.Text = "Cancel";
            this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            // 
            // chkAll
            // 
            this.chkAll.Location = new System.Drawing.Point(8, 222);
            this.chkAll.Properties.AutoWidth = true;
            this.chkAll.Text = "Select / Deselect &all";
            this.chkAll.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.chkAll.CheckStateChanged += new System.EventHandler(this.chkAll_CheckStateChanged);
            // 
            // chkSort
            // 
            this.chkSort.Location = new System.Drawing.Point(8, 245);
            this.chkSort.Text = "&Sort alphabetically";
            this.chkSort.Properties.AutoWidth = true;
            this.chkSort.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.chkSort.CheckedChanged += new System.EventHandler(this.chkSort_CheckedChanged);
            // 
            // FormCustomizeColumns
            // 
            this.AcceptButton = this.btOk;
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(220, 310);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.chkColumns);
            this.Controls.Add(this.chkAll);
            this.Controls.Add(this.chkSort);
            this.MinimumSize = new System.Drawing.Size(200, 300);
            this.Name = "FormCustomizeColumns";
            this.Text = "Visible Columns";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.HelpButton = true;
            this.VisibleChanged += new System.EventHandler(this.FormCustomizeColumns_VisibleChanged);
            this.ResumeLayout(false);
        }

        #endregion

        #region Events

        /// <summary>
        /// Every showing reloads from the view, which drops any uncommitted edits from an earlier
        /// cancelled session, and then reapplies the sort setting.
        /// </summary>
        private void FormCustomizeColumns_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                FillItems(true);
                if(chkSort.Checked)
                    chkSort_CheckedChanged(chkSort, EventArgs.Empty);
            }
        }

        private void chkColumns_MouseDown(object sender, MouseEventArgs e)
        {
            // Double clicks and non-reorder mode are left to the list's own CheckOnClick handling.
            if (e.Clicks > 1 || !allowReorder)
                return;
            dragObjectIndex = chkColumns.IndexFromPoint(new Point(e.X, e.Y));
            if (dragObjectIndex == -1)
                return;

            try
            {
                wasOver = false;
                object selItem = chkColumns.SelectedItem;
                if (selItem != null)
                {
                    // A press over the check glyph (the right edge in right-to-left layout) does
                    // not start a drag.
                    bool canStartDrag = allowReorder;
                    if (allowReorder)
                        if (chkColumns.RightToLeft == RightToLeft.Yes)
                            canStartDrag = e.X < chkColumns.ClientSize.Width - idealCheckSize;
                        else
                            canStartDrag = e.X > idealCheckSize;
                    // DoDragDrop blocks until the drag ends and returns the final effect.
                    DragDropEffects eff = canStartDrag ?
                        chkColumns.DoDragDrop(selItem, DragDropEffects.Move) :
                        DragDropEffects.None;

                    //Toggle the checkstate
                    if (canStartDrag && !wasOver && eff == DragDropEffects.None)
                        chkColumns.SetItemChecked(dragObjectIndex, !chkColumns.GetItemChecked(dragObjectIndex));
                }
            }
            finally
            {
                dragObjectIndex = -1;
            }
        }

        private void chkColumns_DragOver(object sender, DragEventArgs e)
        {
            wasOver = true;
            // Drag event coordinates are in screen space, so they are converted before
            // hit-testing.
            Point clientPoint = chkColumns.PointToClient(new Point(e.X, e.Y));
            int index = chkColumns.IndexFromPoint(clientPoint);
            // A move is offered only over an item other than the one being dragged.
            e.Effect = index != -1 && index != dragObjectIndex ?
                DragDropEffects.Move : DragDropEffects.None;
        }

        private void chkColumns_DragDrop(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;

            // Check that there is an item being dragged.
            if (dragObjectIndex == -1)
                return;

            // Get the client point.
            Point clientPoint = chkColumns.PointToClient(new Point(e.X, e.Y));

            // Determine if there is an item beneath the client point.
            int index = chkColumns.IndexFromPoint(clientPoint);
            if (!(dragObjectIndex != index && index != -1))
                return;

            if (index == dragObjectIndex)
                return;

            chkColumns.BeginUpdate();
            try
            {
                // The check state is read before removal, because removing the item loses it.
                object dragItem = chkColumns.Items[dragObjectIndex];
                bool dragItemChecked = chkColumns.CheckedItems.IndexOf(dragItem) != -1;

                // Dropping on the last item appends the dragged item. Otherwise it is inserted at
                // the target index after removal. For example, with A,B,C,D, dragging A onto C
                // gives B,C,A,D, and dragging D onto B gives A,D,B,C.
                if (index == chkColumns.Items.Count - 1)
                {
                    chkColumns.Items.Remove(dragItem);
                    chkColumns.Items.Add(dragItem);
                }
                else
                {
                    chkColumns.Items.Remove(dragItem);
                    chkColumns.Items.Insert(index, dragItem);
                }

                // The saved check state is restored at the new position.
                chkColumns.SetItemChecked(index, dragItemChecked);
                chkColumns.SetSelected(index, true);

                e.Effect = DragDropEffects.Move;
            }
            finally
            {
                chkColumns.EndUpdate();
            }
        }
        
        private void btOk_Click(object sender, EventArgs e)
        {
            // The update batch makes all visibility and index changes apply to the view together.
            view.BeginUpdate();
            try
            {
                if (allowReorder)
                {
                    // All listed columns are hidden first, then each checked item gets the next visible
                    // index, so list order becomes grid order. Unchecked columns stay hidden;
                    // non-customizable columns keep their visibility.
                    foreach (GridColumn column in view.Columns)
                        if (column.OptionsColumn.ShowInCustomizationForm)
                            column.VisibleIndex = -1;
                    for (int i = 0; i < chkColumns.Items.Count; i++)
                    {
                        GridColumn column = (GridColumn)chkColumns.Items[i];
                        // VisibleColumns.Count grows with each column made visible, so checked
                        // items are appended in list order after any visible non-customizable
                        // columns. For example, with one such column, the first checked item gets
                        // index 1.
                        if (chkColumns.CheckedIndices.Contains(i))
                            column.VisibleIndex = view.VisibleColumns.Count;
                    }
                }
                else
                {
                    // Without reordering, only visibility changes and the grid order stays as it
                    // was.
                    foreach (GridColumn column in view.Columns)
                        if (column.OptionsColumn.ShowInCustomizationForm)
                            column.Visible = chkColumns.CheckedItems.Contains(column);
                }
            }
            finally
            {
                view.EndUpdate();
            }
        }

        private void chkAll_CheckStateChanged(object sender, EventArgs e)
        {
            if (lockCheckUpdate > 0)
                return;

            lockCheckUpdate++;
            try
            {
                // Each SetItemChecked raises ItemCheck, which returns at once because the counter
                // is held.
                for (int i = 0; i < chkColumns.Items.Count; i++)
                    chkColumns.SetItemChecked(i, chkAll.Checked);
            }
            finally
            {
                lockCheckUpdate--;
            }
        }

        private void chkColumns_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (lockCheckUpdate > 0)
                return;
            lockCheckUpdate++;
            try
            {
                // ItemCheck fires before the change takes effect, so CheckedIndices does not yet
                // include it, hence the +1 and -1. With 5 items and 4 checked, checking one more
                // gives 4+1 = 5, so the box becomes Checked; unchecking the only checked item
                // gives 1-1 = 0, so it becomes Unchecked.
                if (e.NewValue == CheckState.Checked && chkColumns.CheckedIndices.Count + 1 == chkColumns.Items.Count)
                    chkAll.CheckState = CheckState.Checked;
                else if (e.NewValue == CheckState.Unchecked && chkColumns.CheckedIndices.Count - 1 == 0)
                    chkAll.CheckState = CheckState.Unchecked;
                else
                    chkAll.CheckState = CheckState.Indeterminate;
            }
            finally
            {
                lockCheckUpdate--;
            }
        }

        private void chkSort_CheckedChanged(object sender, System.EventArgs e)
        {
            // Turning Sorted off does not restore the earlier order, so the list is rebuilt in
            // grid order while keeping the current checks.
            chkColumns.Sorted = chkSort.Checked;
            if(!chkSort.Checked)
                FillItems(false);
        }

        #endregion
    }
}
