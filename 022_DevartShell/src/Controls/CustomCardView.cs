/*
 * Configures a DevExpress CardView subclass with multi-select, collapsible captioned cards, empty
 * fields shown and a horizontal scroll bar, then swaps several stock dialogs for the shell's own
 * versions. Mouse sorting cycles a column through ascending, descending and unsorted. The filter
 * builder, the custom filter dialog and the quick customization popup are replaced with restyled
 * variants that have F1 help. An editor is refused for any cell whose backing DataColumn is
 * read-only, the focused card is repainted on selection changes, and disposal releases the helper
 * created at construction.
 */
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Devart.Shell.Utils;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.FilterEditor;
using DevExpress.XtraGrid.Filter;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Layout;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Base.Menu;


namespace Devart.Shell.Controls
{
  public class CustomCardView: CardView
  {
    private ColumnViewHelper helper = null;


    #region initialization

    public CustomCardView()
    {
      // The helper is built before any option is set; because CreateColumnViewHelper is virtual
      // and called from the constructor, an override runs before a subclass's own constructor
      // body.
      helper = CreateColumnViewHelper();

      this.OptionsBehavior.AllowExpandCollapse = true;
      this.OptionsBehavior.AutoFocusNewCard = true;
      this.OptionsBehavior.AutoHorzWidth = false;
      this.OptionsBehavior.FieldAutoHeight = true;
      ((ColumnViewOptionsBehavior)this.OptionsBehavior).ImmediateUpdateRowPosition = true;

      this.OptionsSelection.MultiSelect = true;

      this.OptionsView.ShowCardCaption = true;
      this.OptionsView.ShowCardExpandButton = true;
      this.OptionsView.ShowEmptyFields = true;
      ((ColumnViewOptionsView)this.OptionsView).ShowFilterPanelMode = ShowFilterPanelMode.Default;
      this.OptionsView.ShowHorzScrollBar = true;
      this.OptionsView.ShowLines = false;
      this.OptionsView.ShowQuickCustomizeButton = true;

      this.VertScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Auto;

      this.CardCaptionFormat = StringsRes.CardCaptionFormat;

      this.SelectionChanged += new SelectionChangedEventHandler(ViewSelectionChanged);
      this.ShowingEditor += new CancelEventHandler(CustomCardView_ShowingEditor);
    }

    #endregion

    #region public properties

    public ColumnViewHelper Helper
    {
      get { return helper; }
    }

    #endregion

    #region public methods

    public void ColumnsCustomization()
    {
      base.ShowQuickCustomization();
    }

    #endregion

    #region protected methods

    protected virtual ColumnViewHelper CreateColumnViewHelper()
    {
      return new ColumnViewHelper(this);
    }

    /// <summary>
    /// Returns a view of this same custom type attached to the same grid control, so view copies
    /// made by the grid keep this class's behavior.
    /// </summary>
    protected internal override BaseView CreateInstance()
    {
      CustomCardView instance = new CustomCardView();
      instance.GridControl = this.GridControl;
      return instance;
    }

    /// <summary>
    /// The order cycles None → Ascending → Descending → None, because a Descending column matches
    /// no case and so stays None. Example: a click on an ascending column sets Descending, while
    /// Ctrl+click sets None and removes its sort.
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

          // key is compared for equality, so Ctrl+Shift counts as a plain click here; a plain
          // click on an ungrouped column clears the existing sorting before the new order is
          // applied.
          if (key != Keys.Shift && key != Keys.Control)
          {
            if (column.GroupIndex == -1) ClearSorting();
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

      // Synchronized views are notified only after both the data update and the synchronization
      // blocks have closed.
      if (this.CanSynchronized) OnViewPropertiesChanged(SynchronizationMode.Data);
    }

    protected override Form CreateFilterBuilderDialog(DevExpress.XtraEditors.Filtering.FilterColumnCollection filterColumns, DevExpress.XtraEditors.Filtering.FilterColumn defaultFilterColumn)
    {
      // The custom builder gets the grid's menu manager and look-and-feel, cannot be shrunk below
      // 300×150, and opens the filter builder help topic on F1.
      DevExpress.XtraGrid.FilterEditor.FilterBuilder fb =
        new CustomFilterBuilder(filterColumns, GridControl.MenuManager, GridControl.LookAndFeel, this, defaultFilterColumn);
      fb.MinimumSize = new Size(300, 150);
      fb.HelpRequested += new HelpEventHandler(FilterBuilder_HelpRequested);
      return fb;
    }

    protected override DevExpress.XtraGrid.Filter.FilterCustomDialog CreateCustomFilterDialog(GridColumn column)
    {
      FilterCustomDialog dlg = base.CreateCustomFilterDialog(column);
      // The stock dialog is restyled by the shell's window service before its F1 help is hooked.
      ServiceManager.Windows.AdjustControlsStyle(dlg);
      dlg.HelpRequested += new HelpEventHandler(CustomFilter_HelpRequested);
      return dlg;
    }

    protected override CardQuickCustomizationForm CreateCardQuickCustomizationForm()
    {
      return new CustomCardQuickCustomizationForm(this);
    }
 
    protected override void Dispose(bool disposing)
    {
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

    #endregion

    #region event handlers

    private void CustomCardView_ShowingEditor(object sender, CancelEventArgs e)
    {
      // When GetDataRow returns no row, or the column's FieldName is not a column of that row's
      // table, the Cancel flag is left as it was.
      DataRow row = this.GetDataRow(this.FocusedRowHandle);
      GridColumn column = this.FocusedColumn;
      if (row != null && column != null)
      {
        DataColumn dataColumn = row.Table.Columns[column.FieldName];
        if (dataColumn != null)
          e.Cancel = dataColumn.ReadOnly;
      }
    }

    private void ViewSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Repaints only the focused card so that its selected look follows the new selection.
      base.InvalidateCard(this.FocusedRowHandle);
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

  internal class CustomCardQuickCustomizationForm : CardQuickCustomizationForm
  {
    public CustomCardQuickCustomizationForm(CardView view) :
      base(view)
    {
    }

    protected override RepositoryItemPopupBase CreateRepositoryItem()
    {
      RepositoryItemPopupBase riPopup = base.CreateRepositoryItem();

      // Outside the VS IDE type, the popup also closes on a mouse click outside it; the cast
      // expects the base item to be a RepositoryItemPopupContainerEdit.
      if (ServiceManager.Shell.IdeType != IdeType.VS)
        ((RepositoryItemPopupContainerEdit)riPopup).CloseOnOuterMouseClick = true;

      return riPopup;
    }
  }
}
