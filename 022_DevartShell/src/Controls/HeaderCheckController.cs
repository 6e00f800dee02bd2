/*
 * Toggles the check box in a grid column header and applies the result to every valid row handle
 * in the view. ToggleInternal flips the state, notifies the view before and after the change, and
 * writes each cell inside an update block. It then resets the counts and has the view recompute
 * every group row check box in the same column, so the group checks follow the header. Toggle
 * finishes by calling LayoutChanged so the new states are shown.
 */
using System;
using System.Collections.Generic;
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
    public class HeaderCheckController : BaseCheckController
    {
        public HeaderCheckController(GridColumn column)
            : base(column)
        {
        }

        public override void Toggle()
        {
            ToggleInternal();
            view.LayoutChanged();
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

            // The before-notification is sent only once a CheckEdit has been found, and it passes
            // true when the new state is Checked.
            view.OnBeforeHeaderCheckToggle(column, State == CheckState.Checked);

            if (((ColumnView)view).ActiveFilterEnabled && !String.IsNullOrEmpty(((ColumnView)view).ActiveFilterString))
                view.BeginDataUpdate();
            else
                ((ColumnView)view).DataController.BeginUpdate();

            try
            {
                // Handles 0 to TotalCount-1 are walked in order; invalid handles are skipped but
                // still advance the index, so TotalCount 4 visits 0, 1, 2 and 3.
                while (index < totalCount)
                {
                    if (!((ColumnView)view).IsValidRowHandle(index))
                    {
                        index++;
                        continue;
                    }

                    view.SetCellCheckState(column, index, State, checkEdit);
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

            Dictionary<int, BaseCheckController> groupRowsDictionary;
            // Each group row registered for this column recomputes its own check state now that
            // its child cells have changed.
            if (view.GroupCheckColumns.TryGetValue(Column, out groupRowsDictionary))
            {
                foreach (int handle in groupRowsDictionary.Keys)
                    view.UpdateCheckStates(Column, handle);
            }

            // No toggled notification is sent when there are no rows, although the state and
            // counts above have already been updated.
            if (totalCount > 0)
                view.OnHeaderCheckToggled(Column, State == CheckState.Checked);
        }
    }
}
