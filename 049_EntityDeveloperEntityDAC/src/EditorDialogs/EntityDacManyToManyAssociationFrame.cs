/*
 * Edits a many-to-many association as two parallel grids: each row pairs a Parent or Child
 * property with a join-table column name, and a text box holds the join table. Setting
 * ModifiedAssociation, or calling ShowFrame, copies the model into the controls through
 * InitControlsValues. Grid edits stay in the controls until AcceptChanges rebuilds the
 * association's property and link-column lists from the rows. FillParentProperties and
 * FillChildProperties refresh one side's property choices and empty that grid. CellTextChanged
 * pushes every keystroke or combo pick into the current cell, so CellValueChanged runs while the
 * user is still editing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
    public class EntityDacManyToManyAssociationFrame : FixedUserControl
    {        
        /// <summary>
        /// Association being edited; every method except the layout setters reads it, and
        /// AcceptChanges writes back into it.
        /// </summary>
        private EntityAssociation modifiedAssociation;
        private IContainer components;
        protected DataGridView dgViewParent;
        protected Label lbParent;
        private Label lbLinqTable;
        private TextBox tbLinqTable;
        protected DataGridView dgViewChild;
        protected Label lbChild;
        private DataGridViewComboBoxColumn ParentProperties;
        private DataGridViewTextBoxColumn ParentSources;
        private DataGridViewComboBoxColumn ChildProperties;
        private DataGridViewTextBoxColumn ChildSources;

        public EntityDacManyToManyAssociationFrame()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigning null only stores it; a non-null value also reloads every control from the
        /// association.
        /// </summary>
        public EntityAssociation ModifiedAssociation
        {
            get { return modifiedAssociation; }
            set
            {
                modifiedAssociation = value;
                if (value != null)
                    InitControlsValues();
            }
        }

        /// <summary>
        /// Requires a non-null association whose Parent and Child ends are set; each end's
        /// RelationClass may be null, in which case that side's combo keeps only its empty entry
        /// and its default header.
        /// </summary>
        protected virtual void InitControlsValues()
        {
            tbLinqTable.Text = modifiedAssociation.JoinTable;

            ParentProperties.Items.Clear();
            ChildProperties.Items.Clear();
            // The leading empty item lets a cell show no property chosen; AcceptChanges cannot
            // resolve it back to a property.
            ParentProperties.Items.Add(String.Empty);
            ChildProperties.Items.Add(String.Empty);
            if (modifiedAssociation.Parent.RelationClass != null)
            {
                foreach (Property p in modifiedAssociation.Parent.RelationClass.AllProperties)
                {
                    // Complex-type properties and complex parents are left out, so only plain
                    // properties can be linked to a column.
                    if (!p.IsComplexType && !p.IsComplexParent)
                        ParentProperties.Items.Add(p.Name);
                }
                ParentProperties.HeaderText = modifiedAssociation.Parent.RelationClass.Name + " Properties";
            }

            if (modifiedAssociation.Child.RelationClass != null)
            {
                foreach (Property p in modifiedAssociation.Child.RelationClass.AllProperties)
                {
                    if (!p.IsComplexType && !p.IsComplexParent)
                        ChildProperties.Items.Add(p.Name);
                }
                ChildProperties.HeaderText = modifiedAssociation.Child.RelationClass.Name + " Properties";
            }

            dgViewParent.Rows.Clear();
            dgViewChild.Rows.Clear();
            // Rows follow Properties, with LinkColumns matched by index; with 3 properties and 2
            // link columns, the third row gets an empty column cell.
            for (int i = 0; i < modifiedAssociation.Parent.Properties.Count; i++)
            {
                dgViewParent.Rows.Add(
                    modifiedAssociation.Parent.Properties[i].Name,
                    modifiedAssociation.Parent.LinkColumns.Count > i ?
                    modifiedAssociation.Parent.LinkColumns[i] : ""
                );
            }
            for (int i = 0; i < modifiedAssociation.Child.Properties.Count; i++)
            {
                dgViewChild.Rows.Add(
                    modifiedAssociation.Child.Properties[i].Name,
                    modifiedAssociation.Child.LinkColumns.Count > i ?
                    modifiedAssociation.Child.LinkColumns[i] : ""
                );
            }
        }

        /// <summary>
        /// Used when the parent end's class changes: rebuilds the combo choices and header from the
        /// new class but leaves the grid with no rows. It does nothing when the association, its
        /// Parent or the RelationClass is null.
        /// </summary>
        public void FillParentProperties()
        {
            if (modifiedAssociation != null && modifiedAssociation.Parent != null && modifiedAssociation.Parent.RelationClass != null)
            {
                Class target = modifiedAssociation.Parent.RelationClass;
                ParentProperties.HeaderText = target.Name + " Properties";
                dgViewParent.Rows.Clear();
                ParentProperties.Items.Clear();
                ParentProperties.Items.Add(String.Empty);
                foreach (Property p in target.AllProperties)
                {
                    if (!p.IsComplexType && !p.IsComplexParent)
                        ParentProperties.Items.Add(p.Name);
                }
                // An empty JoinTable keeps whatever the text box already shows instead of clearing
                // it.
                if (!String.IsNullOrEmpty(modifiedAssociation.JoinTable))
                {
                    tbLinqTable.Text = modifiedAssociation.JoinTable;
                }
            }
        }

        /// <summary>
        /// Child-side counterpart of FillParentProperties, with the same null checks and the same
        /// effect on the child grid and combo.
        /// </summary>
        public void FillChildProperties()
        {
            if (modifiedAssociation != null && modifiedAssociation.Child != null && modifiedAssociation.Child.RelationClass != null)
            {
                Class target = modifiedAssociation.Child.RelationClass;
                ChildProperties.HeaderText = target.Name + " Properties";
                dgViewChild.Rows.Clear();
                ChildProperties.Items.Clear();
                ChildProperties.Items.Add(String.Empty);
                foreach (Property p in target.AllProperties)
                {
                    if (!p.IsComplexType && !p.IsComplexParent)
                        ChildProperties.Items.Add(p.Name);
                }
                if (!String.IsNullOrEmpty(modifiedAssociation.JoinTable))
                {
                    tbLinqTable.Text = modifiedAssociation.JoinTable;
                }
            }
        }

        /// <summary>
        /// Shared by both grids; sender tells which one raised the event. Header cells (index -1)
        /// and the time before an association is set are ignored.
        /// </summary>
        private void dgViews_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            DataGridView dgView = (DataGridView)sender;

            if (modifiedAssociation == null || e.RowIndex < 0 || e.ColumnIndex < 0)
                return;

            // remove new user row if it is empty
            if (String.IsNullOrEmpty((string)dgView[0, e.RowIndex].Value) &&
                String.IsNullOrEmpty((string)dgView[1, e.RowIndex].Value) && 
                !dgView.CurrentRow.IsNewRow)
            {
                // The handler is detached while the row is removed and CurrentCell is cleared, so
                // these changes do not run it again.
                dgView.CellValueChanged -= dgViews_CellValueChanged;
                dgView.Rows.Remove(dgView.CurrentRow);
                dgView.CurrentCell = null;
                dgView.CellValueChanged += dgViews_CellValueChanged;
            }

            //remove empty rows
            for (int i = 0; i < dgView.Rows.Count; i++)
            {
                DataGridViewRow row = dgView.Rows[i];
                bool parentsEmpty = String.IsNullOrEmpty((string)row.Cells[0].Value);
                bool linkEmpty = String.IsNullOrEmpty((string)row.Cells[1].Value);
                if (!parentsEmpty || row.IsNewRow)
                {
                    if (parentsEmpty)
                    {
                        if (linkEmpty && !row.IsNewRow)
                        {
                            dgView.Rows.Remove(row);
                            i--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hooks the editing control that the grid shows so its changes reach CellTextChanged and
        /// Delete reaches dgViews_KeyDown. The handler then detaches itself from that grid, so it
        /// runs once per grid.
        /// </summary>
        private void dgViews_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            DataGridView dgView = sender is IDataGridViewEditingControl
                  ? ((IDataGridViewEditingControl)sender).EditingControlDataGridView
                  : sender as DataGridView;

            if (e.Control is ComboBox)
            {
                ((ComboBox)e.Control).SelectedIndexChanged += CellTextChanged;
                ((ComboBox)e.Control).KeyDown += dgViews_KeyDown;
            }
            else if (e.Control is TextBox)
            {
                ((TextBox)e.Control).TextChanged += CellTextChanged;
                ((TextBox)e.Control).KeyDown += dgViews_KeyDown;
            }
            dgView.EditingControlShowing -= dgViews_EditingControlShowing;
        }

        /// <summary>
        /// Attached both to the grids and to their editing controls, so sender can be either; the
        /// editing control is traced back to its grid.
        /// </summary>
        private void dgViews_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            DataGridView dgView = sender is IDataGridViewEditingControl
                  ? ((IDataGridViewEditingControl)sender).EditingControlDataGridView
                  : sender as DataGridView;

            if (e.KeyCode == Keys.Delete && dgView.CurrentCell != null)
            {
                // Delete clears the current cell to an empty string; the resulting value change
                // lets dgViews_CellValueChanged remove the row if both of its cells are now empty.
                dgView.CurrentCell.Value = String.Empty;
            }
        }

        /// <summary>
        /// Only hooked to editing controls, so sender is always an IDataGridViewEditingControl.
        /// </summary>
        private void CellTextChanged(object sender, EventArgs args)
        {
            DataGridView dgView = ((IDataGridViewEditingControl)sender).EditingControlDataGridView;
            if (dgView.CurrentCell.Value != ((IDataGridViewEditingControl)sender).EditingControlFormattedValue)
            {
                dgView.CurrentCell.Value = ((IDataGridViewEditingControl)sender).EditingControlFormattedValue;
            }
        }

        /// <summary>
        /// Replaces both ends' property and link-column lists with the grid contents, skipping the
        /// new-row placeholder. Property and column lists stay the same length because each row
        /// adds one entry to both.
        /// </summary>
        public void AcceptChanges()
        {
            modifiedAssociation.Parent.Properties.Clear();
            modifiedAssociation.Child.Properties.Clear();
            modifiedAssociation.Parent.LinkColumns = new List<string>();
            modifiedAssociation.Child.LinkColumns = new List<string>();
            modifiedAssociation.JoinTable = tbLinqTable.Text;
            foreach (DataGridViewRow row in dgViewParent.Rows)
            {
                if (row.IsNewRow) continue;
                modifiedAssociation.Parent.Properties.Add(
                    GetProperty(modifiedAssociation.Parent.RelationClass, (string)row.Cells[0].Value));
                modifiedAssociation.Parent.LinkColumns.Add((string)row.Cells[1].Value);
            }
            foreach (DataGridViewRow row in dgViewChild.Rows)
            {
                if (row.IsNewRow) continue;
                modifiedAssociation.Child.Properties.Add(
                    GetProperty(modifiedAssociation.Child.RelationClass, (string)row.Cells[0].Value));
                modifiedAssociation.Child.LinkColumns.Add((string)row.Cells[1].Value);
            }
        }

        /// <summary>
        /// First throws InvalidOperationException when no property of the class has the given name,
        /// which includes a row left on the empty combo entry.
        /// </summary>
        Property GetProperty(Class c, string propertyName)
        {
            return c.AllProperties.First(p => p.Name == propertyName);
        }

        /// <summary>
        /// Reloads the controls from the association on each show, so edits not yet accepted are
        /// discarded.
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
            tbLinqTable.Width = width;
        }

        public void SetViewParentWidth(int width)
        {
            dgViewParent.Width = width;
        }

        public void SetViewChildWidth(int width)
        {
            dgViewChild.Width = width;
        }

        /// <summary>
        /// Moves the child grid and its label to the same X while each keeps its own Y, so they
        /// stay aligned.
        /// </summary>
        public void SetViewChildXLocation(int x)
        {
            dgViewChild.Location = new Point(x, dgViewChild.Location.Y);
            lbChild.Location = new Point(x, lbChild.Location.Y);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dgViewParent = new System.Windows.Forms.DataGridView();
            this.ParentProperties = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ParentSources = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lbParent = new System.Windows.Forms.Label();
            this.lbLinqTable = new System.Windows.Forms.Label();
            this.tbLinqTable = new System.Windows.Forms.TextBox();
            this.dgViewChild = new System.Windows.Forms.DataGridView();
            this.ChildProperties = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ChildSources = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lbChild = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dgViewParent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgViewChild)).BeginInit();
            this.SuspendLayout();
            // 
            // dgViewParent
            // 
            this.dgViewParent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dgViewParent.AllowUserToResizeRows = false;
            this.dgViewParent.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgViewParent.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgViewParent.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ParentProperties,
            this.ParentSources});
            this.dgViewParent.Location = new System.Drawing.Point(10, 58);
            this.dgViewParent.MultiSelect = false;
            this.dgViewParent.Name = "dgViewParent";
            this.dgViewParent.RowHeadersVisible = false;
            this.dgViewParent.Size = new System.Drawing.Size(261, 84);
            this.dgViewParent.TabIndex = 4;
            this.dgViewParent.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgViews_CellValueChanged);
            this.dgViewParent.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgViews_EditingControlShowing);
            this.dgViewParent.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgViews_KeyDown);
            // 
            // ParentProperties
            // 
            this.ParentProperties.DisplayStyleForCurrentCellOnly = true;
            this.ParentProperties.HeaderText = " Properties";
            this.ParentProperties.Name = "ParentProperties";
            // 
            // ParentSources
            // 
            this.ParentSources.HeaderText = "Column";
            this.ParentSources.Name = "ParentSources";
            // 
            // lbParent
            // 
            this.lbParent.AutoSize = true;
            this.lbParent.Location = new System.Drawing.Point(10, 42);
            this.lbParent.Name = "lbParent";
            this.lbParent.Size = new System.Drawing.Size(41, 13);
            this.lbParent.TabIndex = 3;
            this.lbParent.Text = "Pare&nt:";
            // 
            // lbLinqTable
            // 
            this.lbLinqTable.AutoSize = true;
            this.lbLinqTable.Location = new System.Drawing.Point(10, 4);
            this.lbLinqTable.Name = "lbLinqTable";
            this.lbLinqTable.Size = new System.Drawing.Size(57, 13);
            this.lbLinqTable.TabIndex = 1;
            this.lbLinqTable.Text = "&Join Table:";
            // 
            // tbLinqTable
            // 
            this.tbLinqTable.Location = new System.Drawing.Point(92, 1);
            this.tbLinqTable.Name = "tbLinqTable";
            this.tbLinqTable.Size = new System.Drawing.Size(179, 20);
            this.tbLinqTable.TabIndex = 2;
            // 
            // dgViewChild
            // 
            this.dgViewChild.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.dgViewChild.AllowUserToResizeRows = false;
            this.dgViewChild.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgViewChild.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgViewChild.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ChildProperties,
            this.ChildSources});
            this.dgViewChild.Location = new System.Drawing.Point(281, 58);
            this.dgViewChild.MultiSelect = false;
            this.dgViewChild.Name = "dgViewChild";
            this.dgViewChild.RowHeadersVisible = false;
            this.dgViewChild.Size = new System.Drawing.Size(261, 84);
            this.dgViewChild.TabIndex = 6;
            this.dgViewChild.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgViews_CellValueChanged);
            this.dgViewChild.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgViews_EditingControlShowing);
            this.dgViewChild.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgViews_KeyDown);
            // 
            // ChildProperties
            // 
            this.ChildProperties.DisplayStyleForCurrentCellOnly = true;
            this.ChildProperties.HeaderText = " Properties";
            this.ChildProperties.Name = "ChildProperties";
            // 
            // ChildSources
            // 
            this.ChildSources.HeaderText = "Column";
            this.ChildSources.Name = "ChildSources";
            // 
            // lbChild
            // 
            this.lbChild.AutoSize = true;
            this.lbChild.Location = new System.Drawing.Point(281, 42);
            this.lbChild.Name = "lbChild";
            this.lbChild.Size = new System.Drawing.Size(33, 13);
            this.lbChild.TabIndex = 5;
            this.lbChild.Text = "C&hild:";
            // 
            // EntityDacManyToManyAssociationFrame
            // 
            this.Controls.Add(this.dgViewChild);
            this.Controls.Add(this.lbChild);
            this.Controls.Add(this.tbLinqTable);
            this.Controls.Add(this.lbLinqTable);
            this.Controls.Add(this.dgViewParent);
            this.Controls.Add(this.lbParent);
            this.Name = "EntityDacManyToManyAssociationFrame";
            this.Size = new System.Drawing.Size(551, 153);
            ((System.ComponentModel.ISupportInitialize)(this.dgViewParent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgViewChild)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
