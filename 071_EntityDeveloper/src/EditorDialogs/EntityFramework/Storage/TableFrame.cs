/*
 * Provides an editor frame for a storage entity: text boxes for its name, entity set, schema and
 * table, plus two tree-list grids that show the entity's columns in different layouts. Setting
 * ModifiedEntity fills the text boxes and builds both grids, each bound to the same entity. Only
 * the grid that matches the current view mode is visible, and the edit, add and delete commands
 * (popup menu, double-click or keys) all act on that visible grid. AcceptChanges writes the text
 * boxes back into the entity. The chosen view mode is read from the registry when the frame gets a
 * parent and written back when the hosting form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage {
  internal class TableFrame : BaseDialogFrame {

    /// <summary>
    /// Member names fill the view combo box and are parsed back from its text and from the
    /// registry, so renaming a member changes both the combo items and the stored values.
    /// </summary>
    private enum StorageColumnsGridViewMode { 
      General, 
      Facets
    }

    /// <summary>
    /// Used as the registry value name and also as the message of the NotSupportedException in
    /// GetCurrentColumnsViewGrid.
    /// </summary>
    private const string 
      StorageColumnsGridViewModeString = "StorageColumnsViewMode";

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TextBox tbName;
    private System.Windows.Forms.TextBox tbEntitySet;
    private System.Windows.Forms.Label lbColumns;
    private DevExpress.XtraBars.BarManager barContextProperty;
    private DevExpress.XtraBars.BarButtonItem btEdit;
    private DevExpress.XtraBars.BarButtonItem btAdd;
    private DevExpress.XtraBars.BarButtonItem btDelete;
    private DevExpress.XtraBars.PopupMenu popupMenu;
    private System.Windows.Forms.TextBox tbSchema;
    private System.Windows.Forms.TextBox tbTable;
    private EntityDeveloper.FixedPanel pnColumns;
    private System.Windows.Forms.ComboBox cbGridView;
    private System.Windows.Forms.Label lbGridView;
    
    private StorageEntity modifiedEntity;

    /// <summary>
    /// Both grids stay null until ModifiedEntity is assigned, and every handler that reaches
    /// GetCurrentColumnsViewGrid depends on them.
    /// </summary>
    private StorageColumnsGeneralGrid gridGeneral;
    private StorageColumnsFacetsGrid gridFacets;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label lbName;
            System.Windows.Forms.Label lbEntitySet;
            System.Windows.Forms.Label lbSchema;
            System.Windows.Forms.Label lbTable;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TableFrame));
            this.tbName = new System.Windows.Forms.TextBox();
            this.tbEntitySet = new System.Windows.Forms.TextBox();
            this.lbColumns = new System.Windows.Forms.Label();
            this.barContextProperty = new DevExpress.XtraBars.BarManager(this.components);
            this.btEdit = new DevExpress.XtraBars.BarButtonItem();
            this.btAdd = new DevExpress.XtraBars.BarButtonItem();
            this.btDelete = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.tbSchema = new System.Windows.Forms.TextBox();
            this.tbTable = new System.Windows.Forms.TextBox();
            this.pnColumns = new EntityDeveloper.FixedPanel();
            this.cbGridView = new System.Windows.Forms.ComboBox();
            this.lbGridView = new System.Windows.Forms.Label();
            lbName = new System.Windows.Forms.Label();
            lbEntitySet = new System.Windows.Forms.Label();
            lbSchema = new System.Windows.Forms.Label();
            lbTable = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.barContextProperty)).BeginInit();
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
            lbSchema.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            lbSchema.AutoSize = true;
            lbSchema.Location = new System.Drawing.Point(290, 13);
            lbSchema.Name = "lbSchema";
            lbSchema.Size = new System.Drawing.Size(48, 13);
            lbSchema.TabIndex = 5;
            lbSchema.Text = "&Schema:";
            // 
            // lbTable
            // 
            lbTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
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
            this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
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
            // barContextProperty
            // 
            this.barContextProperty.AllowCustomization = false;
            this.barContextProperty.DockingEnabled = false;
            this.barContextProperty.Form = this;
            this.barContextProperty.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btEdit,
            this.btAdd,
            this.btDelete});
            this.barContextProperty.MaxItemId = 13;
            this.barContextProperty.UseAltKeyForMenu = false;
            this.barContextProperty.UseF10KeyForMenu = false;
            // 
            // btEdit
            // 
            this.btEdit.Caption = "&Edit Column...";
            this.btEdit.Id = 9;
            this.btEdit.Name = "btEdit";
            this.btEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btEdit_ItemClick);
            // 
            // btAdd
            // 
            this.btAdd.Caption = "&Add Column...";
            this.btAdd.Glyph = ((System.Drawing.Image)(resources.GetObject("btAdd.Glyph")));
            this.btAdd.Id = 10;
            this.btAdd.Name = "btAdd";
            this.btAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAdd_ItemClick);
            // 
            // btDelete
            // 
            this.btDelete.Caption = "&Delete Column";
            this.btDelete.Glyph = ((System.Drawing.Image)(resources.GetObject("btDelete.Glyph")));
            this.btDelete.Id = 11;
            this.btDelete.Name = "btDelete";
            this.btDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btDelete_ItemClick);
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btAdd),
            new DevExpress.XtraBars.LinkPersistInfo(this.btDelete)});
            this.popupMenu.Manager = this.barContextProperty;
            this.popupMenu.Name = "popupMenu";
            this.popupMenu.BeforePopup += new System.ComponentModel.CancelEventHandler(this.popupMenu_BeforePopup);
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
            // TableFrame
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
            this.HelpKeyword = EntityDeveloper.HelpKeywords.EntityFramework_StorageEntity_General;
            this.Name = "TableFrame";
            this.Size = new System.Drawing.Size(541, 253);
            this.ParentChanged += new System.EventHandler(this.PropertyFrame_ParentChanged);
            ((System.ComponentModel.ISupportInitialize)(this.barContextProperty)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
    }

    /// <summary>
    /// Items are the enum names in declaration order; nothing is selected here, because selection
    /// happens in PropertyFrame_ParentChanged.
    /// </summary>
    public TableFrame() : base("Storage Entity Editor") {
      InitializeComponent();
      this.cbGridView.Items.AddRange(System.Enum.GetNames(typeof(StorageColumnsGridViewMode)));
    }
    
    public StorageEntity ModifiedEntity {
      get {
        return modifiedEntity;
      }
      set {
        modifiedEntity = value;

        this.tbEntitySet.Text = modifiedEntity.EntitySet;
        // Assigning the name raises tbName_TextChanged. When the entity has no stored entity set,
        // that handler replaces the entity set text written just above with the pluralized name.
        this.tbName.Text = modifiedEntity.Name;

        this.tbSchema.Text = modifiedEntity.Schema;
        this.tbTable.Text = modifiedEntity.Source;
        
        gridGeneral = new StorageColumnsGeneralGrid(components);
        gridGeneral.BorderStyle = BorderStyles.Simple;
        gridGeneral.Dock = DockStyle.Fill;
        // StorageColumnsViewMode is still General unless the combo box has already changed it, so
        // at first only the General grid shows.
        gridGeneral.Visible = (StorageColumnsViewMode == StorageColumnsGridViewMode.General);
        gridGeneral.DataSource = modifiedEntity;
        if (gridGeneral.Nodes.Count > 0) {
          gridGeneral.FocusedNode = gridGeneral.Nodes.FirstNode;
        }
        // Both grids share one popup menu and the same handlers, so the handlers find their target
        // through the view mode rather than through sender.
        barContextProperty.SetPopupContextMenu(gridGeneral, popupMenu);
        gridGeneral.DoubleClick += new EventHandler(grid_DoubleClick);
        gridGeneral.KeyDown += new KeyEventHandler(grid_KeyDown);
        pnColumns.Controls.Add(gridGeneral);

        gridFacets = new StorageColumnsFacetsGrid(components);
        gridFacets.BorderStyle = BorderStyles.Simple;
        gridFacets.Dock = DockStyle.Fill;
        gridFacets.Visible = (StorageColumnsViewMode == StorageColumnsGridViewMode.Facets);
        gridFacets.DataSource = modifiedEntity;
        if (gridFacets.Nodes.Count > 0) {
          gridFacets.FocusedNode = gridFacets.Nodes.FirstNode;
        }
        barContextProperty.SetPopupContextMenu(gridFacets, popupMenu);
        gridFacets.DoubleClick += new EventHandler(grid_DoubleClick);
        gridFacets.KeyDown += new KeyEventHandler(grid_KeyDown);
        pnColumns.Controls.Add(gridFacets);
      }
    }

    /// <summary>
    /// The Table Name box maps to the Source property, matching how the setter filled it.
    /// </summary>
    public override void AcceptChanges() {
      base.CheckPropertyFromTextBox(modifiedEntity, "Name", tbName, null);
      base.CheckPropertyFromTextBox(modifiedEntity, "EntitySet", tbEntitySet, null);
      base.CheckPropertyFromTextBox(modifiedEntity, "Schema", tbSchema, null);
      base.CheckPropertyFromTextBox(modifiedEntity, "Source", tbTable, null);
    }

    /// <summary>
    /// Also reached from the Edit button and the Return key with null arguments, so it reads the
    /// selection from the visible grid. The refresh shows any change made in the column editor.
    /// </summary>
    private void grid_DoubleClick(object sender, EventArgs e) {
      StorageColumn storageColumn = GetSelectedColumn();
      if (storageColumn == null) {
        return;
      }
      ((EntityFrameworkDialogProvider)DialogProvider).ShowColumnEditor(storageColumn, true);
      GetCurrentColumnsViewGrid().RefreshDataSource();
    }

    /// <summary>
    /// A null result means no column was added, and the grid is left untouched. Otherwise focus
    /// moves to the last node.
    /// </summary>
    private void btAdd_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
      StorageColumn newColumn = modifiedEntity.StorageModel.EntityActionProvider.AddNewColumn(modifiedEntity);
      if (newColumn != null) {
        GetCurrentColumnsViewGrid().RefreshDataSource();
        if (GetCurrentColumnsViewGrid().Nodes.Count > 0) {
          GetCurrentColumnsViewGrid().FocusedNode = GetCurrentColumnsViewGrid().Nodes.LastNode;
        }
      }
    }

    private void btDelete_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
      StorageColumn storageColumn = GetSelectedColumn();
      if (storageColumn == null) {
        return;
      }
      bool needToRebuildMapping;
      // CanDeleteColumn also reports through its out flag whether the mapping must be rebuilt, and
      // RemoveColumn receives that flag. After deletion, focus returns to the first node.
      bool canDelete = modifiedEntity.StorageModel.EntityActionProvider.CanDeleteColumn(storageColumn, out needToRebuildMapping);
      if (canDelete) {
        modifiedEntity.RemoveColumn(storageColumn, needToRebuildMapping);
        GetCurrentColumnsViewGrid().RefreshDataSource();
        if (GetCurrentColumnsViewGrid().Nodes.Count > 0) {
          GetCurrentColumnsViewGrid().FocusedNode = GetCurrentColumnsViewGrid().Nodes.FirstNode;
        }
      }
    }

    private void btEdit_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
      grid_DoubleClick(null, null);
    }

    /// <summary>
    /// Edit and Delete are disabled when the visible grid has no focused node; Add stays enabled.
    /// </summary>
    private void popupMenu_BeforePopup(object sender, EventArgs e) {
      GetCurrentColumnsViewGrid().Focus();
      bool enabled = (GetCurrentColumnsViewGrid().FocusedNode != null);
      btEdit.Enabled = enabled;
      btDelete.Enabled = enabled;
    }

    /// <summary>
    /// Only Return suppresses the key press; Delete and Insert let it continue.
    /// </summary>
    private void grid_KeyDown(object sender, KeyEventArgs e) {
      if (e.KeyCode == Keys.Return) {
        btEdit_ItemClick(null, null);
        e.SuppressKeyPress = true;
      } else if (e.KeyCode == Keys.Delete) {
        btDelete_ItemClick(null, null);
      } else if (e.KeyCode == Keys.Insert) {
        btAdd_ItemClick(null, null);
      }
    }

    /// <summary>
    /// Runs only while the entity's EntitySetInternal is empty; then the entity set box mirrors the
    /// name. For example, typing a name fills the box with NamingRules.Pluralize of it, and
    /// clearing the name clears the box.
    /// </summary>
    private void tbName_TextChanged(object sender, EventArgs e) {
      if (String.IsNullOrEmpty(this.modifiedEntity.EntitySetInternal)) {
        if (!String.IsNullOrEmpty(this.tbName.Text)) {
          this.tbEntitySet.Text = NamingRules.Pluralize(this.tbName.Text);
        } else {
          this.tbEntitySet.Text = String.Empty;
        }
      }
    }

    /// <summary>
    /// An index of -1 is ignored. The selected column is read before the mode changes, because
    /// GetSelectedColumn reads the grid of the current mode. The same column is then selected in
    /// the newly shown grid.
    /// </summary>
    private void cbGridView_SelectedIndexChanged(object sender, EventArgs e) {
      if (this.cbGridView.SelectedIndex >= 0) {
        StorageColumn currentSelectedColumn = GetSelectedColumn();
        StorageColumnsViewMode = (StorageColumnsGridViewMode) Enum.Parse(typeof(StorageColumnsGridViewMode), this.cbGridView.Text);
        ApplyViewMode();
        GetCurrentColumnsViewGrid().RefreshDataSource();
        if (currentSelectedColumn != null) {
          ((IColumnSelector)(GetCurrentColumnsViewGrid())).SetSelection(currentSelectedColumn);
        }
      }
    }

    private StorageColumn GetSelectedColumn() {
      return ((IColumnSelector)GetCurrentColumnsViewGrid()).SelectedObject as StorageColumn;
    }

    private TreeList GetCurrentColumnsViewGrid() {
      switch (StorageColumnsViewMode) {
        case StorageColumnsGridViewMode.General: return gridGeneral;
        case StorageColumnsGridViewMode.Facets: return gridFacets;
      }
      // Reached only for a value that is not a declared member.
      throw new NotSupportedException(StorageColumnsGridViewModeString);
    }

    /// <summary>
    /// Defaults to General, the member with value zero, until a combo selection sets it.
    /// </summary>
    private StorageColumnsGridViewMode StorageColumnsViewMode { get; set; }

    private void ApplyViewMode() {
      gridGeneral.Visible = (StorageColumnsViewMode == StorageColumnsGridViewMode.General);
      gridFacets.Visible = (StorageColumnsViewMode == StorageColumnsGridViewMode.Facets);
    }

    /// <summary>
    /// ParentChanged also fires when the frame is detached, and then Parent is null. If the key or
    /// the value is missing, General is used. Setting SelectedItem raises SelectedIndexChanged,
    /// which switches the visible grid.
    /// </summary>
    private void PropertyFrame_ParentChanged(object sender, EventArgs e) {
      if (Parent == null) {
        return;
      }
      ComponentEditorForm form = GetBaseDialog;
      if (form != null) {
        form.FormClosing += SaveOptions;
      }
      Microsoft.Win32.RegistryKey viewRegKey = EditorHelper.GetRegistryKeyIfExists(Name);
      string gridViewString = StorageColumnsGridViewMode.General.ToString();
      if (viewRegKey != null) {
        string regVal = viewRegKey.GetValue(StorageColumnsGridViewModeString) as string;
        if (regVal != null) {
          gridViewString = regVal;
        }
      }
      this.cbGridView.SelectedItem = gridViewString;
    }

    private void SaveOptions(object sender, FormClosingEventArgs e) {
      // Unlike the read path, GetRegistryKey is used here, and the mode's enum name is stored
      // under StorageColumnsGridViewModeString.
      Microsoft.Win32.RegistryKey viewRegKey = EditorHelper.GetRegistryKey(Name);
      viewRegKey.SetValue(StorageColumnsGridViewModeString, StorageColumnsViewMode.ToString());
    }

  }
}
