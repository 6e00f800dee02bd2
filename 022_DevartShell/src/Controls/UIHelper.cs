/*
 * Builds DevExpress toolbars and grids in code for a container control, sharing the shell's image
 * list. Each follows a fixed order: BeginInitBarManager or BeginInitGrid suspends the container's
 * layout and starts initialization, the Add methods populate it, and EndInitBarManager or
 * EndInitGrid ends initialization and resumes layout, so each Begin call needs its End call. The
 * other methods read or set the grid selection as DataRowView rows and create combo boxes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.Grid;
namespace Devart.Shell.Controls
{
    public static class UIHelper
    {
        /// <summary>
        /// Suspends the container's layout and returns a manager still inside BeginInit;
        /// EndInitBarManager resumes layout on manager.Form, the same container. User customization
        /// and menu animation are turned off.
        /// </summary>
        public static BarManager BeginInitBarManager(Control containerControl)
        {
            containerControl.SuspendLayout();

            var dockControl = new BarDockControl();
            containerControl.Controls.Add(dockControl);

            var style = new StyledBarAndDockingController();
            style.PropertiesBar.AllowLinkLighting = false;
            style.PropertiesBar.ScaleIcons = false;

            var manager = new BarManager();
            manager.BeginInit();
            manager.AllowCustomization = false;
            manager.AllowShowToolbarsPopup = false;
            manager.AllowQuickCustomization = false;
            manager.Controller = style;
            manager.DockControls.Add(dockControl);
            manager.Form = containerControl;
            manager.MenuAnimationType = AnimationType.None;
            manager.Images = ServiceManager.Images.ImageList;

            return manager;
        }

        /// <summary>
        /// Adds a bar docked at the top, taking the whole row, that the user can't close, drag or
        /// customize.
        /// </summary>
        public static Bar AddToolBar(BarManager barManager)
        {
            var toolBar = new Bar();
            toolBar.CanDockStyle = BarCanDockStyle.Top;
            toolBar.DockStyle = BarDockStyle.Top;
            toolBar.OptionsBar.AllowQuickCustomization = false;
            toolBar.OptionsBar.DisableClose = true;
            toolBar.OptionsBar.DisableCustomization = true;
            toolBar.OptionsBar.DrawDragBorder = false;
            toolBar.OptionsBar.UseWholeRow = true;
            barManager.Bars.Add(toolBar);
            return toolBar;
        }

        /// <summary>
        /// The given index is mapped through ServiceManager.Images.GetImageIndex before use. The
        /// button is registered with the manager only; AddToolButton also links it onto a bar.
        /// </summary>
        public static BarButtonItem AddButton(BarManager barManager, string text, string hint, int imageIndex)
        {
            var button = new BarButtonItem();
            button.Enabled = true;
            button.Caption = text;
            button.Hint = hint;
            button.ImageIndex = ServiceManager.Images.GetImageIndex(imageIndex);
            barManager.Items.Add(button);
            return button;
        }

        public static BarButtonItem AddToolButton(Bar toolBar, string text, string hint, int imageIndex)
        {
            return AddToolButton(toolBar, text, hint, imageIndex, false);
        }

        /// <summary>
        /// beginGroup starts a separator group before the button's link.
        /// </summary>
        public static BarButtonItem AddToolButton(Bar toolBar, string text, string hint, int imageIndex, bool beginGroup)
        {
            var button = AddButton(toolBar.Manager, text, hint, imageIndex);
            toolBar.LinksPersistInfo.Add(new LinkPersistInfo(button, beginGroup));
            return button;
        }

        /// <summary>
        /// Creates a list-only combo box: the text editor is disabled so a value can only be
        /// picked, and edit-value changes fire buffered. The editor definition is registered in the
        /// manager's repository and the item linked onto the bar; the caption is drawn only when
        /// text is non-empty.
        /// </summary>
        public static BarEditItem AddToolComboBox(Bar toolBar, string text, string hint, int width, bool beginGroup)
        {
            var repComboBox = new RepositoryItemComboBox();
            repComboBox.AutoComplete = false;
            repComboBox.AllowFocused = false;
            repComboBox.TextEditStyle = TextEditStyles.DisableTextEditor;
            repComboBox.EditValueChangedFiringMode = EditValueChangedFiringMode.Buffered;
            toolBar.Manager.RepositoryItems.Add(repComboBox);

            var ddlSubset = new BarEditItem(toolBar.Manager, repComboBox);
            ddlSubset.Width = width;
            ddlSubset.Enabled = true;
            ddlSubset.Caption = text;
            if (!string.IsNullOrEmpty(text))
                ddlSubset.PaintStyle = BarItemPaintStyle.Caption;
            toolBar.Manager.Items.Add(ddlSubset);
            toolBar.LinksPersistInfo.Add(new LinkPersistInfo(ddlSubset, beginGroup));
            return ddlSubset;
        }

        /// <summary>
        /// Casts whatever editor is active in the bar manager; an active editor of another type
        /// throws InvalidCastException.
        /// </summary>
        public static ComboBoxEdit GetActiveComboBoxEdit(BarManager manager)
        {
            return (ComboBoxEdit)manager.ActiveEditor;
        }

        public static RepositoryItemComboBox GetRepositoryItemComboBox(BarEditItem toolComboBox)
        {
            return (RepositoryItemComboBox)toolComboBox.Edit;
        }

        public static void EndInitBarManager(BarManager barManager)
        {
            barManager.EndInit();
            barManager.Form.ResumeLayout(true);
        }

        /// <summary>
        /// Creates a read-only, single-selection grid filling the container, with group panel, row
        /// indicator, filtering and column moving off. The grid and its view stay in BeginInit
        /// until EndInitGrid, which resumes layout on the grid's parent, the container passed here.
        /// </summary>
        public static CustomGridControl BeginInitGrid(Control containerControl, string emptyLabelText)
        {
            containerControl.SuspendLayout();

            var gridControl = new CustomGridControl();
            gridControl.BeginInit();
            gridControl.AllowDisplayCurrentText = true;
            gridControl.TabStop = true;
            gridControl.Dock = DockStyle.Fill;
            gridControl.ColumnsToSearch = null;
            gridControl.CurrentPageOffset = 0;
            gridControl.EditImmediatelly = true;
            gridControl.FirstSearch = false;
            gridControl.Name = "gridControl";
            gridControl.PopupMenu = null;
            gridControl.Visible = true;

            var gridView = new GridView();
            gridView.BeginInit();
            gridView.GridControl = gridControl;
            gridView.Name = "gvBackupListView";
            gridView.OptionsCustomization.AllowColumnMoving = false;
            gridView.OptionsCustomization.AllowFilter = false;
            gridView.OptionsNavigation.UseTabKey = false;
            gridView.OptionsView.ShowGroupPanel = false;
            gridView.OptionsView.ShowIndicator = false;
            gridView.OptionsSelection.MultiSelect = false;
            gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            gridView.OptionsSelection.EnableAppearanceHideSelection = false;
            gridControl.ViewCollection.Add(gridView);
            gridControl.MainView = gridView;

            containerControl.Controls.Add(gridControl);

            // The optional label overlays the grid and is shown whenever the view has no rows; its
            // visibility changes only when the row count changes.
            if (!string.IsNullOrEmpty(emptyLabelText))
            {
                var lbEmpty = new Label();
                lbEmpty.AutoSize = false;
                lbEmpty.TextAlign = ContentAlignment.MiddleCenter;
                lbEmpty.Dock = DockStyle.Fill;
                lbEmpty.BackColor = Color.Transparent;
                lbEmpty.Name = "lbEmpty";
                lbEmpty.Text = emptyLabelText;
                gridControl.Controls.Add(lbEmpty);
                gridView.RowCountChanged += delegate { lbEmpty.Visible = gridView.RowCount == 0; };
            }
            return gridControl;
        }

        /// <summary>
        /// Columns are bound by field name, read-only and not focusable; VisibleIndex equals the
        /// current column count, so columns appear in the order they are added.
        /// </summary>
        public static GridColumn AddGridColumn(CustomGridControl gridControl, string name, string caption)
        {
            var gridView = (GridView) gridControl.MainView;
            var gridColumn = new GridColumn();
            gridColumn.FieldName = name;
            gridColumn.Name = name;
            gridColumn.Caption = caption;
            gridColumn.OptionsColumn.AllowEdit = false;
            gridColumn.OptionsColumn.AllowFocus = false; 
            gridColumn.Visible = true;
            gridColumn.VisibleIndex = gridView.Columns.Count;
            gridView.Columns.Add(gridColumn);
            return gridColumn;
        }

        public static void EndInitGrid(CustomGridControl gridControl)
        {
            var gridView = (GridView) gridControl.MainView;
            gridView.EndInit();
            gridControl.EndInit();
            gridControl.Parent.ResumeLayout(true);
        }

        /// <summary>
        /// Returns null unless exactly one row is selected.
        /// </summary>
        public static DataRowView GetGridSelectedRow(CustomGridControl gridControl)
        {
            var gridView = (GridView) gridControl.MainView;
            if (gridView.SelectedRowsCount != 1)
                return null;
            return (DataRowView) gridView.GetRow(gridView.GetSelectedRows()[0]);
        }

        public static DataRowView[] GetGridSelectedRows(CustomGridControl gridControl)
        {
            var gridView = (GridView) gridControl.MainView;
            var result = new List<DataRowView>();
            foreach (var i in gridView.GetSelectedRows())
                result.Add((DataRowView) gridView.GetRow(i));
            return result.ToArray();
        }

        /// <summary>
        /// Selects and focuses the first row of the bound DataTable that the predicate accepts,
        /// converting its table index with GetRowHandle; when none matches, the selection is
        /// cleared. The data source must be a DataTable.
        /// </summary>
        public static void SelectGridRow(CustomGridControl gridControl, Predicate<DataRow> checkRowDelegate)
        {
            var gridView = (GridView) gridControl.MainView;
            var dt = (DataTable)gridControl.DataSource;

            for (var i = 0; i < dt.Rows.Count; i++)
            {
                if (checkRowDelegate.Invoke(dt.Rows[i]))
                {
                    gridView.SelectRow(gridView.GetRowHandle(i));
                    gridView.FocusedRowHandle = gridView.GetRowHandle(i);
                    return;
                }
            }

            gridView.ClearSelection();
        }

        public static ComboBoxEdit CreateComboBoxEdit()
        {
            return new ComboBoxEdit();
        }

        /// <summary>
        /// Text editing is disabled so the value can only come from the list.
        /// </summary>
        public static ComboBoxWithActiveItem CreateComboBoxWithActiveItem()
        {
            var ddlConnection = new ComboBoxWithActiveItem();
            ddlConnection.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            return ddlConnection;
        }
    }
}
