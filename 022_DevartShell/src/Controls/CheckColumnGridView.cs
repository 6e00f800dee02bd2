/*
 * Extends a grid view so that chosen columns get a tri-state checkbox in their header and, for
 * grouped data, one in each group row, each backed by a controller that tallies checked, unchecked
 * and disabled cells. Columns are registered into two lazily built dictionaries, and
 * UpdateCheckStates recounts cell values through a temporary CheckEdit built from the column's
 * repository item; when data is grouped, per-group counts are summed into the header controller.
 * Data-change, end-update and end-grouping notifications trigger recounts, which are deferred by a
 * dirty flag while updates are locked. Mouse handlers hit-test the drawn boxes to toggle
 * controllers and track hover, toggle check cells on click, and copy an edited value to the other
 * selected rows, raising CheckChanged.
 */
using System;
using Wintellect.PowerCollections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using System.Collections.Generic;
using Devart.Shell.Utils;
namespace Devart.Shell.Controls {
  public class CheckColumnGridView : CustomGridView {
    #region protected methods
    /// <summary>
    /// Hooks the view's own mouse, grouping and custom-draw events; header and group-row checkboxes
    /// are drawn and toggled only through these handlers.
    /// </summary>
    public CheckColumnGridView() {
      MouseDown += new MouseEventHandler(CustomGridView_MouseDown);
      MouseUp += new MouseEventHandler(CustomGridView_MouseUp);
      EndGrouping += new EventHandler(CustomGridView_EndGrouping);
      CustomDrawColumnHeader += new ColumnHeaderCustomDrawEventHandler(CustomGridView_CustomDrawColumnHeader);
      CustomDrawGroupRow += new RowObjectCustomDrawEventHandler(CustomGridView_CustomDrawGroupRow);
      DoubleClick += new EventHandler(CustomGridView_DoubleClick);
      KeyPress += new KeyPressEventHandler(CustomGridView_KeyPress);
      MouseMove += new MouseEventHandler(CustomGridView_MouseMove);
    }

    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
      if (disposing) { }
    }
    #endregion
    #region static methods
    /// <summary>
    /// Builds a standalone CheckEdit from the column's explicit ColumnEdit, or else its
    /// RealColumnEdit, copying the repository settings so that value-to-state mapping matches the
    /// grid cells. Returns null when that editor is not a check edit. The caller owns the returned
    /// control and disposes it, as the using blocks below do.
    /// </summary>
    public static CheckEdit GetCheckEdit(GridColumn column) {
      RepositoryItemCheckEdit item = (column.ColumnEdit ?? column.RealColumnEdit) as RepositoryItemCheckEdit;
      if (item == null)
        return null;
      BaseEdit editor = item.CreateEditor();
      editor.Properties.Assign(item);
      return editor as CheckEdit;
    }
    #endregion
    #region public properties
    /// <summary>
    /// Adds 15 pixels for header check columns, room for the checkbox that
    /// CustomGridView_CustomDrawColumnHeader draws beside or over the caption.
    /// </summary>
    public override int CalcColumnBestWidth(GridColumn column) {
      int width = base.CalcColumnBestWidth(column);
      if (CheckColumns.ContainsKey(column))
        width = width + 15;
      return width;
    }
    
    /// <summary>
    /// Map from a column to its header controller, created on first read so the getter never
    /// returns null.
    /// </summary>
    protected internal Dictionary<GridColumn, BaseCheckController> CheckColumns {
      get {
        if (checkColumns == null)
          checkColumns = new Dictionary<GridColumn, BaseCheckController>();
        return checkColumns;
      }
      set { checkColumns = value; }
    }

    /// <summary>
    /// Per column, maps group-row handles to group controllers. Registration only creates the empty
    /// inner map; entries are filled per GroupInfo handle in CustomGridView_EndGrouping.
    /// </summary>
    protected internal Dictionary<GridColumn, Dictionary<int, BaseCheckController>> GroupCheckColumns {
      get {
        if (groupCheckColumns == null)
          groupCheckColumns = new Dictionary<GridColumn, Dictionary<int, BaseCheckController>>();
        return groupCheckColumns;
      }
      set { groupCheckColumns = value; }
    }

    /// <summary>
    /// Reads the field rather than the property, so testing for emptiness never allocates the
    /// dictionary.
    /// </summary>
    private bool HasCheckColumns {
      get { return checkColumns != null && checkColumns.Count > 0; }
    }

    private bool HasGroupCheckColumns {
      get { return groupCheckColumns != null && groupCheckColumns.Count > 0; }
    }
    #endregion
    #region public methods
    /// <summary>
    /// Registering the same column again replaces its controller with a fresh one. The caption is
    /// hidden so the checkbox is drawn centered, filtering is turned off for the column, and the
    /// states are counted at once.
    /// </summary>
    public void AddCheckColumn(GridColumn checkColumn) {
      if (checkColumn == null)
        throw new ArgumentException("column cannot be null");
      CheckColumns[checkColumn] = new HeaderCheckController(checkColumn);
      checkColumn.OptionsColumn.ShowCaption = false;
      checkColumn.OptionsFilter.AllowFilter = false;
      UpdateCheckStates(checkColumn);
    }

    public bool IsCheckColumn(GridColumn column) {
      return HasCheckColumns && checkColumns.ContainsKey(column);
    }

    /// <summary>
    /// Removes registrations only; header drawing falls back to normal because the custom-draw
    /// handler then finds no controller.
    /// </summary>
    public void ClearCheckColumns() {
      if (HasCheckColumns)
        checkColumns.Clear();
    }

    public void ClearGroupCheckColumns() {
      if (HasGroupCheckColumns)
        groupCheckColumns.Clear();
    }

    /// <summary>
    /// Returns the header controller's checked count, or its unchecked count when checkedCount is
    /// false, and 0 for an unregistered column. Disabled cells are in neither count.
    /// </summary>
    public long GetCheckedCount(GridColumn column, bool checkedCount) {
      if (HasCheckColumns) {
        BaseCheckController controller;
        if (CheckColumns.TryGetValue(column, out controller))
          return checkedCount ? controller.CheckedCount : controller.UncheckedCount;
      }
      return 0;
    }

    /// <summary>
    /// Same for one group row; returns 0 when the column has no group map or the handle has no
    /// controller yet, for example before any EndGrouping created one.
    /// </summary>
    public long GetCheckedCount(GridColumn column, int groupRow, bool checkedCount) {
      if (HasGroupCheckColumns) {
        Dictionary<int, BaseCheckController> keyValuePairs;
        if (GroupCheckColumns.TryGetValue(column, out keyValuePairs)) {
          BaseCheckController controller;
          if (keyValuePairs.TryGetValue(groupRow, out controller))
            return checkedCount ? controller.CheckedCount : controller.UncheckedCount;
        }
      }
      return 0;
    }

    /// <summary>
    /// Re-registering discards every group controller of the column; they are recreated on the next
    /// EndGrouping.
    /// </summary>
    public void AddGroupCheckColumn(GridColumn checkColumn) {
      if (checkColumn == null)
        throw new ArgumentException("column cannot be null");
      GroupCheckColumns[checkColumn] = new Dictionary<int, BaseCheckController>();
      UpdateCheckStates(checkColumn);
    }

    /// <summary>
    /// While updates are locked only the dirty flag is set, and EndUpdateCore replays this call
    /// later. The set merges both key collections, so a column registered in both maps is recounted
    /// once.
    /// </summary>
    public void UpdateAllCheckStates() {
      if (IsLockUpdate)
        checkColumnsDirty = true;
      else {
        Set<GridColumn> columns = new Set<GridColumn>();
        columns.AddMany(CheckColumns.Keys);
        columns.AddMany(GroupCheckColumns.Keys);
        columns.ForEach(column => UpdateCheckStates(column));
      }
    }

    /// <summary>
    /// Zeroes and recounts the header controller. When data is grouped and the column has group
    /// controllers, each group is recounted and its counts are added to the header controller, and
    /// the flat row scan is skipped. Example: groups with 3 checked/1 unchecked and 2 checked/2
    /// unchecked give a header of 5 checked, 3 unchecked, total 8.
    /// </summary>
    public virtual void UpdateCheckStates(GridColumn checkColumn) {
      if (isDisposing)
        return;
      BaseCheckController controller = null;
      if (CheckColumns.TryGetValue(checkColumn, out controller)) {
        controller.Reset();
        controller.UpdateState();
      }
      // Without a check editor the method returns here, leaving the header counts at zero.
      using(var checkEdit = GetCheckEdit(checkColumn)) {
        if (checkEdit == null)
          return;
        Dictionary<int, BaseCheckController> ctrls = null;
        if (DataControllerCore.GroupInfo.Count > 0 && GroupCheckColumns.TryGetValue(checkColumn, out ctrls)) {
          foreach (int key in ctrls.Keys) {
            UpdateCheckStates(checkColumn, key);
            GroupCheckController ctrl = GetGroupCheckController(checkColumn, key);
            // controller is null when the column is registered only for group checks; group counts
            // are then updated but summed nowhere.
            if (controller != null) {
              controller.CheckedCount += ctrl.CheckedCount;
              controller.UncheckedCount += ctrl.UncheckedCount;
              controller.DisabledCount += ctrl.DisabledCount;
              controller.TotalCount += ctrl.TotalCount;
            }
          }
          if(controller != null)
            controller.UpdateState();
          return;
        }
        if (controller == null)
          return;
        // The column's AbsoluteIndex is used as the DataRow field index. TotalCount is the full
        // visible row count, so handles rejected by IsValidRowHandle still count toward the total.
        int index = checkColumn.AbsoluteIndex;
        int rowCount = DataControllerCore.VisibleListSourceRowCount;
        controller.TotalCount = rowCount;
        for (int i = 0; i < rowCount; i++) {
          if(!IsValidRowHandle(i))
            continue;
          object value = GetDataRow(i)[index];
          CheckState state = checkEdit.Properties.GetStateByValue(value);
          ICheckable checkable = value as ICheckable;
          // A disabled ICheckable is counted as disabled whatever its state; indeterminate values
          // fall into no count, so the three counts can add up to less than TotalCount.
          if (checkable != null && !checkable.Enabled)
            controller.DisabledCount++;
          else if (state == CheckState.Checked)
            controller.CheckedCount++;
          else if (state == CheckState.Unchecked)
            controller.UncheckedCount++;
        }
        controller.UpdateState();
      }
    }

    /// <summary>
    /// Recounts one group controller. Nothing changes for a handle that is not a group row, a
    /// column with no check editor, or a handle with no controller.
    /// </summary>
    public void UpdateCheckStates(GridColumn checkColumn, int rowHandle) {
      if (isDisposing || !IsGroupRow(rowHandle))
        return;
      using (var checkEdit = GetCheckEdit(checkColumn)) {
        if (checkEdit == null)
          return;
        GroupCheckController controller = GetGroupCheckController(checkColumn, rowHandle);
        if (controller == null)
          return;
        controller.Reset();
        int index = checkColumn.AbsoluteIndex;
        // Finds the GroupInfo entry with this handle and reads its child rows, which start at
        // ChildControllerRow and are passed to GetDataRow as handles.
        foreach (GroupRowInfo info in DataControllerCore.GroupInfo) {
          if (info.Handle != rowHandle)
            continue;
          int childRowCount = info.ChildControllerRowCount;
          controller.TotalCount = childRowCount;
          for (int i = 0; i < childRowCount; i++) {
            object value = GetDataRow(info.ChildControllerRow + i)[index];
            CheckState state = checkEdit.Properties.GetStateByValue(value);
            ICheckable checkable = value as ICheckable;
            if (checkable != null && !checkable.Enabled)
              controller.DisabledCount++;
            else if (state == CheckState.Checked)
              controller.CheckedCount++;
            else if (state == CheckState.Unchecked)
              controller.UncheckedCount++;
          }
          controller.UpdateState();
        }
      }
    }

    /// <summary>
    /// Overload with no check editor; for a cell that is not ICheckable this writes null to the
    /// field.
    /// </summary>
    public void SetCellCheckState(GridColumn column, int rowHandle, CheckState state) {
      SetCellCheckState(column, rowHandle, state, null);
    }
    #endregion
    #region events

    public event EventHandler<CheckChangedEventArgs> CheckChanged;
    public event EventHandler<HeaderCheckToggledEventArgs> BeforeHeaderCheckToggle;
    public event EventHandler<HeaderCheckToggledEventArgs> HeaderCheckToggled;

    protected internal void OnHeaderCheckToggled(GridColumn column, bool isChecked) {
      if (HeaderCheckToggled != null)
        HeaderCheckToggled(this, new HeaderCheckToggledEventArgs(column, isChecked));
    }

    protected internal void OnBeforeHeaderCheckToggle(GridColumn column, bool isChecked) {
      if (BeforeHeaderCheckToggle != null)
        BeforeHeaderCheckToggle(this, new HeaderCheckToggledEventArgs(column, isChecked));
    }

    /// <summary>
    /// An ICheckable cell is changed in place, and CheckChanged is raised only when its state
    /// differs. Other cells are overwritten: with an editor, a non-DBNull value is loaded into it,
    /// set to the requested state and written back as EditValue, while a DBNull cell gets whatever
    /// EditValue the editor already holds. Without an editor the field becomes null. AcceptChanges
    /// commits the row, and CheckChanged is then raised even if the value is unchanged.
    /// </summary>
    protected internal virtual void SetCellCheckState(GridColumn column, int rowHandle, CheckState state, CheckEdit checkEdit) {
      DataRow row = GetDataRow(rowHandle);
      ICheckable checkable = row[column.AbsoluteIndex] as ICheckable;
      if (checkable != null) {
        if (checkable.CheckState != state) {
          checkable.CheckState = state;
          // The event carries both the view row handle and the list source index.
          OnCheckChanged(new CheckChangedEventArgs(column, rowHandle, DataController.GetListSourceRowIndex(rowHandle), state));
        }
      } else {
        if(checkEdit != null) {
          object prevValue = row[column.AbsoluteIndex];
          if(DBNull.Value != prevValue) {
            checkEdit.EditValue = row[column.AbsoluteIndex];
            checkEdit.CheckState = state;
          }
          row[column.AbsoluteIndex] = checkEdit.EditValue;
          row.AcceptChanges();
        } else {
          row[column.AbsoluteIndex] = null;
          row.AcceptChanges();
        }
        OnCheckChanged(new CheckChangedEventArgs(column, rowHandle, DataController.GetListSourceRowIndex(rowHandle), state));

      }
    }
    #endregion
    #region overriden methods
    /// <summary>
    /// Only SelectFocusedCell runs when cell selection is on, no modifier key is pressed, the left
    /// button is down, the focused column is a header check column or none, the row is not a group
    /// row and the focused cell is already selected; in every other case the base selection logic
    /// runs.
    /// </summary>
    protected internal override void SelectFocusedCellCore(KeyEventArgs e) {
      if (!(IsCellSelect && ModifierKeys == Keys.None && (FocusedColumn == null || IsCheckColumn(FocusedColumn)) &&
        !IsGroupRow(FocusedRowHandle) && (MouseButtons == MouseButtons.Left))
        || !IsCellSelected(FocusedRowHandle, FocusedColumn))
        base.SelectFocusedCellCore(e);
      else
        SelectFocusedCell();
    }

    /// <summary>
    /// After the active check editor changes, posts its value, raises CheckChanged for the edited
    /// cell, copies the new EditValue to every other valid selected row through
    /// SetCheckColumnValue, and finally recounts the focused column.
    /// </summary>
    protected override void OnActiveEditor_ValueChanged(object sender, EventArgs e) {
      base.OnActiveEditor_ValueChanged(sender, e);
      CheckEdit checkEdit = sender as CheckEdit;
      if (checkEdit == null)
        return;
      bool isCheckColumn = CheckColumns.ContainsKey(FocusedColumn) || GroupCheckColumns.ContainsKey(FocusedColumn);
      // Built from EditingCell before PostEditor runs, and raised only after posting.
      CheckChangedEventArgs checkArgs = null;
      if(isCheckColumn && EditingCell != null) {
        checkArgs = new CheckChangedEventArgs(EditingCell.Column, EditingCell.RowHandle,
          DataController.GetListSourceRowIndex(EditingCell.RowHandle), checkEdit.CheckState);
      }
      PostEditor();
      CheckEdit tempCheck = GetCheckEdit(FocusedColumn);
      // Begin and end calls are chosen by the same condition, so each begin is paired with its own
      // end.
      if(ActiveFilterEnabled && !string.IsNullOrEmpty(ActiveFilterString) && isCheckColumn)
        BeginDataUpdate();
      else
        BeginUpdate();
      try {
        if(checkArgs != null)
          OnCheckChanged(checkArgs);
        if(SelectedRowsCount > 0) {
          int[] handles = DataControllerCore.Selection.GetSelectedRows();
          GridColumn column = FocusedColumn;
          // The focused row already received the value through PostEditor, so it is skipped.
          foreach(int h in handles)
            if(h != FocusedRowHandle && IsValidRowHandle(h))
              SetCheckColumnValue(column, h, checkEdit.EditValue, tempCheck);
        }
      }
      finally {
        if(ActiveFilterEnabled && !string.IsNullOrEmpty(ActiveFilterString) && isCheckColumn)
          EndDataUpdate();
        else
          EndUpdate();
        tempCheck.Dispose();
      }
      if(isCheckColumn)
        UpdateCheckStates(FocusedColumn);
    }

    /// <summary>
    /// Recounts before the base handles the row-count change; ListChanged below does the reverse
    /// order.
    /// </summary>
    protected override void OnDataController_VisibleRowCountChanged(object sender, EventArgs e) {
      UpdateAllCheckStates();
      base.OnDataController_VisibleRowCountChanged(sender, e);
    }

    protected override void OnDataController_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e) {
      base.OnDataController_ListChanged(sender, e);
      UpdateAllCheckStates();
    }

    /// <summary>
    /// Replays a recount that was deferred while updates were locked, once the lock is fully
    /// released.
    /// </summary>
    protected internal override void EndUpdateCore(bool synchronized) {
      base.EndUpdateCore(synchronized);
      if (!IsLockUpdate && checkColumnsDirty)
        UpdateAllCheckStates();
    }

    /// <summary>
    /// Virtual hook run when a header or group checkbox is pressed; forwards a toggle to that
    /// controller.
    /// </summary>
    protected virtual void OnCheckControllerToggle(BaseCheckController activeCheck) {
      if (activeCheck != null)
        activeCheck.ProcessMouseEvent(MouseProcessingState.MouseToggle);
    }

    protected void OnCheckChanged(CheckChangedEventArgs args) {
      if (CheckChanged != null)
        CheckChanged(this, args);
    }
    #endregion
    #region pivate methods

    /// <summary>
    /// Returns null when nothing is registered or the handle has no controller; the cast relies on
    /// inner values being GroupCheckController, as EndGrouping creates them.
    /// </summary>
    private GroupCheckController GetGroupCheckController(GridColumn column, int rowHandle) {
      if (!HasGroupCheckColumns)
        return null;
      Dictionary<int, BaseCheckController> keyValuePairs;
      if (groupCheckColumns.TryGetValue(column, out keyValuePairs)) {
        BaseCheckController controller2;
        if (keyValuePairs.TryGetValue(rowHandle, out controller2))
          return (GroupCheckController) controller2;
      }
      return null;
    }


    /// <summary>
    /// Paints a standalone checkbox in the view's look and feel, taking its tri-state value and
    /// hover or pressed state from the controller. The GraphicsCache wraps the given Graphics for
    /// this draw only and is disposed afterwards.
    /// </summary>
    private void DrawCheckBox(Graphics graphics, BaseCheckController checkController, Rectangle checkboxBounds) {
      CheckObjectInfoArgs args = new CheckObjectInfoArgs(AppearanceObject.ControlAppearance);
      CheckObjectPainter painter = CheckPainterHelper.GetPainter( this.LookAndFeel);
      args.Bounds = checkboxBounds;
      args.CheckState = checkController.State;
      args.State = checkController.ObjectState;
      ObjectPainter.CalcObjectBounds(graphics, painter, args);
      GraphicsCache graphCache = new GraphicsCache(graphics);
      ObjectPainter.DrawObject(graphCache, painter, args);
      graphCache.Dispose();
    }

    /// <summary>
    /// Derives the target state from the value posted by the focused editor: an ICheckable gives
    /// its own state; null drops the editor, so the cell is set to null; otherwise, if the target
    /// cell's stored type differs from the value's type, the value is read as a bool and true means
    /// Checked, else the value is loaded into the editor and its state is read. With no editor and
    /// any other value nothing is written.
    /// </summary>
    private void SetCheckColumnValue(GridColumn column, int rowHandle, object value, CheckEdit checkEdit) {
      ICheckable checkable = value as ICheckable;
      CheckState state = CheckState.Unchecked;
      if (checkable != null)
        state = checkable.CheckState;
      else if (value == null)
        checkEdit = null;
      else if (checkEdit != null) {
        // Reads the target cell from the list source by list index rather than by row handle.
        object prevValue = DataController.GetListSourceRowValue(DataController.GetListSourceRowIndex(rowHandle), column.AbsoluteIndex);
        if (prevValue != null && value != null && prevValue.GetType() != value.GetType()) {
          if((bool) value)
            state = CheckState.Checked;
        } else {
          checkEdit.EditValue = value;
          state = checkEdit.CheckState;
        }
      } else {
        return;
      }

      SetCellCheckState(column, rowHandle, state, checkEdit);
    }

    /// <summary>
    /// Opens the editor on the focused cell, toggles it and posts the result; PostEditor and
    /// EndUpdate run in finally, so the view is unlocked even if toggling throws.
    /// </summary>
    private void ToggleCheckEdit() {
      BeginUpdate();
      ShowEditor();
      try {
        CheckEdit edit = ActiveEditor as CheckEdit;
        if (edit != null)
          edit.Toggle();
      }
      finally {
        PostEditor();
        EndUpdate();
      }
    }
    #endregion
    #region event handlers

    /// <summary>
    /// Draws header check columns itself: the standard header first, then the controller's
    /// checkbox. With a caption, the caption is moved 20 px right and the box sits at X+2; without
    /// one the box is centered. Example: a 60x20 header with a 13 px box puts it at X+23, Y+3.
    /// </summary>
    private void CustomGridView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e) {
      BaseCheckController controller = null;
      if (e.Handled || e.Column == null || !CheckColumns.TryGetValue(e.Column, out controller))
        return;
      e.Handled = true;
      
      if(e.Column.OptionsColumn.ShowCaption)
        e.Info.CaptionRect = new Rectangle(e.Bounds.X + 20, e.Info.CaptionRect.Y, e.Info.Bounds.Width - 20, e.Info.CaptionRect.Height);
      // While a header checkbox press is in progress, that header is drawn hot.
      if(suppressMouseUp && e.Info.Column == activeColumnWithCheck)
        e.Info.State = ObjectState.Hot;

      e.Painter.DrawObject(e.Info);

      // A disabled controller gets the plain header and no checkbox.
      if (controller.ObjectState == ObjectState.Disabled)
        return;

      Rectangle bounds = Rectangle.Empty;
      int width = WinUtils.SystemHasLargeFonts ? 16 : 13;
      if (!e.Column.OptionsColumn.ShowCaption)
        bounds = new Rectangle(e.Bounds.X + (e.Bounds.Width - width)/2, e.Bounds.Y + (e.Bounds.Height - width)/2, width, width);
      else
        bounds = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + (e.Bounds.Height - width)/2, width, width);
      DrawCheckBox(e.Cache.Graphics, controller, bounds);

      e.Handled = true;
    }

    /// <summary>
    /// Draws the normal group row once, then a checkbox for each group check column that has a
    /// controller for this handle.
    /// </summary>
    private void CustomGridView_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e) {
      if (e.Handled || !HasGroupCheckColumns)
        return;
      e.Info.State = ObjectState.Normal;
      e.Appearance.FillRectangle(e.Cache, e.Bounds);
      e.Painter.DrawObject(e.Info);
      foreach (KeyValuePair<GridColumn, Dictionary<int, BaseCheckController>> pair in GroupCheckColumns) {
        // A group handle without a controller for this column is skipped. Such controllers are
        // filled in CustomGridView_EndGrouping.
        BaseCheckController baseController;
        if (!pair.Value.TryGetValue(e.RowHandle, out baseController))
          continue;
        GroupCheckController controller = (GroupCheckController) baseController;
        if (controller.ObjectState == ObjectState.Disabled)
          continue;
        // Example: a column starting at 100 px and 40 px wide without caption gives 100 + 20 - 6 =
        // 114, before the column panel offset is added.
        int checkBoxLocation = ViewInfo.GetColumnLeftCoord(pair.Key);
        if (pair.Key.OptionsColumn.ShowCaption)
          checkBoxLocation += 2; // extra indent from the left border
        else
          checkBoxLocation += pair.Key.VisibleWidth/2 - 6; // 6 - half width of the checkbox plus interval to horizontally center the checkboxes
        checkBoxLocation += ViewInfo.ViewRects.ColumnPanelLeft;
        Rectangle bounds = new Rectangle(checkBoxLocation, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
        DrawCheckBox(e.Cache.Graphics, controller, bounds);
        e.Handled = true;
      }
    }

    private void CustomGridView_DoubleClick(object sender, EventArgs ea) {
      if (groupCheckColumns == null || groupCheckColumns.Count == 0)
        return;
      DXMouseEventArgs args = (DXMouseEventArgs) ea;
      GridHitInfo info = CalcHitInfo(args.X, args.Y);
    }

    /// <summary>
    /// Creates a new controller per column and GroupInfo handle after each grouping, replacing any
    /// older one for the same handle; handles from earlier groupings stay in the map.
    /// </summary>
    private void CustomGridView_EndGrouping(object sender, EventArgs e) {
      if (RowCount == 0)
        return;
      foreach (GridColumn column in GroupCheckColumns.Keys) {
        for (int i = 0; i < DataControllerCore.GroupInfo.Count; i++) {
          int rowHandle = DataControllerCore.GroupInfo[i].Handle;
          GroupCheckColumns[column][rowHandle] = new GroupCheckController(column, rowHandle);
        }
        // The recount is deferred only when both the data controller and the view are locked.
        if (DataController.LockUpdate > 0 && IsLockUpdate)
          checkColumnsDirty = true;
        else
          UpdateCheckStates(column);
      }
    }
    
    private void CustomGridView_KeyPress(object sender, KeyPressEventArgs e) { }
    
    /// <summary>
    /// Acts only on left-button presses, with Alt allowed, in editable views. A press on a
    /// check-edit data cell focuses and selects it, marks the event handled and, when inside the
    /// cell, toggles it at once. Then a header press toggles the header controller only inside the
    /// drawn box, and a group-row press toggles the controller of the nearest column.
    /// </summary>
    private void CustomGridView_MouseDown(object sender, MouseEventArgs e) {
      if (!Editable || e.Button != MouseButtons.Left || (ModifierKeys & ~Keys.Alt) != 0)
        return;
      DXMouseEventArgs eargs = (DXMouseEventArgs) e;
      GridHitInfo gridInfo = CalcHitInfo(e.X, e.Y);
      if ((IsDefaultState && gridInfo.InRow) && gridInfo.Column != null && (gridInfo.Column.RealColumnEdit is RepositoryItemCheckEdit)) {
        ProcessMouseDown(gridInfo, eargs);
        if(gridInfo.InRowCell)
          ToggleCheckEdit();
      }
      // These property reads create both maps, so the field used below is never null.
      if (CheckColumns.Count == 0 && GroupCheckColumns.Count == 0)
        return;
      BaseCheckController controller = null;
      if (gridInfo.HitTest == GridHitTest.Column) {
        if(checkColumns.TryGetValue(gridInfo.Column, out controller))
          if(!CheckBoxHitTest(gridInfo.Column, e.Location)) {
            eargs.Handled = false;
            suppressMouseUp = false;
            return;
          }
        activeColumnWithCheck = gridInfo.Column;
      } else if ((gridInfo.HitTest == GridHitTest.RowGroupCell) && IsGroupRow(gridInfo.RowHandle)) {
        GridColumn column = ViewInfo.GetNearestColumn(e.Location);
        ProcessMouseDown(gridInfo, eargs);
        controller = GetGroupCheckController(column, gridInfo.RowHandle);
      }
      // Setting suppressMouseUp here makes the following MouseUp report itself as handled.
      if(controller != null) {
        OnCheckControllerToggle(controller);
        eargs.Handled = true;
        suppressMouseUp = true;
      }
    }

    /// <summary>
    /// Updates hover state for each header controller and repaints only headers whose state
    /// changed; group controllers are handled likewise, repainting the row under the cursor.
    /// </summary>
    private void CustomGridView_MouseMove(object sender, MouseEventArgs e) {
      if (!HasCheckColumns && !HasGroupCheckColumns)
        return;
      GridHitInfo hit = CalcHitInfo(e.X, e.Y);

      foreach (KeyValuePair<GridColumn, BaseCheckController> pair in CheckColumns) {
        ObjectState currentState = pair.Value.ObjectState;
        bool inside = hit.InColumn && pair.Key == hit.Column && CheckBoxHitTest(hit.Column, e.Location);
        pair.Value.ProcessMouseEvent(inside ? MouseProcessingState.MouseOverObject : MouseProcessingState.MouseOutObject);
        if (currentState != pair.Value.ObjectState)
          InvalidateColumnHeader(pair.Key);
      }

      // I do not know how to determine that we are on mouse over the group row cell, therefore
      // we'll check that column is presented in dictionary, and cursor is less than 15 px from left side of the column
      GridColumn column = ViewInfo.GetNearestColumn(e.Location);
      if (column == null)
        return;
      int columnLeft = ViewInfo.GetColumnLeftCoord(column);
      foreach (KeyValuePair<GridColumn, Dictionary<int, BaseCheckController>> pair in GroupCheckColumns) {
        BaseCheckController controller = null;
        if (!pair.Value.TryGetValue(hit.RowHandle, out controller))
          continue;
        ObjectState currentState = controller.ObjectState;
        // Example: with the column's left edge at 200, a cursor at X 210 is inside and one at 215
        // is not.
        bool inside = hit.HitTest == GridHitTest.RowGroupCell && IsGroupRow(hit.RowHandle) && column == pair.Key && (hit.HitPoint.X - columnLeft) < 15;
        controller.ProcessMouseEvent(inside ? MouseProcessingState.MouseOverObject : MouseProcessingState.MouseOutObject);
        if (currentState != controller.ObjectState)
          InvalidateRow(hit.RowHandle);
      }
    }

    /// <summary>
    /// Hit-tests a box as wide as the drawn checkbox and as tall as the column header row, at the
    /// header's left edge with a caption or centered without one; a point over another column's
    /// header fails at once.
    /// </summary>
    private bool CheckBoxHitTest(GridColumn column, Point pt) {
      Rectangle bounds = Rectangle.Empty;
      int width = WinUtils.SystemHasLargeFonts ? 16 : 13;
      GridColumnInfoArgs gridHitInfo = ViewInfo.CalcColumnHitInfo(pt, ViewInfo.ColumnsInfo);
      if (gridHitInfo.Column != column)
        return false;
      if (column.OptionsColumn.ShowCaption)
        bounds = new Rectangle(gridHitInfo.Bounds.X, 0, width, ViewInfo.ColumnRowHeight);
      else
        bounds = new Rectangle(gridHitInfo.Bounds.X + gridHitInfo.Bounds.Width / 2 - width / 2, 0, width, ViewInfo.ColumnRowHeight);
      return bounds.Contains(pt);
    }

    /// <summary>
    /// Consumes the flag set on mouse down: the mouse-up is marked handled once, and the hot state
    /// of the pressed header ends.
    /// </summary>
    private void CustomGridView_MouseUp(object sender, MouseEventArgs e) {
      DXMouseEventArgs dxArgs = e as DXMouseEventArgs;
      dxArgs.Handled = suppressMouseUp;
      suppressMouseUp = false;
      activeColumnWithCheck = null;
    }

    /// <summary>
    /// Focuses the pressed cell. Selection is reset to it unless its row is part of a multi-row
    /// selection, which then survives so OnActiveEditor_ValueChanged can copy the new value to it.
    /// </summary>
    private void ProcessMouseDown(GridHitInfo info, DXMouseEventArgs args) {
      if (info.Column != null)
        FocusedColumn = info.Column;
      FocusedRowHandle = info.RowHandle;
      if (SelectedRowsCount == 1 || !IsRowSelected(info.RowHandle)) {
        ClearSelection();
        if(OptionsSelection.MultiSelectMode == GridMultiSelectMode.RowSelect)
          SelectRow(info.RowHandle);
        else
          SelectCell(info.RowHandle, info.Column);
      }
      suppressMouseUp = true;
      args.Handled = true;

    }
    #endregion
    #region fields
    internal const int HeadCheckRowHandle = 0;
    /// <summary>
    /// True from a handled checkbox or cell press until the next MouseUp.
    /// </summary>
    private bool suppressMouseUp;
    private GridColumn activeColumnWithCheck;
    /// <summary>
    /// Set when a recount is requested under an update lock and checked in EndUpdateCore.
    /// </summary>
    private bool checkColumnsDirty;
    private Dictionary<GridColumn, Dictionary<int, BaseCheckController>> groupCheckColumns;
    private Dictionary<GridColumn, BaseCheckController> checkColumns;
    #endregion

  }
}
