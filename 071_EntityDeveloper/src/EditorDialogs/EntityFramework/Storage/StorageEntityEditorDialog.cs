/*
 * Edits a storage entity's name, entity set, schema and table name, and lists its columns in one
 * of two tree-list grids bound to the same entity. SetStorageEntity must run first: it fills the
 * text boxes and builds both grids, showing only the one that matches the current view mode. The
 * popup menu, double click and Enter/Delete/Insert keys all act on the grid that GetGridControl
 * returns for that mode. The mode is loaded from the registry when the frame gets a parent and
 * saved when the hosting form closes. AcceptChanges writes the text boxes back into the entity.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;

using EntityDeveloper;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage {

  internal class StorageEntityEditorDialog: BaseDialogFrame {

    /// <summary>
    /// Stays null until SetStorageEntity runs, and every handler dereferences it.
    /// </summary>
    private EntityDeveloper.EntityFramework.Storage.StorageEntity m_entity;
    private StorageColumnsGeneralGrid m_columnsGeneralGrid;
    private StorageColumnsFacetsGrid m_columnsFacetsGrid;

    private const string CStorageColumnsViewModeValueName = "StorageColumnsViewMode";
    /// <summary>
    /// Starts as General, the enum default, until a combo box selection changes it.
    /// </summary>
    private StorageColumnsGridViewMode m_storageColumnsGridViewMode;

    private enum StorageColumnsGridViewMode {
      General,
      Facets
    }

    public StorageEntityEditorDialog()
      : base("Storage Entity Editor") {

      InitializeComponent();

      // The items are the enum member names, so the selection handler can turn the combo text back
      // into a mode with Enum.Parse. The same name is also what gets saved to the registry.
      cbGridView.Items.AddRange(System.Enum.GetNames(typeof(StorageColumnsGridViewMode)));
    }

    public EntityDeveloper.EntityFramework.Storage.StorageEntity GetStorageEntity() {
      return m_entity;
    }

    public void SetStorageEntity(EntityDeveloper.EntityFramework.Storage.StorageEntity value) {
        m_entity = value;

        // tbName is set after tbEntitySet, and its TextChanged handler OnEntitySetChanging may
        // then replace this value with the pluralized name when the entity has no explicit entity
        // set.
        tbEntitySet.Text = m_entity.EntitySet;
        tbName.Text = m_entity.Name;
        tbSchema.Text = m_entity.Schema;
        tbTable.Text = m_entity.Source;

        // Both grids are built once and kept in pnColumns. Switching views only toggles Visible,
        // so each grid keeps its own focused row.
        m_columnsGeneralGrid = new StorageColumnsGeneralGrid(components);
        m_columnsGeneralGrid.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
        m_columnsGeneralGrid.Dock = DockStyle.Fill;
        m_columnsGeneralGrid.Visible = this.StorageColumnsViewMode == StorageColumnsGridViewMode.General;
        m_columnsGeneralGrid.DataSource = m_entity;
        // Focusing the first row gives edit and delete a target straight away. An empty entity
        // leaves FocusedNode unset.
        if (m_columnsGeneralGrid.Nodes.Count > 0)
          m_columnsGeneralGrid.FocusedNode = m_columnsGeneralGrid.Nodes.FirstNode;

        barManager.SetPopupContextMenu(m_columnsGeneralGrid, popupMenu);
        m_columnsGeneralGrid.DoubleClick += OnEditColumnDoubleClick;
        m_columnsGeneralGrid.KeyDown += OnGridKeyDown;
        pnColumns.Controls.Add(m_columnsGeneralGrid);

        m_columnsFacetsGrid = new StorageColumnsFacetsGrid(components);
        m_columnsFacetsGrid.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
        m_columnsFacetsGrid.Dock = DockStyle.Fill;
        m_columnsFacetsGrid.Visible = this.StorageColumnsViewMode == StorageColumnsGridViewMode.Facets;
        m_columnsFacetsGrid.DataSource = m_entity;
        if (m_columnsFacetsGrid.Nodes.Count > 0)
          m_columnsFacetsGrid.FocusedNode = m_columnsFacetsGrid.Nodes.FirstNode;

        barManager.SetPopupContextMenu(m_columnsFacetsGrid, popupMenu);
        m_columnsFacetsGrid.DoubleClick += OnEditColumnDoubleClick;
        m_columnsFacetsGrid.KeyDown += OnGridKeyDown;
        pnColumns.Controls.Add(m_columnsFacetsGrid);
    }

    public override void AcceptChanges() {
      // Property names are passed as strings, so they must match the StorageEntity members
      // exactly.
      this.CheckPropertyFromTextBox(m_entity, "Name", tbName, null);
      this.CheckPropertyFromTextBox(m_entity, "EntitySet", tbEntitySet, null);
      this.CheckPropertyFromTextBox(m_entity, "Schema", tbSchema, null);
      this.CheckPropertyFromTextBox(m_entity, "Source", tbTable, null);
    }

    private void OnEditColumnDoubleClick(object sender, EventArgs e) {
      StorageColumn column = GetSelectedColumn();
      if (column == null)
        return;

      ((EntityFrameworkDialogProvider)this.DialogProvider).ShowColumnEditorDialog(column, true);
      GetGridControl.RefreshDataSource();
    }

    private void OnAddColumnItemClick(object sender, ItemClickEventArgs e) {
      // A null result means no column was added, and the grid is left as it was. Otherwise the new
      // column is expected to appear as the last node, so that node gets focus.
      if (m_entity.StorageModel.EntityActionProvider.AddColumn(m_entity) != null) {
        GetGridControl.RefreshDataSource();
        if (GetGridControl.Nodes.Count > 0)
          GetGridControl.FocusedNode = GetGridControl.Nodes.LastNode;
      }
    }

    private void OnDeleteColumnItemClick(object sender, ItemClickEventArgs e) {
      StorageColumn column = GetSelectedColumn();
      if (column == null)
        return;

      // The action provider decides whether the removal goes ahead and reports isOwner, which is
      // passed on to the entity's own RemoveColumn. Focus then moves back to the first row.
      if (m_entity.StorageModel.EntityActionProvider.RemoveColumn(column, out bool isOwner)) {
        m_entity.RemoveColumn(column, isOwner);
        GetGridControl.RefreshDataSource();
        if (GetGridControl.Nodes.Count > 0)
          GetGridControl.FocusedNode = GetGridControl.Nodes.FirstNode;
      }
    }

    private void OnEditColumnItemClick(object sender, ItemClickEventArgs e) {
      OnEditColumnDoubleClick(null, null);
    }

    private void OnPopupMenuBeforePopup(object sender, System.ComponentModel.CancelEventArgs e) {
      // The grid is focused before the check so FocusedNode reflects the grid that opened the
      // menu. Add stays enabled even with no row.
      GetGridControl.Focus();

      bool isColumnSelected = GetGridControl.FocusedNode != null;
      editColumnItem.Enabled = isColumnSelected;
      deleteColumnItem.Enabled = isColumnSelected;
    }

    private void OnGridKeyDown(object sender, KeyEventArgs e) {
      if (e.KeyCode == Keys.Enter) {
        OnEditColumnItemClick(null, null);
        // Only Enter is suppressed, so the key press is not processed further. Delete and Insert
        // go on to the grid as well.
        e.SuppressKeyPress = true;
      } else if (e.KeyCode == Keys.Delete) {
        OnDeleteColumnItemClick(null, null);
      } else if (e.KeyCode == Keys.Insert) {
        OnAddColumnItemClick(null, null);
      }
    }

    private void OnEntitySetChanging(object sender, EventArgs e) {
      // Auto-fill runs only while the entity's EntitySetInternal is empty. Typing a name then
      // shows its pluralized form, and clearing the name clears the entity set.
      if (string.IsNullOrEmpty(m_entity.EntitySetInternal)) {
        if (!string.IsNullOrEmpty(tbName.Text))
          tbEntitySet.Text = NamingRules.Pluralize(tbName.Text);
        else
          tbEntitySet.Text = string.Empty;
      }
    }

    private void cbGridView_SelectedIndexChanged(object sender, EventArgs e) {
      if (cbGridView.SelectedIndex < 0)
        return;

      // The selection is read before the mode changes, because GetSelectedColumn reads from
      // whichever grid the current mode names.
      var oldSelectedColumn = GetSelectedColumn();

      // Enum.Parse throws if the combo text is not a member name.
      this.StorageColumnsViewMode = (StorageColumnsGridViewMode)System.Enum.Parse(typeof(StorageColumnsGridViewMode), cbGridView.Text);
      UpdateGridControls();

      GetGridControl.RefreshDataSource();
      if (oldSelectedColumn != null)
        ((IColumnSelector)GetGridControl).SetSelection(oldSelectedColumn);
    }

    private StorageColumn GetSelectedColumn() {
      return (((IColumnSelector)GetGridControl).SelectedObject as StorageColumn);
    }

    /// <summary>
    /// Any value outside the two modes throws rather than returning a grid.
    /// </summary>
    private TreeList GetGridControl => this.StorageColumnsViewMode switch {
      StorageColumnsGridViewMode.General => m_columnsGeneralGrid,
      StorageColumnsGridViewMode.Facets => m_columnsFacetsGrid,
      _ => throw new NotSupportedException(nameof(StorageColumnsViewMode))
    };

    private StorageColumnsGridViewMode StorageColumnsViewMode {
      get { return m_storageColumnsGridViewMode; }
      set { m_storageColumnsGridViewMode = value; }
    }

    private void UpdateGridControls() {
      m_columnsGeneralGrid.Visible = this.StorageColumnsViewMode == StorageColumnsGridViewMode.General;
      m_columnsFacetsGrid.Visible = this.StorageColumnsViewMode == StorageColumnsGridViewMode.Facets;
    }

    private void OnParentChanged(object sender, EventArgs e) {
      if (this.Parent == null)
        return;
      ComponentEditorForm dialog = GetBaseDialog;
      if (dialog != null) {
        dialog.FormClosing += OnFormClosing;
      }

      // The key is looked up by this.Name, which InitializeComponent sets to "TableFrame". A
      // missing key or value falls back to General.
      RegistryKey existingKey = EditorHelper.GetRegistryKeyIfExists(this.Name);
      string propValue = StorageColumnsGridViewMode.General.ToString();
      if (existingKey != null) {
        propValue = (existingKey.GetValue(CStorageColumnsViewModeValueName) as string) ?? propValue;
      }

      // Setting SelectedItem raises SelectedIndexChanged, which is what actually applies the
      // loaded mode to the grids.
      cbGridView.SelectedItem = propValue;
    }

    private void OnFormClosing(object sender, FormClosingEventArgs e) {
      RegistryKey regKey = EditorHelper.GetRegistryKey(this.Name);
      // Stores the mode name, the same text that OnParentChanged later puts back into the combo
      // box.
      regKey.SetValue(CStorageColumnsViewModeValueName, StorageColumnsViewMode.ToString());
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StorageEntityEditorDialog));
      this.tbName = new System.Windows.Forms.TextBox();
      this.tbEntitySet = new System.Windows.Forms.TextBox();
      this.lbColumns = new System.Windows.Forms.Label();
      this.barManager = new DevExpress.XtraBars.BarManager(this.components);
      this.editColumnItem = new DevExpress.XtraBars.BarButtonItem();
      this.addColumnItem = new DevExpress.XtraBars.BarButtonItem();
      this.deleteColumnItem = new DevExpress.XtraBars.BarButtonItem();
      this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
      this.tbSchema = new System.Windows.Forms.TextBox();
      this.tbTable = new System.Windows.Forms.TextBox();
      this.pnColumns = new EntityDeveloper.FixedPanel();
      this.cbGridView = new System.Windows.Forms.ComboBox();
      this.lbGridView = new System.Windows.Forms.Label();
      System.Windows.Forms.Label lbName;
      System.Windows.Forms.Label lbEntitySet;
      System.Windows.Forms.Label lbSchema;
      System.Windows.Forms.Label lbTable;
      lbName = new System.Windows.Forms.Label();
      lbEntitySet = new System.Windows.Forms.Label();
      lbSchema = new System.Windows.Forms.Label();
      lbTable = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
      this.SuspendLayout();
      // 
      // lbName
      // 
      lbName.AutoSize = true;
      lbName.Location = new System.Drawing.Point(10, 13);
      lbName.Name = "lbName";
      lbName.Size = new System.Drawing.Size(38, 13);
      lbName.TabIndex = 1;
      lbName.Text = "&Name:";
      // 
      // lbEntitySet
      // 
      lbEntitySet.AutoSize = true;
      lbEntitySet.Location = new System.Drawing.Point(10, 46);
      lbEntitySet.Name = "lbEntitySet";
      lbEntitySet.Size = new System.Drawing.Size(58, 13);
      lbEntitySet.TabIndex = 3;
      lbEntitySet.Text = "&Entity Set:";
      // 
      // lbSchema
      // 
      lbSchema.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      lbSchema.AutoSize = true;
      lbSchema.Location = new System.Drawing.Point(290, 13);
      lbSchema.Name = "lbSchema";
      lbSchema.Size = new System.Drawing.Size(48, 13);
      lbSchema.TabIndex = 5;
      lbSchema.Text = "&Schema:";
      // 
      // lbTable
      // 
      lbTable.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      lbTable.AutoSize = true;
      lbTable.Location = new System.Drawing.Point(290, 46);
      lbTable.Name = "lbTable";
      lbTable.Size = new System.Drawing.Size(67, 13);
      lbTable.TabIndex = 7;
      lbTable.Text = "&Table Name:";
      // 
      // tbName
      // 
      this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbName.Location = new System.Drawing.Point(78, 10);
      this.tbName.Name = "tbName";
      this.tbName.Size = new System.Drawing.Size(171, 21);
      this.tbName.TabIndex = 2;
      this.tbName.TextChanged += new System.EventHandler(this.OnEntitySetChanging);
      // 
      // tbEntitySet
      // 
      this.tbEntitySet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbEntitySet.Location = new System.Drawing.Point(78, 43);
      this.tbEntitySet.Name = "tbEntitySet";
      this.tbEntitySet.Size = new System.Drawing.Size(171, 21);
      this.tbEntitySet.TabIndex = 4;
      // 
      // lbColumns
      // 
      this.lbColumns.AutoSize = true;
      this.lbColumns.Location = new System.Drawing.Point(10, 78);
      this.lbColumns.Name = "lbColumns";
      this.lbColumns.Size = new System.Drawing.Size(92, 13);
      this.lbColumns.TabIndex = 9;
      this.lbColumns.Text = "Storage &Columns:";
      // 
      // barManager
      // 
      this.barManager.AllowCustomization = false;
      this.barManager.DockingEnabled = false;
      this.barManager.Form = this;
      this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.editColumnItem,
            this.addColumnItem,
            this.deleteColumnItem});
      this.barManager.MaxItemId = 13;
      this.barManager.UseAltKeyForMenu = false;
      this.barManager.UseF10KeyForMenu = false;
      // 
      // editColumnItem
      // 
      this.editColumnItem.Caption = "&Edit Column...";
      this.editColumnItem.Id = 9;
      this.editColumnItem.Name = "btEdit";
      this.editColumnItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnEditColumnItemClick);
      // 
      // addColumnItem
      // 
      this.addColumnItem.Caption = "&Add Column...";
      this.addColumnItem.Glyph = ((System.Drawing.Image)(resources.GetObject("btAdd.Glyph")));
      this.addColumnItem.Id = 10;
      this.addColumnItem.Name = "btAdd";
      this.addColumnItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnAddColumnItemClick);
      // 
      // deleteColumnItem
      // 
      this.deleteColumnItem.Caption = "&Delete Column";
      this.deleteColumnItem.Glyph = ((System.Drawing.Image)(resources.GetObject("btDelete.Glyph")));
      this.deleteColumnItem.Id = 11;
      this.deleteColumnItem.Name = "btDelete";
      this.deleteColumnItem.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnDeleteColumnItemClick);
      // 
      // popupMenu
      // 
      this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.editColumnItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.addColumnItem),
            new DevExpress.XtraBars.LinkPersistInfo(this.deleteColumnItem)});
      this.popupMenu.Manager = this.barManager;
      this.popupMenu.Name = "popupMenu";
      this.popupMenu.BeforePopup += new System.ComponentModel.CancelEventHandler(this.OnPopupMenuBeforePopup);
      // 
      // tbSchema
      // 
      this.tbSchema.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.tbSchema.Location = new System.Drawing.Point(358, 10);
      this.tbSchema.Name = "tbSchema";
      this.tbSchema.Size = new System.Drawing.Size(171, 21);
      this.tbSchema.TabIndex = 6;
      // 
      // tbTable
      // 
      this.tbTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.tbTable.Location = new System.Drawing.Point(358, 43);
      this.tbTable.Name = "tbTable";
      this.tbTable.Size = new System.Drawing.Size(171, 21);
      this.tbTable.TabIndex = 8;
      // 
      // pnColumns
      // 
      this.pnColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnColumns.Location = new System.Drawing.Point(13, 102);
      this.pnColumns.Name = "pnColumns";
      this.pnColumns.Size = new System.Drawing.Size(516, 142);
      this.pnColumns.TabIndex = 10;
      // 
      // cbGridView
      // 
      this.cbGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.cbGridView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbGridView.FormattingEnabled = true;
      this.cbGridView.Location = new System.Drawing.Point(412, 75);
      this.cbGridView.Name = "cbGridView";
      this.cbGridView.Size = new System.Drawing.Size(117, 21);
      this.cbGridView.TabIndex = 14;
      this.cbGridView.SelectedIndexChanged += new System.EventHandler(this.cbGridView_SelectedIndexChanged);
      // 
      // lbGridView
      // 
      this.lbGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.lbGridView.AutoSize = true;
      this.lbGridView.Location = new System.Drawing.Point(373, 78);
      this.lbGridView.Name = "lbGridView";
      this.lbGridView.Size = new System.Drawing.Size(33, 13);
      this.lbGridView.TabIndex = 13;
      this.lbGridView.Text = "&View:";
      // 
      // StorageEntityEditorDialog
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Controls.Add(this.cbGridView);
      this.Controls.Add(this.lbGridView);
      this.Controls.Add(this.pnColumns);
      this.Controls.Add(lbTable);
      this.Controls.Add(this.tbTable);
      this.Controls.Add(lbSchema);
      this.Controls.Add(this.tbSchema);
      this.Controls.Add(lbName);
      this.Controls.Add(this.tbName);
      this.Controls.Add(lbEntitySet);
      this.Controls.Add(this.tbEntitySet);
      this.Controls.Add(this.lbColumns);
      this.HelpKeyword = EntityDeveloper.HelpKeywords.StorageEntityFrame;
      this.Name = "TableFrame";
      this.Size = new System.Drawing.Size(541, 253);
      this.ParentChanged += new System.EventHandler(this.OnParentChanged);
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private TextBox tbName;
    private TextBox tbEntitySet;
    private Label lbColumns;
    private BarManager barManager;
    private BarButtonItem editColumnItem;
    private BarButtonItem addColumnItem;
    private BarButtonItem deleteColumnItem;
    private PopupMenu popupMenu;
    private TextBox tbSchema;
    private TextBox tbTable;
    private FixedPanel pnColumns;
    private ComboBox cbGridView;
    private Label lbGridView;
    private System.ComponentModel.IContainer components;
  }
}
