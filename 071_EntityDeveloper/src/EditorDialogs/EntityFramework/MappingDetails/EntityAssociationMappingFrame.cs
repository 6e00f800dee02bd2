/*
 * Binds an entity association's mapping to this frame and lets the user edit it in one of two
 * exclusive ways. The default way picks a storage entity, then maps each role's primary-key
 * properties to that entity's columns and, for a parent with Many multiplicity, adds IsNotNull
 * conditions on nullable columns. The other way is a SQL query view. The EntityAssociation setter
 * must run first: it fills the entity combo, and selecting an entity cascades through the role
 * list into the role grid. Grid edits write straight into the association's mapping as they
 * happen, while AcceptChanges commits the query view and can keep the dialog open by resetting
 * DialogResult to None.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.NetShell;
using Devart.Shell.Utils;
using ColumnMapping = EntityDeveloper.Mapping.ColumnMapping;

namespace EntityDeveloper.EditorDialogs.EntityFramework.MappingDetails {
	/// <summary>
	/// Summary description for EntityAssociationMappingFrame.
	/// </summary>
	internal partial class EntityAssociationMappingFrame : BaseDialogFrame {
		/// <summary>
		/// Null until the EntityAssociation setter runs; the condition handlers check for null
		/// before using it.
		/// </summary>
		private EntityAssociation association;
		/// <summary>
		/// Maps each column-combo display string to its StorageColumn so a picked string can be
		/// turned back into a column; "(None)" maps to null. It is rebuilt each time a role grid is
		/// built.
		/// </summary>
		private Dictionary<string, StorageColumn> storageColumns;

		public EntityAssociationMappingFrame(): base("Association Mapping Details") {
			storageColumns = new Dictionary<string, StorageColumn>(20);
			InitializeComponent();
			this.Resize += new EventHandler(EntityAssociationMappingFrame_Resize);
			if ( !this.DesignMode ) {
				// Outside design mode, replaces the designer's placeholder control (passed by ref)
				// with an SQL code editor wired to the same TextChanged handler. The Enter handler
				// is attached afterwards so it lands on whichever control ends up in tbQueryView.
				NetShell.DocumentUtils.CreateCodeEditor(ref tbQueryView, NetShell.ParserType.Sql, new EventHandler<TextChangedEventArgs>(tbQueryView_TextChanged));
			}
			this.tbQueryView.Enter += new EventHandler(tbQueryView_Enter);
		}

		private void EntityAssociationMappingFrame_Resize(object sender, EventArgs e) {
			this.cbEntities.Update();
		}

		#region Public Properties
		/// <summary>
		/// Assumes association.Model is an EntityContextModel, since the cast throws otherwise.
		/// Setting SelectedItem raises cbEntities_SelectedValueChanged, which rebuilds the mapping
		/// for that entity and fills the roles. A stored query view then takes over: the default
		/// controls are disabled and the Query View tab is shown.
		/// </summary>
		public EntityAssociation EntityAssociation {
			set {
				association = value;
				StorageEntity selectedEntity = null;
				// Items are only added here, never cleared, so the combo lists all storage
				// entities of the model.
				foreach ( StorageEntity entity in ((EntityContextModel)association.Model).StorageModel.Entities ) {
					cbEntities.Items.Add( entity );
					if ( association.AssociationMapping.MappingEntity != null && entity == association.AssociationMapping.MappingEntity ) {
						selectedEntity = entity;
					}
				}
				if ( selectedEntity != null ) {
					cbEntities.SelectedItem = selectedEntity;
				}
				if ( !string.IsNullOrEmpty( association.AssociationMapping.QueryView ) ) {
					tbQueryView.Text = association.AssociationMapping.QueryView;
					EnableDefaultMapping( false );
					tabControl.SelectTab( tpQueryView );
				}
			}
		}
		#endregion

		/// <summary>
		/// A non-empty query replaces default mapping. The confirmation appears only when the
		/// association had no query view before. ShowCustomMessage returns the chosen button index,
		/// so any result other than 0 ("Yes") keeps the dialog open.
		/// </summary>
		public override void AcceptChanges() {
			if ( !string.IsNullOrEmpty( tbQueryView.Text ) ) {
				if ( string.IsNullOrEmpty( association.AssociationMapping.QueryView ) && !string.IsNullOrEmpty(tbQueryView.Text) ) {
					if ( Devart.Shell.ServiceManager.Messages.ShowCustomMessage(Devart.Shell.ServiceManager.Windows.DialogOwner, "If you set mapping through Query View, default mapping will be disabled. Do you want to continue?", DialogText, new string[2] { "Yes", "No" }, 1, 1, MessageBoxIcon.Exclamation) != 0 ) {
						GetBaseDialog.DialogResult = DialogResult.None;
						return;
					}
				}
				// Passing null resets the default mapping, so no entity or column mappings survive
				// alongside the query view.
				association.AssociationMapping.IntitMapping(null);
			}
			// Runs even when the editor is empty, so clearing the text clears the stored query
			// view. If the setter throws, the error is shown and DialogResult None keeps the
			// dialog open.
			try {
				association.AssociationMapping.QueryView = tbQueryView.Text;
			} catch (Exception ex) {
				Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner, ex);
				GetBaseDialog.DialogResult = DialogResult.None;
			}
		}

		private void cbEntities_SelectedValueChanged(object sender, EventArgs e) {
			// An empty text means nothing is selected. The "<Delete>" entry clears the whole
			// default mapping, empties the role list and grids, and removes itself until an entity
			// is chosen again.
			if ( string.IsNullOrEmpty(cbEntities.Text) || cbEntities.Text == Delete ) {
				if ( cbEntities.Text == Delete ) {
					association.AssociationMapping.IntitMapping( null );
					InitRolessGridView( null );

					if ( association.Parent.Multiplicity != Multiplicity.Many ) {
						dgwConditions.Visible = false;
						lbConditions.Visible = false;
					} else {
						InitConditionsGridView( null );
					}
					lsbRoles.Items.Clear();
					this.cbEntities.Items.Remove( Delete );
				}
				return;
			}
			// The list always holds exactly two roles, Parent then Child, so a previous index of 0
			// or 1 can be restored after refilling. With no previous selection, it falls back to
			// 0.
			int lastSelectedRole = lsbRoles.SelectedIndex;
			lsbRoles.Items.Clear();
			StorageEntity entity = cbEntities.SelectedItem as StorageEntity;
			if ( entity == null ) {
				return;
			}
			// Rebuilds the association mapping around the chosen entity before its Parent and
			// Child role mappings are read.
			association.AssociationMapping.IntitMapping( entity );
			lsbRoles.Items.AddRange( new object[] { association.AssociationMapping.Parent, association.AssociationMapping.Child } );
			if ( lastSelectedRole >= 0 ) {
				// Setting SelectedIndex raises lsbRoles_SelectedIndexChanged, which builds the
				// role grid for that role.
				lsbRoles.SelectedIndex = lastSelectedRole;
			} else {
				lsbRoles.SelectedIndex = 0;
			}

			lsbRoles.Focus();

			// Adds the "<Delete>" entry only once. The current text is saved and reassigned so the
			// visible selection stays on the entity after the item is added to the sorted list.
			if ( !cbEntities.Items.Contains( Delete ) ) {
				string selectedText = cbEntities.Text;
				this.cbEntities.Items.Add( Delete );
				cbEntities.Text = selectedText;
			}
			// Conditions are offered only when the parent end has Many multiplicity; otherwise the
			// conditions grid and its label are hidden.
			if ( association.Parent.Multiplicity != Multiplicity.Many ) {
				dgwConditions.Visible = false;
				lbConditions.Visible = false;
				return;
			}
			InitConditionsGridView( association );
		}
		/// <summary>
		/// Sentinel entry, used in both the entity combo and the condition column editor, that
		/// removes the mapping or condition instead of selecting one.
		/// </summary>
		private const string Delete = "<Delete>";

		private void lsbRoles_SelectedIndexChanged(object sender, EventArgs e) {
			EntityDeveloper.EntityFramework.Mapping.RoleMapping selectedRole = lsbRoles.SelectedItem as EntityDeveloper.EntityFramework.Mapping.RoleMapping;
			InitRolessGridView( selectedRole );
		}

		/// <summary>
		/// Builds the display text that also serves as the storageColumns key, e.g. column "Id" of
		/// type int gives "Id : int". Two columns with the same name and type would make
		/// Dictionary.Add throw.
		/// </summary>
		private string GetDescriptionFromColumn(StorageColumn c) {
			return c.Name + " : " + c.DataType;
		}
		private string GetDescriptionFromProperty( Property p ) {
			return p.Name + " : " + p.Type;
		}

		/// <summary>
		/// Clears the old rows first, so a null role or a missing mapping entity leaves the grid
		/// empty. Otherwise it shows one row per primary-key property of the role's relation class,
		/// with its mapped column or "(None)".
		/// </summary>
		private void InitRolessGridView(EntityDeveloper.EntityFramework.Mapping.RoleMapping roleMapping) {
			if ( dgRolesMappings.DataSource != null ) {
				(dgRolesMappings.DataSource as DataTable).Rows.Clear();
			}
			if ( roleMapping == null ) return;
			if ( association.AssociationMapping.MappingEntity == null ) return;
			// The DataTable column names match the DataPropertyName of the designer grid columns,
			// which is how each value lands in its grid column.
			DataTable dataTable = new DataTable();
			dataTable.Columns.AddRange(new DataColumn[] {
                                                            new DataColumn("Property", typeof(string)),
                                                            new DataColumn("PropertyObj", typeof(EntityProperty)),
                                                            new DataColumn("Column", typeof(string)),
                                                            new DataColumn("ColumnObj", typeof(StorageColumn))
                                                        });
			// The combo items and storageColumns are rebuilt together so every listed string
			// resolves to a column, with "(None)" first and mapping to null.
			storageColumns.Clear();
			(dgRolesMappings.Columns["clColumn"] as DataGridViewComboBoxColumn).Items.Clear();
			(dgRolesMappings.Columns["clColumn"] as DataGridViewComboBoxColumn).Items.Add("(None)");
			storageColumns.Add("(None)", null);
			foreach ( EntityDeveloper.EntityFramework.Storage.StorageColumn c in association.AssociationMapping.MappingEntity.Columns ) {
				(dgRolesMappings.Columns["clColumn"] as DataGridViewComboBoxColumn).Items.Add(GetDescriptionFromColumn(c));
				storageColumns.Add(GetDescriptionFromColumn(c), c);
			}
			List<EntityProperty> relationProperties = new List<EntityProperty>();
			foreach ( EntityProperty p in roleMapping.RelationProperty.RelationClass.Properties ) {
				if ( !p.IsComplexType ) {
					relationProperties.Add( p );
				}
			}
			// Base-class properties are added only when no property with the same name is already
			// listed, so the class's own property wins. For example, Id on both the class and its
			// base yields one Id row.
			foreach ( EntityProperty p in ((EntityClass)roleMapping.RelationProperty.RelationClass).BaseProperties ) {
				if ( p.IsComplexType ) continue;
				bool exist = false;
				foreach ( EntityProperty r in relationProperties ) {
					if ( r.Name == p.Name ) {
						exist = true;
						break;
					}
				}
				if ( exist ) continue;
				relationProperties.Add( p );
			}
			foreach ( EntityProperty prop in relationProperties ) {
				if ( !prop.PrimaryKey ) continue;
				bool exist = false;
				foreach ( ColumnMapping columnMapping in roleMapping.ColumnMappings ) {
					if ( columnMapping.Property == prop ) {
						// The existing mapping supplies the column, so the hidden ColumnObj cell
						// carries the exact object that later edits search for.
						dataTable.Rows.Add( GetDescriptionFromProperty( columnMapping.Property ), columnMapping.Property, GetDescriptionFromColumn( (StorageColumn) columnMapping.Column ), columnMapping.Column );
						exist = true;
						break;
					}
				}
				if ( exist == false ) {
					dataTable.Rows.Add( GetDescriptionFromProperty( prop ), prop, "(None)", null );
				}
			}
			dgRolesMappings.DataSource = dataTable;
		}

		/// <summary>
		/// The parameter shadows the field; passing null just clears the rows. Only nullable
		/// columns of the parent's storage entity are offered. The operator text is always the
		/// IsNotNull name. A trailing "&lt;Add a Condition&gt;" row with no ConditionMapping is the
		/// entry point for new conditions.
		/// </summary>
		private void InitConditionsGridView(EntityAssociation association) {
			if ( dgwConditions.DataSource != null ) {
				(dgwConditions.DataSource as DataTable).Rows.Clear();
			}
			if ( association == null ) return;
			(dgwConditions.Columns["clConditionColumn"] as DataGridViewComboBoxColumn).Items.Clear();
			foreach (StorageColumn col in association.AssociationMapping.Parent.StorageEntity.Columns) {
				if ( col.Nullable ) {
					(dgwConditions.Columns["clConditionColumn"] as DataGridViewComboBoxColumn).Items.Add(col.Name);
				}
			}
			(dgwConditions.Columns["clConditionColumn"] as DataGridViewComboBoxColumn).Items.Add( AddNewCondition );
			DataTable dataTable = new DataTable();
			dataTable.Columns.AddRange( new DataColumn[] {
                                                            new DataColumn("Column", typeof(string)),
                                                            new DataColumn("Operator", typeof(string)),
                                                            new DataColumn("ConditionMapping", typeof(ConditionMapping))
                                                        });
			foreach ( ConditionMapping condition in association.AssociationMapping.Conditions ) {
				dataTable.Rows.Add( condition.Column.Name, Enum.GetName( typeof( MappingConditionType ), MappingConditionType.IsNotNull ), condition );
			}
			dataTable.Rows.Add( AddNewCondition, Enum.GetName( typeof( MappingConditionType ), MappingConditionType.IsNotNull ) );
			dgwConditions.DataSource = dataTable;
		}
		#region Events Handling (include their util methods)
		/// <summary>
		/// Only clColumn is editable, because every other column is read-only or hidden, so the
		/// editor shown here is a combo box editing control.
		/// </summary>
		private void dgRolesMappings_EditingControlShowing( object sender, DataGridViewEditingControlShowingEventArgs e ) {
			(e.Control as DataGridViewComboBoxEditingControl).SelectedValueChanged += new EventHandler( dgRolesMappingsEditingControl_SelectedValueChanged );
		}

		/// <summary>
		/// Acts only when the picked string differs from the cell's text. "(None)" in the cell
		/// means there is no mapping yet, so picking a real column adds one. Otherwise the mapping
		/// matching the old column and property is either retargeted or, when "(None)" is picked,
		/// removed.
		/// </summary>
		private void dgRolesMappingsEditingControl_SelectedValueChanged( object sender, EventArgs e ) {
			if ( sender is DataGridViewComboBoxEditingControl == false ) return;
			if ( (sender as DataGridViewComboBoxEditingControl).SelectedItem == null ) return;
			if ( dgRolesMappings.CurrentRow == null ) return;
			if ( dgRolesMappings.CurrentRow.Cells["clColumn"].Value.ToString() != ((DataGridViewComboBoxEditingControl) sender).SelectedItem as string ) {
				string selectedColumnDesc = ((DataGridViewComboBoxEditingControl) sender).SelectedItem as string;
				// "(None)" resolves to null through storageColumns, which is what selects the
				// add/remove branches below.
				StorageColumn selectedColumn = storageColumns[selectedColumnDesc];
				EntityProperty property = dgRolesMappings.CurrentRow.Cells["clPropertyObj"].Value as EntityProperty;
				EntityDeveloper.EntityFramework.Mapping.RoleMapping role = lsbRoles.SelectedItem as EntityDeveloper.EntityFramework.Mapping.RoleMapping;
				if ( property == null ) return;
				if ( lsbRoles.SelectedItem == null ) return;
				if ( lsbRoles.SelectedItem is EntityDeveloper.EntityFramework.Mapping.RoleMapping == false ) return;
				if ( dgRolesMappings.CurrentRow.Cells["clColumn"].Value.ToString() == "(None)" ) {
					if ( selectedColumn != null ) {
						role.ColumnMappings.Add( new ColumnMapping(selectedColumn, property) );
						// Both the visible text and the hidden ColumnObj cell are updated so the
						// next change can find this mapping by its old column.
						dgRolesMappings.CurrentRow.Cells["clColumn"].Value = selectedColumnDesc;
						dgRolesMappings.CurrentRow.Cells["clColumnObj"].Value = selectedColumn;
					}
				} else {
					StorageColumn oldStorageColumn = dgRolesMappings.CurrentRow.Cells["clColumnObj"].Value as StorageColumn;
					ColumnMapping mappings = null;
					foreach ( ColumnMapping colMap in role.ColumnMappings ) {
						if ( colMap.Column == oldStorageColumn && colMap.Property == property ) {
							mappings = colMap;
							break;
						}
					}
					if ( mappings != null ) {
						if ( selectedColumn == null ) {
							role.ColumnMappings.Remove( mappings );
							dgRolesMappings.CurrentRow.Cells["clColumn"].Value = "(None)";
							dgRolesMappings.CurrentRow.Cells["clColumnObj"].Value = null;
						} else {
							mappings.Column = selectedColumn;
							dgRolesMappings.CurrentRow.Cells["clColumn"].Value = selectedColumnDesc;
							dgRolesMappings.CurrentRow.Cells["clColumnObj"].Value = selectedColumn;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sentinel text for the trailing placeholder row of the conditions grid.
		/// </summary>
		private const string AddNewCondition = "<Add a Condition>";

		/// <summary>
		/// The placeholder row cannot be deleted. For other rows, the row's ConditionMapping is
		/// removed from the association mapping, keeping the model in step with the grid.
		/// </summary>
		private void dgwConditions_UserDeletingRow( object sender, DataGridViewRowCancelEventArgs e ) {
			if ( e.Row == null ) return;
			if ( (string)e.Row.Cells["clConditionColumn"].Value == AddNewCondition ) {
				e.Cancel = true;
			}
			ConditionMapping condition = e.Row.Cells["clConditionMappingObj"].Value as ConditionMapping;
			if ( condition != null && association != null ) {
				association.AssociationMapping.Conditions.Remove( condition );
			}
		}

		/// <summary>
		/// Rebuilds the editor's items for each edit. Existing rows get "&lt;Delete&gt;" first.
		/// Then come nullable columns not yet used by any condition, plus the row's own column,
		/// which is also selected. For example, with nullable A and B and a condition on A, editing
		/// the A row lists &lt;Delete&gt;, A, B, and editing the placeholder lists only B.
		/// </summary>
		private void dgwConditions_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e) {
			if ( dgwConditions.CurrentRow == null ) return;
			if ( association == null ) return;
			if ( dgwConditions.CurrentCell.OwningColumn.Name != "clConditionColumn" ) return;
			(e.Control as DataGridViewComboBoxEditingControl).Items.Clear();
			string currentText = null;
			if ( dgwConditions.CurrentRow.Cells["clConditionColumn"].Value.ToString() != AddNewCondition ) {
				(e.Control as DataGridViewComboBoxEditingControl).Items.Add( Delete );
				currentText = dgwConditions.CurrentRow.Cells["clConditionColumn"].Value as string;
			}
			// Disable Columns already mapped with Condition
			foreach ( StorageColumn column in association.AssociationMapping.Parent.StorageEntity.Columns ) {
				bool exist = false;
				foreach ( ConditionMapping condition in association.AssociationMapping.Conditions ) {
					if ( condition.Column == column ) {
						exist = true;
						break;
					}
				}
				if ( !exist && column.Nullable)
					(e.Control as DataGridViewComboBoxEditingControl).Items.Add(column.Name);
				else if ( !string.IsNullOrEmpty(currentText) && column.Name == currentText ) {
					(e.Control as DataGridViewComboBoxEditingControl).Items.Add(column.Name);
					(e.Control as DataGridViewComboBoxEditingControl).SelectedItem = column.Name;
				}
			}
			(e.Control as DataGridViewComboBoxEditingControl).SelectedValueChanged += new EventHandler( dgwConditionsColumnsEditingControl_SelectedValueChanged );
		}

		/// <summary>
		/// Ignores repeats of the cell's current value. "&lt;Delete&gt;" removes the row's
		/// condition and its row. Otherwise the name is resolved to a column of the parent's
		/// storage entity, and unknown names are ignored.
		/// </summary>
		private void dgwConditionsColumnsEditingControl_SelectedValueChanged( object sender, EventArgs e ) {
			if ( dgwConditions.CurrentCell.OwningColumn.Name != "clConditionColumn" ) return;
			if ( sender is DataGridViewComboBoxEditingControl == false ) return;
			if ( (sender as DataGridViewComboBoxEditingControl).SelectedItem == null ) return;
			if ( dgwConditions.CurrentRow == null ) return;
			if ( dgwConditions.CurrentRow.Cells["clConditionColumn"].Value.ToString() == (sender as DataGridViewComboBoxEditingControl).SelectedItem as string ) return;
			if ( association == null ) return;
			string selectedColumnDesc = (sender as DataGridViewComboBoxEditingControl).SelectedItem as string;
			if ( selectedColumnDesc == Delete ) {
				(sender as DataGridViewComboBoxEditingControl).Items.Clear();
				ConditionMapping condition = dgwConditions.CurrentRow.Cells["clConditionMappingObj"].Value as ConditionMapping;
				if ( condition != null && association != null ) {
					association.AssociationMapping.Conditions.Remove( condition );
					dgwConditions.Rows.Remove( dgwConditions.CurrentRow );
				}
				return;
			}
			StorageColumn selectedColumn = null;
			foreach ( StorageColumn c in association.AssociationMapping.Parent.StorageEntity.Columns ) {
				if ( c.Name == selectedColumnDesc ) {
					selectedColumn = c;
					break;
				}
			}
			if ( selectedColumn == null ) return;
			// Filling the placeholder creates an IsNotNull condition and turns the row into a real
			// condition row. A fresh placeholder is then appended so one always stays at the end.
			if ( dgwConditions.CurrentRow.Cells["clConditionColumn"].Value.ToString() ==  AddNewCondition ) {
				// Add New Condition
				ConditionMapping newCondition = new ConditionMapping();
				newCondition.Column = selectedColumn;
				newCondition.ConditionType = MappingConditionType.IsNotNull;
				association.AssociationMapping.Conditions.Add( newCondition );

				dgwConditions.CurrentRow.Cells["clConditionColumn"].Value = selectedColumnDesc;
				dgwConditions.CurrentRow.Cells["clConditionOperator"].Value = Enum.GetName( typeof( MappingConditionType ), MappingConditionType.IsNotNull );
				dgwConditions.CurrentRow.Cells["clConditionMappingObj"].Value = newCondition;
				(dgwConditions.DataSource as DataTable).Rows.Add( AddNewCondition, Enum.GetName( typeof( MappingConditionType ), MappingConditionType.IsNotNull ) );
			} else {
				// Update Existing Condition
				ConditionMapping condition = dgwConditions.CurrentRow.Cells["clConditionMappingObj"].Value as ConditionMapping;
				if ( condition != null ) {
					dgwConditions.CurrentRow.Cells["clConditionColumn"].Value = selectedColumnDesc;
					condition.Column = selectedColumn;
				}
			}
			(sender as DataGridViewComboBoxEditingControl).Hide();
		}
		#endregion

		/// <summary>
		/// Whitespace-only text is emptied on focus, which through TextChanged re-enables default
		/// mapping.
		/// </summary>
		private void tbQueryView_Enter( object sender, EventArgs e ) {
			if ( tbQueryView.Text != string.Empty && tbQueryView.Text.Trim() == string.Empty ) {
				tbQueryView.Text = string.Empty;
			}
		}

		/// <summary>
		/// Any non-empty text, even whitespace, disables default mapping; this keeps the two ways
		/// of mapping exclusive while the user types.
		/// </summary>
		private void tbQueryView_TextChanged(object sender, EventArgs e) {
			if ( !string.IsNullOrEmpty( tbQueryView.Text ) ) {
				EnableDefaultMapping( false );
			} else {
				EnableDefaultMapping( true );
			}
		}

		/// <summary>
		/// Toggles the default-mapping controls. When disabling, the current cells are cleared so
		/// no grid edit stays open, and Control colors mark the area inactive, with Window colors
		/// restored on enable. The entity combo is disabled, but the role list is only recolored.
		/// </summary>
		private void EnableDefaultMapping(bool enabled) {
			dgRolesMappings.Enabled = enabled;
			dgwConditions.Enabled = enabled;
			this.clColumn.ReadOnly = !enabled;
			this.clConditionColumn.ReadOnly = !enabled;
			this.cbEntities.Enabled = enabled;
			if (!enabled) {
				dgRolesMappings.CurrentCell = null;
				dgwConditions.CurrentCell = null;
				this.lsbRoles.BackColor = SystemColors.Control;
				this.dgRolesMappings.BackgroundColor = SystemColors.Control;
				this.dgRolesMappings.RowsDefaultCellStyle.BackColor = SystemColors.Control;
				this.dgwConditions.BackgroundColor = SystemColors.Control;
				this.dgwConditions.RowsDefaultCellStyle.BackColor = SystemColors.Control;
				this.dgwConditions.DefaultCellStyle.SelectionBackColor = SystemColors.Control;
				this.dgwConditions.AlternatingRowsDefaultCellStyle.BackColor = SystemColors.Control;
			} else {
				this.lsbRoles.BackColor = SystemColors.Window;
				this.dgRolesMappings.BackgroundColor = SystemColors.Window;
				this.dgRolesMappings.RowsDefaultCellStyle.BackColor = SystemColors.Window;
				this.dgwConditions.BackgroundColor = SystemColors.Window;
				this.dgwConditions.RowsDefaultCellStyle.BackColor = SystemColors.Window;
				this.dgwConditions.DefaultCellStyle.SelectionBackColor = SystemColors.Window;
				this.dgwConditions.AlternatingRowsDefaultCellStyle.BackColor = SystemColors.Window;
			}
			this.lbConditions.Enabled = enabled;
			this.lbRolesMappings.Enabled = enabled;
			this.lbClasses.Enabled = enabled;
		}
	}
}
