/*
 * Edits how a many-to-many association maps to its join table: the table name and schema, plus two
 * grids that pair each end's class properties with column names. Assigning ModifiedAssociation or
 * calling ShowFrame loads the controls from the association, and AcceptChanges writes them back by
 * replacing both ends' property lists. An italic font on the join table box marks its text as a
 * generated default, which is shown in gray and saved as empty. Two name boxes from the host,
 * passed in through the SetProperty…NameTextBox methods, feed that generated name, so they need to
 * be assigned before an association with no join table is loaded. Empty column cells in the grids
 * show a gray italic suggested column name, made unique against the names the opposite end would
 * produce.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.DataAccess;

namespace EntityDeveloper.EditorDialogs
{
    public class DataAccessManyToManyAssociationMapFrame : FixedUserControl
    {
        /// <summary>
        /// The association being edited. It is null until the host assigns it, and the grid
        /// handlers return early or dereference it accordingly.
        /// </summary>
        private DataAccessAssociation m_modifiedAssociation;

        /// <summary>
        /// Host-owned text boxes whose text is passed to BuildJoinTableName. Their TextChanged
        /// events regenerate the join table default while it is shown.
        /// </summary>
        private TextBox tbParent1Name;
        private TextBox tbParent2Name;

        private IContainer components;
        protected DataGridView dgViewParent;
        protected Label lbParent;
        private Label lbJoinTable;
        private TextBox tbJoinTable;
        protected DataGridView dgViewChild;
        protected Label lbChild;
        private DataGridViewComboBoxColumn ParentPropertiesColumn;
        private DataGridViewTextBoxColumn ParentSourcesColumn;
        private DataGridViewComboBoxColumn ChildPropertiesColumn;
        private DataGridViewTextBoxColumn ChildSourcesColumn;
        private TextBox tbJoinTableSchema;
        private Label lbJoinTableSchema;

        public DataAccessManyToManyAssociationMapFrame()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A non-null value reloads every control from the association. Assigning null only clears
        /// the field and leaves the controls as they were.
        /// </summary>
        public DataAccessAssociation ModifiedAssociation
        {
            get { return m_modifiedAssociation; }
            set
            {
                m_modifiedAssociation = value;
                if (value != null)
                {
                    InitControlsValues();
                }
            }
        }

        public void SetProperty1NameTextBox(TextBox tbName1)
        {
            tbParent1Name = tbName1;
            tbParent1Name.TextChanged += new EventHandler(tbParentName_TextChanged);
        }

        public void SetProperty2NameTextBox(TextBox tbName1)
        {
            tbParent2Name = tbName1;
            tbParent2Name.TextChanged += new EventHandler(tbParentName_TextChanged);
        }

        /// <summary>
        /// Loads the join table, the schema, both property pick lists and both grids from
        /// ModifiedAssociation. Parent and Child are dereferenced without checks, so both ends must
        /// exist.
        /// </summary>
        protected virtual void InitControlsValues()
        {
            SetLinqTableText(ModifiedAssociation.JoinTable);
            tbJoinTableSchema.Text = ModifiedAssociation.JoinTableSchema;

            // Each pick list starts with an empty entry, so a row's property can be cleared back
            // to nothing.
            ParentPropertiesColumn.Items.Clear();
            ChildPropertiesColumn.Items.Clear();
            ParentPropertiesColumn.Items.Add(string.Empty);
            ChildPropertiesColumn.Items.Add(string.Empty);

            // The grid's Tag holds its association end. The formatting handler reads it to resolve
            // default column names and to pick the opposite grid.
            dgViewParent.Tag = ModifiedAssociation.Parent;
            dgViewParent.CellFormatting += new DataGridViewCellFormattingEventHandler(UpdateMapGridView_PropertyNameCellFormatting);
            dgViewChild.Tag = ModifiedAssociation.Child;
            dgViewChild.CellFormatting += new DataGridViewCellFormattingEventHandler(UpdateMapGridView_PropertyNameCellFormatting);

            if (ModifiedAssociation.Parent.RelationClass != null)
            {
                foreach (Property prop in ModifiedAssociation.Parent.RelationClass.AllProperties)
                {
                    // Complex-type properties and their parents are left out, so only these simple
                    // properties can be chosen for a column.
                    if (!prop.IsComplexType && !prop.IsComplexParent)
                        ParentPropertiesColumn.Items.Add(prop.Name);
                }

                ParentPropertiesColumn.HeaderText = ModifiedAssociation.Parent.RelationClass.Name + " Properties";
            }

            if (ModifiedAssociation.Child.RelationClass != null)
            {
                foreach (Property prop in ModifiedAssociation.Child.RelationClass.AllProperties)
                {
                    if (!prop.IsComplexType && !prop.IsComplexParent)
                        ChildPropertiesColumn.Items.Add(prop.Name);
                }

                ChildPropertiesColumn.HeaderText = ModifiedAssociation.Child.RelationClass.Name + " Properties";
            }

            // Each row is rebuilt as the property name and the name of the column mapped to it
            // under a key made from this end.
            dgViewParent.Rows.Clear();
            dgViewChild.Rows.Clear();

            foreach (DataAccessProperty property in ModifiedAssociation.Parent.Properties)
                dgViewParent.Rows.Add(property.Name, property.GetColumn(new Mapping.PropertyMappingKey(new object[] { ModifiedAssociation.Parent })).Name);

            foreach (DataAccessProperty property in ModifiedAssociation.Child.Properties)
                dgViewChild.Rows.Add(property.Name, property.GetColumn(new Mapping.PropertyMappingKey(new object[] { ModifiedAssociation.Child })).Name);
        }

        /// <summary>
        /// Refills End 1's pick list from its current relation class and clears its rows, but adds
        /// no rows back. It does nothing if the association, the end or its class is null.
        /// </summary>
        public void FillParentProperties()
        {
            if (ModifiedAssociation != null && ModifiedAssociation.Parent != null && ModifiedAssociation.Parent.RelationClass != null)
            {
                Class cl = ModifiedAssociation.Parent.RelationClass;
                ParentPropertiesColumn.HeaderText = cl.Name + " Properties";
                dgViewParent.Rows.Clear();
                ParentPropertiesColumn.Items.Clear();
                ParentPropertiesColumn.Items.Add(string.Empty);

                foreach (Property prop in cl.AllProperties)
                {
                    if (!prop.IsComplexType && !prop.IsComplexParent)
                        ParentPropertiesColumn.Items.Add(prop.Name);
                }
            }
        }

        /// <summary>
        /// Same as FillParentProperties, but for End 2 and its grid.
        /// </summary>
        public void FillChildProperties()
        {
            if (ModifiedAssociation != null && ModifiedAssociation.Child != null && ModifiedAssociation.Child.RelationClass != null)
            {
                Class cl = ModifiedAssociation.Child.RelationClass;
                ChildPropertiesColumn.HeaderText = cl.Name + " Properties";
                dgViewChild.Rows.Clear();
                ChildPropertiesColumn.Items.Clear();
                ChildPropertiesColumn.Items.Add(string.Empty);

                foreach (Property prop in cl.AllProperties)
                {
                    if (!prop.IsComplexType && !prop.IsComplexParent)
                        ChildPropertiesColumn.Items.Add(prop.Name);
                }
            }
        }

        /// <summary>
        /// Deletes a mapping row once both its property and its column cells are empty, so blank
        /// rows do not linger between real ones.
        /// </summary>
        private void UpdateMapGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView mapGridView = (DataGridView)sender;
            if (m_modifiedAssociation == null || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            // The grid's uncommitted new row is kept even when it is blank.
            if (String.IsNullOrEmpty((string)mapGridView[0, e.RowIndex].Value) && String.IsNullOrEmpty((string)mapGridView[1, e.RowIndex].Value)
                && !mapGridView.CurrentRow.IsNewRow)
            {
                // The handler is detached while the row is removed, so events raised by the
                // removal cannot re-enter it. It is attached again afterwards.
                mapGridView.CellValueChanged -= new DataGridViewCellEventHandler(UpdateMapGridView_CellValueChanged);
                mapGridView.Rows.Remove(mapGridView.CurrentRow);
                mapGridView.CurrentCell = null;
                mapGridView.CellValueChanged += new DataGridViewCellEventHandler(UpdateMapGridView_CellValueChanged);
            }

            for (int i = 0; i < mapGridView.Rows.Count; i++)
            {
                DataGridViewRow row = mapGridView.Rows[i];

                bool checkColumn1 = String.IsNullOrEmpty((string)row.Cells[0].Value);
                bool checkColumn2 = String.IsNullOrEmpty((string)row.Cells[1].Value);
                if (!checkColumn1 || row.IsNewRow)
                {
                    if (checkColumn1 && checkColumn2 && !row.IsNewRow)
                    {
                        mapGridView.Rows.Remove(row);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// For a column cell whose row has a property but no column name, this shows a gray italic
        /// suggested name. Only the displayed value changes; the cell value stays empty.
        /// </summary>
        private void UpdateMapGridView_PropertyNameCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            DataGridView dataGridView = (DataGridView)sender;
            if (e.ColumnIndex == 1 && e.RowIndex >= 0)
            {
                if(!String.IsNullOrEmpty((string)dataGridView[0, e.RowIndex].Value))
                {
                    e.CellStyle.Font = e.CellStyle.Font == null ? dataGridView.Font : e.CellStyle.Font;
                    // The Italic check skips styles that are already italic, so the suggestion is
                    // computed only once per formatting pass.
                    if (String.IsNullOrEmpty(e.Value as string) && !e.CellStyle.Font.Italic)
                    {
                        e.CellStyle.Font = new Font(e.CellStyle.Font, FontStyle.Italic);
                        e.CellStyle.ForeColor = Color.Gray;

                        // Gets the suggested name from this end's ResolveForeignKeyColumnName for
                        // the chosen property.
                        DataAccessRelationProperty property1 = (DataAccessRelationProperty)dataGridView.Tag;
                        DataAccessProperty mapping = GetPropertyByName(property1.RelationClass, (string)dataGridView.Rows[e.RowIndex].Cells[0].Value);
                        string defaultName = property1.ResolveForeignKeyColumnName(mapping);
                        // The end is matched to Parent by reference to find the other grid, whose
                        // rows give the names to avoid.
                        DataGridView opposite = (ModifiedAssociation.Parent == property1) ? dgViewChild : dgViewParent; 
                        List<string> names = new List<string>();

                        foreach (DataGridViewRow row in opposite.Rows)
                        {
                            if (!String.IsNullOrEmpty(row.Cells[0].Value as string))
                            {
                                // Each opposite row's property is looked up in this end's
                                // ParentClass, and the opposite relation property resolves its
                                // column name.
                                mapping = GetPropertyByName(property1.ParentClass, (string)row.Cells[0].Value);
                                names.Add(((DataAccessRelationProperty)property1.OppositeRelationProperty).ResolveForeignKeyColumnName(mapping));
                            }
                        }

                        // Adds 1, 2, … to the suggestion until it is unique. Example: a default of
                        // "ID" with "ID" and "ID1" already taken on the other side gives "ID2".
                        int i = 1;
                        string newDefaultName = defaultName;

                        while (names.Contains(newDefaultName))
                        {
                            newDefaultName = defaultName + i.ToString();
                            i++;
                        }
                        e.Value = newDefaultName;
                    }
                }
            }
        }

        /// <summary>
        /// The grid reuses its editing controls, so Tag = true marks a control whose handlers are
        /// already attached. This keeps them from being attached again each time editing starts.
        /// </summary>
        void dgView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridView dataGridView = (sender is IDataGridViewEditingControl) ? ((IDataGridViewEditingControl)sender).EditingControlDataGridView : sender as DataGridView;

            if (e.Control is ComboBox && e.Control.Tag == null)
            {
                ((ComboBox)e.Control).SelectedIndexChanged += new EventHandler(ComboBox_SelectedIndexChanged);
                ((ComboBox)e.Control).KeyDown += new KeyEventHandler(dgView_KeyDown);

                e.Control.Tag = true;
            }
            else if (e.Control is TextBox && e.Control.Tag == null)
            {
                ((TextBox)e.Control).Enter += new EventHandler(TextBox_Enter);
                ((TextBox)e.Control).Font = dataGridView.Font;
                ((TextBox)e.Control).TextChanged += new EventHandler(TextBox_TextChanged); 
                ((TextBox)e.Control).KeyDown += new KeyEventHandler(dgView_KeyDown);

                e.Control.Tag = true;
            }
        }

        /// <summary>
        /// When the editor comes up italic, the suggested name is being displayed. It is cleared
        /// and set to regular text so the user types a real name instead of editing the suggestion.
        /// </summary>
        void TextBox_Enter(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (textBox.Font.Italic)
            {
                textBox.Font = new Font(tbJoinTable.Font, FontStyle.Regular);
                textBox.ForeColor = SystemColors.WindowText;
                textBox.Text = "";
            }
        }

        /// <summary>
        /// Delete empties the current cell. That raises CellValueChanged, which removes the row if
        /// its other cell is empty too.
        /// </summary>
        void dgView_KeyDown(object sender, KeyEventArgs e)
        {
            DataGridView dataGridView = (sender is IDataGridViewEditingControl) ? ((IDataGridViewEditingControl)sender).EditingControlDataGridView : sender as DataGridView;

            if (e.KeyCode == Keys.Delete && dataGridView.CurrentCell != null)
            {
                dataGridView.CurrentCell.Value = string.Empty;
            }
        }

        /// <summary>
        /// Commits the combo selection to the cell right away, without waiting for editing to end.
        /// The row is then redrawn so its column cell gets a fresh suggestion for the new property.
        /// </summary>
        void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            DataGridView dataGridView = ((IDataGridViewEditingControl)sender).EditingControlDataGridView;
            if (dataGridView.CurrentCell.Value != ((IDataGridViewEditingControl)sender).EditingControlFormattedValue)
            {
                dataGridView.CurrentCell.Value = ((IDataGridViewEditingControl)sender).EditingControlFormattedValue;
            }
            if (dataGridView.CurrentRow != null)
                dataGridView.InvalidateRow(dataGridView.CurrentRow.Index);
        }

        /// <summary>
        /// Commits each keystroke to the cell, so the grid and the suggestion logic always see the
        /// text being typed.
        /// </summary>
        void TextBox_TextChanged(object sender, EventArgs e)
        {
            DataGridView dataGridView = ((IDataGridViewEditingControl)sender).EditingControlDataGridView;
            if (dataGridView.CurrentCell.Value != ((IDataGridViewEditingControl)sender).EditingControlFormattedValue)
            {
                dataGridView.CurrentCell.Value = ((IDataGridViewEditingControl)sender).EditingControlFormattedValue;
            }
        }

        /// <summary>
        /// Rebuilds both ends from scratch. Each old property's mapping reference is cleared first,
        /// then the lists are emptied, and then every row with a property in each grid is added back. A row's
        /// property name must match a property of the end's class, or GetPropertyByName throws.
        /// </summary>
        public void AcceptChanges()
        {
            // References are cleared before the lists are emptied, because the old properties can
            // no longer be reached once the lists are cleared.
            foreach (DataAccessProperty prop in ModifiedAssociation.Parent.Properties)
                prop.PropertyMapping.ClearRefs(ModifiedAssociation.Parent);

            foreach (DataAccessProperty prop in ModifiedAssociation.Child.Properties)
                prop.PropertyMapping.ClearRefs(ModifiedAssociation.Child);

            ModifiedAssociation.Parent.Properties.Clear();
            ModifiedAssociation.Child.Properties.Clear();

            // A gray default name is saved as empty, so the generated join table name is never
            // stored as if the user had typed it.
            ModifiedAssociation.JoinTable = GetLinqTableText();
            ModifiedAssociation.JoinTableSchema = tbJoinTableSchema.Text;

            foreach (DataGridViewRow row in dgViewParent.Rows)
            {
                if (!row.IsNewRow && !String.IsNullOrEmpty((string)row.Cells[0].Value))
                {
                    DataAccessProperty mapping = GetPropertyByName(ModifiedAssociation.Parent.RelationClass, (string)row.Cells[0].Value);
                    ModifiedAssociation.Parent.Properties.Add(mapping);
                    // A row that shows only the gray suggestion passes an empty or null column
                    // name here, because the suggestion is never written into the cell.
                    mapping.SetColumn(new DataAccessColumn() { Name = (string)row.Cells[1].Value }, new Mapping.PropertyMappingKey(new object[] { ModifiedAssociation.Parent }), (Class)mapping.ParentClass);
                }
            }

            foreach (DataGridViewRow row in dgViewChild.Rows)
            {
                if (!row.IsNewRow && !String.IsNullOrEmpty((string)row.Cells[0].Value))
                {
                    DataAccessProperty mapping = GetPropertyByName(ModifiedAssociation.Child.RelationClass, (string)row.Cells[0].Value);
                    ModifiedAssociation.Child.Properties.Add(mapping);
                    mapping.SetColumn(new DataAccessColumn() { Name = (string)row.Cells[1].Value }, new Mapping.PropertyMappingKey(new object[] { ModifiedAssociation.Child }), (Class)mapping.ParentClass);
                }
            }
        }

        /// <summary>
        /// Returns the typed join table name, or an empty string while the italic default is shown.
        /// </summary>
        private string GetLinqTableText()
        {
            if (!tbJoinTable.Font.Italic)
                return (tbJoinTable.Text);

            return "";
        }

        /// <summary>
        /// A null or empty name switches the box to the generated default. Any other name is shown
        /// as regular text.
        /// </summary>
        private void SetLinqTableText(string linqTable)
        {
            if (String.IsNullOrEmpty(linqTable))
            {
                SetLinqTableTextToDefault(true);
            }
            else
            {
                SetLinqTableTextToDefault(false);
                tbJoinTable.Text = linqTable;
            }
        }

        /// <summary>
        /// The italic font is the state flag. The style and text change only when the state
        /// actually flips, so repeated calls keep whatever text is already there.
        /// </summary>
        private void SetLinqTableTextToDefault(bool isDefault)
        {
            if (isDefault)
            {
                if (!tbJoinTable.Font.Italic)
                {
                    tbJoinTable.Font = new Font(tbJoinTable.Font, FontStyle.Italic);
                    tbJoinTable.ForeColor = Color.Gray;
                    // Reads both host name boxes, so they must already be assigned.
                    tbJoinTable.Text = m_modifiedAssociation.BuildJoinTableName(tbParent1Name.Text, tbParent2Name.Text);
                }
            }
            else
            {
                if (tbJoinTable.Font.Italic)
                {
                    tbJoinTable.Font = new Font(tbJoinTable.Font, FontStyle.Regular);
                    tbJoinTable.ForeColor = SystemColors.WindowText;
                    // Leaving default mode clears the generated text, so the user starts from an
                    // empty box.
                    tbJoinTable.Text = "";
                }
            }
        }

        /// <summary>
        /// Focusing the join table box clears the default so the user can type a name.
        /// </summary>
        private void tbJoinTable_Enter(object sender, EventArgs e)
        {
            SetLinqTableTextToDefault(false);
        }

        /// <summary>
        /// Leaving the box empty brings back the generated default.
        /// </summary>
        private void tbJoinTable_Leave(object sender, EventArgs e)
        {
            if (tbJoinTable.Text == "")
                SetLinqTableTextToDefault(true);
        }

        /// <summary>
        /// Regenerates the default name when a host name box changes, but only while the default is
        /// shown. Typed names are left alone.
        /// </summary>
        private void tbParentName_TextChanged(object sender, EventArgs e)
        {
            if (tbJoinTable.Font.Italic)
            {
                tbJoinTable.Text = m_modifiedAssociation.BuildJoinTableName(tbParent1Name.Text, tbParent2Name.Text);
            }
        }

        /// <summary>
        /// Searches the first property with the specified name
        /// </summary>
        /// <param name="clazz">Class whose properties are searched</param>
        /// <param name="propertyName">Specified name</param>
        /// <returns>Returns the first property with the specified name</returns>
        private DataAccessProperty GetPropertyByName(Class clazz, string propertyName)
        {
            // First throws InvalidOperationException when no property has the name. The as cast
            // yields null when the match is not a DataAccessProperty.
            return clazz.AllProperties.First(x => x.Name == propertyName) as DataAccessProperty;
        }

        /// <summary>
        /// Reloads the controls each time the frame is shown, so ModifiedAssociation must be set
        /// before this is called.
        /// </summary>
        public void ShowFrame()
        {
            Visible = true;
            InitControlsValues();
        }

        public void HideFrame()
        {
            Visible = false;
        }

        public void SetLinqTableTextboxWidth(int width)
        {
            tbJoinTable.Width = width;
        }

        public void SetViewParentWidth(int width)
        {
            dgViewParent.Width = width;
        }

        /// <summary>
        /// The schema box is kept 107 pixels narrower than the grid, leaving room for its label.
        /// Example: width 261 gives 154, the designer size.
        /// </summary>
        public void SetViewChildWidth(int width)
        {
            dgViewChild.Width = width;
            tbJoinTableSchema.Width = width - 107;
        }

        public void SetViewChildXLocation(int x)
        {
            dgViewChild.Location = new Point(x, dgViewChild.Location.Y);
            lbChild.Location = new Point(x, lbChild.Location.Y);
            lbJoinTableSchema.Location = new Point(x, lbJoinTableSchema.Location.Y);
            // The schema box sits 107 pixels right of the grid's left edge. Example: x = 281 gives
            // 388, matching the designer layout.
            tbJoinTableSchema.Location = new Point(x + 107, tbJoinTableSchema.Location.Y);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Both grids share the same CellValueChanged, EditingControlShowing and
        /// KeyDown handlers, which tell the grids apart by sender and Tag.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgViewParent = new System.Windows.Forms.DataGridView();
            this.ParentPropertiesColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ParentSourcesColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lbParent = new System.Windows.Forms.Label();
            this.lbJoinTable = new System.Windows.Forms.Label();
            this.tbJoinTable = new System.Windows.Forms.TextBox();
            this.dgViewChild = new System.Windows.Forms.DataGridView();
            this.ChildPropertiesColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ChildSourcesColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lbChild = new System.Windows.Forms.Label();
            this.tbJoinTableSchema = new System.Windows.Forms.TextBox();
            this.lbJoinTableSchema = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgViewParent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgViewChild)).BeginInit();
            this.SuspendLayout();
            // 
            // dgViewParent
            // 
            this.dgViewParent.AllowUserToResizeRows = false;
            this.dgViewParent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dgViewParent.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgViewParent.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgViewParent.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ParentPropertiesColumn,
            this.ParentSourcesColumn});
            this.dgViewParent.Location = new System.Drawing.Point(10, 58);
            this.dgViewParent.MultiSelect = false;
            this.dgViewParent.Name = "dgViewParent";
            this.dgViewParent.RowHeadersVisible = false;
            this.dgViewParent.Size = new System.Drawing.Size(261, 84);
            this.dgViewParent.TabIndex = 4;
            this.dgViewParent.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.UpdateMapGridView_CellValueChanged);
            this.dgViewParent.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgView_EditingControlShowing);
            this.dgViewParent.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgView_KeyDown);
            // 
            // ParentPropertiesColumn
            // 
            this.ParentPropertiesColumn.DisplayStyleForCurrentCellOnly = true;
            this.ParentPropertiesColumn.HeaderText = " Properties";
            this.ParentPropertiesColumn.Name = "ParentProperties";
            // 
            // ParentSourcesColumn
            // 
            this.ParentSourcesColumn.HeaderText = "Column";
            this.ParentSourcesColumn.Name = "ParentSources";
            // 
            // lbParent
            // 
            this.lbParent.AutoSize = true;
            this.lbParent.Location = new System.Drawing.Point(10, 42);
            this.lbParent.Name = "lbParent";
            this.lbParent.Size = new System.Drawing.Size(38, 13);
            this.lbParent.TabIndex = 3;
            this.lbParent.Text = "End &1:";
            // 
            // lbJoinTable
            // 
            this.lbJoinTable.AutoSize = true;
            this.lbJoinTable.Location = new System.Drawing.Point(10, 4);
            this.lbJoinTable.Name = "lbJoinTable";
            this.lbJoinTable.Size = new System.Drawing.Size(59, 13);
            this.lbJoinTable.TabIndex = 1;
            this.lbJoinTable.Text = "Join &Table:";
            // 
            // tbJoinTable
            // 
            this.tbJoinTable.Location = new System.Drawing.Point(92, 1);
            this.tbJoinTable.Name = "tbJoinTable";
            this.tbJoinTable.Size = new System.Drawing.Size(179, 20);
            this.tbJoinTable.TabIndex = 2;
            this.tbJoinTable.Enter += new System.EventHandler(this.tbJoinTable_Enter);
            this.tbJoinTable.Leave += new System.EventHandler(this.tbJoinTable_Leave);
            // 
            // dgViewChild
            // 
            this.dgViewChild.AllowUserToResizeRows = false;
            this.dgViewChild.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dgViewChild.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgViewChild.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgViewChild.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ChildPropertiesColumn,
            this.ChildSourcesColumn});
            this.dgViewChild.Location = new System.Drawing.Point(281, 58);
            this.dgViewChild.MultiSelect = false;
            this.dgViewChild.Name = "dgViewChild";
            this.dgViewChild.RowHeadersVisible = false;
            this.dgViewChild.Size = new System.Drawing.Size(261, 84);
            this.dgViewChild.TabIndex = 6;
            this.dgViewChild.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.UpdateMapGridView_CellValueChanged);
            this.dgViewChild.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgView_EditingControlShowing);
            this.dgViewChild.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgView_KeyDown);
            // 
            // ChildPropertiesColumn
            // 
            this.ChildPropertiesColumn.DisplayStyleForCurrentCellOnly = true;
            this.ChildPropertiesColumn.HeaderText = " Properties";
            this.ChildPropertiesColumn.Name = "ChildProperties";
            // 
            // ChildSourcesColumn
            // 
            this.ChildSourcesColumn.HeaderText = "Column";
            this.ChildSourcesColumn.Name = "ChildSources";
            // 
            // lbChild
            // 
            this.lbChild.AutoSize = true;
            this.lbChild.Location = new System.Drawing.Point(281, 42);
            this.lbChild.Name = "lbChild";
            this.lbChild.Size = new System.Drawing.Size(38, 13);
            this.lbChild.TabIndex = 5;
            this.lbChild.Text = "End &2:";
            // 
            // tbJoinTableSchema
            // 
            this.tbJoinTableSchema.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbJoinTableSchema.Location = new System.Drawing.Point(388, 4);
            this.tbJoinTableSchema.Name = "tbJoinTableSchema";
            this.tbJoinTableSchema.Size = new System.Drawing.Size(154, 20);
            this.tbJoinTableSchema.TabIndex = 8;
            // 
            // lbJoinTableSchema
            // 
            this.lbJoinTableSchema.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbJoinTableSchema.AutoSize = true;
            this.lbJoinTableSchema.Location = new System.Drawing.Point(281, 4);
            this.lbJoinTableSchema.Name = "lbJoinTableSchema";
            this.lbJoinTableSchema.Size = new System.Drawing.Size(101, 13);
            this.lbJoinTableSchema.TabIndex = 7;
            this.lbJoinTableSchema.Text = "Join Table &Schema:";
            // 
            // DataAccessManyToManyAssociationMapFrame
            // 
            this.Controls.Add(this.tbJoinTableSchema);
            this.Controls.Add(this.lbJoinTableSchema);
            this.Controls.Add(this.dgViewChild);
            this.Controls.Add(this.lbChild);
            this.Controls.Add(this.tbJoinTable);
            this.Controls.Add(this.lbJoinTable);
            this.Controls.Add(this.dgViewParent);
            this.Controls.Add(this.lbParent);
            this.Name = "DataAccessManyToManyAssociationMapFrame";
            this.Size = new System.Drawing.Size(551, 153);
            ((System.ComponentModel.ISupportInitialize)(this.dgViewParent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgViewChild)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
