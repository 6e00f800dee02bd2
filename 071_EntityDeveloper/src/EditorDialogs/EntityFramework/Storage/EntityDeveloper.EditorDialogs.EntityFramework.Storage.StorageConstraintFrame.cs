/*
 * Edits a storage constraint: its name, the storage entity and multiplicity at each end, the
 * delete action, and the parent/child column pairs shown as rows of a two-column combo grid.
 * Assigning Relation fills every control from the relation. Entity and multiplicity changes are
 * written to the relation at once, and an entity change clears the grid and reloads that side's
 * column choices. AcceptChanges writes the name, validates, then rebuilds both ends' column lists
 * row by row so they stay index-aligned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell.ServiceManager;
using EntityDeveloper;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
    internal class StorageConstraintFrame : BaseDialogFrame
    {
        /// <summary>
        /// Both multiplicity combos list one description per value in Enum.GetValues order, so
        /// elsewhere a combo's SelectedIndex and (int)Multiplicity are used interchangeably. The
        /// delete-action combo holds ChangeAction names so AcceptChanges can Enum.Parse its text
        /// back.
        /// </summary>
        public StorageConstraintFrame() : base("Storage Constraint Editor")
        {
            this.InitializeComponent();
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            Array values = Enum.GetValues(typeof(Multiplicity));
            foreach (object obj in values)
            {
                Multiplicity value = (Multiplicity)obj;
                this.parentMultiplicityComboBox.Items.Add(MultiplicityConverter.Description(value));
                this.childMultiplicityComboBox.Items.Add(MultiplicityConverter.Description(value));
            }
            this.deleteActionComboBox.Items.AddRange(Enum.GetNames(typeof(ChangeAction)));
            base.HandleCreated += this.FrameHandleCreated;
        }

        /// <summary>
        /// On large-font systems this gives one layout pass at handle creation, since FrameResize
        /// otherwise runs only on Resize.
        /// </summary>
        private void FrameHandleCreated(object sender, EventArgs e)
        {
            if (StartupInfo.IsLargeFonts())
            {
                this.FrameResize(this, null);
            }
        }

        /// <summary>
        /// Setting it reloads every control from the new relation. LoadRelation reads through this
        /// getter, so the field is assigned first.
        /// </summary>
        public StorageRelation Relation
        {
            get
            {
                return this.relation;
            }
            set
            {
                this.relation = value;
                this.LoadRelation();
            }
        }

        private void LoadRelation()
        {
            this.nameTextBox.Text = this.Relation.Name;
            // A many-to-many end pair has no delete action, so the combo is left disabled; its
            // text still holds the stored value so that AcceptChanges can write it back.
            if (this.Relation.Parent.Multiplicity == Multiplicity.Many && this.Relation.Child.Multiplicity == Multiplicity.Many)
            {
                this.deleteActionComboBox.Text = this.Relation.DeleteAction.ToString();
                this.deleteActionComboBox.Enabled = false;
                this.deleteActionLabel.Enabled = false;
            }
            else
            {
                this.deleteActionComboBox.Text = this.Relation.DeleteAction.ToString();
            }
            // The end combos are sorted, so the current table is selected by object, not by index.
            // Assigning SelectedItem raises the entity-changed handlers, which return early
            // because the table already matches.
            foreach (StorageEntity storageEntity in this.Relation.StorageModel.Entities)
            {
                this.parentEntityComboBox.Items.Add(storageEntity);
                this.childEntityComboBox.Items.Add(storageEntity);
            }
            this.parentEntityComboBox.SelectedItem = this.Relation.Parent.RelationTable;
            this.childEntityComboBox.SelectedItem = this.Relation.Child.RelationTable;
            // These assignments raise the multiplicity handlers, which check the value against the
            // other end's stored multiplicity.
            this.parentMultiplicityComboBox.SelectedIndex = (int)this.Relation.Parent.Multiplicity;
            this.childMultiplicityComboBox.SelectedIndex = (int)this.Relation.Child.Multiplicity;
            this.LoadColumns();
        }

        /// <summary>
        /// The choices in both combo columns are rebuilt before rows are added, because a grid
        /// combo cell's value must be among its column's items. Each list starts with an empty
        /// entry, which is how a cell is cleared. Rows pair Parent.Columns[i] with
        /// Child.Columns[i]; AcceptChanges keeps the two lists parallel.
        /// </summary>
        private void LoadColumns()
        {
            this.parentColumnsColumn.Items.Clear();
            this.childColumnsColumn.Items.Clear();
            this.parentColumnsColumn.Items.Add(string.Empty);
            this.childColumnsColumn.Items.Add(string.Empty);
            if (this.Relation.Parent.RelationTable != null)
            {
                foreach (StorageColumn storageColumn in this.Relation.Parent.RelationTable.Columns)
                {
                    this.parentColumnsColumn.Items.Add(storageColumn.Name);
                }
                this.parentColumnsColumn.HeaderText = this.Relation.Parent.RelationTable.Name + " Columns";
            }
            if (this.Relation.Child.RelationTable != null)
            {
                foreach (StorageColumn storageColumn2 in this.Relation.Child.RelationTable.Columns)
                {
                    this.childColumnsColumn.Items.Add(storageColumn2.Name);
                }
                this.childColumnsColumn.HeaderText = this.Relation.Child.RelationTable.Name + " Columns";
            }
            this.columnsGrid.Rows.Clear();
            for (int i = 0; i < this.Relation.Parent.Columns.Count; i++)
            {
                this.columnsGrid.Rows.Add(new object[]
                {
                    this.Relation.Parent.Columns[i].Name,
                    this.Relation.Child.Columns[i].Name
                });
            }
        }

        /// <summary>
        /// Runs after the parent table changes. All rows are cleared because their parent names
        /// belong to the previous table, and the parent choices become an empty entry plus the new
        /// table's column names. Does nothing while the relation, its parent end or its table is
        /// null.
        /// </summary>
        private void LoadParentColumns()
        {
            if (this.Relation != null && this.Relation.Parent != null && this.Relation.Parent.RelationTable != null)
            {
                StorageEntity relationTable = this.Relation.Parent.RelationTable;
                this.parentColumnsColumn.HeaderText = relationTable.Name + " Columns";
                this.columnsGrid.Rows.Clear();
                this.parentColumnsColumn.Items.Clear();
                this.parentColumnsColumn.Items.Add(string.Empty);
                foreach (StorageColumn storageColumn in relationTable.Columns)
                {
                    this.parentColumnsColumn.Items.Add(storageColumn.Name);
                }
            }
        }

        /// <summary>
        /// Same as LoadParentColumns for the child end. It also clears the whole grid, so
        /// parent-side picks are lost.
        /// </summary>
        private void LoadChildColumns()
        {
            if (this.Relation != null && this.Relation.Child != null && this.Relation.Child.RelationTable != null)
            {
                StorageEntity relationTable = this.Relation.Child.RelationTable;
                this.childColumnsColumn.HeaderText = relationTable.Name + " Columns";
                this.columnsGrid.Rows.Clear();
                this.childColumnsColumn.Items.Clear();
                this.childColumnsColumn.Items.Add(string.Empty);
                foreach (StorageColumn storageColumn in relationTable.Columns)
                {
                    this.childColumnsColumn.Items.Add(storageColumn.Name);
                }
            }
        }

        /// <summary>
        /// Table changes go straight into the relation, before AcceptChanges. The early return
        /// stops a re-selection of the current table from clearing the grid.
        /// </summary>
        private void ParentEntityChanged(object sender, EventArgs e)
        {
            StorageEntity storageEntity = this.parentEntityComboBox.SelectedItem as StorageEntity;
            if (this.Relation.Parent.RelationTable == storageEntity)
            {
                return;
            }
            this.Relation.Parent.RelationTable = storageEntity;
            this.LoadParentColumns();
        }

        private void ChildEntityChanged(object sender, EventArgs e)
        {
            StorageEntity storageEntity = this.childEntityComboBox.SelectedItem as StorageEntity;
            if (this.Relation.Child.RelationTable == storageEntity)
            {
                return;
            }
            this.Relation.Child.RelationTable = storageEntity;
            this.LoadChildColumns();
        }

        /// <summary>
        /// The name is written first, and a failure there keeps the dialog open through
        /// DialogResult.None. ValidateInput's exceptions are not caught here and reach the caller
        /// before any column list is cleared. Both lists are then refilled with one pair per grid
        /// row, skipping the placeholder new row.
        /// </summary>
        public override void AcceptChanges()
        {
            try
            {
                base.CheckPropertyFromTextBox(this.Relation, "Name", this.nameTextBox, null);
            }
            catch (Exception data)
            {
                Messages.ShowError(Windows.DialogOwner, data);
                base.GetBaseDialog.DialogResult = DialogResult.None;
                return;
            }
            this.ValidateInput();
            this.Relation.Parent.Columns.Clear();
            this.Relation.Child.Columns.Clear();
            this.Relation.DeleteAction = (ChangeAction)Enum.Parse(typeof(ChangeAction), this.deleteActionComboBox.Text);
            foreach (object obj in this.columnsGrid.Rows)
            {
                DataGridViewRow dataGridViewRow = (DataGridViewRow)obj;
                if (!dataGridViewRow.IsNewRow)
                {
                    this.Relation.Parent.Columns.Add(this.FindColumn(this.Relation.Parent.RelationTable, (string)dataGridViewRow.Cells[0].Value));
                    this.Relation.Child.Columns.Add(this.FindColumn(this.Relation.Child.RelationTable, (string)dataGridViewRow.Cells[1].Value));
                }
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name. Returns null when no column matches.
        /// </summary>
        private StorageColumn FindColumn(StorageEntity entity, string name)
        {
            foreach (StorageColumn storageColumn in entity.Columns)
            {
                if (storageColumn.Name == name)
                {
                    return storageColumn;
                }
            }
            return null;
        }

        /// <summary>
        /// Delete blanks the current cell instead of removing the row. This handler is also
        /// attached to the editing combo, so it works mid-edit, and ColumnsGridCellValueChanged
        /// then removes a fully blank row.
        /// </summary>
        private void ColumnsGridKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && this.columnsGrid.CurrentCell != null)
            {
                this.columnsGrid.CurrentCell.Value = string.Empty;
            }
        }

        /// <summary>
        /// Negative indexes come from header changes and are ignored. When both cells of an
        /// existing row end up empty, for example the row (ID, PID) after both are cleared, the
        /// current row is removed. The handler is detached during the removal and the current-cell
        /// reset so those changes cannot re-enter it.
        /// </summary>
        private void ColumnsGridCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                return;
            }
            if (string.IsNullOrEmpty((string)this.columnsGrid[0, e.RowIndex].Value) && string.IsNullOrEmpty((string)this.columnsGrid[1, e.RowIndex].Value) && !this.columnsGrid.CurrentRow.IsNewRow)
            {
                this.columnsGrid.CellValueChanged -= this.ColumnsGridCellValueChanged;
                this.columnsGrid.Rows.Remove(this.columnsGrid.CurrentRow);
                this.columnsGrid.CurrentCell = null;
                this.columnsGrid.CellValueChanged += this.ColumnsGridCellValueChanged;
            }
        }

        /// <summary>
        /// Detaches itself after the first call, so the editing combo gets its SelectedIndexChanged
        /// and KeyDown handlers once and later edits add no more subscriptions.
        /// </summary>
        private void ColumnsGridEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ((ComboBox)e.Control).SelectedIndexChanged += this.EditingComboSelectedIndexChanged;
            ((ComboBox)e.Control).KeyDown += this.ColumnsGridKeyDown;
            this.columnsGrid.EditingControlShowing -= this.ColumnsGridEditingControlShowing;
        }

        /// <summary>
        /// Pushes the combo's choice into the cell immediately instead of when editing ends, so
        /// CellValueChanged and blank-row removal react at once.
        /// </summary>
        private void EditingComboSelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.columnsGrid.CurrentCell.Value != ((DataGridViewComboBoxEditingControl)sender).EditingControlFormattedValue)
            {
                this.columnsGrid.CurrentCell.Value = ((DataGridViewComboBoxEditingControl)sender).EditingControlFormattedValue;
            }
        }

        /// <summary>
        /// Index 0 is refused while the child end is Many, and the combo is reset to the stored
        /// multiplicity, which re-enters this handler. Otherwise the value is written to the
        /// relation, and a Many/Many pair forces delete action None and disables it.
        /// </summary>
        private void ParentMultiplicityChanged(object sender, EventArgs e)
        {
            if (this.parentMultiplicityComboBox.SelectedIndex == 0 && this.Relation.Child.Multiplicity == Multiplicity.Many)
            {
                Messages.ShowError(Windows.DialogOwner, "Cannot create many to many constraint.");
                this.parentMultiplicityComboBox.SelectedIndex = (int)this.Relation.Parent.Multiplicity;
                return;
            }
            this.Relation.Parent.Multiplicity = (Multiplicity)this.parentMultiplicityComboBox.SelectedIndex;
            if (this.Relation.Parent.Multiplicity == Multiplicity.Many && this.Relation.Child.Multiplicity == Multiplicity.Many)
            {
                this.deleteActionComboBox.Text = ChangeAction.None.ToString();
                this.deleteActionComboBox.Enabled = false;
                this.deleteActionLabel.Enabled = false;
                return;
            }
            this.deleteActionComboBox.Enabled = true;
            this.deleteActionLabel.Enabled = true;
        }

        /// <summary>
        /// Mirror of ParentMultiplicityChanged with the ends swapped.
        /// </summary>
        private void ChildMultiplicityChanged(object sender, EventArgs e)
        {
            if (this.childMultiplicityComboBox.SelectedIndex == 0 && this.Relation.Parent.Multiplicity == Multiplicity.Many)
            {
                Messages.ShowError(Windows.DialogOwner, "Cannot create many to many constraint.");
                this.childMultiplicityComboBox.SelectedIndex = (int)this.Relation.Child.Multiplicity;
                return;
            }
            this.Relation.Child.Multiplicity = (Multiplicity)this.childMultiplicityComboBox.SelectedIndex;
            if (this.Relation.Parent.Multiplicity == Multiplicity.Many && this.Relation.Child.Multiplicity == Multiplicity.Many)
            {
                this.deleteActionComboBox.Text = ChangeAction.None.ToString();
                this.deleteActionComboBox.Enabled = false;
                this.deleteActionLabel.Enabled = false;
                return;
            }
            this.deleteActionComboBox.Enabled = true;
            this.deleteActionLabel.Enabled = true;
        }

        /// <summary>
        /// Throws on the first problem: empty name, missing table, or a row with only one side
        /// filled, such as ("", "PID"). Fully blank rows are removed, and i steps back so the row
        /// that slides into slot i is still checked. The placeholder new row is blank, so the last
        /// check runs at the end of the loop, where NewRowIndex 0 means no pairs remain.
        /// </summary>
        private void ValidateInput()
        {
            if (string.IsNullOrEmpty(this.nameTextBox.Text))
            {
                throw new EDApplicationException("Constraint name cannot be empty.");
            }
            if (this.relation.Parent.RelationTable == null)
            {
                throw new EDApplicationException("Parent table cannot be empty.");
            }
            if (this.relation.Child.RelationTable == null)
            {
                throw new EDApplicationException("Child table cannot be empty.");
            }
            for (int i = 0; i < this.columnsGrid.Rows.Count; i++)
            {
                DataGridViewRow dataGridViewRow = this.columnsGrid.Rows[i];
                bool flag = string.IsNullOrEmpty((string)dataGridViewRow.Cells[0].Value);
                bool flag2 = string.IsNullOrEmpty((string)dataGridViewRow.Cells[1].Value);
                if (flag != flag2)
                {
                    throw new EDApplicationException("Foreign constraint columns are specified incorrectly. Constraint columns must be specified in pairs.");
                }
                if (flag && flag2)
                {
                    if (!dataGridViewRow.IsNewRow)
                    {
                        this.columnsGrid.Rows.Remove(dataGridViewRow);
                        i--;
                    }
                    if (this.columnsGrid.NewRowIndex == 0)
                    {
                        throw new EDApplicationException("Foreign constraint columns were not specified.");
                    }
                }
            }
        }

        /// <summary>
        /// Splits the width into halves with integer division. At width 555 each half is 277: the
        /// parent box is 261 wide, and the child box is 260 wide at x 281. The delete-action combo
        /// sits at 281 plus the child entity combo's x (95), which is 376, and is 152 + 14 = 166
        /// wide.
        /// </summary>
        private void FrameResize(object sender, EventArgs e)
        {
            Control control = (Control)sender;
            this.parentGroupBox.Width = control.Width / 2 - 10 - 5 - 1;
            this.childGroupBox.Width = this.parentGroupBox.Width - 1;
            this.childGroupBox.Location = new Point(control.Width / 2 + 5 - 1, this.childGroupBox.Top);
            this.nameTextBox.Width = this.parentEntityComboBox.Width + 14;
            this.deleteActionLabel.Location = new Point(control.Width / 2 + 5 - 1, this.deleteActionLabel.Location.Y);
            this.deleteActionComboBox.Location = new Point(control.Width / 2 + 5 - 1 + this.childEntityComboBox.Location.X, this.deleteActionComboBox.Location.Y);
            this.deleteActionComboBox.Width = this.childEntityComboBox.Width + 14;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.parentGroupBox = new GroupBox();
            this.parentEntityComboBox = new ComboBox();
            this.parentMultiplicityComboBox = new ComboBox();
            this.childGroupBox = new GroupBox();
            this.childEntityComboBox = new ComboBox();
            this.childMultiplicityComboBox = new ComboBox();
            this.nameTextBox = new TextBox();
            this.columnsGrid = new DataGridView();
            this.parentColumnsColumn = new DataGridViewComboBoxColumn();
            this.childColumnsColumn = new DataGridViewComboBoxColumn();
            this.columnsLabel = new Label();
            this.deleteActionLabel = new Label();
            this.deleteActionComboBox = new ComboBox();
            Label label = new Label();
            Label label2 = new Label();
            Label label3 = new Label();
            Label label4 = new Label();
            Label label5 = new Label();
            this.parentGroupBox.SuspendLayout();
            this.childGroupBox.SuspendLayout();
            ((ISupportInitialize)this.columnsGrid).BeginInit();
            base.SuspendLayout();
            label.AutoSize = true;
            label.Location = new Point(10, 58);
            label.Name = "lbMultiplicity1";
            label.Size = new Size(60, 13);
            label.TabIndex = 2;
            label.Text = "&Multiplicity:";
            label2.AutoSize = true;
            label2.Location = new Point(10, 26);
            label2.Name = "lbName1";
            label2.Size = new Size(72, 13);
            label2.TabIndex = 0;
            label2.Text = "Storage &Entity:";
            label3.AutoSize = true;
            label3.Location = new Point(10, 58);
            label3.Name = "lbMultiplicity2";
            label3.Size = new Size(60, 13);
            label3.TabIndex = 2;
            label3.Text = "&Multiplicity:";
            label4.AutoSize = true;
            label4.Location = new Point(10, 26);
            label4.Name = "lbName2";
            label4.Size = new Size(63, 13);
            label4.TabIndex = 0;
            label4.Text = "Storage &Entity:";
            label5.AutoSize = true;
            label5.Location = new Point(10, 13);
            label5.Name = "lbName";
            label5.Size = new Size(61, 13);
            label5.TabIndex = 0;
            label5.Text = "Co&nstraint:";
            this.parentGroupBox.Controls.Add(this.parentEntityComboBox);
            this.parentGroupBox.Controls.Add(this.parentMultiplicityComboBox);
            this.parentGroupBox.Controls.Add(label2);
            this.parentGroupBox.Controls.Add(label);
            this.parentGroupBox.Location = new Point(10, 42);
            this.parentGroupBox.Name = "gbParent";
            this.parentGroupBox.Size = new Size(261, 86);
            this.parentGroupBox.TabIndex = 4;
            this.parentGroupBox.TabStop = false;
            this.parentGroupBox.Text = "End &1";
            this.parentEntityComboBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.parentEntityComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.parentEntityComboBox.Location = new Point(95, 23);
            this.parentEntityComboBox.Name = "cbName1";
            this.parentEntityComboBox.Size = new Size(152, 21);
            this.parentEntityComboBox.Sorted = true;
            this.parentEntityComboBox.TabIndex = 1;
            this.parentEntityComboBox.SelectedIndexChanged += this.ParentEntityChanged;
            this.parentMultiplicityComboBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.parentMultiplicityComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.parentMultiplicityComboBox.FormattingEnabled = true;
            this.parentMultiplicityComboBox.Location = new Point(95, 55);
            this.parentMultiplicityComboBox.Name = "cbMultiplicity1";
            this.parentMultiplicityComboBox.Size = new Size(152, 21);
            this.parentMultiplicityComboBox.TabIndex = 3;
            this.parentMultiplicityComboBox.SelectedIndexChanged += this.ParentMultiplicityChanged;
            this.childGroupBox.Controls.Add(this.childEntityComboBox);
            this.childGroupBox.Controls.Add(this.childMultiplicityComboBox);
            this.childGroupBox.Controls.Add(label4);
            this.childGroupBox.Controls.Add(label3);
            this.childGroupBox.Location = new Point(280, 42);
            this.childGroupBox.Name = "gbChild";
            this.childGroupBox.Size = new Size(261, 86);
            this.childGroupBox.TabIndex = 5;
            this.childGroupBox.TabStop = false;
            this.childGroupBox.Text = "End &2";
            this.childEntityComboBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.childEntityComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.childEntityComboBox.Location = new Point(95, 23);
            this.childEntityComboBox.Name = "cbName2";
            this.childEntityComboBox.Size = new Size(152, 21);
            this.childEntityComboBox.Sorted = true;
            this.childEntityComboBox.TabIndex = 1;
            this.childEntityComboBox.SelectedIndexChanged += this.ChildEntityChanged;
            this.childMultiplicityComboBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.childMultiplicityComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.childMultiplicityComboBox.FormattingEnabled = true;
            this.childMultiplicityComboBox.Location = new Point(95, 55);
            this.childMultiplicityComboBox.Name = "cbMultiplicity2";
            this.childMultiplicityComboBox.Size = new Size(152, 21);
            this.childMultiplicityComboBox.TabIndex = 3;
            this.childMultiplicityComboBox.SelectedIndexChanged += this.ChildMultiplicityChanged;
            this.nameTextBox.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            this.nameTextBox.Location = new Point(105, 10);
            this.nameTextBox.Name = "tbName";
            this.nameTextBox.Size = new Size(166, 21);
            this.nameTextBox.TabIndex = 1;
            this.columnsGrid.AllowUserToResizeRows = false;
            this.columnsGrid.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.columnsGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.columnsGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.columnsGrid.Columns.AddRange(new DataGridViewColumn[]
            {
                this.parentColumnsColumn,
                this.childColumnsColumn
            });
            this.columnsGrid.Location = new Point(10, 152);
            this.columnsGrid.MultiSelect = false;
            this.columnsGrid.Name = "dgViewColumns";
            this.columnsGrid.RowHeadersVisible = false;
            this.columnsGrid.Size = new Size(531, 131);
            this.columnsGrid.TabIndex = 7;
            this.columnsGrid.CellValueChanged += this.ColumnsGridCellValueChanged;
            this.columnsGrid.EditingControlShowing += this.ColumnsGridEditingControlShowing;
            this.columnsGrid.KeyDown += this.ColumnsGridKeyDown;
            this.parentColumnsColumn.DisplayStyleForCurrentCellOnly = true;
            this.parentColumnsColumn.HeaderText = "Columns";
            this.parentColumnsColumn.Name = "ParentColumns";
            this.childColumnsColumn.DisplayStyleForCurrentCellOnly = true;
            this.childColumnsColumn.HeaderText = "Columns";
            this.childColumnsColumn.Name = "ChildColumns";
            this.columnsLabel.AutoSize = true;
            this.columnsLabel.Location = new Point(10, 136);
            this.columnsLabel.Name = "lbRelationColumns";
            this.columnsLabel.Size = new Size(104, 13);
            this.columnsLabel.TabIndex = 6;
            this.columnsLabel.Text = "C&onstraint Columns:";
            this.deleteActionLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.deleteActionLabel.AutoSize = true;
            this.deleteActionLabel.Location = new Point(281, 13);
            this.deleteActionLabel.Name = "lbDeleteAction";
            this.deleteActionLabel.Size = new Size(75, 13);
            this.deleteActionLabel.TabIndex = 2;
            this.deleteActionLabel.Text = "&Delete Action:";
            this.deleteActionComboBox.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
            this.deleteActionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.deleteActionComboBox.FormattingEnabled = true;
            this.deleteActionComboBox.Location = new Point(363, 10);
            this.deleteActionComboBox.Name = "cbDeleteAction";
            this.deleteActionComboBox.Size = new Size(178, 21);
            this.deleteActionComboBox.TabIndex = 3;
            base.Controls.Add(this.deleteActionComboBox);
            base.Controls.Add(this.deleteActionLabel);
            base.Controls.Add(this.columnsGrid);
            base.Controls.Add(this.columnsLabel);
            base.Controls.Add(this.nameTextBox);
            base.Controls.Add(this.childGroupBox);
            base.Controls.Add(this.parentGroupBox);
            base.Controls.Add(label5);
            base.MinimumSize = new Size(555, 286);
            base.Name = "RelationFrame";
            base.Size = new Size(555, 286);
            base.HelpKeyword = HelpKeywords.RelDiagEditor;
            base.Resize += this.FrameResize;
            this.parentGroupBox.ResumeLayout(false);
            this.parentGroupBox.PerformLayout();
            this.childGroupBox.ResumeLayout(false);
            this.childGroupBox.PerformLayout();
            ((ISupportInitialize)this.columnsGrid).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Set only through Relation, which reloads the controls.
        /// </summary>
        private StorageRelation relation;

        private IContainer components;

        private GroupBox parentGroupBox;

        private ComboBox parentMultiplicityComboBox;

        private GroupBox childGroupBox;

        private ComboBox childMultiplicityComboBox;

        private ComboBox parentEntityComboBox;

        private ComboBox childEntityComboBox;

        private TextBox nameTextBox;

        /// <summary>
        /// Column 0 holds parent column names and column 1 child column names; each row is one
        /// constraint pair.
        /// </summary>
        protected DataGridView columnsGrid;

        protected Label columnsLabel;

        private DataGridViewComboBoxColumn parentColumnsColumn;

        private DataGridViewComboBoxColumn childColumnsColumn;

        private Label deleteActionLabel;

        private ComboBox deleteActionComboBox;
    }
}
