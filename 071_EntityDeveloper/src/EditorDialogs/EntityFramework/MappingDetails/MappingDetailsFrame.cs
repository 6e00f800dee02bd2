/*
 * Edits how one entity class maps to storage: which storage entities it maps to, which property
 * each storage column feeds, and which column conditions filter each table. It can instead take a
 * free-text query view that replaces all of that. Entity must be set first, because it builds the
 * property lookup and combo lists and binds the tables grid, and every handler later reads the
 * entity and currentTableMapping. Picking a row in the tables grid makes its mapping current and
 * rebuilds the column-mapping and condition grids from it. Grid edits go into the model objects at
 * once from change handlers, while AcceptChanges only applies the query view.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using Devart.Shell;
using EntityDeveloper.Mapping;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.NetShell;
using System.Data;

namespace EntityDeveloper.EditorDialogs.EntityFramework.MappingDetails {
    
    internal class MappingDetailsFrame : BaseDialogFrame {
        /// <summary>
        /// The class being edited. Every handler dereferences it, so the Entity setter has to run
        /// before the user can interact with the grids.
        /// </summary>
        private EntityClass entity;
        /// <summary>
        /// Text of the placeholder row at the end of the tables grid. The handlers compare cell
        /// values against the same literal text rather than this constant, so the two have to stay
        /// identical.
        /// </summary>
        private const string AddTableOrViewText = "<Add a Table or View>";
        /// <summary>
        /// Text of the placeholder row at the end of the conditions grid. It is also compared as a
        /// literal in several handlers, so any change has to be made everywhere at once.
        /// </summary>
        private const string AddConditionText = "<Add a Condition>";
        /// <summary>
        /// Combo entry that removes a table mapping or condition when picked. It is only offered
        /// for rows that already hold a mapping.
        /// </summary>
        private const string DeleteText = "<Delete>";
        private const string EqualOperator = "=";
        /// <summary>
        /// The three operator texts are mapped to MappingConditionType in both directions, by
        /// LoadConditions and ConditionOperator_SelectedValueChanged.
        /// </summary>
        private const string IsNullOperator = "Is Null";
        private const string IsNotNullOperator = "Is Not Null";
        /// <summary>
        /// Table mapping whose column mappings and conditions are on screen. It is null while the
        /// placeholder row or no row is selected, and the column and condition handlers write their
        /// changes into it.
        /// </summary>
        private EntityTableMapping currentTableMapping;
        /// <summary>
        /// Maps the display text produced by FormatProperty to its PropertyMapping. The same keys
        /// fill the property combo, so a picked item can be resolved straight back; the "(None)"
        /// key maps to null.
        /// </summary>
        private Dictionary<string, EntityDeveloper.Mapping.PropertyMapping> propertyMappings;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage defaultTabPage;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.Label tablesLabel;
        private System.Windows.Forms.DataGridView tablesGrid;
        private System.Windows.Forms.DataGridViewComboBoxColumn tableColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn tableMappingColumn;
        private System.Windows.Forms.Label columnsLabel;
        private System.Windows.Forms.DataGridView conditionsGrid;
        private System.Windows.Forms.DataGridViewImageColumn conditionImageColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn conditionColumnColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn conditionOperatorColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn conditionValueColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn conditionMappingColumn;
        private System.Windows.Forms.Label conditionsLabel;
        private System.Windows.Forms.DataGridView columnMappingsGrid;
        private System.Windows.Forms.DataGridViewImageColumn columnImageColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnColumn;
        private System.Windows.Forms.DataGridViewImageColumn propertyImageColumn;
        private System.Windows.Forms.DataGridViewComboBoxColumn propertyColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn columnObjColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn propertyObjColumn;
        private System.Windows.Forms.DataGridViewImageColumn imageColumn3;
        private System.Windows.Forms.DataGridViewImageColumn imageColumn2;
        private System.Windows.Forms.DataGridViewImageColumn imageColumn1;
        private System.Windows.Forms.TabPage queryViewTabPage;
        /// <summary>
        /// Protected and non-readonly because the constructor hands it by ref to CreateCodeEditor,
        /// which can put a different control into the field.
        /// </summary>
        protected System.Windows.Forms.Control QueryEditor;
        protected System.Windows.Forms.Label QueryLabel;
        private VelneNo.Syntax.Parser parser;
        private VelneNo.Editor.TextSource.TextSource textSource;
        
        /// <summary>
        /// The components container owns the code editor and text source that InitializeComponent
        /// created with it, so disposing it releases them too.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout, then swaps in the run-time code editor for entity query
        /// text.
        /// </summary>
        public MappingDetailsFrame() : 
                base("Entity Mapping Details") {
            
            this.InitializeComponent();

            // Capacity 20 is only the starting size; the dictionary grows as complex properties
            // are flattened.
            this.propertyMappings = new Dictionary<string, EntityDeveloper.Mapping.PropertyMapping>(20);

            // In the designer the plain control from InitializeComponent is kept. At run time the
            // editor is created with an entity-query parser and wired to QueryEditor_TextChanged.
            if (!DesignMode) {
                DocumentUtils.CreateCodeEditor(ref this.QueryEditor, ParserType.EntitySql, new EventHandler<Devart.Shell.TextChangedEventArgs>(this.QueryEditor_TextChanged));
            }

            // Attached after CreateCodeEditor, so it lands on whatever control the field holds
            // once that call returns.
            this.QueryEditor.Enter += new System.EventHandler(this.QueryEditor_Enter);
        }

        /// <summary>
        /// Lays out a tab control with two pages. The default page has the tables grid on the left
        /// of a split container, and the column-mappings and conditions grids on the right. The
        /// query view page holds the code editor. Hidden text columns in each grid carry the model
        /// object behind each row's display string, and their DataPropertyName values must match
        /// the DataTable column names used when binding.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager ResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(MappingDetailsFrame));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.defaultTabPage = new System.Windows.Forms.TabPage();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.tablesLabel = new System.Windows.Forms.Label();
            this.tablesGrid = new System.Windows.Forms.DataGridView();
            this.tableColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.tableMappingColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.columnsLabel = new System.Windows.Forms.Label();
            this.conditionsGrid = new System.Windows.Forms.DataGridView();
            this.conditionImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.conditionColumnColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.conditionOperatorColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.conditionValueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.conditionMappingColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.conditionsLabel = new System.Windows.Forms.Label();
            this.columnMappingsGrid = new System.Windows.Forms.DataGridView();
            this.columnImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.columnColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.propertyImageColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.propertyColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.columnObjColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.propertyObjColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.queryViewTabPage = new System.Windows.Forms.TabPage();
            this.QueryEditor = new VelneNo.Editor.SyntaxEdit(this.components);
            this.parser = new VelneNo.Syntax.Parser();
            this.textSource = new VelneNo.Editor.TextSource.TextSource(this.components);
            this.QueryLabel = new System.Windows.Forms.Label();
            this.imageColumn3 = new System.Windows.Forms.DataGridViewImageColumn();
            this.imageColumn2 = new System.Windows.Forms.DataGridViewImageColumn();
            this.imageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.tabControl.SuspendLayout();
            this.defaultTabPage.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablesGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.conditionsGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnMappingsGrid)).BeginInit();
            this.queryViewTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.defaultTabPage);
            this.tabControl.Controls.Add(this.queryViewTabPage);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(797, 441);
            this.tabControl.TabIndex = 0;
            // 
            // tpDefault
            // 
            this.defaultTabPage.Controls.Add(this.splitContainer);
            this.defaultTabPage.Location = new System.Drawing.Point(4, 22);
            this.defaultTabPage.Name = "tpDefault";
            this.defaultTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.defaultTabPage.Size = new System.Drawing.Size(789, 415);
            this.defaultTabPage.TabIndex = 0;
            this.defaultTabPage.Text = "Default";
            this.defaultTabPage.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(3, 3);
            this.splitContainer.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.tablesLabel);
            this.splitContainer.Panel1.Controls.Add(this.tablesGrid);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.columnsLabel);
            this.splitContainer.Panel2.Controls.Add(this.conditionsGrid);
            this.splitContainer.Panel2.Controls.Add(this.conditionsLabel);
            this.splitContainer.Panel2.Controls.Add(this.columnMappingsGrid);
            this.splitContainer.Size = new System.Drawing.Size(783, 409);
            this.splitContainer.SplitterDistance = 265;
            this.splitContainer.TabIndex = 7;
            // 
            // lbTables
            // 
            this.tablesLabel.AutoSize = true;
            this.tablesLabel.Location = new System.Drawing.Point(6, 12);
            this.tablesLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.tablesLabel.Name = "lbTables";
            this.tablesLabel.Size = new System.Drawing.Size(87, 13);
            this.tablesLabel.TabIndex = 0;
            this.tablesLabel.Text = "&Storage Entities:";
            // 
            // dgwTables
            // 
            this.tablesGrid.AllowDrop = true;
            this.tablesGrid.AllowUserToAddRows = false;
            this.tablesGrid.AllowUserToResizeColumns = false;
            this.tablesGrid.AllowUserToResizeRows = false;
            this.tablesGrid.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this.tablesGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.tablesGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.tablesGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.tablesGrid.ColumnHeadersVisible = false;
            this.tablesGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.tableColumn,
                        this.tableMappingColumn});
            this.tablesGrid.Location = new System.Drawing.Point(10, 33);
            this.tablesGrid.Margin = new System.Windows.Forms.Padding(4);
            this.tablesGrid.MultiSelect = false;
            this.tablesGrid.Name = "dgwTables";
            this.tablesGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlDark;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.tablesGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.tablesGrid.RowHeadersVisible = false;
            this.tablesGrid.RowHeadersWidth = 20;
            this.tablesGrid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.tablesGrid.RowTemplate.Height = 24;
            this.tablesGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.tablesGrid.ShowRowErrors = false;
            this.tablesGrid.Size = new System.Drawing.Size(252, 370);
            this.tablesGrid.TabIndex = 1;
            this.tablesGrid.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.TablesGrid_UserDeletingRow);
            this.tablesGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.TablesGrid_EditingControlShowing);
            this.tablesGrid.SelectionChanged += new System.EventHandler(this.TablesGrid_SelectionChanged);
            // 
            // clTableStorageEntity
            // 
            this.tableColumn.AutoComplete = false;
            this.tableColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.tableColumn.DataPropertyName = "StorageEntity";
            this.tableColumn.DisplayStyleForCurrentCellOnly = true;
            this.tableColumn.HeaderText = "Table";
            this.tableColumn.Name = "mappingTableColumn";
            this.tableColumn.Sorted = true;
            // 
            // clTableMapping
            // 
            this.tableMappingColumn.DataPropertyName = "TableMapping";
            this.tableMappingColumn.HeaderText = "TableMapping";
            this.tableMappingColumn.Name = "tableMappingColumn";
            this.tableMappingColumn.Visible = false;
            // 
            // lbColumns
            // 
            this.columnsLabel.AutoSize = true;
            this.columnsLabel.Location = new System.Drawing.Point(7, 12);
            this.columnsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.columnsLabel.Name = "lbColumns";
            this.columnsLabel.Size = new System.Drawing.Size(94, 13);
            this.columnsLabel.TabIndex = 2;
            this.columnsLabel.Text = "&Column Mappings:";
            // 
            // dgwConditions
            // 
            this.conditionsGrid.AllowUserToAddRows = false;
            this.conditionsGrid.AllowUserToResizeRows = false;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            this.conditionsGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle2;
            this.conditionsGrid.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.conditionsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.conditionsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.conditionsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.conditionImageColumn,
                        this.conditionColumnColumn,
                        this.conditionOperatorColumn,
                        this.conditionValueColumn,
                        this.conditionMappingColumn});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.conditionsGrid.DefaultCellStyle = dataGridViewCellStyle3;
            this.conditionsGrid.Location = new System.Drawing.Point(11, 269);
            this.conditionsGrid.Margin = new System.Windows.Forms.Padding(4);
            this.conditionsGrid.MultiSelect = false;
            this.conditionsGrid.Name = "dgwConditions";
            this.conditionsGrid.RowHeadersVisible = false;
            this.conditionsGrid.RowTemplate.Height = 24;
            this.conditionsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.conditionsGrid.Size = new System.Drawing.Size(491, 134);
            this.conditionsGrid.TabIndex = 5;
            this.conditionsGrid.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.ConditionsGrid_UserDeletingRow);
            this.conditionsGrid.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.ConditionsGrid_RowPrePaint);
            this.conditionsGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.ConditionsGrid_EditingControlShowing);
            // 
            // clConditionImage
            // 
            this.conditionImageColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.conditionImageColumn.HeaderText = "";
            this.conditionImageColumn.Image = EntityDeveloper.Properties.Resources.Condition;
            this.conditionImageColumn.Name = "clConditionImage";
            this.conditionImageColumn.ReadOnly = true;
            this.conditionImageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.conditionImageColumn.Width = 5;
            // 
            // clConditionColumn
            // 
            this.conditionColumnColumn.AutoComplete = false;
            this.conditionColumnColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.conditionColumnColumn.DataPropertyName = "Column";
            this.conditionColumnColumn.DisplayStyleForCurrentCellOnly = true;
            this.conditionColumnColumn.HeaderText = "Column";
            this.conditionColumnColumn.Name = "clConditionColumn";
            this.conditionColumnColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // clConditionOperator
            // 
            this.conditionOperatorColumn.DataPropertyName = "Operator";
            this.conditionOperatorColumn.DisplayStyleForCurrentCellOnly = true;
            this.conditionOperatorColumn.HeaderText = "Operator";
            this.conditionOperatorColumn.Name = "clConditionOperator";
            // 
            // clConditionValue
            // 
            this.conditionValueColumn.DataPropertyName = "Value";
            this.conditionValueColumn.HeaderText = "Value";
            this.conditionValueColumn.Name = "clConditionValue";
            this.conditionValueColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // clConditionMappingObj
            // 
            this.conditionMappingColumn.DataPropertyName = "ConditionMapping";
            this.conditionMappingColumn.HeaderText = "ConditionMapping";
            this.conditionMappingColumn.Name = "clConditionMappingObj";
            this.conditionMappingColumn.Visible = false;
            // 
            // lbConditions
            // 
            this.conditionsLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.conditionsLabel.AutoSize = true;
            this.conditionsLabel.Location = new System.Drawing.Point(7, 249);
            this.conditionsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.conditionsLabel.Name = "lbConditions";
            this.conditionsLabel.Size = new System.Drawing.Size(61, 13);
            this.conditionsLabel.TabIndex = 4;
            this.conditionsLabel.Text = "Con&ditions:";
            // 
            // dgColumnsMapping
            // 
            this.columnMappingsGrid.AllowUserToAddRows = false;
            this.columnMappingsGrid.AllowUserToDeleteRows = false;
            this.columnMappingsGrid.AllowUserToResizeRows = false;
            this.columnMappingsGrid.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.columnMappingsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.columnMappingsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.columnMappingsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                        this.columnImageColumn,
                        this.columnColumn,
                        this.propertyImageColumn,
                        this.propertyColumn,
                        this.columnObjColumn,
                        this.propertyObjColumn});
            this.columnMappingsGrid.Location = new System.Drawing.Point(11, 33);
            this.columnMappingsGrid.Margin = new System.Windows.Forms.Padding(4);
            this.columnMappingsGrid.MultiSelect = false;
            this.columnMappingsGrid.Name = "dgColumnsMapping";
            this.columnMappingsGrid.RowHeadersVisible = false;
            this.columnMappingsGrid.RowTemplate.Height = 24;
            this.columnMappingsGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.columnMappingsGrid.Size = new System.Drawing.Size(491, 211);
            this.columnMappingsGrid.TabIndex = 3;
            this.columnMappingsGrid.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.ColumnMappingsGrid_RowPrePaint);
            this.columnMappingsGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.ColumnMappingsGrid_EditingControlShowing);
            // 
            // clImage2
            // 
            this.columnImageColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.columnImageColumn.HeaderText = "";
            this.columnImageColumn.Image = EntityDeveloper.Properties.Resources.Column;
            this.columnImageColumn.Name = "clImage2";
            this.columnImageColumn.ReadOnly = true;
            this.columnImageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.columnImageColumn.Width = 5;
            // 
            // clColumn
            // 
            this.columnColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.columnColumn.DataPropertyName = "Column";
            this.columnColumn.HeaderText = "Column";
            this.columnColumn.Name = "clColumn";
            this.columnColumn.ReadOnly = true;
            this.columnColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.columnColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // clImage1
            // 
            this.propertyImageColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.propertyImageColumn.HeaderText = "";
            this.propertyImageColumn.Image = EntityDeveloper.Properties.Resources.Property;
            this.propertyImageColumn.Name = "clImage1";
            this.propertyImageColumn.ReadOnly = true;
            this.propertyImageColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.propertyImageColumn.Width = 5;
            // 
            // clProperty
            // 
            this.propertyColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.propertyColumn.DataPropertyName = "Property";
            this.propertyColumn.DisplayStyleForCurrentCellOnly = true;
            this.propertyColumn.HeaderText = "Property";
            this.propertyColumn.Name = "clProperty";
            this.propertyColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // clColumnObj
            // 
            this.columnObjColumn.DataPropertyName = "ColumnObj";
            this.columnObjColumn.HeaderText = "clColumnObj";
            this.columnObjColumn.Name = "clColumnObj";
            this.columnObjColumn.Visible = false;
            // 
            // clPropertyObj
            // 
            this.propertyObjColumn.DataPropertyName = "PropertyObj";
            this.propertyObjColumn.HeaderText = "clPropertyObj";
            this.propertyObjColumn.Name = "clPropertyObj";
            this.propertyObjColumn.Visible = false;
            // 
            // tpQueryView
            // 
            this.queryViewTabPage.Controls.Add(this.QueryEditor);
            this.queryViewTabPage.Controls.Add(this.QueryLabel);
            this.queryViewTabPage.Location = new System.Drawing.Point(4, 22);
            this.queryViewTabPage.Name = "tpQueryView";
            this.queryViewTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.queryViewTabPage.Size = new System.Drawing.Size(789, 415);
            this.queryViewTabPage.TabIndex = 2;
            this.queryViewTabPage.Text = "Query View";
            this.queryViewTabPage.UseVisualStyleBackColor = true;
            // 
            // tbQueryView
            // 
            this.QueryEditor.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.QueryEditor.BackColor = System.Drawing.SystemColors.Window;
            this.QueryEditor.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.QueryEditor.Font = new System.Drawing.Font("Courier New", 10F);
            this.QueryEditor.Location = new System.Drawing.Point(13, 36);
            this.QueryEditor.Name = "tbQueryView";
            this.QueryEditor.Size = new System.Drawing.Size(761, 370);
            this.QueryEditor.TabIndex = 3;
            this.QueryEditor.TextChanged += new System.EventHandler(this.QueryEditor_TextChanged);
            // 
            // parser
            // 
            this.parser.DefaultState = 0;
            this.parser.Enabled = true;
            this.parser.XmlScheme = ResourceManager.GetString("parser.XmlScheme");
            // 
            // textSource
            // 
            this.textSource.Lexer = this.parser;
            this.textSource.Text = "";
            // 
            // lbQueryView
            // 
            this.QueryLabel.AutoSize = true;
            this.QueryLabel.Location = new System.Drawing.Point(9, 15);
            this.QueryLabel.Name = "lbQueryView";
            this.QueryLabel.Size = new System.Drawing.Size(41, 13);
            this.QueryLabel.TabIndex = 2;
            this.QueryLabel.Text = "&Query:";
            // 
            // dataGridViewImageColumn3
            // 
            this.imageColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.imageColumn3.HeaderText = "";
            this.imageColumn3.Image = EntityDeveloper.Properties.Resources.Column;
            this.imageColumn3.Name = "dataGridViewImageColumn3";
            this.imageColumn3.ReadOnly = true;
            this.imageColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // dataGridViewImageColumn2
            // 
            this.imageColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.imageColumn2.HeaderText = "";
            this.imageColumn2.Image = EntityDeveloper.Properties.Resources.Property;
            this.imageColumn2.Name = "dataGridViewImageColumn2";
            this.imageColumn2.ReadOnly = true;
            this.imageColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // dataGridViewImageColumn1
            // 
            this.imageColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.imageColumn1.HeaderText = "";
            this.imageColumn1.Image = EntityDeveloper.Properties.Resources.Column;
            this.imageColumn1.Name = "dataGridViewImageColumn1";
            this.imageColumn1.ReadOnly = true;
            this.imageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // EntityClassMappingFrame
            // 
            this.Controls.Add(this.tabControl);
            this.HelpKeyword = EntityDeveloper.HelpKeywords.EntityClassMappingPage;
            this.Margin = new System.Windows.Forms.Padding(5);
            this.MinimumSize = new System.Drawing.Size(652, 441);
            this.Name = "EntityClassMappingFrame";
            this.Size = new System.Drawing.Size(797, 441);
            this.tabControl.ResumeLayout(false);
            this.defaultTabPage.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel1.PerformLayout();
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.Panel2.PerformLayout();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablesGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.conditionsGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.columnMappingsGrid)).EndInit();
            this.queryViewTabPage.ResumeLayout(false);
            this.queryViewTabPage.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The setter does all loading: operator items, the flattened property list, table combo
        /// items and the bound tables grid. If the entity already has a query view, it switches to
        /// that page instead.
        /// </summary>
        public EntityClass Entity {
            get {
                return this.entity;
            }
            set {
                this.entity = value;

                // The operator items are rebuilt on every assignment. A combo cell's value must be
                // one of its items, and LoadConditions only ever writes these three texts.
                this.conditionOperatorColumn.Items.Clear();
                this.conditionOperatorColumn.Items.Add("=");
                this.conditionOperatorColumn.Items.Add("Is Null");
                this.conditionOperatorColumn.Items.Add("Is Not Null");

                this.propertyColumn.Items.Clear();
                this.propertyMappings.Clear();
                // Picking "(None)" in the property combo resolves to null, which
                // PropertyCombo_SelectedValueChanged treats as "remove the column mapping".
                this.propertyMappings.Add("(None)", null);

                List<string> complexProperyNames = new System.Collections.Generic.List<string>();

                // Own properties come first. Complex-typed ones expand into their leaf properties,
                // each carrying its chain of parent properties.
                foreach (EntityProperty entityProperty in this.entity.Properties) {
                    this.AddPropertyMapping(entityProperty, new List<Property>());
                }

                // Rejects a class that redeclares an inherited member name. The exception leaves
                // the setter part way through, after the property combo and dictionary were
                // already reset.
                foreach (Property inheritedProperty in this.entity.BaseProperties) {
                    foreach (Property property in entity.Properties) {
                        if (property.Name == inheritedProperty.Name) {
                            throw new EDApplicationException(string.Format("A member '{0}' cannot be defined in class '{1}'. It is defined in ancestor class '{2}'.", 
                                property.Name, property.ParentClass.Name, inheritedProperty.ParentClass.Name));
                        }
                    }
                }

                // Inherited properties are offered too, so a table of this class can map columns
                // to members declared in a base class.
                foreach (EntityProperty entityProperty in entity.BaseProperties) {
                    this.AddPropertyMapping(entityProperty, new List<Property>());
                }

                foreach (string p in this.propertyMappings.Keys) {
                    complexProperyNames.Add(p);
                }

                // string.CompareTo is culture-aware, so the combo lists properties alphabetically
                // by display text rather than in declaration order.
                complexProperyNames.Sort(delegate(string left, string right) {
                    return left.CompareTo(right);
                });

                foreach (string complexProperyName in complexProperyNames) {
                    this.propertyColumn.Items.Add(complexProperyName);
                }

                // Every storage entity in the model goes into the column's items, including ones
                // already mapped. Any bound cell value must be found there, so the placeholder
                // text is added as well.
                foreach (EntityDeveloper.EntityFramework.Storage.StorageEntity storageEntity in entity.Model.StorageModel.Entities) {
                    tableColumn.Items.Add(storageEntity.ToString());
                }

                this.tableColumn.Items.Add("<Add a Table or View>");
            
                // Binding source for the tables grid. The visible string column holds the storage
                // entity's display text, and the hidden column holds the TableMapping object it
                // came from.
                DataTable dataTable = new DataTable();
                dataTable.Columns.Add("StorageEntity", typeof(string));
                dataTable.Columns.Add("TableMapping", typeof(EntityDeveloper.Mapping.TableMapping));
            
                foreach (EntityTableMapping tableMapping in entity.ClassMapping.TableMappings) {
                    DataRow row = dataTable.NewRow();
                    row["StorageEntity"] = tableMapping.StorageEntity.ToString();
                    row["TableMapping"] = tableMapping;
                    dataTable.Rows.Add(row);
                }

                // The trailing placeholder row has no mapping. Selecting it makes
                // currentTableMapping null and clears the right-hand grids.
                DataRow newRow = dataTable.NewRow();
                newRow["StorageEntity"] = "<Add a Table or View>";
                newRow["TableMapping"] = null;
                dataTable.Rows.Add(newRow);

                // Reset before binding, so TablesGrid_SelectionChanged sees a change for whichever
                // row becomes current and loads its grids.
                this.currentTableMapping = null;
                this.tablesGrid.DataSource = dataTable;
                // An existing query view takes over: the editor shows its text, the mapping grids
                // are disabled and the query tab is brought forward.
                if (!string.IsNullOrEmpty(entity.ClassMapping.QueryView)) {
                    this.QueryEditor.Text = entity.ClassMapping.QueryView;
                    this.SetMappingEnabled(false);

                    this.tabControl.SelectTab(this.queryViewTabPage);
                }
            }
        }

        /// <summary>
        /// Only the query view is applied here, because table, column and condition edits were
        /// already written into the model by the grid handlers. Setting DialogResult to None keeps
        /// the dialog open whenever the change is refused or fails.
        /// </summary>
        public override void AcceptChanges() {
            List<EntityTableMapping> clearedTableMappings = new List<EntityTableMapping>();
            // With an empty editor nothing is cleared, and the assignment below stores the empty
            // text as the query view.
            if (!string.IsNullOrEmpty(this.QueryEditor.Text)) {
                // Confirmation is asked only when a query view is introduced, not when an existing
                // one is edited. Any answer other than the first button ("Yes") cancels.
                if (string.IsNullOrEmpty(this.entity.ClassMapping.QueryView) && !string.IsNullOrEmpty(this.QueryEditor.Text)
                    && ServiceManager.Messages.ShowCustomMessage(ServiceManager.Windows.DialogOwner, "If you set mapping through Query View, default mapping will be disabled. Do you want to continue?", this.DialogText, new string[] {
                            "Yes", 
                            "No"}, 1, 1, MessageBoxIcon.Warning) != 0) {

                    ((Form)(base.GetBaseDialog)).DialogResult = DialogResult.None;
                    return;
                }

                // Table mappings are copied before being cleared, because a query view replaces
                // them. The copy lets a failed assignment put them back.
                foreach (EntityTableMapping clearedTableMapping in this.entity.ClassMapping.TableMappings) {
                    clearedTableMappings.Add(clearedTableMapping);
                }
                this.entity.ClassMapping.TableMappings.Clear();
            }

            // If assigning the query view throws, the cleared table mappings are restored, the
            // error is shown and the dialog stays open.
            try {
                this.entity.ClassMapping.QueryView = this.QueryEditor.Text;
            } catch (Exception ex) {
                foreach (EntityTableMapping clearedTableMapping in clearedTableMappings) {
                    this.entity.ClassMapping.TableMappings.Add(clearedTableMapping);
                }
                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex);
                ((Form)(base.GetBaseDialog)).DialogResult = DialogResult.None;
            }
        }

        #region Tables
        
        /// <summary>
        /// Recursively flattens a property into leaf mappings. For example, a complex property
        /// Address holding City adds Address to the parent chain and registers City under
        /// "Address.City : " plus its type. A null property is skipped. A duplicate display text
        /// makes Dictionary.Add throw.
        /// </summary>
        private void AddPropertyMapping(Property property, List<Property> parents) {
            if (property != null) {
                if (!property.IsComplexType) {
                    EntityDeveloper.Mapping.PropertyMapping mapping = new EntityDeveloper.Mapping.PropertyMapping(property);
                    mapping.GetRelatedProperties().AddRange(parents);
                    this.propertyMappings.Add(this.FormatProperty(mapping.GetProperty(), mapping.GetRelatedProperties()), mapping);
                } else {
                    // This mutates the caller's list, which is why every caller passes a fresh
                    // list and each child gets its own copy of the chain.
                    parents.Add(property);
                    foreach (Property complexTypeProperty in ((EntityComplexType)property.Type).Properties) {
                        this.AddPropertyMapping(complexTypeProperty, new List<Property>(parents));
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the table combo each time editing starts. "&lt;Delete&gt;" comes first for real
        /// rows, followed by the sorted storage entities this class has not mapped yet, plus the
        /// row's own entity so it stays selectable. The cast assumes a combo editor, since the
        /// combo column is the grid's only visible column.
        /// </summary>
        private void TablesGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e) {
            if (this.tablesGrid.CurrentRow != null) {
                ((DataGridViewComboBoxEditingControl)e.Control).Items.Clear();

                if (this.tablesGrid.CurrentRow.Cells["mappingTableColumn"].Value.ToString() != "<Add a Table or View>") {
                    ((DataGridViewComboBoxEditingControl)e.Control).Items.Add("<Delete>");
                }

                List<string> storageEntities = new System.Collections.Generic.List<string>();

                foreach (EntityDeveloper.EntityFramework.Storage.StorageEntity storageEntity in this.entity.Model.StorageModel.Entities) {
                    bool existing = false;
                    foreach (TableMapping tableMapping in this.entity.ClassMapping.TableMappings) {
                        // An entity counts as taken when any of this class's table mappings points
                        // at it, so the same table cannot be offered twice.
                        if (((EntityTableMapping)tableMapping).StorageEntity == storageEntity) {
                            existing = true;
                        }
                    }

                    if (!existing) {
                        storageEntities.Add(storageEntity.ToString());
                    }
                }

                // For the placeholder row, current stays null, so nothing is preselected and any
                // pick counts as a change.
                string current = null;

                if (this.tablesGrid.CurrentRow.Cells["mappingTableColumn"].Value.ToString() != "<Add a Table or View>") {
                    storageEntities.Add(this.tablesGrid.CurrentRow.Cells["mappingTableColumn"].Value as string);
                    current = this.tablesGrid.CurrentRow.Cells["mappingTableColumn"].Value as string;
                }

                // Only the entity names are sorted. "<Delete>" was added to the combo beforehand,
                // so it stays at the top.
                storageEntities.Sort(delegate(string left, string right) {
                    return left.CompareTo(right);
                });

                foreach (string storageEntity in storageEntities) {
                    ((DataGridViewComboBoxEditingControl)e.Control).Items.Add(storageEntity);
                }

                ((DataGridViewComboBoxEditingControl)e.Control).SelectedItem = current;
                ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += new System.EventHandler(this.TableCombo_SelectedValueChanged);
            }
        }

        /// <summary>
        /// Applies a table pick directly to the model. The guard skips events where the pick equals
        /// the text the row already shows, which also keeps repeated events from acting twice.
        /// </summary>
        private void TableCombo_SelectedValueChanged(object sender, System.EventArgs e) {
            if (sender is DataGridViewComboBoxEditingControl 
            && ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null 
            && this.tablesGrid.CurrentRow != null 
            && this.tablesGrid.CurrentRow.Cells["mappingTableColumn"].Value.ToString() != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem) {

                string storageEntityName = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;

                // Delete removes the mapping from the class and its row from the grid. The combo
                // items are cleared first so that no further selection events carry a stale value.
                if (storageEntityName == "<Delete>") {
                    ((DataGridViewComboBoxEditingControl)sender).Items.Clear();

                    TableMapping tableMapping = this.tablesGrid.CurrentRow.Cells["tableMappingColumn"].Value as TableMapping;
                    this.entity.ClassMapping.TableMappings.Remove(tableMapping);

                    this.tablesGrid.Rows.Remove(this.tablesGrid.CurrentRow);
                    return;
                }

                // The name is resolved back to a storage entity by its display text. An unknown
                // name leaves everything unchanged.
                EntityDeveloper.EntityFramework.Storage.StorageEntity storageEntity = this.FindStorageEntity(storageEntityName);

                if (storageEntity == null) {
                    return;
                }

                // A pick on the placeholder row creates a new table mapping, adds it to the class
                // and turns this row into a real one. A fresh placeholder is appended so the grid
                // always ends with one.
                if (this.tablesGrid.CurrentRow.Cells["mappingTableColumn"].Value.ToString() == "<Add a Table or View>") {
                    EntityTableMapping newTableMapping = new EntityTableMapping(this.entity, storageEntity);
                    // MapUnmappedColumns is called before the new mapping is shown, so the column
                    // grid loaded below already reflects its result.
                    newTableMapping.MapUnmappedColumns();

                    this.entity.ClassMapping.TableMappings.Add(newTableMapping);

                    this.tablesGrid.CurrentRow.Cells["mappingTableColumn"].Value = storageEntityName;
                    this.tablesGrid.CurrentRow.Cells["tableMappingColumn"].Value = newTableMapping;

                    DataRow newRow = ((DataTable)this.tablesGrid.DataSource).NewRow();
                    newRow["StorageEntity"] = "<Add a Table or View>";
                    newRow["TableMapping"] = null;
                    ((DataTable)this.tablesGrid.DataSource).Rows.Add(newRow);

                    this.currentTableMapping = newTableMapping;
                    this.LoadColumnMappings(this.currentTableMapping);
                    this.LoadConditions(this.currentTableMapping);
                } else {
                    // A pick on a real row points the existing mapping at another storage entity
                    // and reloads both grids for it.
                    EntityTableMapping tableMapping = this.tablesGrid.CurrentRow.Cells["tableMappingColumn"].Value as EntityTableMapping;
                    this.tablesGrid.CurrentRow.Cells["mappingTableColumn"].Value = storageEntityName;
                    
                    if (tableMapping != null) {
                        tableMapping.StorageEntity = storageEntity;
                        tableMapping.MapUnmappedColumns();

                        this.currentTableMapping = tableMapping;
                        this.LoadColumnMappings(this.currentTableMapping);
                        this.LoadConditions(this.currentTableMapping);
                    }
                }

                ((DataGridViewComboBoxEditingControl)sender).Hide();
            }            
        }

        /// <summary>
        /// Linear search by display text. The first entity whose ToString equals the name wins, and
        /// null is returned when none matches.
        /// </summary>
        private EntityDeveloper.EntityFramework.Storage.StorageEntity FindStorageEntity(string name) {
            foreach (EntityDeveloper.EntityFramework.Storage.StorageEntity storageEntity in entity.Model.StorageModel.Entities) {
                if (storageEntity.ToString() == name) {
                    return storageEntity;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Keyboard deletion of the placeholder row is cancelled. For real rows the mapping is
        /// removed from the class before the grid drops the row.
        /// </summary>
        private void TablesGrid_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e) {
            if (e.Row == null) {
                return;
            }

            if ((string)e.Row.Cells["mappingTableColumn"].Value == "<Add a Table or View>") {
                e.Cancel = true;
            }

            // For the placeholder row this cell is null, so nothing is removed after the cancel
            // above.
            TableMapping tableMapping = e.Row.Cells["tableMappingColumn"].Value as TableMapping;

            if (tableMapping != null) {
                this.entity.ClassMapping.TableMappings.Remove(tableMapping);
            }
        }

        /// <summary>
        /// Reloads the right-hand grids only when the selected row holds a different mapping. A
        /// null mapping, as on the placeholder row, empties them.
        /// </summary>
        private void TablesGrid_SelectionChanged(object sender, System.EventArgs e) {
            if (this.tablesGrid.CurrentRow != null) {
                EntityTableMapping row = this.tablesGrid.CurrentRow.Cells["tableMappingColumn"].Value as EntityTableMapping;
                if (this.currentTableMapping != row) {
                    this.currentTableMapping = row;
                    this.LoadColumnMappings(this.currentTableMapping);
                    this.LoadConditions(this.currentTableMapping);
                }
            }
        }

        #endregion

        #region Column Mappings

        /// <summary>
        /// Builds one row per storage column, in storage order. A column mapped here shows its
        /// property. A column mapped by a base class's mapping of the same storage entity is left
        /// out. Any other column shows "(None)". A null mapping only empties the current rows.
        /// </summary>
        private void LoadColumnMappings(EntityTableMapping tableMapping) {
            if (tableMapping == null) {
                if (this.columnMappingsGrid.DataSource != null) {
                    ((DataTable)this.columnMappingsGrid.DataSource).Rows.Clear();
                }
                return;
            }

            DataTable dataTable = new DataTable();
            dataTable.Columns.AddRange(new System.Data.DataColumn[] {
                new System.Data.DataColumn("Column", typeof(string)),
                new System.Data.DataColumn("ColumnObj", typeof(StorageColumn)),
                new System.Data.DataColumn("Property", typeof(string)),
                new System.Data.DataColumn("PropertyObj", typeof(EntityDeveloper.Mapping.PropertyMapping)),});

            foreach (StorageColumn storageColumn in tableMapping.StorageEntity.Columns) {

                bool mapped = false;
                // Only the first mapping for a column is shown, because of the break below.
                foreach (EntityDeveloper.Mapping.ColumnMapping columnMapping in tableMapping.ColumnMappings) {
                    if (columnMapping.Column == storageColumn) {
                        // The property text comes from FormatProperty, the same function that
                        // built the propertyMappings keys. It must match a combo item exactly, or
                        // the combo cell cannot display it.
                        dataTable.Rows.Add(new object[] {
                            this.FormatColumn((StorageColumn)columnMapping.Column),
                            columnMapping.Column,
                            this.FormatProperty(columnMapping.Property, columnMapping.ParentProperties),
                            columnMapping.CreateMapping()
                        });
                        mapped = true;
                        break;
                    }
                }

                if (!mapped) {
                    // The nested breaks stop at the first base class whose mapping on the same
                    // storage entity covers this column.
                    foreach (EntityClass baseClass in this.entity.BaseClasses) {
                        foreach (EntityTableMapping baseTableMapping in baseClass.ClassMapping.TableMappings) {
                            if (baseTableMapping.StorageEntity == tableMapping.StorageEntity) {
                                foreach (EntityDeveloper.Mapping.ColumnMapping baseColumnMapping in baseTableMapping.ColumnMappings) {
                                    if (baseColumnMapping.Column == storageColumn) {
                                        mapped = true;
                                        break;
                                    }
                                }
                            }

                            if (mapped) {
                                break;
                            }
                        }

                        if (mapped) {
                            break;
                        }
                    }

                    if (!mapped) {
                        dataTable.Rows.Add(new object[] {
                            this.FormatColumn(storageColumn),
                            storageColumn,"(None)",null});
                    }
                }
            }

            this.columnMappingsGrid.DataSource = dataTable;
        }

        /// <summary>
        /// Refills the condition column's items with every storage column name, so any bound value
        /// is valid. It then lists existing conditions and appends the placeholder row. A null
        /// mapping only empties the current rows.
        /// </summary>
        private void LoadConditions(EntityTableMapping tableMapping) {
            if (tableMapping == null) {
                if (this.conditionsGrid.DataSource != null) {
                    ((DataTable)this.conditionsGrid.DataSource).Rows.Clear();
                }
                return;
            }

            ((DataGridViewComboBoxColumn)this.conditionsGrid.Columns["clConditionColumn"]).Items.Clear();

            foreach (StorageColumn storageColumn in tableMapping.StorageEntity.Columns) {
                ((DataGridViewComboBoxColumn)this.conditionsGrid.Columns["clConditionColumn"]).Items.Add(storageColumn.Name);
            }

            ((DataGridViewComboBoxColumn)this.conditionsGrid.Columns["clConditionColumn"]).Items.Add("<Add a Condition>");

            DataTable dataTable = new DataTable();
            dataTable.Columns.AddRange(new System.Data.DataColumn[] {
                new System.Data.DataColumn("Column", typeof(string)),
                new System.Data.DataColumn("Operator", typeof(string)),
                new System.Data.DataColumn("Value", typeof(string)),
                new System.Data.DataColumn("ConditionMapping", typeof(EntityDeveloper.EntityFramework.Mapping.ConditionMapping))});

            foreach (EntityDeveloper.EntityFramework.Mapping.ConditionMapping condition in tableMapping.Conditions) {
                // Any condition type other than Equal or IsNull is shown as "Is Not Null".
                string oper = (condition.ConditionType == MappingConditionType.Equal ? "=" : (condition.ConditionType == MappingConditionType.IsNull ? "Is Null" : "Is Not Null"));
                // Loading has a side effect on the model: non-equality conditions have their Value
                // cleared, since such operators take no value.
                if (condition.ConditionType != MappingConditionType.Equal) {
                    condition.Value = string.Empty;
                }
                
                dataTable.Rows.Add(new object[] {
                    ((ModelObjectBase)condition.Column).Name,
                    oper,
                    condition.Value,
                    condition});
            }

            // The placeholder row starts with "=" and an empty value. ConditionsGrid_RowPrePaint
            // keeps both read-only until a column is picked.
            dataTable.Rows.Add(new object[] {
                "<Add a Condition>",
                "=",
                string.Empty,
                null});

            this.conditionsGrid.DataSource = dataTable;
        }

        /// <summary>
        /// Display text for a storage column; for example, a column ID with data type int becomes
        /// "ID : int".
        /// </summary>
        private string FormatColumn(StorageColumn column) {
            return column.Name + " : " + column.DataType;
        }

        /// <summary>
        /// Joins the parent chain with dots before the property name and type. With no parents
        /// there is no prefix. This text serves both as the propertyMappings key and as the grid
        /// value, so both sides must be produced here.
        /// </summary>
        private string FormatProperty(Property property, IList<Property> parents) {
            string extraParents = string.Empty;
            foreach (Property complexTypeParent in parents) {
                extraParents += complexTypeParent.Name + ".";
            }

            return extraParents + property.Name + " : " + property.Type;
        }

        /// <summary>
        /// The property combo is the only editable column in this grid, so the cast to a combo
        /// editor holds. A selection handler is attached each time editing starts.
        /// </summary>
        private void ColumnMappingsGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e) {
            ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += new System.EventHandler(this.PropertyCombo_SelectedValueChanged);
        }

        /// <summary>
        /// Applies a property pick to the current table mapping. A row showing "(None)" gets a new
        /// column mapping. A mapped row has its existing mapping found and then either removed (on
        /// "(None)") or replaced by a new one. The indexer lookup relies on every combo item being
        /// a dictionary key.
        /// </summary>
        private void PropertyCombo_SelectedValueChanged(object sender, System.EventArgs e) {
            if (sender is DataGridViewComboBoxEditingControl
                && ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null
                && this.columnMappingsGrid.CurrentRow != null
                && this.columnMappingsGrid.CurrentRow.Cells["clProperty"].Value.ToString() != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem) {

                string complexPropertyName = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;

                EntityDeveloper.Mapping.PropertyMapping complexProperty = this.propertyMappings[complexPropertyName];
                EntityDeveloper.EntityFramework.Storage.StorageColumn column = this.columnMappingsGrid.CurrentRow.Cells["clColumnObj"].Value as EntityDeveloper.EntityFramework.Storage.StorageColumn;

                // Rows without a storage column object cannot be mapped, so the pick is ignored.
                if (column == null) {
                    return;
                }

                if (this.columnMappingsGrid.CurrentRow.Cells["clProperty"].Value.ToString() == "(None)") {
                    if (complexProperty != null && this.currentTableMapping != null) {
                        EntityDeveloper.Mapping.ColumnMapping newColumnMapping = new EntityDeveloper.Mapping.ColumnMapping(column, complexProperty.GetProperty());
                        foreach (Property parentProperty in complexProperty.GetRelatedProperties()) {
                            newColumnMapping.ParentProperties.Add(parentProperty);
                        }

                        this.currentTableMapping.ColumnMappings.Add(newColumnMapping);

                        this.columnMappingsGrid.CurrentRow.Cells["clProperty"].Value = complexPropertyName;
                        this.columnMappingsGrid.CurrentRow.Cells["clPropertyObj"].Value = complexProperty;
                    }
                } else {
                    EntityDeveloper.Mapping.PropertyMapping oldComplexProperty = this.columnMappingsGrid.CurrentRow.Cells["clPropertyObj"].Value as EntityDeveloper.Mapping.PropertyMapping;
                    EntityDeveloper.Mapping.ColumnMapping oldColumnMapping = null;
                    foreach (EntityDeveloper.Mapping.ColumnMapping columnMapping in this.currentTableMapping.ColumnMappings) {
                        // The existing mapping must match on column, on leaf property and on the
                        // whole parent chain, element by element. This way Home.City and Work.City
                        // stay distinct.
                        if (columnMapping.Column == column && columnMapping.Property == oldComplexProperty.GetProperty() && columnMapping.ParentProperties.Count == oldComplexProperty.GetRelatedProperties().Count) {
                            bool equal = true;
                            for (int i = 0; i < columnMapping.ParentProperties.Count; i++) {
                                if (columnMapping.ParentProperties[i] != oldComplexProperty.GetRelatedProperties()[i]) {
                                    equal = false;
                                    break;
                                }
                            }

                            if (equal) {
                                oldColumnMapping = columnMapping;
                                break;
                            }
                        }
                    }

                    // If no matching mapping is found, neither the model nor the row changes.
                    if (oldColumnMapping != null) {
                        if (complexProperty == null) {
                            this.currentTableMapping.ColumnMappings.Remove(oldColumnMapping);

                            this.columnMappingsGrid.CurrentRow.Cells["clProperty"].Value = "(None)";
                            this.columnMappingsGrid.CurrentRow.Cells["clPropertyObj"].Value = null;
                        } else {
                            EntityDeveloper.Mapping.ColumnMapping newColumnMapping = new EntityDeveloper.Mapping.ColumnMapping(oldColumnMapping.Column, complexProperty.GetProperty());
                            foreach (Property parentProperty in complexProperty.GetRelatedProperties()) {
                                newColumnMapping.ParentProperties.Add(parentProperty);
                            }
                            
                            // A replacement is a remove plus an add rather than an edit in place,
                            // because the mapping takes its column and property through the
                            // constructor.
                            this.currentTableMapping.ColumnMappings.Remove(oldColumnMapping);
                            this.currentTableMapping.ColumnMappings.Add(newColumnMapping);

                            this.columnMappingsGrid.CurrentRow.Cells["clProperty"].Value = complexPropertyName;
                            this.columnMappingsGrid.CurrentRow.Cells["clPropertyObj"].Value = complexProperty;
                        }
                    }
                }
            }
        }

        #endregion

        #region Conditions

        /// <summary>
        /// Sets editability on every paint, so it follows the operator text without separate
        /// refresh code. The placeholder row is locked until a column is picked. A real row's value
        /// cell is editable only for "=", and is greyed out otherwise.
        /// </summary>
        private void ConditionsGrid_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e) {
            DataGridViewRow row = this.conditionsGrid.Rows[e.RowIndex];
            
            if (row != null) {
                if ((string)row.Cells["clConditionColumn"].Value == "<Add a Condition>") {
                    row.Cells["clConditionOperator"].ReadOnly = true;
                    row.Cells["clConditionValue"].ReadOnly = true;
                } else {
                    row.Cells["clConditionOperator"].ReadOnly = false;
                    DataGridViewCell cell = row.Cells["clConditionValue"];
                    if (row.Cells["clConditionOperator"].Value is string && (string)row.Cells["clConditionOperator"].Value != "=") {
                        cell.ReadOnly = true;
                        cell.Style.ForeColor = System.Drawing.SystemColors.GrayText;
                        cell.Style.SelectionForeColor = System.Drawing.SystemColors.GrayText;
                    } else {
                        cell.ReadOnly = false;
                        cell.Style.ForeColor = System.Drawing.SystemColors.ControlText;
                        cell.Style.SelectionForeColor = System.Drawing.SystemColors.ControlText;
                    }
                }
            }
        }

        /// <summary>
        /// Each repaint of the current row marks its Property cell as selected.
        /// </summary>
        private void ColumnMappingsGrid_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e) {
            DataGridViewRow row = this.columnMappingsGrid.Rows[e.RowIndex];
            if (row != null
                && row == columnMappingsGrid.CurrentRow) {
                row.Cells["clProperty"].Selected = true;
            }
        }

        /// <summary>
        /// Prepares the editor for whichever condition cell is being edited. The column combo lists
        /// "&lt;Delete&gt;" for real rows, then storage columns no other condition uses, keeping
        /// the row's own column and preselecting it. Operator and value editors get change handlers
        /// that write into the model.
        /// </summary>
        private void ConditionsGrid_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e) {
            if (this.conditionsGrid.CurrentRow != null && this.currentTableMapping != null) {
                if (this.conditionsGrid.CurrentCell.OwningColumn.Name == "clConditionColumn") {
                    ((DataGridViewComboBoxEditingControl)e.Control).Items.Clear();

                    string current = null;
                    if (this.conditionsGrid.CurrentRow.Cells["clConditionColumn"].Value.ToString() != "<Add a Condition>") {
                        ((DataGridViewComboBoxEditingControl)e.Control).Items.Add("<Delete>");
                        current = this.conditionsGrid.CurrentRow.Cells["clConditionColumn"].Value as string;
                    }

                    foreach (StorageColumn storageColumn in this.currentTableMapping.StorageEntity.Columns) {
                        bool existing = false;
                        foreach (EntityDeveloper.EntityFramework.Mapping.ConditionMapping conditionMapping in this.currentTableMapping.Conditions) {
                            if (conditionMapping.Column == storageColumn) {
                                existing = true;
                                break;
                            }
                        }

                        // A column already used by a condition is offered only when it is this
                        // row's own column, so two conditions never share a column through this
                        // combo.
                        if (!existing) {
                            ((DataGridViewComboBoxEditingControl)e.Control).Items.Add(storageColumn.Name);
                        } else if (!string.IsNullOrEmpty(current) && storageColumn.Name == current) {
                            ((DataGridViewComboBoxEditingControl)e.Control).Items.Add(storageColumn.Name);
                            ((DataGridViewComboBoxEditingControl)e.Control).SelectedItem = storageColumn.Name;
                        }
                    }
                    ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += new System.EventHandler(this.ConditionColumn_SelectedValueChanged);
                } else if (this.conditionsGrid.CurrentCell.OwningColumn.Name == "clConditionOperator") {
                    ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += new System.EventHandler(this.ConditionOperator_SelectedValueChanged);
                } else if (this.conditionsGrid.CurrentCell.OwningColumn.Name == "clConditionValue") {
                    ((DataGridViewTextBoxEditingControl)e.Control).TextChanged += new System.EventHandler(this.ConditionValue_TextChanged);
                }
            }
        }

        /// <summary>
        /// Writes each keystroke into the condition's Value. The placeholder row carries no
        /// condition, so typing there changes nothing.
        /// </summary>
        private void ConditionValue_TextChanged(object sender, System.EventArgs e) {
            if (this.conditionsGrid.CurrentCell.OwningColumn.Name == "clConditionValue" 
                    && sender is DataGridViewTextBoxEditingControl 
                    && this.conditionsGrid.CurrentRow != null 
                    && this.conditionsGrid.CurrentRow.Cells["clConditionValue"].Value.ToString() != ((DataGridViewTextBoxEditingControl)sender).Text
                    && this.currentTableMapping != null) {

                string value = ((DataGridViewTextBoxEditingControl)sender).Text;
                EntityDeveloper.EntityFramework.Mapping.ConditionMapping conditionMapping = this.conditionsGrid.CurrentRow.Cells["clConditionMappingObj"].Value as EntityDeveloper.EntityFramework.Mapping.ConditionMapping;
                if (conditionMapping != null) {
                    conditionMapping.Value = value;
                }
            }
        }

        /// <summary>
        /// Maps the operator text to a MappingConditionType, falling back to Equal for unknown
        /// text. It then updates the cell immediately, so the next paint greys or enables the value
        /// cell.
        /// </summary>
        private void ConditionOperator_SelectedValueChanged(object sender, System.EventArgs e) {
            if (this.conditionsGrid.CurrentCell.OwningColumn.Name == "clConditionOperator" 
                    && sender is DataGridViewComboBoxEditingControl 
                    && ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null 
                    && this.conditionsGrid.CurrentRow != null 
                    && this.conditionsGrid.CurrentRow.Cells["clConditionOperator"].Value.ToString() != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem
                    && this.currentTableMapping != null) {

                string condition = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;
                if (condition == null) {
                    return;
                }

                MappingConditionType mappingCondition = MappingConditionType.Equal;
                switch (condition) {
                    case "=":
                        mappingCondition = MappingConditionType.Equal;
                        break;
                    case "Is Null":
                        mappingCondition = MappingConditionType.IsNull;
                        break;
                    case "Is Not Null":
                        mappingCondition = MappingConditionType.IsNotNull;
                        break;
                }

                EntityDeveloper.EntityFramework.Mapping.ConditionMapping conditionMapping = this.conditionsGrid.CurrentRow.Cells["clConditionMappingObj"].Value as EntityDeveloper.EntityFramework.Mapping.ConditionMapping;
                if (conditionMapping != null) {
                    // The operator is stored only on rows that already have a condition. A Value
                    // typed earlier stays in the model until LoadConditions clears it on reload.
                    this.conditionsGrid.CurrentRow.Cells["clConditionOperator"].Value = condition;
                    conditionMapping.ConditionType = mappingCondition;
                }
            }
        }

        /// <summary>
        /// Applies a column pick for a condition. Delete removes the condition and its row. A pick
        /// on the placeholder row creates a condition and appends a new placeholder. A pick on a
        /// real row points its condition at the other column.
        /// </summary>
        private void ConditionColumn_SelectedValueChanged(object sender, System.EventArgs e) {
            if (this.conditionsGrid.CurrentCell.OwningColumn.Name == "clConditionColumn" 
                    && sender is DataGridViewComboBoxEditingControl 
                    && ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null 
                    && this.conditionsGrid.CurrentRow != null 
                    && this.conditionsGrid.CurrentRow.Cells["clConditionColumn"].Value.ToString() != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem
                    && this.currentTableMapping != null) {

                string columnName = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;

                if (columnName == "<Delete>") {
                    ((DataGridViewComboBoxEditingControl)sender).Items.Clear();

                    EntityDeveloper.EntityFramework.Mapping.ConditionMapping conditionMapping = this.conditionsGrid.CurrentRow.Cells["clConditionMappingObj"].Value as EntityDeveloper.EntityFramework.Mapping.ConditionMapping;

                    if (conditionMapping != null && this.currentTableMapping != null) {
                        this.currentTableMapping.Conditions.Remove(conditionMapping);
                        this.conditionsGrid.Rows.Remove(this.conditionsGrid.CurrentRow);
                    }
                    return;
                }

                // The first storage column whose name matches is used. A name not found in the
                // mapped entity leaves everything as it is.
                EntityDeveloper.EntityFramework.Storage.StorageColumn storageColumn = null;
                foreach (EntityDeveloper.EntityFramework.Storage.StorageColumn column in this.currentTableMapping.StorageEntity.Columns) {
                    if (((ModelObjectBase)column).Name == columnName) {
                        storageColumn = column;
                        break;
                    }
                }

                if (storageColumn == null) {
                    return;
                }

                if (this.conditionsGrid.CurrentRow.Cells["clConditionColumn"].Value.ToString() == "<Add a Condition>") {
                    // A new condition starts with the chosen column and an empty value. The row
                    // shows "=" for it.
                    EntityDeveloper.EntityFramework.Mapping.ConditionMapping newCondition = new EntityDeveloper.EntityFramework.Mapping.ConditionMapping();
                    newCondition.Column = storageColumn;
                    newCondition.Value = string.Empty;

                    this.currentTableMapping.Conditions.Add(newCondition);

                    this.conditionsGrid.CurrentRow.Cells["clConditionColumn"].Value = columnName;
                    this.conditionsGrid.CurrentRow.Cells["clConditionOperator"].Value = "=";
                    this.conditionsGrid.CurrentRow.Cells["clConditionValue"].Value = "";
                    this.conditionsGrid.CurrentRow.Cells["clConditionMappingObj"].Value = newCondition;

                    ((DataTable)this.conditionsGrid.DataSource).Rows.Add(new object[] {
                        "<Add a Condition>",
                        "=",
                        string.Empty,
                        null});
                } else {
                    EntityDeveloper.EntityFramework.Mapping.ConditionMapping conditionMapping = this.conditionsGrid.CurrentRow.Cells["clConditionMappingObj"].Value as EntityDeveloper.EntityFramework.Mapping.ConditionMapping;

                    if (conditionMapping != null) {
                        this.conditionsGrid.CurrentRow.Cells["clConditionColumn"].Value = columnName;
                        conditionMapping.Column = storageColumn;
                    }
                }

                ((DataGridViewComboBoxEditingControl)sender).Hide();
            }
        }

        /// <summary>
        /// Mirrors TablesGrid_UserDeletingRow: deleting the placeholder is cancelled, and a real
        /// row's condition is removed from the current table mapping.
        /// </summary>
        private void ConditionsGrid_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e) {
            if (e.Row == null) {
                return;
            }

            if ((string)e.Row.Cells["clConditionColumn"].Value == "<Add a Condition>") {
                e.Cancel = true;
            }

            EntityDeveloper.EntityFramework.Mapping.ConditionMapping conditionMapping = e.Row.Cells["clConditionMappingObj"].Value as EntityDeveloper.EntityFramework.Mapping.ConditionMapping;

            if (conditionMapping != null && currentTableMapping != null) {
                this.currentTableMapping.Conditions.Remove(conditionMapping);
            }
        }

        #endregion

        /// <summary>
        /// Whitespace-only text is cleared on focus. Since TextChanged treats any non-empty text as
        /// a query view, this re-enables the mapping grids. For example, a lone newline becomes
        /// empty.
        /// </summary>
        private void QueryEditor_Enter(object sender, System.EventArgs e) {
            if (this.QueryEditor.Text != string.Empty && this.QueryEditor.Text.Trim() == string.Empty) {
                this.QueryEditor.Text = string.Empty;
            }
        }

        /// <summary>
        /// Any text, including whitespace, disables table mapping; only an empty editor enables it
        /// again.
        /// </summary>
        private void QueryEditor_TextChanged(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(this.QueryEditor.Text)) {
                this.SetMappingEnabled(true);
            } else {
                this.SetMappingEnabled(false);
            }
        }

        /// <summary>
        /// Switches the three grids, their labels and the table combo between editable and locked.
        /// Locking clears each grid's current cell and paints backgrounds and rows in the control
        /// color. Unlocking restores the window color.
        /// </summary>
        private void SetMappingEnabled(bool enabled) {
            this.columnMappingsGrid.Enabled = enabled;
            this.conditionsGrid.Enabled = enabled;
            this.tablesGrid.Enabled = enabled;
            this.tableColumn.ReadOnly = !enabled;
            if (!enabled) {
                this.tablesGrid.CurrentCell = null;
                this.columnMappingsGrid.CurrentCell = null;
                this.conditionsGrid.CurrentCell = null;
                this.columnMappingsGrid.BackgroundColor = System.Drawing.SystemColors.Control;
                this.columnMappingsGrid.RowsDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
                this.conditionsGrid.BackgroundColor = System.Drawing.SystemColors.Control;
                this.conditionsGrid.RowsDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
                this.conditionsGrid.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Control;
                this.conditionsGrid.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
                this.tablesGrid.BackgroundColor = System.Drawing.SystemColors.Control;
                this.tablesGrid.RowsDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
                this.tablesGrid.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.SystemColors.Control;
            } else {
                this.columnMappingsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
                this.columnMappingsGrid.RowsDefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
                this.conditionsGrid.BackgroundColor = System.Drawing.SystemColors.Window;
                this.conditionsGrid.RowsDefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
                this.conditionsGrid.DefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Window;
                this.conditionsGrid.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
                this.tablesGrid.BackgroundColor = System.Drawing.SystemColors.Window;
                this.tablesGrid.RowsDefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
                this.tablesGrid.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            }

            this.conditionsLabel.Enabled = enabled;
            this.columnsLabel.Enabled = enabled;
            this.tablesLabel.Enabled = enabled;
        }
    }
}
