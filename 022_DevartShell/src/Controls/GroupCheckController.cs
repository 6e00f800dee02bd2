/*
 * Toggles the check box on a group row of a grid column and pushes the new state down to the data
 * rows under that group. Toggle decides whether the click affects only this group or every
 * selected group row. It finds each selected group's controller in the view's GroupCheckColumns
 * table, keyed by column and then by row handle, and refreshes the view once at the end.
 * ToggleInternal flips the group's state, writes it into each child cell through the view inside
 * an update block, and then resets the checked and unchecked counts to match.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;

using System.ComponentModel.Design;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Layout;

namespace Devart.Shell.Controls
{
    public class GroupCheckController : BaseCheckController
    {
        /// <summary>
        /// Group row handle whose child data rows ToggleInternal writes; it is read on every
        /// toggle, so changing it through RowHandle retargets the controller.
        /// </summary>
        int rowHandle;

        public GroupCheckController(GridColumn column, int rowHandle)
            : base(column)
        {
            this.rowHandle = rowHandle;
        }

        public int RowHandle
        {
            get { return rowHandle; }
            set { rowHandle = value; }
        }

        public override void Toggle()
        {
            // The multi-group path runs only when this group row is itself selected and at least
            // one other row is selected as well.
            if (((ColumnView)view).IsRowSelected(rowHandle) && ((ColumnView)view).SelectedRowsCount > 1)
            {
                foreach (int selectedRow in ((ColumnView)view).GetSelectedRows())
                {
                    // Selected data rows have no group controller and are skipped, and each
                    // selected group flips from its own current state.
                    GroupCheckController selectedRowController = view.IsGroupRow(selectedRow) ?
                        view.GroupCheckColumns[column][selectedRow] as GroupCheckController :
                        null;

                    if (selectedRowController != null)
                        selectedRowController.ToggleInternal();
                }
                // The refresh runs once, after all selected groups have been written.
                view.RefreshData();
            }
            else
            {
                ToggleInternal();
                view.RefreshData();
            }
        }

        void ToggleInternal()
        {
            // Unchecked becomes Checked, while Checked and Indeterminate both become Unchecked.
            State = State != CheckState.Checked && State != CheckState.Indeterminate ?
                State = CheckState.Checked :
                State = CheckState.Unchecked;

            objectState = ObjectState.Normal;

            int index = 0;
            long totalCount = TotalCount;

            CheckEdit checkEdit = CheckColumnGridView.GetCheckEdit(column);
            if (checkEdit == null)
                return;

            // A view-level data update is used when a non-empty filter is active; the same test is
            // repeated in the finally block so the matching closing call runs.
            if (((ColumnView)view).ActiveFilterEnabled && !String.IsNullOrEmpty(((ColumnView)view).ActiveFilterString))
                view.BeginDataUpdate();
            else
                ((ColumnView)view).DataController.BeginUpdate();

            try
            {
                while (index < totalCount)
                {
                    // TotalCount is the number of data rows under the group, at any depth; they
                    // follow its first data row.
                    int childRowHandle = view.GetDataRowHandleByGroupRowHandle(rowHandle) + index;
                    // Example: if the group's first data row handle is 10 and TotalCount is 3,
                    // handles 10, 11 and 12 are written.
                    view.SetCellCheckState(column, childRowHandle, State, checkEdit);
                    index++;
                }
            }
            finally
            {
                // This block runs even if a cell write throws, so the update opened above is
                // always closed.
                if (((ColumnView)view).ActiveFilterEnabled && !String.IsNullOrEmpty(((ColumnView)view).ActiveFilterString))
                    ((ColumnView)view).EndDataUpdate();
                else
                    ((ColumnView)view).DataController.CancelUpdate();
            }

            // The counts are set from TotalCount directly instead of being recounted from the
            // children.
            if (State == CheckState.Checked)
            {
                CheckedCount = TotalCount;
                UncheckedCount = 0;
            }

            if (State == CheckState.Unchecked)
            {
                UncheckedCount = TotalCount;
                CheckedCount = 0;
            }
        }
    }
}
