/*
 * Extends a DevExpress GridView with a custom key handler, a lazily built column customization
 * form, and extra rules for best fit, sorting, filter popups and editing. BestFitColumns sizes
 * each column from its content and from a numeric sample, then trims columns wider than a third of
 * the panel. When the layout is not ready yet, it sets a flag that LayoutChanged uses to run it
 * again. While a best width is measured, the inBestFit flag makes display text stop at the first
 * line break. Filter popups list distinct values read from the data controller, and editors are
 * refused for read-only DataColumns and, unless allowed, for null input.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Devart.Shell.Utils;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Filter;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.FilterEditor;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Base.Handler;
using DevExpress.XtraGrid.Views.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.Handler;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Wintellect.PowerCollections;


namespace Devart.Shell.Controls
{
  public class CustomGridView: GridView
  {
    /// <summary>
    /// Set at the start of Dispose, before the base view is torn down.
    /// </summary>
    protected bool isDisposing = false;
    private ColumnViewHelper helper;
    /// <summary>
    /// Lets callers keep the focused row through the next focus change; see
    /// DoChangeFocusedRowInternal.
    /// </summary>
    private bool keepSelection = false;
    private bool allowEditorNullInput;
    private bool alwaysShowHint = false;
    private bool useGdiPlusPainter = false;
    /// <summary>
    /// True only while CalcColumnBestWidth runs; read by RaiseCustomColumnDisplayText.
    /// </summary>
    private bool inBestFit = false;
    /// <summary>
    /// Built on first use by FromCustomizeColumns and kept until AllowReorderingDuringCustomization
    /// changes.
    /// </summary>
    private FormCustomizeColumns customizationForm = null;
    private bool allowReorderingDuringCustomization = false;
    private string customizationHelpKeyword = CommonHelpKeywords.VisibleColumns;
    private BaseViewHandler viewHandler = null;
    /// <summary>
    /// Set when BestFitColumns is called before the layout can be calculated; LayoutChanged then
    /// calls it again.
    /// </summary>
    private bool doBestFitWhenReady = false;


    #region initialization

    public CustomGridView()
    {
      helper = CreateColumnViewHelper();

      InitializeComponent();
    }

    #endregion

    #region public properties

    public ColumnViewHelper Helper
    {
      get { return helper; }
    }

    public bool KeepSelection
    {
      get
      {
        return keepSelection;
      }
      set
      {
        keepSelection = value;
      }
    }

    public bool UseGdiPlusPainter
    {
      get
      {
        return useGdiPlusPainter;
      }
      set
      {
        useGdiPlusPainter = value;
      }
    }

    public bool AlwaysShowHint
    {
      get
      {
        return alwaysShowHint;
      }
      set
      {
        alwaysShowHint = value;
      }
    }

    public bool AllowEditorNullInput
    {
      get
      {
        return allowEditorNullInput;
      }
      set
      {
        allowEditorNullInput = value;
      }
    }

    public bool AllowReorderingDuringCustomization
    {
      get
      {
        return allowReorderingDuringCustomization;
      }
      set
      {
        if (allowReorderingDuringCustomization == value) return;

        // The cached form was built with the old setting, so it is disposed and the next
        // FromCustomizeColumns call builds one with the new value.
        if (customizationForm != null)
        {
          customizationForm.Dispose();
          customizationForm = null;
        }

        allowReorderingDuringCustomization = value;
      }
    }

    public string CustomizationHelpKeyword
    {
      get
      {
        return customizationHelpKeyword;
      }
      set
      {
        customizationHelpKeyword = value;
      }
    }

    /// <summary>
    /// While false, which is the default for this auto property, GetHeadersText adds no header
    /// text.
    /// </summary>
    protected bool AllowHeaders { get; set; }

    #endregion

    #region public methods

    public override void ColumnsCustomization(Point showPoint)
    {
      // The point is not used; the cached customization form is shown through ShowDialog.
      FromCustomizeColumns.ShowDialog();
    }

    #endregion

    #region protected members

    protected internal override bool CanShowHint
    {
      get { return base.CanShowHint || alwaysShowHint; }
    }

    protected internal override BaseViewHandler Handler
    {
      get
      {
        // Created on first access and then reused, so key handling for this view goes through
        // CustomGridHandler.
        if (viewHandler == null) viewHandler = new CustomGridHandler(this);
        return viewHandler;
      }
    }

    protected virtual FormCustomizeColumns FromCustomizeColumns
    {
      get
      {
        if (customizationForm == null)
        {
          customizationForm = new FormCustomizeColumns(this, allowReorderingDuringCustomization);
          // The help handler reads customizationHelpKeyword only when F1 is pressed, so later
          // changes to the keyword take effect without rebuilding the form.
          customizationForm.HelpRequested += new HelpEventHandler(customizationForm_HelpRequested);
        }

        return customizationForm;
      }
    }
    #endregion

    #region protected methods

    protected internal override ViewDrawArgs CreateDrawArgs(DXPaintEventArgs e, GraphicsCache cache)
    {
      ViewDrawArgs args = base.CreateDrawArgs(e, cache);

      // With UseGdiPlusPainter set, drawing goes through DevExpress's XPaint instead of the
      // default paint object.
      if (useGdiPlusPainter) args.Cache.Paint = new XPaint();

      return args;
    }

    /// <summary>
    /// Uses the same cycle as the card view: None → Ascending → Descending → None, and Ctrl+click
    /// on an ascending column removes its sort.
    /// </summary>
    protected internal override void DoMouseSortColumn(GridColumn column, Keys key)
    {
      if (!CanSortColumn(column)) return;
      if (!UpdateCurrentRow()) return;
      ColumnSortOrder so = ColumnSortOrder.None;

      BeginSynchronization();
      try
      {
        BeginDataUpdate();
        try
        {
          switch (column.SortOrder)
          {
            case ColumnSortOrder.None:
              so = ColumnSortOrder.Ascending;
              break;

            case ColumnSortOrder.Ascending:
              if (key != Keys.Control) so = ColumnSortOrder.Descending;
              break;
          }

          if (key != Keys.Shift && key != Keys.Control)
          {
            // A grouped column keeps its group, so a plain click flips its descending order back
            // to Ascending instead of None. Example: a descending grouped column becomes
            // ascending, while a descending ungrouped one becomes unsorted after the other sorting
            // is cleared.
            if (column.GroupIndex == -1)
              ClearSorting();
            else 
              if (column.SortOrder == ColumnSortOrder.Descending)
                so = ColumnSortOrder.Ascending;
          }

          OnBeforeMouseSortColumn();

          column.SortOrder = so;
        }
        finally
        {
          EndDataUpdateCore(true);
        }
      }
      finally
      {
        EndSynchronization();
      }

      if (this.CanSynchronized) OnViewPropertiesChanged(SynchronizationMode.Data);
    }

    public override int CalcColumnBestWidth(GridColumn column)
    {
      // The flag is reset in finally, so an exception while measuring cannot leave display text
      // trimmed afterwards.
      inBestFit = true;
      try
      {
        return base.CalcColumnBestWidth(column);
      }
      finally
      {
        inBestFit = false;
      }
    }

    public override void BestFitColumns()
    {
      // The pass is deferred until the view info is ready; the flag is cleared before measuring,
      // so the LayoutChanged call at the end does not start a second pass.
      if (!ViewInfo.IsReady || !CanCalculateLayout)
      {
        doBestFitWhenReady = true;
        return;
      }
      doBestFitWhenReady = false;

      Cursor c = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;
      try
      {
        CheckLoaded();
        // A detail view that has not been laid out has zero width, so its view info is first
        // calculated against the detail row size of its master row.
        if (this.ParentView != null)
        {
          if (ViewInfo.ViewRects.Bounds.Width == 0)
            this.ViewInfo.Calc(null, new Rectangle(new Point(0, 0),
              this.ParentView.ViewInfo.CalcDetailRowSize(ParentInfo.MasterRow.ParentControllerRow)));
        }

        int size = 0;
        foreach (GridColumn column in Columns)
        {
          if (!CanResizeColumn(column)) continue;

          int newSize = this.CalcColumnBestWidth(column);
          // The best width never goes below the column's minimum width.
          newSize = Math.Max(GetColumnMinWidth(column), newSize);

          // The numeric check builds a cell for row 0, so it runs only when the view has data
          // rows; the max-width cap is applied only in that case too.
          if (GetRealDataRowCount(0) > 0)
          {
            //if there are no rows in grid, line below will throw error
            GridCellInfo ci = new GridCellInfo();
            ci.Appearance = this.PaintAppearance.Row;
            ci.ColumnInfo = new GridColumnInfoArgs(column);
            ci.ColumnInfo.Bounds = new Rectangle(0, 0, 100, 20);
            ci.RowInfo = new GridDataRowInfo(this.ViewInfo, 0, 0);

            this.ViewInfo.CreateCellEditViewInfo(ci, true);
            // A right-aligned cell must also fit the sample text "999,99". Because the dummy
            // column is 100 wide, adding 100 minus the value-rectangle width adds the cell's
            // padding, and the column indent is added on top.
            if (ci.ViewInfo.PaintAppearance.HAlignment == HorzAlignment.Far)
            {
              ci.Bounds = new Rectangle(ci.ColumnInfo.Bounds.Left, ci.RowInfo.Bounds.Top +
                ci.RowInfo.RowLineHeight * ci.ColumnInfo.Info.StartRow, ci.ColumnInfo.Bounds.Width,
                ci.RowInfo.RowLineHeight * ci.ColumnInfo.Info.RowCount);

              this.ViewInfo.CalcRowCellDrawInfoCore(ci.RowInfo, ci.ColumnInfo, ci, null, false);
              ci.ViewInfo.SetDisplayText("999,99");
              int indent = GetColumnIndent(column);
              newSize = Math.Max(ci.ViewInfo.CalcBestFit(
                ViewInfo.GInfo.AddGraphics(null)).Width + 100 - ci.CellValueRect.Size.Width + indent, newSize);
            }

            if (GetColumnMaxWidth(column) > 0) newSize = Math.Min(GetColumnMaxWidth(column), newSize);
          }
          column.width = newSize;
        }

        List<GridColumn> columnsWithMaximumColumnSize = new List<GridColumn>();
        int maxWidthIndex = -1;

        // Second pass: resizable visible columns wider than a third of the panel become candidates
        // for shrinking, but only when the visible widths together overflow the panel.
        int columnPanelWidth = ViewInfo.ViewRects.ColumnPanelWidth;
        int maxColumnSize = columnPanelWidth / 3;
        foreach (GridColumn column in VisibleColumns)
        {
          size += column.Width;
          if (column.Width > maxColumnSize && CanResizeColumn(column))
            columnsWithMaximumColumnSize.Add(column);
        }

        if (size > ViewInfo.ViewRects.ColumnPanelWidth && columnsWithMaximumColumnSize.Count > 0)
        {
          int decreaseBy = 0;
          // decreaseBy is the total amount by which the wide columns exceed a third.
          // columnSizeIncrease splits among them whatever panel space remains once they are cut to
          // a third, and it is never below zero.
          columnsWithMaximumColumnSize.ForEach(x => decreaseBy += x.Width - maxColumnSize);

          int columnSizeIncrease = (columnPanelWidth - size + decreaseBy) / columnsWithMaximumColumnSize.Count;
          if (columnSizeIncrease < 0)
            columnSizeIncrease = 0;

          if (maxWidthIndex > -1 && Columns[maxWidthIndex].Width - decreaseBy > maxColumnSize)
            Columns[maxWidthIndex].Width -= decreaseBy;
          else
          {
            // Each wide column gets the target width of a third plus the share, but a column
            // already narrower than the target keeps its width and passes its unused share to the
            // columns after it. Example: a panel of 900 with widths 100, 310 and 700 gives size
            // 1110, a third of 300, decreaseBy 410 and a share of (900-1110+410)/2=100. 310 is
            // under 400, so the share grows to 190 and 700 is cut to 490, for a total of 900.
            for (int i = 0; i < columnsWithMaximumColumnSize.Count; i++)
            {
              GridColumn column = columnsWithMaximumColumnSize[i];
              if (column.Width < maxColumnSize + columnSizeIncrease && i < columnsWithMaximumColumnSize.Count - 1)
                columnSizeIncrease += (maxColumnSize + columnSizeIncrease - column.Width) / (columnsWithMaximumColumnSize.Count - i - 1);
              else
                column.Width = maxColumnSize + columnSizeIncrease;
            }
          }
        }

        // Column widths are recalculated and the view is laid out again after the new widths are
        // written.
        ViewInfo.RecalcColumnWidthes();
        LayoutChanged();
      }
      finally
      {
        Cursor.Current = c;
      }
    }

    public override void LayoutChanged()
    {
      base.LayoutChanged();
      if (doBestFitWhenReady) BestFitColumns();
    }

    protected internal override void RaiseCustomColumnDisplayText(CustomColumnDisplayTextEventArgs e)
    {
      base.RaiseCustomColumnDisplayText(e);

      if (inBestFit)
      {
        // Measure only the first line of memo contents while calculating the best fit.
        int crIndex = e.DisplayText.IndexOfAny(new char[] { '\r', '\n' });
        // Base handlers run before the text is cut; for example "first\r\nsecond" is measured as
        // "first".
        if (crIndex > -1)
          e.DisplayText = e.DisplayText.Substring(0, crIndex);
      }
    }

    protected override void GetHeadersText(StringBuilder sb)
    {
      if (AllowHeaders)
        base.GetHeadersText(sb);
    }

    protected internal override void SelectFocusedCellCore(KeyEventArgs e)
    {
      if (IsCellSelect && Control.ModifierKeys == Keys.None && FocusedColumn == null
        && !IsGroupRow(FocusedRowHandle) && Control.MouseButtons == MouseButtons.Left && IsCellSelected(FocusedRowHandle, FocusedColumn))
      {
        // This snippet redus the time of selecting of cell which was selected before (when single click on a checkbox edit)
        SelectFocusedCell();
      }
      else
        base.SelectFocusedCellCore(e);
    }

    protected override string GetRowCellDisplayTextCore(int rowHandle, GridColumn column,
      BaseEditViewInfo bev, object value)
    {
      // Check-box cells show "True" or "False" from bool.ToString, or the editor's NullText for
      // the indeterminate state; EditValue is set first so that CheckState reflects this cell's
      // value. Other editors fall through to the base text.
      CheckEditViewInfo checkEditViewInfo = bev as CheckEditViewInfo;
      if (checkEditViewInfo != null)
      {
        bev.EditValue = value;
        switch (checkEditViewInfo.CheckState)
        {
          case CheckState.Checked:
            return true.ToString();

          case CheckState.Unchecked:
            return false.ToString();

          case CheckState.Indeterminate:
            return bev.Item.NullText;
        }
      }

      return base.GetRowCellDisplayTextCore(rowHandle, column, bev, value);
    }

    protected override void OnActiveEditor_ValueChanging(object sender, ChangingEventArgs e)
    {
      // A null new value is cancelled before the base handler runs, unless AllowEditorNullInput is
      // set.
      if (!AllowEditorNullInput && e.NewValue == null)
        ((System.ComponentModel.CancelEventArgs)e).Cancel = true;
      base.OnActiveEditor_ValueChanging(sender, e);
    }

    protected virtual ColumnViewHelper CreateColumnViewHelper()
    {
      return new ColumnViewHelper(this);
    }

    protected internal override BaseView CreateInstance()
    {
      CustomGridView instance = new CustomGridView();
      // Copies of this view have the same custom type and are attached to the same grid control.
      instance.SetGridControl(this.GridControl);
      return instance;
    }

    protected override void DoChangeFocusedRowInternal(int newRowHandle, bool updateCurrentRow)
    {
      // KeepSelection skips exactly one focus change and then clears itself.
      if (keepSelection)
        keepSelection = false;
      else
        base.DoChangeFocusedRowInternal(newRowHandle, updateCurrentRow);
    }

    protected override void Dispose(bool disposing)
    {
      isDisposing = true;
      if (disposing)
      {
        this.SelectionChanged -= new SelectionChangedEventHandler(ViewSelectionChanged);

        if (helper != null)
        {
          helper.Dispose();
          helper = null;
        }
      }

      base.Dispose(disposing);
    }

    protected internal override void DoShowGridMenu(GridMenuEventArgs e)
    {
      RaiseShowGridMenu(e);
      // Subscribers can stop the menu by clearing Allow; otherwise it is shown through the
      // helper's bar manager.
      if (!e.Allow) return;
      ColumnViewHelper.DoShowGridMenu(helper.BarManager, e);
    }

    protected internal override void RaiseInvalidValueException(InvalidValueExceptionEventArgs e)
    {
      // The error text fills the resource format with the value, or with "NULL" when the value is
      // null.
      e.ErrorText = String.Format(ErrorsRes.EditorInvalidValue, e.Value == null ? "NULL" : e.Value.ToString());
      base.RaiseInvalidValueException(e);
    }

    protected override Form CreateFilterBuilderDialog(FilterColumnCollection filterColumns, FilterColumn defaultFilterColumn)
    {
      DevExpress.XtraGrid.FilterEditor.FilterBuilder fb =
        new CustomFilterBuilder(filterColumns, GridControl.MenuManager, GridControl.LookAndFeel, this, defaultFilterColumn);
      fb.MinimumSize = new Size(300, 150);
      fb.HelpRequested += new HelpEventHandler(FilterBuilder_HelpRequested);
      return fb;
    }

    protected override FilterCustomDialog CreateCustomFilterDialog(GridColumn column)
    {
      FilterCustomDialog dlg = base.CreateCustomFilterDialog(column);
      ServiceManager.Windows.AdjustControlsStyle(dlg);
      dlg.HelpRequested += new HelpEventHandler(CustomFilter_HelpRequested);
      return dlg;
    }

    protected override object[] GetFilterPopupValues(GridColumn column, bool showAll)
    {
      // Values go into an ordered set that uses the data controller's comparer, so values that
      // compare equal appear once and come out in comparer order.
      OrderedSet<object> values = new OrderedSet<object>((x, y) => DataController.ValueComparer.Compare(x, y));
      bool requireDisplayText = false;
      bool showAllColumnValues = showAll;
      int maxCount = OptionsFilter.ColumnFilterPopupMaxRecordsCount;

      // Collecting stops once this many distinct values are found.
      const int MaxColumnItems = 303;
      int rowsCount = 0;
      bool roundDateTime = IsRoundDateTime(column);

      if (!DataController.IsReady)
        return null;
      if (!DataController.IsColumnValid(column.ColumnHandle))
        return null;

      requireDisplayText = DataController.SortClient != null && DataController.SortClient.RequireDisplayText(DataController.Columns[column.ColumnHandle]);

      if (!DataController.IsReady)
        return null;
      // With showAll, every list-source row is scanned; otherwise only rows that pass the current
      // filter are scanned. Either way the count is capped at ColumnFilterPopupMaxRecordsCount
      // unless that is -1, and a count of zero returns null.
      rowsCount = showAllColumnValues ? DataController.ListSourceRowCount :
          DataController.GetVisibleListSourceRowCount(DataController.FilterHelper.VisibleListSourceRows);
      if (maxCount != -1 && rowsCount > maxCount)
        rowsCount = maxCount;

      if (!DataController.IsColumnValid(column.ColumnHandle) || (rowsCount < 1))
        return null;
      DataColumnInfo columnInfo = DataController.Columns[column.ColumnHandle];
      // Date handling is skipped when display text is required, because the values are then
      // display texts rather than dates.
      bool isDateTime = !requireDisplayText && (columnInfo.Type.Equals(typeof(DateTime)) ||
        columnInfo.Type.Equals(typeof(DateTime?)));
      for (int i = 0; i < rowsCount; i++)
      {
        int listSourceRow = showAllColumnValues ? i : DataController.FilterHelper.VisibleListSourceRows.GetRow(i);
        object value = DataController.Helper.GetRowValue(listSourceRow, column.ColumnHandle);
        if (requireDisplayText)
          value = DataController.SortClient.GetDisplayText(listSourceRow, columnInfo, value);
        // Null, DBNull and non-IComparable values are left out of the list.
        if ((value == null) || (value is DBNull) || !(value is IComparable))
          continue;
        // When the column rounds dates, the time part is dropped, so two times on the same day
        // become a single entry.
        if (isDateTime && roundDateTime && value is DateTime)
        {
          DateTime dt = (DateTime)value;
          value = new DateTime(dt.Year, dt.Month, dt.Day);
        }
        values.Add(value);
        if (values.Count >= MaxColumnItems)
          break;
      }
      return values.ToArray();
    }

    protected override void RaiseShownEditor()
    {
      base.RaiseShownEditor();
      // Selecting from 0 with a length of int.MaxValue selects the whole text of a TextEdit once
      // it is shown.
      if (OptionsBehavior.AutoSelectAllInEditor)
      {
        TextEdit te = ActiveEditor as TextEdit;
        if (te != null)
        {
          te.SelectionStart = 0;
          te.SelectionLength = int.MaxValue;
        }
      }
    }

    #endregion

    #region private methods

    /// <summary>
    /// Hooks the selection and ShowingEditor handlers and limits best-fit measuring to 10 rows
    /// through BestFitMaxRowCount.
    /// </summary>
    private void InitializeComponent()
    {
      this.SelectionChanged += new SelectionChangedEventHandler(ViewSelectionChanged);
      this.ShowingEditor += new CancelEventHandler(CustomGridView_ShowingEditor);

      this.BestFitMaxRowCount = 10;
    }

    /// <summary>
    /// For a group row, returns its child count; with no grouping, returns RowCount. With grouping,
    /// it walks the group handles -1, -2, … while they are valid and sums the children of the
    /// deepest-level groups, which are data rows. Example: with two group columns, only level-1
    /// groups are summed.
    /// </summary>
    protected internal int GetRealDataRowCount(int rowHandle)
    {
      if (IsGroupRow(rowHandle))
        return GetChildRowCount(rowHandle);

      if (GroupCount == 0)
        return RowCount;

      int count = 0;
      for (int i = -1; IsValidRowHandle(i); i--)
      {
        if (GetRowLevel(i) == GroupCount - 1)
          count += GetChildRowCount(i);
      }
      return count;
    }

    #endregion

    #region event handlers

    private void CustomGridView_ShowingEditor(object sender, CancelEventArgs e)
    {
      // Uses the same read-only rule as CustomCardView: a DataColumn marked ReadOnly cancels the
      // editor, while a missing row or a field that is not a table column leaves Cancel unchanged.
      DataRow row = this.GetDataRow(this.FocusedRowHandle);
      GridColumn column = this.FocusedColumn;
      if (row != null && column != null)
      {
        DataColumn dataColumn = row.Table.Columns[column.FieldName];
        if (dataColumn != null)
          e.Cancel = dataColumn.ReadOnly;
      }
    }

    private void customizationForm_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      MiscUtils.ShowHelpFromF1Keyword(customizationHelpKeyword);
    }

    private void ViewSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Repaints the focused row only for a Refresh change while an edit value change is queued
      // and exactly two rows are selected.
      if (e.Action == System.ComponentModel.CollectionChangeAction.Refresh && State == GridState.EditValueChangedQueued &&
        SelectedRowsCount == 2)
      {
        InvalidateRow(FocusedRowHandle);
      }
    }

    private void FilterBuilder_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      MiscUtils.ShowHelpFromF1Keyword(CommonHelpKeywords.FilterBuilderDialog);
    }

    private void CustomFilter_HelpRequested(object sender, HelpEventArgs hlpevent)
    {
      MiscUtils.ShowHelpFromF1Keyword(CommonHelpKeywords.CustomFilterDialog);
    }

    #endregion
  }
}
