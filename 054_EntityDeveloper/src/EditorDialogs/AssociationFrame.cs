/*
 * Edits the referential constraint of an association: a grid with two combo-box columns pairs
 * parent-class properties with child-class properties, or a check box makes the dialog generate
 * foreign key properties on the child class instead. Assigning ModifiedAssociation refills the
 * combo lists and grid rows from the association's current Parent and Child property lists, so
 * IsNewAssociation must be set before it. Combo selections are written into the cell at once, and
 * rows whose two cells both become empty are removed. AcceptChanges rebuilds both property lists,
 * either from the grid rows or from the parent's primary keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace EntityDeveloper.EditorDialogs
{
    public class AssociationFrame : BaseDialogFrame
    {
        /// <summary>
        /// Association being edited; its Parent and Child ends are read to fill the grid, and their
        /// Properties lists are replaced on accept.
        /// </summary>
        private Association modifiedAssociation;

        public AssociationFrame() : base("Association Editor")
        {
            this.InitializeComponent();
            // Header visual styles are turned off so that the grey or normal header ForeColor set
            // in InitReleationPropertiesGridState is actually drawn.
            this.dgViewProperties.EnableHeadersVisualStyles = false;
        }

        public Association ModifiedAssociation
        {
            get
            {
                return this.modifiedAssociation;
            }
            set
            {
                base.AutoScaleDimensions = new SizeF(6f, 13f);
                base.AutoScaleMode = AutoScaleMode.Font;
                this.modifiedAssociation = value;
                // Every assignment rebuilds the combo lists and rows from the new association,
                // discarding any unsaved edits in the grid.
                this.InitControlsValues();
            }
        }

        protected virtual void InitControlsValues()
        {
            ParentProperties.Items.Clear();
            ChildProperties.Items.Clear();

            // The leading empty item lets a cell be set back to blank, which the grid treats as
            // "no property" and uses to remove a row.
            ParentProperties.Items.Add(string.Empty);
            ChildProperties.Items.Add(string.Empty);

            // For an existing association the check box is hidden, so CheckAddForeignProperty
            // returns false and only the manual grid is used.
            if (!IsNewAssociation)
            {
                chkAddForeignProperties.Visible = false;
            }
            else
            {
                chkAddForeignProperties.Checked = true;
                // Setting Checked raises CheckedChanged, which disables the grid. The auto option
                // is allowed only when the parent multiplicity is not None and the child's is
                // None; a disabled box adds nothing, so the grid is enabled again.
                chkAddForeignProperties.Enabled = CanAddForeignPropertiesChecked();
                if (!chkAddForeignProperties.Enabled)
                    InitReleationPropertiesGridState(true);
            }

            // This may disable the grid again, when the parent multiplicity is Many or the
            // automatic option is in effect.
            InitReleationPropertiesGrid();
        }

        /// <summary>
        /// True only when the box is checked, enabled and visible. A hidden or disabled box
        /// therefore never triggers foreign key generation, whatever its Checked value.
        /// </summary>
        protected bool CheckAddForeignProperty()
        {
            return chkAddForeignProperties.Checked
                && chkAddForeignProperties.Enabled
                && chkAddForeignProperties.Visible;
        }

        /// <summary>
        /// Refills only the parent column's items and header. It clears every grid row, because
        /// values already in the rows may not be among the new items.
        /// </summary>
        protected void FillParentProperties()
        {
            if (modifiedAssociation != null
                && modifiedAssociation.Parent != null
                && modifiedAssociation.Parent.RelationClass != null)
            {
                var parentClass = modifiedAssociation.Parent.RelationClass;

                ParentProperties.HeaderText = parentClass.Name + " Properties";
                dgViewProperties.Rows.Clear();
                ParentProperties.Items.Clear();
                ParentProperties.Items.Add(string.Empty);

                foreach (var p in this.GetAllProperties(parentClass))
                {
                    if (!p.IsComplexType && !p.IsEnumType && !p.IsComplexParent)
                        ParentProperties.Items.Add(p.Name);
                }
            }
        }

        protected void FillChildProperties()
        {
            if (modifiedAssociation != null
                && modifiedAssociation.Child != null
                && modifiedAssociation.Child.RelationClass != null)
            {
                var childClass = modifiedAssociation.Child.RelationClass;

                ChildProperties.HeaderText = childClass.Name + " Properties";
                dgViewProperties.Rows.Clear();
                ChildProperties.Items.Clear();
                ChildProperties.Items.Add(string.Empty);

                foreach (var p in this.GetAllProperties(childClass))
                {
                    if (!p.IsComplexType && !p.IsEnumType && !p.IsComplexParent)
                        ChildProperties.Items.Add(p.Name);
                }
            }
        }

        /// <summary>
        /// A Class contributes AllProperties; any other BaseClass contributes only its own
        /// Properties.
        /// </summary>
        public List<Property> GetAllProperties(BaseClass cls)
        {
            if (cls is Class)
                return ((Class)cls).AllProperties;
            else
                return cls.Properties.ToList();
        }

        /// <summary>
        /// Delete blanks the current cell. If the other cell in that row is already blank,
        /// CellValueChanged then removes the row.
        /// </summary>
        private void dGViewProperties_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && dgViewProperties.CurrentCell != null)
                dgViewProperties.CurrentCell.Value = string.Empty;
        }

        /// <summary>
        /// Removes the current row once both of its cells are empty. The new-row placeholder is
        /// kept so the user can still add rows.
        /// </summary>
        private void dGViewProperties_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            if (string.IsNullOrEmpty((string)dgViewProperties[0, e.RowIndex].Value)
                && string.IsNullOrEmpty((string)dgViewProperties[1, e.RowIndex].Value)
                && !dgViewProperties.CurrentRow.IsNewRow)
            {
                // The handler is detached while the row is removed and the current cell is reset,
                // so those changes do not run this handler again from within itself.
                dgViewProperties.CellValueChanged -= dGViewProperties_CellValueChanged;
                dgViewProperties.Rows.Remove(dgViewProperties.CurrentRow);
                dgViewProperties.CurrentCell = null;
                dgViewProperties.CellValueChanged += dGViewProperties_CellValueChanged;

            }
        }

        /// <summary>
        /// Hooks the combo editing control so a selection reaches the cell immediately. The handler
        /// then unsubscribes itself, so these hooks are attached only once.
        /// </summary>
        private void dGViewProperties_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ((ComboBox)e.Control).SelectedIndexChanged += new EventHandler(CellTextChanged);
            ((ComboBox)e.Control).KeyDown += dGViewProperties_KeyDown;
            this.dgViewProperties.EditingControlShowing -= dGViewProperties_EditingControlShowing;
        }

        /// <summary>
        /// Copying the formatted value into the cell raises CellValueChanged right away instead of
        /// waiting for the edit to end.
        /// </summary>
        private void CellTextChanged(object sender, EventArgs args)
        {
            if (this.dgViewProperties.CurrentCell.Value != ((DataGridViewComboBoxEditingControl)sender).EditingControlFormattedValue)
                this.dgViewProperties.CurrentCell.Value = ((DataGridViewComboBoxEditingControl)sender).EditingControlFormattedValue;
        }


        public override void AcceptChanges()
        {
            AcceptReleationPropertiesChanges();
        }

        /// <summary>
        /// The automatic option is offered only when the parent end is not Many and the child end
        /// is Many. Parent and Child must be non-null.
        /// </summary>
        protected bool CanAddForeignPropertiesChecked()
        {
            if ((ModifiedAssociation.Parent.Multiplicity != Multiplicity.Many)
                && (ModifiedAssociation.Child.Multiplicity == Multiplicity.Many))
                return true;
            else
                return false;
        }

        protected virtual void AcceptReleationPropertiesChanges()
        {
            // Both lists are emptied before the rows are checked, so an exception thrown below
            // leaves them empty.
            modifiedAssociation.Parent.Properties.Clear();
            modifiedAssociation.Child.Properties.Clear();
            if (!CheckAddForeignProperty())
            {

                for (int i = 0; i < dgViewProperties.Rows.Count; i++)
                {
                    var row = dgViewProperties.Rows[i];
                    bool parentIsEmpty = string.IsNullOrEmpty((string)row.Cells[0].Value);
                    bool childIsEmpty = string.IsNullOrEmpty((string)row.Cells[1].Value);
                    // A row with exactly one blank cell is rejected. For example, parent "Id" with
                    // a blank child cell throws, while two blanks pass this check.
                    if (parentIsEmpty ^ childIsEmpty)
                    {
                        throw new EDApplicationException(@"Referential constraint properties are specified incorrectly. Referential properties must be specified in pairs.");
                    }
                }

                // The new-row placeholder is skipped, and each remaining row adds one parent and
                // one child property at the same index, keeping the two lists parallel.
                foreach (DataGridViewRow row in dgViewProperties.Rows)
                {
                    if (!row.IsNewRow)
                    {
                        modifiedAssociation.Parent.Properties.Add(
                            GetProperty(modifiedAssociation.Parent.RelationClass, (string) row.Cells[0].Value));
                        modifiedAssociation.Child.Properties.Add(
                            GetProperty(modifiedAssociation.Child.RelationClass, (string) row.Cells[1].Value));
                    }
                }

            }
            else
            {
                //check pk exists
                if (!ModifiedAssociation.Parent.RelationClass.Properties.Any(p => p.PrimaryKey)
                    )
                {
                    // When the parent declares no key of its own, its BaseProperties are checked.
                    // The cast requires the parent RelationClass to be a Class.
                    if (!((Class)ModifiedAssociation.Parent.RelationClass).BaseProperties.Any(p => p.PrimaryKey))
                        throw new EDApplicationException(string.Format("The class '{0}' should have primary key.",
                            ModifiedAssociation.Parent.RelationClass.Name));
                }

                // Own key properties come first, then base-class keys. Each key yields one new
                // child property, and the two are appended as a pair.
                foreach (var propertyPK in ModifiedAssociation.Parent.RelationClass.Properties.Where(p => p.PrimaryKey).Union((((Class)ModifiedAssociation.Parent.RelationClass).BaseProperties.Where(p => p.PrimaryKey))).ToList())
                {
                    var fkProperty = this.AddFKProperty(propertyPK);

                    // The column name is adjusted only while the model's mapping sync service is
                    // active. The base implementation of InitForeignKeyColumnName does nothing.
                    if (Services.GetModelMappingSyncService(Model).Active)
                    {
                        InitForeignKeyColumnName(fkProperty, propertyPK);
                    }

                    modifiedAssociation.Parent.Properties.Add(propertyPK);
                    modifiedAssociation.Child.Properties.Add(fkProperty);
                }

            }
        }

        protected virtual void InitForeignKeyColumnName(Property newProp, Property pkProperty)
        {

        }

        /// <summary>
        /// Builds the foreign key as a clone of the key property, moved to the child class and made
        /// non-key.
        /// </summary>
        protected virtual Property CreateFKProperty(Property pkProperty)
        {
            var newProp = pkProperty.Clone();
            newProp.ParentClass = ModifiedAssociation.Child.RelationClass;

            // Example: if the child already has "Id" and the parent class is "Order", the name is
            // built from "OrderId". Either candidate still goes through GetValidPropertyName.
            if (NamesValidator.IsPropertyExists(newProp.ParentClass, pkProperty.Name))
                newProp.Name = NamesValidator.GetValidPropertyName(newProp.ParentClass, pkProperty.ParentClass.Name + pkProperty.Name);
            else
                newProp.Name = NamesValidator.GetValidPropertyName(newProp.ParentClass, pkProperty.Name);

            newProp.PrimaryKey = false;
            // The foreign key is non-nullable only when the parent multiplicity is One; any other
            // parent multiplicity makes it nullable.
            newProp.Nullable = !(ModifiedAssociation.Parent.Multiplicity == Multiplicity.One);

            return newProp;
        }

        protected virtual Property AddFKProperty(Property pkProperty)
        {
          
            var newProp = CreateFKProperty(pkProperty);
            // The child class is changed here, while changes are being accepted, not when the
            // check box is toggled.
            newProp.ParentClass.AddProperty(newProp);

            return newProp;
        }

        /// <summary>
        /// Looks in the class's own Properties first, then in a Class's BaseProperties, where First
        /// throws if no name matches. A non-Class with no match throws KeyNotFoundException.
        /// </summary>
        private Property GetProperty(BaseClass c, string propertyName)
        {
            foreach (var p in c.Properties)
            {
                if (p.Name == propertyName)
                    return p;
            }

            if (c is Class)
                return ((Class)c).BaseProperties.First(p => p.Name == propertyName);

            throw new KeyNotFoundException(propertyName);
        }

        /// <summary>
        /// Toggles editing, row adding and the label together. Disabling also greys the text and
        /// drops the selection and current cell.
        /// </summary>
        protected void InitReleationPropertiesGridState(bool enabled)
        {
            dgViewProperties.Enabled = enabled;
            lbAssProp.Enabled = enabled;
            dgViewProperties.AllowUserToAddRows = enabled;

            if (enabled)
            {
                this.dgViewProperties.DefaultCellStyle.ForeColor = SystemColors.WindowText;
                this.dgViewProperties.ColumnHeadersDefaultCellStyle.ForeColor = SystemColors.WindowText;
            }
            else
            {
                dgViewProperties.DefaultCellStyle.ForeColor = Color.Gray;
                dgViewProperties.ColumnHeadersDefaultCellStyle.ForeColor = Color.Gray;
                dgViewProperties.ClearSelection();
                dgViewProperties.CurrentCell = null;
            }

        }

        protected virtual void AddForeignPropertiesCheckedChanged(bool check)
        {
            InitReleationPropertiesGridState(!check);
        }

        protected virtual void InitReleationPropertiesGrid()
        {
            dgViewProperties.Rows.Clear();

            // A Many parent end or the automatic option makes the grid read-only. This method
            // never re-enables it.
            if ((ModifiedAssociation.Parent.Multiplicity == Multiplicity.Many)
                || CheckAddForeignProperty())
            {
                InitReleationPropertiesGridState(false);
            }

            if (modifiedAssociation.Parent.RelationClass != null)
            {
                foreach (var p in this.GetAllProperties(modifiedAssociation.Parent.RelationClass))
                {
                    if (!p.IsComplexType && !p.IsEnumType && !p.IsComplexParent)
                        ParentProperties.Items.Add(p.Name);
                }

                ParentProperties.HeaderText = modifiedAssociation.Parent.RelationClass.Name + " Properties";
            }
            if (modifiedAssociation.Child.RelationClass != null)
            {
                foreach (var p in this.GetAllProperties(modifiedAssociation.Child.RelationClass))
                {
                    if (!p.IsComplexType && !p.IsEnumType && !p.IsComplexParent)
                        ChildProperties.Items.Add(p.Name);
                }

                ChildProperties.HeaderText = modifiedAssociation.Child.RelationClass.Name + " Properties";
            }

            // Rows are shown only when both lists have the same length. For example, two parent
            // and two child properties give two rows, while 2 and 1 leave the grid empty.
            if (modifiedAssociation.Parent.Properties.Count == modifiedAssociation.Child.Properties.Count)
            {
                for (int i = 0; i < modifiedAssociation.Parent.Properties.Count; i++)
                {
                    dgViewProperties.Rows.Add(new object[]{ 
                                            modifiedAssociation.Parent.Properties[i].Name,
                                            modifiedAssociation.Child.Properties[i].Name,
                                            });
                }
            }
        }

        protected virtual void ClearReleationPropertiesGrid()
        {
            dgViewProperties.Rows.Clear();
        }

        /// <summary>
        /// Checking the box disables the grid and unchecking it enables it, through the overridable
        /// AddForeignPropertiesCheckedChanged.
        /// </summary>
        private void chkAddForeignProperties_CheckedChanged(object sender, EventArgs e)
        {
            AddForeignPropertiesCheckedChanged(chkAddForeignProperties.Checked);
        }

        public bool IsNewAssociation { get; set; }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Builds the grid with its parent and child combo columns, the label and the check box,
        /// and wires the grid and check box events used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgViewProperties = new DataGridView();
            this.ParentProperties = new DataGridViewComboBoxColumn();
            this.ChildProperties = new DataGridViewComboBoxColumn();
            this.lbAssProp = new Label();
            this.chkAddForeignProperties = new CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgViewProperties)).BeginInit();
            this.SuspendLayout();

            this.dgViewProperties.AllowUserToResizeRows = false;
            this.dgViewProperties.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                                          | AnchorStyles.Left)
                                                          | AnchorStyles.Right)));
            this.dgViewProperties.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgViewProperties.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgViewProperties.Columns.AddRange(new DataGridViewColumn[]{
            this.ParentProperties,
            this.ChildProperties});
            this.dgViewProperties.Location = new Point(10, 251);
            this.dgViewProperties.MultiSelect = false;
            this.dgViewProperties.Name = "dgViewProperties";
            this.dgViewProperties.RowHeadersVisible = false;
            this.dgViewProperties.Size = new Size(531, 84);
            this.dgViewProperties.TabIndex = 8;
            this.dgViewProperties.CellValueChanged += new DataGridViewCellEventHandler(dGViewProperties_CellValueChanged);
            this.dgViewProperties.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(dGViewProperties_EditingControlShowing);
            this.dgViewProperties.KeyDown += new KeyEventHandler(dGViewProperties_KeyDown);

            this.ParentProperties.DisplayStyleForCurrentCellOnly = true;
            this.ParentProperties.HeaderText = " Properties";
            this.ParentProperties.Name = "ParentProperties";
            this.ChildProperties.DisplayStyleForCurrentCellOnly = true;
            this.ChildProperties.HeaderText = " Properties";
            this.ChildProperties.Name = "ChildProperties";

            this.lbAssProp.AutoSize = true;
            this.lbAssProp.Location = new Point(10, 236);
            this.lbAssProp.Name = "lbAssProp";
            this.lbAssProp.Size = new Size(169, 13);
            this.lbAssProp.TabIndex = 7;
            this.lbAssProp.Text = "&Referential Constraint Properties:";

            this.chkAddForeignProperties.AutoSize = true;
            this.chkAddForeignProperties.Location = new Point(10, 211);
            this.chkAddForeignProperties.Name = "chkAddForeignProperties";
            this.chkAddForeignProperties.Size = new Size(241, 17);
            this.chkAddForeignProperties.TabIndex = 9;
            this.chkAddForeignProperties.Text = "Add &foreign key properties to the child class";
            this.chkAddForeignProperties.UseVisualStyleBackColor = true;
            this.chkAddForeignProperties.CheckedChanged += new EventHandler(chkAddForeignProperties_CheckedChanged);

            base.Controls.Add(this.chkAddForeignProperties);
            base.Controls.Add(this.dgViewProperties);
            base.Controls.Add(this.lbAssProp);

            base.HelpKeyword = HelpKeywords.Properties;
            this.MinimumSize = new Size(531, 339);
            base.Name = "AssociationFrame";
            base.Size = new Size(551, 339);

            ((System.ComponentModel.ISupportInitialize)(this.dgViewProperties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }


        private System.ComponentModel.IContainer components;
        private DataGridViewComboBoxColumn ParentProperties;
        private DataGridViewComboBoxColumn ChildProperties;
        protected DataGridView dgViewProperties;
        protected Label lbAssProp;
        /// <summary>
        /// Subclasses can reach the grid, label and check box; the two combo columns are private to
        /// this class.
        /// </summary>
        protected CheckBox chkAddForeignProperties;
    }
}
