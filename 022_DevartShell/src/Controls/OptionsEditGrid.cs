/*
 * Shows the options of one option group in a DevExpress grid, grouped by category, and writes the
 * user's edits back to the group. EditOptionGroup reads the group's metadata into lookup tables
 * and fills dtOptions with one row per shown option. The grid is bound to dtOptions, so a changed
 * Value cell raises the table's RowChanged handler, which pushes the value to the group. Reads and
 * writes go through the group's controller when one exists, and through the group itself
 * otherwise. The shared loading flag is raised whenever the control writes rows itself, so those
 * writes are not sent back to the group.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors.Repository;

using Devart.Shell;
using Devart.Shell.Utils;

namespace Devart.Shell.Controls
{
	public sealed class OptionsEditGrid : UserControl
	{
		private DataTable dtOptions;
		private DataColumn colValue;
		private DataColumn colText;
		private DataColumn colCategory;
		private DataColumn colId;
		private CustomGridControl gridControl;
		private CustomGridView gridView;
		private GridColumn gcValue;
		private GridColumn gcText;
		private GridColumn gcCategory;
		private GridColumn gcId;
		private GridColumn gcEditor;
		private OptionRepositoryItemCheckEdit chkActive;
		private RepositoryItemImageComboBox riCategory;
		private RepositoryItemMemoEdit riText;
		private RepositoryItemButtonEdit riBtn;

		private IOptionGroup optionGroup;
		private IOptionGroupController controller;
		private object editContext;
		/// <summary>
		/// Option ids whose rows must be re-read after a change. The controller may add other ids
		/// to it, UpdateGUI drains it, and it is cleared after every refresh.
		/// </summary>
		private readonly List<string> optionsToRefresh = new List<string>();
		private readonly OptionInfoComparer optionInfoComparer = new OptionInfoComparer();

		private Dictionary<string, CategoryInfoAttribute> categoryTable;
		private List<CategoryInfoAttribute> categoryList;
		private Dictionary<string, OptionInfo> optionTable;
		private List<OptionInfo> optionList;

		// data loading flag
		private bool loading;
		/// <summary>
		/// Stops gridView_RowCellStyle from running again while it is still styling a cell.
		/// </summary>
		private bool rowCellStyleChanging;
		/// <summary>
		/// Decided on mouse-down and read on mouse-up: a click toggles only if the row was already
		/// selected or the press landed on the check box column.
		/// </summary>
		private bool canToggle;
		/// <summary>
		/// Holds a category id, but the grid filters by category name, because the Category cells
		/// hold names.
		/// </summary>
		private string displayCategory;
		private string optionFilter;

		public OptionsEditGrid()
		{
			InitializeComponent();
			InitializeGrid();

			categoryTable = new Dictionary<string, CategoryInfoAttribute>();
			categoryList = new List<CategoryInfoAttribute>();
			optionTable = new Dictionary<string, OptionInfo>();
			optionList = new List<OptionInfo>();
		}

		#region Properties

		public IOptionGroup OptionGroup
		{
			get { return optionGroup; }
		}

		public IOptionGroupController Controller
		{
			get { return controller; }
		}

		public object Context
		{
			get { return editContext; }
		}

		/// <summary>
		/// Setting a new value re-filters at once; an equal value does nothing.
		/// </summary>
		public string DisplayCategory
		{
			get { return displayCategory; }
			set
			{
				if (!String.Equals(displayCategory, value))
				{
					displayCategory = value;
					ApplyCategoryFilter();
				}
			}
		}

		public IList<CategoryInfoAttribute> Categories
		{
			get { return categoryList; }
		}

		public IList<OptionInfo> Options
		{
			get { return optionList; }
		}

		/// <summary>
		/// Filters the Text column by substring. LIKE wildcards are escaped and single quotes are
		/// doubled for the criteria literal, so "it's" is matched as the literal text it''s. A null
		/// or empty value clears the filter.
		/// </summary>
		public string OptionFilter
		{
			get { return optionFilter; }
			set
			{
				if (!String.Equals(optionFilter, value))
				{
					optionFilter = value;
					if (!String.IsNullOrEmpty(optionFilter))
					{
						gcText.FilterInfo = new ColumnFilterInfo(
							String.Format("[{0}] LIKE '%{1}%'", gcText.Name, LikeData.Escape(optionFilter).Replace("'", "''")));
					}
					else
					{
						gcText.ClearFilter();
					}
				}
			}
		}

		public int VisibleItemCount
		{
			get { return gridView == null ? 0 : gridView.RowCount; }
		}

		#endregion

		#region Events

		public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanged;
		public event EventHandler<SelectedItemChangedEventArgs> ValueChanged;

		/// <summary>
		/// Raised only when the focused row is an option row. GetCurrentRowInfo returns false for
		/// such rows, and true for group rows.
		/// </summary>
		private void OnValueChanged()
		{
			if (ValueChanged == null)
				return;

			string categoryId, optionName;
			if (!GetCurrentRowInfo(out categoryId, out optionName))
				ValueChanged(this, GetCurrentOption(optionName));
		}

		#endregion

		#region Editing

		/// <summary>
		/// Fully resets the previous state before loading, so a null group leaves an empty grid.
		/// Categories must be loaded before options, because FillOptionDataTable checks each
		/// option's category against categoryTable and may read optionTable. Rows are added while
		/// loading is set, so adding them never writes values back.
		/// </summary>
		public void EditOptionGroup(IOptionGroup optionGroup, object context)
		{
			loading = true;
			try
			{
				this.optionGroup = null;
				controller = null;
				editContext = null;
				categoryTable.Clear();
				categoryList.Clear();
				optionTable.Clear();
				optionList.Clear();
				dtOptions.Clear();

				this.optionGroup = optionGroup;
				editContext = context;
				if (optionGroup != null)
				{
					Type type = optionGroup.GetType();
					OptionGroupInfo info = OptionGroupInfo.FromType(type);
					// The controller declared in the group's metadata wins; if there is none, the
					// group itself is used when it implements the controller interface.
					controller = info.Controller;
					if (controller == null)
						controller = optionGroup as IOptionGroupController;
					LoadCategories(info);
					FillCategoryCombo();
					LoadOptions(info);
					FillOptionDataTable();
				}
			}
			finally
			{
				loading = false;
			}

			// Runs after loading so the filter and grouping work on the full table.
			ApplyCategoryFilter();
			gridView.ExpandAllGroups();
		}

		/// <summary>
		/// Re-reads the value and text of every row from the source without sending anything back.
		/// </summary>
		public void UpdateOptions()
		{
			loading = true;
			try
			{
				foreach (DataRow row in dtOptions.Rows)
					UpdateOptionAppearance((string)row[colId], row);
			}
			finally
			{
				loading = false;
			}
		}

		private void LoadCategories(OptionGroupInfo info)
		{
			categoryTable.Clear();
			categoryList.Clear();
			foreach (CategoryInfoAttribute category in info.Categories)
			{
				// Add throws on a duplicate category id, so ids must be unique within a group.
				categoryTable.Add(category.Id, category);
				categoryList.Add(category);
			}
			// The sorted categoryList sets the order of the category combo items.
			categoryList.Sort(new CategoryInfoAttributeComparer());
		}

		private void LoadOptions(OptionGroupInfo info)
		{
			optionTable.Clear();
			optionList.Clear();
			foreach (OptionInfo option in info.Options)
			{
				optionList.Add(option);
				// Add throws on a duplicate option id, so ids must be unique within a group.
				optionTable.Add(option.Id, option);
			}
			optionList.Sort(optionInfoComparer);
		}

		private void FillCategoryCombo()
		{
			riCategory.Items.Clear();
			for (int i = 0; i < categoryList.Count; i++)
			{
				CategoryInfoAttribute category = categoryList[i];
				ImageComboBoxItem item = new ImageComboBoxItem();
				item.Description = category.Name;
				// The item value is the category name because the Category cells store names, not
				// ids.
				item.Value = category.Name;
				item.ImageIndex = ServiceManager.Images.GetImageIndex(category.ImageId);
				riCategory.Items.Add(item);
			}
		}

		/// <summary>
		/// Leaves out options that are hidden, have no category or an unknown one, or whose display
		/// text is empty. Only the rows added here can be refreshed later.
		/// </summary>
		private void FillOptionDataTable()
		{
			dtOptions.Clear();
			for (int i = 0; i < optionList.Count; i++)
			{
				OptionInfo optionInfo = optionList[i];
				if (!IsOptionVisible(optionInfo.Id))
					continue;
				if (optionInfo.CategoryInfo == null)
					continue;
				if (!categoryTable.ContainsKey(optionInfo.CategoryInfoId))
					continue;
				if (String.IsNullOrEmpty(GetOptionDisplayText(optionInfo.Id)))
					continue;

				DataRow row = dtOptions.NewRow();
				row[colId.Ordinal] = optionInfo.Id;
				row[colCategory.Ordinal] = optionInfo.CategoryInfo.Name;
				// Fills Value and Text before the row joins the table.
				UpdateOptionAppearance(optionInfo.Id, row);

				dtOptions.Rows.Add(row);
			}
		}

		private void UpdateOptionAppearance(string optionName, DataRow row)
		{
			// A null row means the row is found by option id; if the option has no row (it was
			// filtered out at load), there is nothing to update.
			if (row == null)
				for (int i = 0; i < dtOptions.Rows.Count; i++)
					if ((string)dtOptions.Rows[i][colId] == optionName)
					{
						row = dtOptions.Rows[i];
						break;
					}
			if (row == null)
				return;

			row[colValue.Ordinal] = GetOptionValue(optionName);
			row[colText.Ordinal] = GetOptionDisplayText(optionName);
		}

		#endregion

		#region Grid Routines

		/// <summary>
		/// With a category set, only that category's rows are shown and grouping is turned off. An
		/// id not found in categoryTable gives a name no row has, so the grid shows nothing. With
		/// no category set, the column is shown again and rows are grouped by it.
		/// </summary>
		private void ApplyCategoryFilter()
		{
			if (!String.IsNullOrEmpty(displayCategory))
			{
				string displayCategoryName = "#invalid_category_id#";
				CategoryInfoAttribute category = null;
				if (categoryTable.TryGetValue(displayCategory, out category))
					displayCategoryName = category.Name;
				gcCategory.FilterInfo = new ColumnFilterInfo(
					String.Format("[{0}] = '{1}'",
					gcCategory.Name, displayCategoryName));
				gridView.ClearGrouping();
				gridView.Columns[gcCategory.Name].Visible = false;
			}
			else
			{
				gcCategory.ClearFilter();
				gridView.Columns[gcCategory.Name].Visible = true;
				gridView.Columns[gcCategory.Name].GroupIndex = 0;
			}
		}

		/// <summary>
		/// Returns false for a data row (handle &gt;= 0) and gives its option id. Group rows have
		/// negative handles, so it returns true and takes the category id from a data row inside
		/// that group, looked up through optionTable.
		/// </summary>
		private bool GetCurrentRowInfo(out string categoryId, out string optionName)
		{
			categoryId = optionName = null;
			if (gridView.FocusedRowHandle >= 0)
			{
				DataRow row = gridView.GetDataRow(gridView.FocusedRowHandle);
				if (row != null)
					optionName = (string)row[colId];
				return false;
			}
			else
			{
				DataRow row = gridView.GetDataRow(gridView.GetDataRowHandleByGroupRowHandle(gridView.FocusedRowHandle));
				if (row != null)
					categoryId = optionTable[(string)row[colId]].CategoryInfoId;
				return true;
			}
		}

		/// <summary>
		/// A missing or unknown category gives empty strings rather than nulls, so handlers never
		/// see null.
		/// </summary>
		private SelectedItemChangedEventArgs GetCurrentCategory(string categoryId)
		{
			string id = null, name = null, desc = null;
			CategoryInfoAttribute category = null;
			if (categoryId != null && categoryTable.TryGetValue(categoryId, out category))
			{
				id = category.Id;
				name = category.Name;
				desc = category.Description;
			}
			if (id == null) id = String.Empty;
			if (name == null) name = String.Empty;
			if (desc == null) desc = String.Empty;
			return new SelectedItemChangedEventArgs(id, name, desc, false, true);
		}

		private SelectedItemChangedEventArgs GetCurrentOption(string optionName)
		{
			string id = optionName;
			string name = GetOptionName(optionName);
			string desc = GetOptionDescription(optionName);
			if (id == null) id = String.Empty;
			if (name == null) name = String.Empty;
			if (desc == null) desc = String.Empty;
			return new SelectedItemChangedEventArgs(id, name, desc, true, false);
		}

		/// <summary>
		/// Reads the Id cell of any row handle and asks whether that option can be changed.
		/// </summary>
		internal bool IsEnabled(int rowHandle)
		{
			string optionName = (string)gridView.GetRowCellValue(rowHandle, colId.ColumnName);
			return IsOptionEnabled(optionName);
		}

		/// <summary>
		/// False for group rows and when there is no controller, so the editor button and F2 only
		/// work with a controller.
		/// </summary>
		private bool HasSpecialEditor(int gridViewRowHandle)
		{
			if (controller == null || !gridView.IsDataRow(gridViewRowHandle))
				return false;
			string optionName = (string)gridView.GetDataRow(gridViewRowHandle)[colId];
			return controller.HasSpecialEditor(editContext, optionGroup, optionName);
		}

		private bool IsOptionEnabled(string optionName)
		{
			if (controller != null)
				return controller.IsEnabled(editContext, optionGroup, optionName);
			return true;
		}

		private bool IsOptionVisible(string optionName)
		{
			if (controller != null)
				return controller.IsVisible(editContext, optionGroup, optionName);
			// With no controller, visibility comes from the option's Browsable metadata.
			return optionTable[optionName].Browsable;
		}

		/// <summary>
		/// Text from the controller wins unless it is null or empty. The option's metadata is used
		/// next, and an empty string last, so callers never get null.
		/// </summary>
		private string GetOptionName(string optionName)
		{
			string result = null;
			if (controller != null)
				result = controller.GetName(editContext, optionGroup, optionName);
			if (String.IsNullOrEmpty(result))
				result = optionTable[optionName].Name;
			if (result == null) result = String.Empty;
			return result;
		}

		private string GetOptionDisplayText(string optionName)
		{
			string result = null;
			if (controller != null)
				result = controller.GetDisplayText(editContext, optionGroup, optionName);
			if (String.IsNullOrEmpty(result))
				result = optionTable[optionName].DisplayText;
			if (result == null) result = String.Empty;
			return result;
		}

		private string GetOptionDescription(string optionName)
		{
			string result = null;
			if (controller != null)
				result = controller.GetDescription(editContext, optionGroup, optionName);
			if (String.IsNullOrEmpty(result))
				result = optionTable[optionName].Description;
			if (result == null) result = String.Empty;
			return result;
		}

		private object GetOptionValue(string optionName)
		{
			if (controller != null)
				return controller.GetValue(editContext, optionGroup, optionName);
			return optionGroup.GetValue(optionName);
		}

		/// <summary>
		/// The option's own id is added to optionsToRefresh after the controller has added any
		/// dependent ids, so UpdateGUI re-reads all of those rows. Without a controller only the
		/// group changes and nothing is re-read.
		/// </summary>
		private void SetOptionValue(string optionName, object value)
		{
			if (controller != null)
			{
				controller.SetValue(editContext, optionGroup, optionName, value, optionsToRefresh);
				optionsToRefresh.Add(optionName);
			}
			else
				optionGroup.SetValue(optionName, value);
			UpdateGUI();
			OnValueChanged();
		}

		/// <summary>
		/// The controller may veto the new value through OnValueChanging. Committing the row sends
		/// the change through dtOptions_RowChanged to SetOptionValue. Rows with a null value are
		/// never toggled.
		/// </summary>
		private void ToggleValue()
		{
			// Toggle value
			object o = gridView.GetFocusedRowCellValue(gcValue);
			if (o != null)
			{
				string optionName = (string)gridView.GetFocusedRowCellValue(gcId);
				object newVal = !(bool)o;
				if (controller != null)
					if (!controller.OnValueChanging(editContext, optionGroup, optionName, newVal, optionsToRefresh))
						return;
				gridView.SetFocusedRowCellValue(gcValue, !(bool)o);
				gridView.UpdateCurrentRow();
				UpdateGUI();
			}
		}

		/// <summary>
		/// Called only after HasSpecialEditor has returned true, which requires a controller. Rows
		/// are refreshed only when the controller reports that it edited something.
		/// </summary>
		private void EditValue(DataRow row)
		{
			string optionName = (string)row[colId];
			if (controller.Edit(editContext, optionGroup, optionName, optionsToRefresh))
			{
				optionsToRefresh.Add(optionName);
				UpdateGUI();
			}
		}

		/// <summary>
		/// Rewrites rows under the loading flag, so the refreshed values are not sent back to the
		/// group. The layout is redrawn only if there was something to refresh, and the list is
		/// cleared even if an update throws.
		/// </summary>
		private void UpdateGUI()
		{
			loading = true;
			try
			{
				for (int i = 0; i < optionsToRefresh.Count; i++)
					UpdateOptionAppearance(optionsToRefresh[i], null);
			}
			finally
			{
				loading = false;
				if (optionsToRefresh.Count > 0)
					gridView.LayoutChanged();
				optionsToRefresh.Clear();
			}
		}

		#endregion

		#region Initialization

		private void InitializeGrid()
		{
			riCategory.SmallImages = ServiceManager.Images.ImageList;

			// Copies the focused-row look onto the focused cell, so the focused cell looks the
			// same as the rest of the row.
			gridView.Appearance.FocusedCell.Assign(gridView.Appearance.FocusedRow);
			gridView.Appearance.FocusedCell.Options.UseBackColor = true;
			gridView.Appearance.FocusedCell.Options.UseForeColor = true;
			gridView.Appearance.FocusedCell.Options.UseTextOptions = true;
			gridView.CustomRowCellEdit += new CustomRowCellEditEventHandler(gridView_CustomRowCellEdit);
			gridView.RowCellStyle += new RowCellStyleEventHandler(gridView_RowCellStyle);

			// Makes each table column name equal its grid column's name, which is also its
			// FieldName, so the grid binds cells to these columns.
			colValue.ColumnName = gcValue.Name;
			colText.ColumnName = gcText.Name;
			colCategory.ColumnName = gcCategory.Name;
			colId.ColumnName = gcId.Name;

			// The Text column takes the width left over after the two fixed-width columns.
			gcText.Width = gridControl.Width - gcValue.Width - gcEditor.Width;
			// Setup sorting
			gcCategory.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
			// Setup editors
			gcCategory.ColumnEdit = riCategory;
			// Group by category
			gridView.Columns[gcCategory.Name].GroupIndex = 0;

			// Setup editor column
			int btnWidth = riBtn.Buttons[0].Width;
			// The editor column is widened to fit the button, with 25 pixels to spare.
			gcEditor.Width = btnWidth + 25;
			gcEditor.Visible = true;
		}

		/// <summary>
		/// Builds the four-column table that the grid is bound to. The Value column holds Boolean
		/// values and is not directly editable; it changes only through the mouse and key handlers.
		/// The editor column has no field; its button comes from gridView_CustomRowCellEdit.
		/// </summary>
		private void InitializeComponent()
		{
			this.dtOptions = new System.Data.DataTable();
			this.colValue = new System.Data.DataColumn();
			this.colText = new System.Data.DataColumn();
			this.colCategory = new System.Data.DataColumn();
			this.colId = new System.Data.DataColumn();
			this.gridControl = new CustomGridControl();
			this.gridView = new CustomGridView();
			this.gcValue = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gcText = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gcCategory = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gcId = new DevExpress.XtraGrid.Columns.GridColumn();
			this.gcEditor = new DevExpress.XtraGrid.Columns.GridColumn();
			this.riText = new RepositoryItemMemoEdit();
			this.riBtn = new RepositoryItemButtonEdit();
			this.chkActive = new OptionRepositoryItemCheckEdit();
			this.riCategory = new RepositoryItemImageComboBox();
			((System.ComponentModel.ISupportInitialize)(this.dtOptions)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
			this.SuspendLayout();
			// 
			// chkActive
			// 
			this.chkActive.Master = this;

            // 
			// dtOptions
			// 
			this.dtOptions.Columns.AddRange(
				new System.Data.DataColumn[]
				{
					this.colValue,
					this.colText,
					this.colCategory,
					this.colId
				});
			this.dtOptions.TableName = "dtOptions";
			this.dtOptions.RowChanged += new DataRowChangeEventHandler(dtOptions_RowChanged);
			// 
			// colValue
			// 
			this.colValue.ColumnMapping = System.Data.MappingType.Attribute;
			this.colValue.DataType = typeof(System.Boolean);
			// 
			// colId
			// 
			this.colId.ReadOnly = true;
			// 
			// riText
			// 
			this.riText.Name = "riText";
			this.riText.ReadOnly = true;
			// 
			// riBtn
			// 
			this.riBtn.Name = "riBtn";
			this.riBtn.ReadOnly = true;
			this.riBtn.Buttons.Add(
				new EditorButton(ButtonPredefines.Close));
			this.riBtn.Buttons[0].ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			// 
			// gridControl
			// 
			this.gridControl.CurrentPageOffset = 0;
			this.gridControl.DataSource = this.dtOptions;
			this.gridControl.EditImmediatelly = false;
			this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridControl.RepositoryItems.Add(riText);
			this.gridControl.RepositoryItems.Add(chkActive);
			this.gridControl.RepositoryItems.Add(riCategory);
			this.gridControl.EmbeddedNavigator.Name = "";
			this.gridControl.Location = new System.Drawing.Point(8, 36);
			this.gridControl.MainView = this.gridView;
			this.gridControl.Name = "gridControl";
			this.gridControl.PopupMenu = null;
			this.gridControl.Size = new System.Drawing.Size(382, 150);
			this.gridControl.TabIndex = 1;
			this.gridControl.ViewCollection.AddRange(
				new BaseView[]
				{
					this.gridView
				});
			// 
			// gridView
			// 
			this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			this.gridView.Columns.AddRange(
				new DevExpress.XtraGrid.Columns.GridColumn[]
				{
					this.gcValue,
					this.gcText,
					this.gcCategory,
					this.gcId,
					this.gcEditor
				});
			this.gridView.GridControl = this.gridControl;
			this.gridView.KeepSelection = false;
			this.gridView.Name = "gridView";
			this.gridView.OptionsNavigation.UseTabKey = false;
			this.gridView.OptionsCustomization.AllowGroup = true;
			this.gridView.OptionsSelection.MultiSelect = false;
			this.gridView.OptionsSelection.UseIndicatorForSelection = false;
			this.gridView.OptionsView.ShowColumnHeaders = false;
			this.gridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
			this.gridView.OptionsView.ShowGroupPanel = false;
			this.gridView.OptionsView.ShowIndicator = false;
			this.gridView.OptionsView.ShowVertLines = false;
			this.gridView.OptionsView.RowAutoHeight = true;
			this.gridView.ShowButtonMode = DevExpress.XtraGrid.Views.Base.ShowButtonModeEnum.ShowAlways;
			this.gridView.MouseUp += new MouseEventHandler(gridView_MouseUp);
			this.gridView.MouseDown += new MouseEventHandler(gridView_MouseDown);
			this.gridView.KeyPress += new KeyPressEventHandler(gridView_KeyPress);
			this.gridView.KeyDown += new KeyEventHandler(gridView_KeyDown);
			this.gridView.CustomRowCellEdit += new CustomRowCellEditEventHandler(gridView_CustomRowCellEdit);
			this.gridView.CustomDrawGroupRow += new RowObjectCustomDrawEventHandler(gridView_CustomDrawGroupRow);
			this.gridView.CustomColumnSort += new CustomColumnSortEventHandler(gridView_CustomColumnSort);
			this.gridView.FocusedRowChanged += new FocusedRowChangedEventHandler(gridView_FocusedRowChanged);
			// 
			// gcValue
			// 
			this.gcValue.FieldName = "Value";
			this.gcValue.Name = "Value";
			this.gcValue.OptionsColumn.AllowEdit = false;
			this.gcValue.OptionsColumn.FixedWidth = true;
			this.gcValue.Visible = true;
			this.gcValue.VisibleIndex = 0;
			this.gcValue.Width = 20;
			this.gcValue.ColumnEdit = this.chkActive;
			// 
			// gcText
			// 
			this.gcText.FieldName = "Text";
			this.gcText.Name = "Text";
			this.gcText.OptionsColumn.AllowEdit = false;
			this.gcText.OptionsColumn.AllowFocus = false;
			this.gcText.AppearanceCell.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			this.gcText.AppearanceCell.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
			this.gcText.AppearanceCell.Options.UseTextOptions = true;
			this.gcText.OptionsColumn.ReadOnly = true;
			this.gcText.Visible = true;
			this.gcText.VisibleIndex = 1;
			this.gcText.ColumnEdit = this.riText;
			// 
			// gcCategory
			// 
			this.gcCategory.FieldName = "Category";
			this.gcCategory.Name = "Category";
			// 
			// gcId
			// 
			this.gcId.FieldName = "Id";
			this.gcId.Name = "Id";
			// 
			// gcEditor
			// 
			this.gcEditor.Name = "gcEditor";
			this.gcEditor.OptionsColumn.FixedWidth = true;
			this.gcEditor.Width = 22;
			this.gcEditor.VisibleIndex = 2;
			this.gcEditor.Visible = false;
			this.gcEditor.OptionsColumn.AllowFocus = false;
			this.gcEditor.AppearanceCell.Options.UseTextOptions = true;
			this.gcEditor.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			// 
			// OptionsEditGrid
			// 
			this.Controls.Add(this.gridControl);
			this.Name = "OptionsEditGrid";
			this.Size = new System.Drawing.Size(400, 300);
			((System.ComponentModel.ISupportInitialize)(this.dtOptions)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		#region Grid Events

		/// <summary>
		/// Orders rows by their OptionInfo using the same comparer that sorts optionList, rather
		/// than by the text in the cells.
		/// </summary>
		private void gridView_CustomColumnSort(object sender, CustomColumnSortEventArgs e)
		{
			string optionName1 = (string)((DataRowView)e.RowObject1).Row[colId.Ordinal];
			string optionName2 = (string)((DataRowView)e.RowObject2).Row[colId.Ordinal];
			OptionInfo optionInfo1 = optionTable[optionName1];
			OptionInfo optionInfo2 = optionTable[optionName2];
			e.Result = optionInfoComparer.Compare(optionInfo1, optionInfo2);
			e.Handled = true;
		}

		/// <summary>
		/// Sends category details when a group row gains focus, and option details when an option
		/// row does.
		/// </summary>
		private void gridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			if (SelectedItemChanged != null)
			{
				string categoryId, optionName;
				if (GetCurrentRowInfo(out categoryId, out optionName))
					SelectedItemChanged(this, GetCurrentCategory(categoryId));
				else
					SelectedItemChanged(this, GetCurrentOption(optionName));
			}
		}

		/// <summary>
		/// Drops everything before the "[#image]" marker in the group text and removes ampersands.
		/// Text that starts with the marker is left unchanged.
		/// </summary>
		private void gridView_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
		{
			GridGroupRowInfo info = e.Info as GridGroupRowInfo;
			int ix = info.GroupText.IndexOf("[#image]");
			if (ix > 0)
				info.GroupText = info.GroupText.Substring(ix).Replace("&", "");
		}

		/// <summary>
		/// F2 opens the controller's special editor for the focused enabled option.
		/// </summary>
		private void gridView_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F2 && IsEnabled(gridView.FocusedRowHandle))
				if (HasSpecialEditor(gridView.FocusedRowHandle))
					EditValue(gridView.GetDataRow(gridView.FocusedRowHandle));
		}

		/// <summary>
		/// Acts only on plain clicks, with no modifier keys and the view in its default state, on
		/// an enabled data row. A click on the editor column opens the special editor; any other
		/// click toggles the value, but only if mouse-down allowed it.
		/// </summary>
		private void gridView_MouseUp(object sender, MouseEventArgs e)
		{
			if (gridView.IsDefaultState && ModifierKeys == Keys.None)
			{
				GridHitInfo hi = gridView.CalcHitInfo(e.X, e.Y);
				if (hi.InRow && gridView.IsDataRow(hi.RowHandle))
					if (IsEnabled(hi.RowHandle))
					{
						if (hi.Column == gcEditor && HasSpecialEditor(hi.RowHandle))
						{
							EditValue(gridView.GetDataRow(hi.RowHandle));
						}
						else
						{
							if (canToggle)
								ToggleValue();
						}
					}
			}
		}

		private void gridView_MouseDown(object sender, MouseEventArgs e)
		{
			if (gridView.IsDefaultState && ModifierKeys == Keys.None)
			{
				GridHitInfo hi = gridView.CalcHitInfo(e.X, e.Y);
				if (hi.InRow && gridView.IsDataRow(hi.RowHandle))
					if (IsEnabled(hi.RowHandle))
					{
						// The first click on an unselected row outside the check box column only
						// selects the row.
						canToggle = gridView.IsRowSelected(hi.RowHandle) || hi.Column == gcValue;
					}
			}
		}

		/// <summary>
		/// The space key toggles the focused option when it is an enabled data row.
		/// </summary>
		private void gridView_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == ' ' && gridView.FocusedRowHandle >= 0)
				if (IsEnabled(gridView.FocusedRowHandle))
					ToggleValue();
		}

		/// <summary>
		/// Only rows whose option has a special editor get the button in the editor column; other
		/// rows keep that cell empty.
		/// </summary>
		private void gridView_CustomRowCellEdit(object sender, CustomRowCellEditEventArgs e)
		{
			if (e.Column == gcEditor && HasSpecialEditor(e.RowHandle))
				e.RepositoryItem = riBtn;
		}

		private void gridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			if (rowCellStyleChanging)
				return;
			rowCellStyleChanging = true;
			try
			{
				// Disabled options are drawn in gray text, or in the inactive caption color when
				// their row is selected. The check box column is left unstyled.
				if (e.Column != gcValue)
					if (!IsEnabled(e.RowHandle))
						e.Appearance.ForeColor =
							gridView.IsRowSelected(e.RowHandle)
							? SystemColors.InactiveCaptionText
							: SystemColors.GrayText;
			}
			finally
			{
				rowCellStyleChanging = false;
			}
		}

		#endregion

		#region Table Handlers

		/// <summary>
		/// Only user edits reach the group: writes made while loading are ignored, and so are edits
		/// to options the controller reports as disabled.
		/// </summary>
		private void dtOptions_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			if (loading)
				return;
			string optionName = (string)e.Row[colId];
			object value = e.Row[colValue];
			if (!loading && IsOptionEnabled(optionName))
				SetOptionValue(optionName, value);
		}

		#endregion

		/// <summary>
		/// Describes the focused row. Exactly one of IsOption and IsCategory is true, and every
		/// string is non-null when created by this control.
		/// </summary>
		public class SelectedItemChangedEventArgs : EventArgs
		{
			public readonly string ID;
			public readonly string Name;
			public readonly string Description;
			public readonly bool IsOption;
			public readonly bool IsCategory;

			public SelectedItemChangedEventArgs(string id, string name, string desc, bool isOption, bool isCategory)
			{
				ID = id;
				Name = name;
				Description = desc;
				IsOption = isOption;
				IsCategory = isCategory;
			}
		}
	}
}
