/*
 * Edits one StorageRelation through a WinForms frame with a constraint name, a delete action, two
 * ends that each have a storage entity and a multiplicity, and a grid of paired parent and child
 * column names. Assigning ModifiedRelation fills every control from the relation. After that, the
 * entity and multiplicity combos write into the relation as soon as they change. The column grid
 * is only a draft: AcceptChanges validates it and then rebuilds both ends' column lists from its
 * rows. ModifiedRelation must be set before any handler runs, since the handlers use it without a
 * null check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using static Devart.Shell.ServiceManager;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EditorDialogs.EntityFramework.Storage
{
    internal partial class RelationFrame : BaseDialogFrame
	{
        /// <summary>
        /// Backing field for ModifiedRelation; CheckAllowOk reads it directly.
        /// </summary>
        private StorageRelation modifiedRelation;

		/// <summary>
		/// Runs once the window handle exists. When StartupInfo.IsLargeFonts() is true it lays out
		/// the frame again by calling the resize handler with this frame as the sender.
		/// </summary>
		private void RelationFrame_HandleCreated( object sender, EventArgs e )
		{

            if (StartupInfo.IsLargeFonts())
                RelationFrame_Resize(this, null);
        }


        /// <summary>
        /// The string goes to BaseDialogFrame as the editor's caption.
        /// </summary>
        public RelationFrame() : base("Storage Constraint Editor")
        {
            InitializeComponent();
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            // The multiplicity combos get one item per enum value, in Enum.GetValues order. The
            // handlers cast SelectedIndex straight back to Multiplicity, so this only works while
            // the enum values run 0, 1, 2 and so on with no gaps.
            foreach (Multiplicity n in Enum.GetValues(typeof(Multiplicity)))
            {
                cbMultiplicity1.Items.Add(MultiplicityConverter.Description(n));
                cbMultiplicity2.Items.Add(MultiplicityConverter.Description(n));
            }

            // The items are the ChangeAction names, so cbDeleteAction.Text can later be passed to
            // Enum.Parse in AcceptChanges.
            cbDeleteAction.Items.AddRange(Enum.GetNames(typeof (ChangeAction)));
            HandleCreated += new EventHandler(RelationFrame_HandleCreated);
        }




        public StorageRelation ModifiedRelation
        {
            get { return modifiedRelation; }
            // Each assignment repopulates the controls from the new relation.
            set
            {
                modifiedRelation = value;
                InitControlsValues();
            }
        }

        private void InitControlsValues()
        {
            tbName.Text = ModifiedRelation.Name;

            // When both ends are ZeroOrMore the delete action is disabled; its text still holds the
            // stored value so that AcceptChanges can write it back.
            if (ModifiedRelation.Parent.Multiplicity == Multiplicity.Many &&
                ModifiedRelation.Child.Multiplicity == Multiplicity.Many)
            {
                cbDeleteAction.Text = ModifiedRelation.DeleteAction.ToString();
                cbDeleteAction.Enabled = false;
                lbDeleteAction.Enabled = false;
            }
            else
            {
                cbDeleteAction.Text = ModifiedRelation.DeleteAction.ToString();
            }

            // Both entity lists hold StorageEntity objects rather than names, so SelectedItem can
            // be compared directly with RelationTable. Both combos are sorted.
            foreach (StorageEntity entity in ModifiedRelation.StorageModel.Entities)
            {
                cbName1.Items.Add(entity);
                cbName2.Items.Add(entity);                
            }

            // This raises cbName1/cbName2_SelectedIndexChanged. The equality check in those
            // handlers returns early here, so the grid is not cleared.
            cbName1.SelectedItem = ModifiedRelation.Parent.RelationTable;
            cbName2.SelectedItem = ModifiedRelation.Child.RelationTable;

            // Setting SelectedIndex raises the multiplicity handlers. They write the value back
            // into the relation and decide again whether the delete action is enabled.
            cbMultiplicity1.SelectedIndex = (int)ModifiedRelation.Parent.Multiplicity;
            cbMultiplicity2.SelectedIndex = (int)ModifiedRelation.Child.Multiplicity;

            InitColumnsPropertyGrid();
        }

        private void InitColumnsPropertyGrid()
        {
            // Each combo column starts with an empty item so that a cell can be blank. A row whose
            // two cells are both blank counts as no pair.
            ParentColumns.Items.Clear();
            ChildColumns.Items.Clear();
            ParentColumns.Items.Add(string.Empty);
            ChildColumns.Items.Add(string.Empty);

            if (ModifiedRelation.Parent.RelationTable != null)
            {
                foreach (StorageColumn column in ModifiedRelation.Parent.RelationTable.Columns)
                {
                    ParentColumns.Items.Add(column.Name);
                }
                ParentColumns.HeaderText = ModifiedRelation.Parent.RelationTable.Name + " Columns";
            }

            if (ModifiedRelation.Child.RelationTable != null)
            {
                foreach (StorageColumn column in ModifiedRelation.Child.RelationTable.Columns)
                {
                    ChildColumns.Items.Add(column.Name);
                }
                ChildColumns.HeaderText = ModifiedRelation.Child.RelationTable.Name + " Columns";
            }


            dgViewColumns.Rows.Clear();

            // Rows pair the two ends by position, so Child.Columns needs at least as many entries
            // as Parent.Columns. For example, Parent (A, B) and Child (X, Y) give the rows A|X and
            // B|Y.
            for (int i = 0; i < ModifiedRelation.Parent.Columns.Count; i++)
            {
                dgViewColumns.Rows.Add(new object[]
                                        {
                                            ModifiedRelation.Parent.Columns[i].Name,
                                            ModifiedRelation.Child.Columns[i].Name
                                        });
            }
        }

        /// <summary>
        /// Called after the parent table changes. It drops every grid row, including the child-side
        /// choices, because the rows hold column names from the old table. It then lists the new
        /// table's columns after an empty item.
        /// </summary>
        private void FillParentProperties()
        {
            if (ModifiedRelation != null && ModifiedRelation.Parent != null && ModifiedRelation.Parent.RelationTable != null)
            {
                StorageEntity entity = ModifiedRelation.Parent.RelationTable;
                ParentColumns.HeaderText = entity.Name + " Columns";
                dgViewColumns.Rows.Clear();
		        ParentColumns.Items.Clear();
                ParentColumns.Items.Add(string.Empty);

                foreach (StorageColumn column in entity.Columns)
                {
                    ParentColumns.Items.Add(column.Name);
                }
            }
        }

        /// <summary>
        /// Mirror of FillParentProperties for the child table. It also clears all rows.
        /// </summary>
        private void FillChildProperties()
        {
        
            if (ModifiedRelation != null && ModifiedRelation.Child != null && ModifiedRelation.Child.RelationTable != null)
            {
                StorageEntity entity = ModifiedRelation.Child.RelationTable;
                ChildColumns.HeaderText = entity.Name + " Columns";
                dgViewColumns.Rows.Clear();
		        ChildColumns.Items.Clear();
                ChildColumns.Items.Add(string.Empty);

                foreach (StorageColumn column in entity.Columns)
                {
                    ChildColumns.Items.Add(column.Name);
                }
            }            
        }

        private void cbName1_SelectedIndexChanged(object sender, EventArgs e)
        {                 
            StorageEntity entity = cbName1.SelectedItem as StorageEntity;
            // Returns when the selection already matches, which happens when InitControlsValues
            // sets SelectedItem. Without this check the grid would be cleared for no reason.
            if (ModifiedRelation.Parent.RelationTable == entity)
                return;
            ModifiedRelation.Parent.RelationTable = entity;
            FillParentProperties();
        }

        private void cbName2_SelectedIndexChanged(object sender, EventArgs e)
        {            
            StorageEntity entity = cbName2.SelectedItem as StorageEntity;
            if (ModifiedRelation.Child.RelationTable == entity)
                return;
            ModifiedRelation.Child.RelationTable = entity;
            FillChildProperties();
        }

        /// <summary>
        /// The name is checked and applied first. If that fails, the error is shown and
        /// DialogResult.None keeps the dialog open. CheckAllowOk then validates and removes blank
        /// rows. An exception from it leaves this method before the relation's column lists are
        /// cleared.
        /// </summary>
        public override void AcceptChanges()
        {
            try
            {
                CheckPropertyFromTextBox(ModifiedRelation, "Name", tbName);
            }
            catch (Exception ex)
            {
                Messages.ShowError(Windows.DialogOwner, ex);
				GetBaseDialog.DialogResult = DialogResult.None;
				return;
            }

            CheckAllowOk();

			ModifiedRelation.Parent.Columns.Clear();
			ModifiedRelation.Child.Columns.Clear();

			ModifiedRelation.DeleteAction = (ChangeAction)Enum.Parse(typeof(ChangeAction), cbDeleteAction.Text);

            // Rebuilds both ends in row order and skips the grid's placeholder new row. Each name
            // is resolved against the end's current table.
            foreach (DataGridViewRow row in dgViewColumns.Rows)
            {
                if (!row.IsNewRow)
                {
					ModifiedRelation.Parent.Columns.Add(GetColumn(ModifiedRelation.Parent.RelationTable, (string)row.Cells[0].Value));
					ModifiedRelation.Child.Columns.Add(GetColumn(ModifiedRelation.Child.RelationTable, (string)row.Cells[1].Value));
                }
            }
        }        

		/// <summary>
		/// Linear search with case-sensitive string equality. It returns the first column with that
		/// name, or null if none matches.
		/// </summary>
		private StorageColumn GetColumn(StorageEntity ent, string columnName)
		{
			foreach (StorageColumn column in ent.Columns)
			{
				if (column.Name == columnName)
				{
					return column;
				}
			}
			return null;
		}


        /// <summary>
        /// Delete blanks the current cell rather than the row. The value change then goes through
        /// dgViewColumns_CellValueChanged, which removes the row once both cells are empty.
        /// </summary>
        private void dgViewColumns_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && dgViewColumns.CurrentCell != null)
            {
				dgViewColumns.CurrentCell.Value = string.Empty;
            }
        }

        private void dgViewColumns_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            // Only a committed row whose two cells are both empty or null is removed. The handler
            // is detached while the current row is removed and the selection cleared, so those
            // changes do not run this code again.
            if (string.IsNullOrEmpty((string)dgViewColumns[0, e.RowIndex].Value) && string.IsNullOrEmpty((string)dgViewColumns[1, e.RowIndex].Value) && !dgViewColumns.CurrentRow.IsNewRow)
            {
                dgViewColumns.CellValueChanged -= new DataGridViewCellEventHandler(dgViewColumns_CellValueChanged);
                dgViewColumns.Rows.Remove(dgViewColumns.CurrentRow);
                dgViewColumns.CurrentCell = null;
                dgViewColumns.CellValueChanged += new DataGridViewCellEventHandler(dgViewColumns_CellValueChanged);
            }
        }

        /// <summary>
        /// The handler removes itself after its first call. That way CellTextChanged and the Delete
        /// key handler are attached once to the first editing combo, which the grid reuses for
        /// later edits.
        /// </summary>
        private void dgViewColumns_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ((ComboBox) e.Control).SelectedIndexChanged += new EventHandler(CellTextChanged);
            ((ComboBox) e.Control).KeyDown += new KeyEventHandler(dgViewColumns_KeyDown);
            dgViewColumns.EditingControlShowing -= new DataGridViewEditingControlShowingEventHandler(
                                                       dgViewColumns_EditingControlShowing);
        }

        /// <summary>
        /// Pushes each combo selection into the cell right away instead of when the cell is left.
        /// This lets CellValueChanged see the change while the user is still editing.
        /// </summary>
        private void CellTextChanged(object sender, EventArgs args)
        {
            if (dgViewColumns.CurrentCell.Value != ((DataGridViewComboBoxEditingControl) sender).EditingControlFormattedValue)
                dgViewColumns.CurrentCell.Value = ((DataGridViewComboBoxEditingControl) sender).EditingControlFormattedValue;
        }

        private void cbMultiplicity1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 while the child end is Many gives the rejected many-to-many case. The combo
            // is set back to the stored value, which raises this handler again with that value.
            if (cbMultiplicity1.SelectedIndex == 0 && ModifiedRelation.Child.Multiplicity == Multiplicity.Many)
            {
                 Messages.ShowError(Windows.DialogOwner, "Cannot create many to many constraint.");
                 cbMultiplicity1.SelectedIndex = (int) ModifiedRelation.Parent.Multiplicity;
                 return;
            }
            ModifiedRelation.Parent.Multiplicity = (Multiplicity)cbMultiplicity1.SelectedIndex;

            // Both ends Many forces the delete action to None and disables it. Any other
            // combination enables it again but keeps the current text.
            if (ModifiedRelation.Parent.Multiplicity == Multiplicity.Many &&
                ModifiedRelation.Child.Multiplicity == Multiplicity.Many)
            {
                cbDeleteAction.Text = ChangeAction.None.ToString();
                cbDeleteAction.Enabled = false;
                lbDeleteAction.Enabled = false;
                
            }
            else
            {
                cbDeleteAction.Enabled = true;
                lbDeleteAction.Enabled = true;
            }
        }

        private void cbMultiplicity2_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mirror of the parent check: index 0 is rejected while the parent end is Many.
            if (cbMultiplicity2.SelectedIndex == 0 && ModifiedRelation.Parent.Multiplicity == Multiplicity.Many)
            {
                Messages.ShowError(Windows.DialogOwner, "Cannot create many to many constraint.");
                cbMultiplicity2.SelectedIndex = (int)ModifiedRelation.Child.Multiplicity;
                return;
            }  

            ModifiedRelation.Child.Multiplicity = (Multiplicity)cbMultiplicity2.SelectedIndex;

            if (ModifiedRelation.Parent.Multiplicity == Multiplicity.Many &&
                ModifiedRelation.Child.Multiplicity == Multiplicity.Many)
            {
                cbDeleteAction.Text = ChangeAction.None.ToString();
                cbDeleteAction.Enabled = false;
                lbDeleteAction.Enabled = false;
            }
            else
            {
                cbDeleteAction.Enabled = true;
                lbDeleteAction.Enabled = true;
            }
        }

        /// <summary>
        /// Throws EDApplicationException on the first problem it finds. It needs a name, both
        /// tables, and every row to have either both cells or neither.
        /// </summary>
        private void CheckAllowOk()
        {
            if (string.IsNullOrEmpty(tbName.Text))
                throw new EDApplicationException("Constraint name cannot be empty.");
            if (modifiedRelation.Parent.RelationTable == null)
                throw new EDApplicationException("Parent table cannot be empty.");
            if (modifiedRelation.Child.RelationTable == null)
                throw new EDApplicationException("Child table cannot be empty.");
            for (int i = 0 ; i < dgViewColumns.Rows.Count ; i++)
            {
                DataGridViewRow row = dgViewColumns.Rows[i];
                bool parentIsNull = string.IsNullOrEmpty((string)row.Cells[0].Value);
                bool childIsNull = string.IsNullOrEmpty((string)row.Cells[1].Value);

                if (parentIsNull ^ childIsNull)
                    throw new EDApplicationException("Foreign constraint columns are specified incorrectly. Constraint columns must be specified in pairs.");

                // Blank rows are removed, and i steps back so the row that moves into this index
                // is also checked. Once only the new row is left, NewRowIndex is 0 and no pair
                // exists. For example, [A|X, blank|blank, new] loses the blank row and passes,
                // while [blank|blank, new] throws.
                if (parentIsNull && childIsNull)
                {
                    if (!row.IsNewRow)
                    {
                        dgViewColumns.Rows.Remove(row);
                        i--;
                    }
                    if (dgViewColumns.NewRowIndex == 0)
                        throw new EDApplicationException("Foreign constraint columns were not specified.");
                }
            }
        }

        /// <summary>
        /// The group boxes are sized first, because the name combos are anchored to the right edge
        /// and grow with them. tbName and cbDeleteAction then take their widths from those combos.
        /// At the designed width of 555, gbParent is 261 wide and gbChild is 260 wide at x 281, and
        /// cbDeleteAction sits at x 376.
        /// </summary>
        private void RelationFrame_Resize(object sender, EventArgs e)
        {
            var control = (Control) sender;
            gbParent.Width = control.Width/2 - 10 - 5 - 1;
            gbChild.Width = gbParent.Width - 1;
            gbChild.Location = new Point(control.Width / 2 + 5 - 1, gbChild.Top);

            tbName.Width = cbName1.Width + 14;
            lbDeleteAction.Location = new Point(control.Width/2 + 5 - 1, lbDeleteAction.Location.Y);
            cbDeleteAction.Location = new Point(control.Width / 2 + 5 -1 + cbName2.Location.X, cbDeleteAction.Location.Y);
            cbDeleteAction.Width = cbName2.Width + 14;
        }
	}
}
