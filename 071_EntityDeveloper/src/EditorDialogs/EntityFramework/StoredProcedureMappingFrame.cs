/*
 * Edits the insert, update and delete stored-procedure mappings of one entity class.
 * LoadEntityClass builds a dictionary from display strings to property mappings and fills the grid
 * combo columns from its keys. Selecting a command in lsbCommands sets _currentMapping and
 * rebuilds the procedure combo, which two checkboxes filter. Choosing a procedure writes it into
 * the mapping and rebuilds the parameter grid, the rows-affected combo and the result-binding
 * grid. Cell editors then write changes back to the argument and result objects held in hidden
 * grid columns. LoadEntityClass must run before the other handlers, since they dereference
 * _entityClass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Mapping;
using EntityDeveloper.Storage;
using Microsoft.Win32;
using Devart.Shell.ServiceManager;
using Property = EntityDeveloper.Property;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
	[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
	internal partial class StoredProcedureMappingFrame : BaseDialogFrame
	{
		/// <summary>
		/// Set by LoadEntityClass; its mappings, properties and model are read by nearly every
		/// other member.
		/// </summary>
		private EntityClass _entityClass;
		/// <summary>
		/// Mapping behind the command selected in lsbCommands, or null when nothing is selected;
		/// every edit handler checks it before writing.
		/// </summary>
		private EntityClassMethodMapping _currentMapping;
		/// <summary>
		/// Keys are the strings built by GetExternalMemberName, and the same strings are the items
		/// of the property combo columns, so a chosen cell value looks its mapping up here;
		/// "(None)" maps to null.
		/// </summary>
		private Dictionary<string, Mapping.PropertyMapping> _properties;
		/// <summary>
		/// Text of the trailing placeholder row in the result grid. Rows showing it carry no
		/// binding object, and their property cell is read-only.
		/// </summary>
		private const string _CAddResultBindingText = "<Add Result Binding>";
		/// <summary>
		/// Registry value names for the two filter checkboxes, read when the frame gets a parent
		/// and written when the dialog closes.
		/// </summary>
		const string _CHideMappedProcedures = "HideMappedProcedures";
		const string _CHideInappropriateProcedures = "HideInappropriateProcedures";

		public StoredProcedureMappingFrame() : base("Stored Procedure Mapping") {
			InitializeComponent();
			_properties = new Dictionary<string, Mapping.PropertyMapping>(10);
			_currentMapping = null;

			// The version combo column holds RowVersion enum names, so the RowVersion.ToString()
			// values put into argument rows match its items.
			clVersion.Items.AddRange(Enum.GetNames(typeof(RowVersion)));
		}

		public EntityClass GetEntityClass() {
			return _entityClass;
		}

		/// <summary>
		/// Fills the command list with the insert, update and delete mappings, then builds
		/// _properties from own, base and relation-key properties. It fills clProperty with every
		/// key and clResultProperty with the scalar ones.
		/// </summary>
		public void LoadEntityClass(EntityClass entityClass) {
			_entityClass = entityClass;
			clProperty.Items.Clear();
			clResultProperty.Items.Clear();
			lsbCommands.Items.Clear();
			lsbCommands.Items.Add(new MethodMappingItem(_entityClass.InsertMethodMapping));
			lsbCommands.Items.Add(new MethodMappingItem(_entityClass.UpdateMethodMapping));
			lsbCommands.Items.Add(new MethodMappingItem(_entityClass.DeleteMethodMapping));
			// "(None)" is the entry that unmaps a parameter or result column.
			_properties.Add("(None)", null);
			List<string> sortedNames = new List<string>();
			foreach (EntityDeveloper.EntityFramework.EntityProperty property in _entityClass.Properties) {
				AddProperties(property, new List<EntityDeveloper.Property>());
			}
			// When an own property repeats a base property's name, the error is shown and the
			// frame disabled. Returning here leaves the base properties unlisted and both combo
			// columns empty.
			foreach (Property baseProperty in _entityClass.BaseProperties) {
				foreach (Property derivedProperty in _entityClass.Properties) {
					if(derivedProperty.Name == baseProperty.Name) {
						Messages.ShowError(Windows.DialogOwner, string.Format("A member '{0}' cannot be defined in class '{1}'. It is defined in ancestor class '{2}'.",
							derivedProperty.Name, derivedProperty.ParentClass.Name, baseProperty.ParentClass.Name));
						Enabled = false;
						return;
					}
				}
			}
			foreach (EntityDeveloper.EntityFramework.EntityProperty property in _entityClass.BaseProperties) {
				AddProperties(property, new List<EntityDeveloper.Property>());
			}
			// Only generated relations whose multiplicity is not Many contribute. Each primary-key
			// property of the related class is added with the relation set, so its key carries the
			// relation name as prefix, for example "Customer.Id : " followed by the type.
			foreach (RelationProperty rProperty in _entityClass.RelationProperties) {
				if(rProperty.Generate && rProperty.Multiplicity != Multiplicity.Many) {
					foreach (EntityDeveloper.EntityFramework.EntityProperty property in rProperty.RelationClass.Properties) {
						if(property.PrimaryKey) {
							Mapping.PropertyMapping mapping = new Mapping.PropertyMapping(property);
							mapping.SetRelation(rProperty);

							_properties.Add(GetExternalMemberName(mapping), mapping);
						}
					}
				}
			}
			foreach (string str in _properties.Keys) {
				sortedNames.Add(str);
			}
			// Culture-sensitive string comparison, so the combo lists appear in alphabetical order
			// of their display strings.
			sortedNames.Sort(delegate(string a, string b) {
								 return a.CompareTo(b);
							 });
			foreach (string str in sortedNames) {
				clProperty.Items.Add(str);
				// Result columns cannot bind complex properties or relation keys, so those keys
				// are left out of clResultProperty. "(None)" goes into both lists.
				if (str != "(None)") {
					if (!_properties[str].GetProperty().IsComplexParent &&
						!_properties[str].GetProperty().IsComplexType &&
						_properties[str].GetRelation() == null) {
						clResultProperty.Items.Add(str);
					}
				}
				else {
					clResultProperty.Items.Add(str);
				}
			}
			// Selecting the insert command, through lsbCommands_SelectedIndexChanged when it is
			// subscribed, sets _currentMapping and fills the procedure combo.
			lsbCommands.SelectedIndex = 0;
		}

		/// <summary>
		/// Recreates the three list items so their text reflects a newly chosen function, then
		/// restores the previous selection by behavior. Detaching the handler keeps Clear and the
		/// reselection from resetting _currentMapping or rebuilding cbMethod while cbMethod's own
		/// handler is still running.
		/// </summary>
		private void UpdateCommandItemsListBox() 
		{
			// With no selection, Insert is restored as the default.
			ClassMethodMappingBehavior selected = lsbCommands.SelectedItem != null ? ((MethodMappingItem)lsbCommands.SelectedItem).Mapping.Behavior : ClassMethodMappingBehavior.Insert;
			lsbCommands.SelectedIndexChanged -= new EventHandler(lsbCommands_SelectedIndexChanged); 

			lsbCommands.Items.Clear();
			lsbCommands.Items.Add(new MethodMappingItem(_entityClass.InsertMethodMapping));
			lsbCommands.Items.Add(new MethodMappingItem(_entityClass.UpdateMethodMapping));
			lsbCommands.Items.Add(new MethodMappingItem(_entityClass.DeleteMethodMapping));

			SelectBehavior(selected);

			lsbCommands.SelectedIndexChanged += new EventHandler(lsbCommands_SelectedIndexChanged);
		}

		/// <summary>
		/// Recursively flattens a property into _properties. A scalar property becomes one mapping
		/// whose related properties are the complex-type path leading to it. A complex property is
		/// appended to the path, and each member is recursed with its own copy, so sibling members
		/// do not share one list. For example, complex Address with member City yields the key
		/// "Address.City : " plus City's type.
		/// </summary>
		private void AddProperties(Property property, List<Property> parentProperties) {
			if (property == null) {
				return;
			}

			if (!property.IsComplexType) {
				Mapping.PropertyMapping mp = new Mapping.PropertyMapping(property);
				mp.GetRelatedProperties().AddRange(parentProperties);
				_properties.Add(GetExternalMemberName(mp), mp);
			}
			else {
				parentProperties.Add(property);
				// Assumes a complex property's Type is an EntityComplexType; the cast throws
				// otherwise.
				foreach (Property cplxProperty in ((EntityComplexType) property.Type).Properties) {
					AddProperties(cplxProperty, new List<Property>(parentProperties));
				}
			}
		}
		
		/// <summary>
		/// Selects the first list item whose mapping has the given behavior; when none matches, the
		/// selection stays as it was.
		/// </summary>
		public void SelectBehavior(ClassMethodMappingBehavior behavior) {
			foreach (MethodMappingItem mm in lsbCommands.Items) {
				if (mm.Mapping.Behavior == behavior) {
					lsbCommands.SelectedItem = mm;
					return;
				}
			}
		}

		private void lsbCommands_SelectedIndexChanged(object sender, EventArgs e) {
            if (lsbCommands.SelectedItem == null) {
                _currentMapping = null;
                return;
            } else {
                _currentMapping = ((MethodMappingItem)lsbCommands.SelectedItem).Mapping;
            }
            // Rebuilding the procedure list selects the mapping's current function, which lets
            // cbMethod_SelectedValueChanged refill the grids.
            UpdateStoredProceduresToItem();
        }

		/// <summary>
		/// Applies the chosen procedure to the current mapping and refreshes the dependent
		/// controls. With a real function, the grids are enabled; Delete has no result bindings, so
		/// its result grid is emptied and disabled. Choosing the empty item clears the function,
		/// rows-affected parameter and results, and empties and disables every grid.
		/// </summary>
		private void cbMethod_SelectedValueChanged(object sender, EventArgs e) {
			if (cbMethod.SelectedItem != null) {
				FunctionItem selecteditem = (FunctionItem)cbMethod.SelectedItem;
				if (selecteditem.GetFunction() != null && _currentMapping != null) {
					dgParametersMapping.Enabled = true;
					lbRowsAffectedParameter.Enabled = true;
					cbRowsAffectedParameter.Enabled = true;
					if (_currentMapping.Behavior != ClassMethodMappingBehavior.Delete) {
						dgResultColumnMapping.Enabled = true;
						lbResult.Enabled = true;
					}
					else {
						if (dgResultColumnMapping.DataSource != null) {
							((DataTable)dgResultColumnMapping.DataSource).Rows.Clear();
						}
						dgResultColumnMapping.Enabled = false;
						lbResult.Enabled = false;
					}

					// Resetting happens only when the function actually changes, so reselecting
					// the same procedure keeps the argument and result edits already made.
					if (_currentMapping.Function != selecteditem.GetFunction()) {
						_currentMapping.Function = selecteditem.GetFunction();
						_currentMapping.RowsAffectedParameter = null;
						_currentMapping.MapArguments();
						_currentMapping.ResultBindings.Clear();
					}

					UpdateParameterMappings(_currentMapping);
					UpdateRowsAffectedParameters(_currentMapping);

					// Result bindings are rebuilt only for Insert and Update.
					if (_currentMapping.Behavior != ClassMethodMappingBehavior.Delete) {
						UpdateResultColumnMappings(_currentMapping);
					}
				}
				else {
					if (_currentMapping != null) {
						_currentMapping.Function = null;
						_currentMapping.RowsAffectedParameter = null;
						_currentMapping.MapArguments();
						if(_currentMapping.ResultBindings.Count > 0) {
							_currentMapping.ResultBindings.Clear();
						}
					}
					
					dgParametersMapping.Enabled = false;
					lbRowsAffectedParameter.Enabled = false;
					cbRowsAffectedParameter.Enabled = false;
					dgResultColumnMapping.Enabled = false;
					lbResult.Enabled = false;
					if(dgParametersMapping.DataSource != null) {
						((DataTable)dgParametersMapping.DataSource).Rows.Clear();
					}
					cbRowsAffectedParameter.Items.Clear();
					if(dgResultColumnMapping.DataSource != null) {
						((DataTable)dgResultColumnMapping.DataSource).Rows.Clear();
					}
				}
			}
			// The list box items show the mapped function, so they are recreated after any change;
			// BeginUpdate and EndUpdate suppress redraws while that happens.
			lsbCommands.BeginUpdate();
			UpdateCommandItemsListBox();
			lsbCommands.EndUpdate();
		}

        /// <summary>
        /// Reads the editor's non-public PropertyStore through reflection and, when no popup size
        /// is stored yet, sets one that is as wide as the editor and 200 pixels high. GetProperty
        /// returns null, and this throws, if the library has no such member.
        /// </summary>
        private void comboPopupEdit1_QueryPopUp(object sender, CancelEventArgs e)
        {
            var comboBox = (DevExpress.XtraEditors.ComboBoxEdit)sender;

            var repositoryItemPropertyInfo = typeof(RepositoryItem).GetField("_propertyStore", BindingFlags.Instance | BindingFlags.NonPublic);
            var propertyStore = (System.Collections.Specialized.HybridDictionary)typeof(RepositoryItem).GetProperty("PropertyStore", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(comboBox.Properties, null);

            if (propertyStore["ComboPopupSize"] == null)
                propertyStore["ComboPopupSize"] = new Size(comboBox.Size.Width, 200);
        }

    	private string GetDisplayName(StorageParameter parameter)
    	{
    		return parameter.Name + " : " + parameter.Type;
    	}

		/// <summary>
		/// Builds the display string that keys _properties. A complex-type path takes precedence
		/// over a relation prefix, and each path element adds its name and a dot. For example, path
		/// Address plus property City gives "Address.City : " and City's type. A null mapping or
		/// property gives "(None)".
		/// </summary>
		private string GetExternalMemberName(Mapping.PropertyMapping prop)
		{
            if (prop == null || prop.GetProperty() == null)
            {
                return "(None)";
            }

			string parents = String.Empty;
            if (prop.GetRelatedProperties() != null && prop.GetRelatedProperties().Count > 0)
            {
				foreach (Property entprop in prop.GetRelatedProperties()) {
					parents += entprop.Name + ".";
				}
            }
			else if (prop.GetRelation() != null) {
				parents += prop.GetRelation().Name + ".";
			}
			return parents + prop.GetProperty().Name + " : " + prop.GetProperty().Type;
		}

		/// <summary>
		/// Builds a new table with one row per argument mapping. The ArgumentMappingObj column
		/// carries the argument object itself, so the edit handlers can reach it from the row.
		/// </summary>
		private void UpdateParameterMappings(EntityClassMethodMapping mapping)
		{
			if (mapping == null || mapping.Function == null) {
				if(dgParametersMapping.DataSource != null) {
					((DataTable)dgParametersMapping.DataSource).Rows.Clear();
				}
				return;
			}

			DataTable source = new DataTable();
			source.Columns.AddRange(new DataColumn[]
			                        {
			                        	new DataColumn("Parameter", typeof (string)),
			                        	new DataColumn("Property", typeof (string)),
			                        	new DataColumn("Version", typeof (string)),
			                        	new DataColumn("ArgumentMappingObj", typeof (EntityFuctionMappingArgument))
			                        });
			foreach (EntityFuctionMappingArgument argMap in mapping.ArgumentMappings)
			{
				string propName = GetExternalMemberName(argMap.CreateMapping());

				// An argument whose bound member has no key in _properties is shown as "(None)",
				// and its bindings are cleared so the model agrees with the grid.
				if(_properties.Keys.Contains(propName))
                {
					source.Rows.Add(new object[] { GetDisplayName(argMap.Parameter) , propName, argMap.RowVersion.ToString(), argMap});
				}
				else {
					source.Rows.Add(new object[] { GetDisplayName(argMap.Parameter), "(None)", argMap.RowVersion.ToString(), argMap });
					argMap.Property = null;
					argMap.RelationProperty = null;
					argMap.ParentProperties.Clear();
				}
			}
			dgParametersMapping.DataSource = source;
		}


		/// <summary>
		/// Lists "(None)" and every parameter whose direction is not Input, then selects the
		/// mapping's stored parameter by name. With no function, the combo is left empty.
		/// </summary>
		private void UpdateRowsAffectedParameters(EntityClassMethodMapping mapping) {
			cbRowsAffectedParameter.Items.Clear();
			if (mapping == null || mapping.Function == null) {
				return;
			}
			cbRowsAffectedParameter.Items.Add("(None)");
			foreach (StorageParameter parameter in mapping.Function.Parameters) {
				if (parameter.Direction != ParameterDirection.Input) {
					cbRowsAffectedParameter.Items.Add(parameter.Name);
				}
			}
			if (mapping.RowsAffectedParameter != null) {
				cbRowsAffectedParameter.SelectedItem = mapping.RowsAffectedParameter.Name;
			}
			else {
				cbRowsAffectedParameter.SelectedItem = "(None)";
			}
		}

		/// <summary>
		/// Builds one row per result binding, with the binding object in a hidden column, and
		/// appends the placeholder row whose property and object are null.
		/// </summary>
		private void UpdateResultColumnMappings(EntityClassMethodMapping mapping)
		{
            if (mapping == null || mapping.Function == null)
            {
				if (dgResultColumnMapping.DataSource != null) {
					((DataTable)dgResultColumnMapping.DataSource).Rows.Clear();
				}
				return;
			}

			DataTable source = new DataTable();
			source.Columns.AddRange(new DataColumn[]
			                        	{
			                        		new DataColumn("Column", typeof (string)),
			                        		new DataColumn("Property", typeof (string)),
			                        		new DataColumn("ResultColumnMappingObj", typeof (EntityClassMethodMappingResult))
			                        	});

			foreach (EntityClassMethodMappingResult result in mapping.ResultBindings)
			{
				source.Rows.Add(new object[]
									{
										result.ColumnName,
										GetExternalMemberName(result.CreateMapping()),
										result
									});
			}

			// Renaming the placeholder row's column text and then choosing a property turns it
			// into a new binding in ResultBindings_SelectedValueChanged handling below.
			source.Rows.Add(new object[]
			                	{
			                		_CAddResultBindingText, null, null
			                	});

			dgResultColumnMapping.DataSource = source;
		}
	

		/// <summary>
		/// Hooks the editing combo of the property or version column so that a selection is written
		/// to the argument at once. The handlers compare the cell's value with the selection, so
		/// they act only when the selection differs from what the cell already holds.
		/// </summary>
		private void dgParametersMapping_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs dataGridViewEditingControlShowingEventArgs) {
			if (dgParametersMapping.CurrentRow != null && _currentMapping != null) {
				if (dgParametersMapping.CurrentCell.OwningColumn.Name == "clProperty") {
					((DataGridViewComboBoxEditingControl)dataGridViewEditingControlShowingEventArgs.Control).SelectedValueChanged +=
						new EventHandler(ArgumentMappingPropertyColumnCellEditor_SelectedValueChanged);
				} else if( dgParametersMapping.CurrentCell.OwningColumn.Name == "clVersion" ) {
                    ((DataGridViewComboBoxEditingControl)dataGridViewEditingControlShowingEventArgs.Control).SelectedValueChanged +=
						new EventHandler(ArgumentMappingRowVersionColumnCellEditor_SelectedValueChanged);
				}
			}
		}
		
		/// <summary>
		/// Writes the chosen member into the row's argument: the property, its complex-type path
		/// and its relation. Choosing "(None)" clears all three and resets the version to Original,
		/// because the version cell becomes read-only for "(None)" rows.
		/// </summary>
		private void ArgumentMappingPropertyColumnCellEditor_SelectedValueChanged(object sender, EventArgs args) {
			if (dgParametersMapping.CurrentCell.OwningColumn.Name == "clProperty" &&
			    sender is DataGridViewComboBoxEditingControl &&
			    ((DataGridViewComboBoxEditingControl) sender).SelectedItem != null &&
                dgParametersMapping.CurrentRow != null &&
                dgParametersMapping.CurrentRow.Cells["clProperty"].Value.ToString() != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem &&
			    _currentMapping != null) {

				string selected = ((DataGridViewComboBoxEditingControl) sender).SelectedItem as string;
				if (selected == null) {
					return;
				}

				// The combo items come from _properties' keys, so the lookup finds the selection;
				// "(None)" yields null.
				Mapping.PropertyMapping mappingProperty = _properties[selected];
				EntityFuctionMappingArgument mappingArgument =
					dgParametersMapping.CurrentRow.Cells["clArgumentMappingObj"].Value as EntityFuctionMappingArgument;
				
				if (mappingArgument != null) {
					if(mappingProperty != null) {
                    mappingArgument.Property = mappingProperty.GetProperty();
                    mappingArgument.ParentProperties.Clear();
                    foreach (Property parent in mappingProperty.GetRelatedProperties()) {
                        mappingArgument.ParentProperties.Add(parent);
                    }
                    mappingArgument.RelationProperty = mappingProperty.GetRelation();
					dgParametersMapping.CurrentRow.Cells["clProperty"].Value = (object)selected;
                }
                else {
                    mappingArgument.Property = null;
                    mappingArgument.ParentProperties.Clear();
                    mappingArgument.RelationProperty = null;
					dgParametersMapping.CurrentRow.Cells["clProperty"].Value = (object)"(None)";
                    mappingArgument.RowVersion = RowVersion.Original;
					dgParametersMapping.CurrentRow.Cells["clVersion"].Value = (object)RowVersion.Original.ToString();
                }
			}
			}
		}

        /// <summary>
        /// Parses the chosen enum name back into RowVersion on the row's argument and mirrors it in
        /// the cell.
        /// </summary>
        private void ArgumentMappingRowVersionColumnCellEditor_SelectedValueChanged(object sender, EventArgs args) {
            if (dgParametersMapping.CurrentCell.OwningColumn.Name == "clVersion" &&
                sender is DataGridViewComboBoxEditingControl &&
                ((DataGridViewComboBoxEditingControl) sender).SelectedItem != null &&
                dgParametersMapping.CurrentRow != null &&
                dgParametersMapping.CurrentRow.Cells["clVersion"].Value.ToString() != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem &&
                _currentMapping != null) {

                string selected = ((DataGridViewComboBoxEditingControl) sender).SelectedItem as string;
                if (selected == null) {
                    return;
                }

                EntityFuctionMappingArgument mappingArgument =
                    dgParametersMapping.CurrentRow.Cells["clArgumentMappingObj"].Value as EntityFuctionMappingArgument;

                if (mappingArgument != null) {
                    mappingArgument.RowVersion = (RowVersion)Enum.Parse(typeof (RowVersion), selected);
					dgParametersMapping.CurrentRow.Cells["clVersion"].Value = selected;
                }
            }
        }

		/// <summary>
		/// "(None)" clears the rows-affected parameter. Otherwise the parameter with the selected
		/// name is stored; with no match, the mapping is left unchanged.
		/// </summary>
		private void cbRowsAffectedParameter_SelectedValueChanged(object sender, EventArgs e) {
			if (_currentMapping != null && _currentMapping.Function != null) {
				if ((string)cbRowsAffectedParameter.SelectedItem == "(None)") {
					_currentMapping.RowsAffectedParameter = null;
					return;
				}
				foreach (StorageParameter parameter in _currentMapping.Function.Parameters) {
					if (parameter.Name == (string)cbRowsAffectedParameter.SelectedItem) {
						_currentMapping.RowsAffectedParameter = parameter;
						return;
					}
				}
			}
		}

		/// <summary>
		/// The version cell is editable only on rows of an Update mapping that are bound to a
		/// member. For example, a "(None)" row or any row of an Insert mapping is read-only.
		/// </summary>
		private void dataGridView1_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e) {
			DataGridViewRow row = dgParametersMapping.Rows[e.RowIndex];
			if (row != null) {
                if ((string)row.Cells["clProperty"].Value == "(None)" || (_currentMapping != null && _currentMapping.Behavior != ClassMethodMappingBehavior.Update)) {
					row.Cells["clVersion"].ReadOnly = true;
				} else {
					row.Cells["clVersion"].ReadOnly = false;
				}
			}
		}

		/// <summary>
		/// The placeholder row's property cell is read-only, so a column name must be typed before
		/// a property can be chosen.
		/// </summary>
		private void dgResultColumnMapping_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e) {
			DataGridViewRow row = dgResultColumnMapping.Rows[e.RowIndex];
			if (row != null) {
				if ((string)row.Cells["clResultColumn"].Value == _CAddResultBindingText) {
					row.Cells["clResultProperty"].ReadOnly = true;
				} else {
					row.Cells["clResultProperty"].ReadOnly = false;
				}
			}
		}

		/// <summary>
		/// Hooks the property combo of the result grid so that choosing a member updates or creates
		/// a binding at once.
		/// </summary>
		private void dgResultColumnMapping_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs dataGridViewEditingControlShowingEventArgs) {
			if (dgResultColumnMapping.CurrentRow != null && _currentMapping != null &&
				dgResultColumnMapping.CurrentCell.OwningColumn.Name == "clResultProperty"
			) {
				((DataGridViewComboBoxEditingControl)dataGridViewEditingControlShowingEventArgs.Control).SelectedValueChanged +=
					new EventHandler(ResultBindingPropertyColumnCellEditor_SelectedValueChanged);
			}
		}

		/// <summary>
		/// Handles three cases. A row with a binding gets its property and complex-type path
		/// replaced. A row without one gets a new binding, named from the row's column text, added
		/// to ResultBindings and stored in the hidden cell; a fresh placeholder row is then
		/// appended. Choosing "(None)" on a non-placeholder row with a binding removes both the
		/// binding and the row.
		/// </summary>
		private void ResultBindingPropertyColumnCellEditor_SelectedValueChanged(object sender, EventArgs e) {
			if (dgResultColumnMapping.CurrentCell.OwningColumn.Name == "clResultProperty" &&
				sender is DataGridViewComboBoxEditingControl &&
				((DataGridViewComboBoxEditingControl) sender).SelectedItem != null &&
				dgResultColumnMapping.CurrentRow != null &&
				dgResultColumnMapping.CurrentRow.Cells["clResultProperty"].Value.ToString() != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem &&
				_currentMapping != null
			) {
				string selected = ((DataGridViewComboBoxEditingControl) sender).SelectedItem as string;
				if(selected == null) {
					return;
				}

				Mapping.PropertyMapping mappingProperty = _properties[selected];
				EntityClassMethodMappingResult mappingResult =
					dgResultColumnMapping.CurrentRow.Cells["clResultColumnMapping"].Value as EntityClassMethodMappingResult;

				if (mappingProperty != null) {
					if (mappingResult != null) {
						mappingResult.Property = mappingProperty.GetProperty();
						mappingResult.ParentProperties.Clear();
						foreach (Property parent in mappingProperty.GetRelatedProperties()) {
							mappingResult.ParentProperties.Add(parent);
						}
						dgResultColumnMapping.CurrentRow.Cells["clResultProperty"].Value = (object)selected;
					}
					else {
						mappingResult = new EntityClassMethodMappingResult(
							dgResultColumnMapping.CurrentRow.Cells["clResultColumn"].Value as string,
							mappingProperty.GetProperty());
                    
						foreach (Property parent in mappingProperty.GetRelatedProperties()) {
							mappingResult.ParentProperties.Add(parent);
						}
                    
						_currentMapping.ResultBindings.Add(mappingResult);
						dgResultColumnMapping.CurrentRow.Cells["clResultProperty"].Value = (object) selected;
						dgResultColumnMapping.CurrentRow.Cells["clResultColumnMapping"].Value = (object) mappingResult;

						if(dgResultColumnMapping.DataSource != null) {
							((DataTable)dgResultColumnMapping.DataSource).Rows.Add(new object[] { _CAddResultBindingText, null, null});
						}
					}
				}
				else {
					if ((string)dgResultColumnMapping.CurrentRow.Cells["clResultColumn"].Value != _CAddResultBindingText &&
					    mappingResult != null) {
						_currentMapping.ResultBindings.Remove(mappingResult);
						dgResultColumnMapping.Rows.Remove(dgResultColumnMapping.CurrentRow);
					}
				}
			}
		}

		/// <summary>
		/// Reacts to column-name edits. Emptying a name or typing the placeholder text deletes a
		/// bound row and its binding, or restores the placeholder text when the row has none. Any
		/// other name renames the current row's binding.
		/// </summary>
		private void dgResultColumnMapping_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
			if(e.RowIndex >= 0) {
				DataGridViewRow row = dgResultColumnMapping.Rows[e.RowIndex];
				string newColumnName = row.Cells["clResultColumn"].Value as string;

				if(dgResultColumnMapping.Columns[e.ColumnIndex].Name == "clResultColumn")
				{
					if(string.IsNullOrEmpty(newColumnName) || newColumnName == _CAddResultBindingText) {
						EntityClassMethodMappingResult rsltMapping =
						dgResultColumnMapping.CurrentRow.Cells["clResultColumnMapping"].Value as EntityClassMethodMappingResult;
						if( rsltMapping == null) {
							row.Cells["clResultColumn"].Value = _CAddResultBindingText;
							return;
						}
						_currentMapping.ResultBindings.Remove(rsltMapping);
						dgResultColumnMapping.Rows.Remove(row);
					} else {
						EntityClassMethodMappingResult rsltMapping =
						dgResultColumnMapping.CurrentRow.Cells["clResultColumnMapping"].Value as EntityClassMethodMappingResult;
						if(rsltMapping != null) {
							rsltMapping.ColumnName = newColumnName;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Cancels deletion of the placeholder row and of rows without a binding object. The
		/// current row's binding is then passed to ResultBindings.Remove whenever a mapping is
		/// selected.
		/// </summary>
		private void dgResultColumnMapping_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e) {
			if (e.Row == null) {
				return;
			}
			EntityClassMethodMappingResult mappingResult
				= dgResultColumnMapping.CurrentRow.Cells["clResultColumnMapping"].Value as EntityClassMethodMappingResult;

			if ((string) e.Row.Cells["clResultColumn"].Value == _CAddResultBindingText || mappingResult == null) {
				e.Cancel = true;
			}

			if (_currentMapping != null) {
				_currentMapping.ResultBindings.Remove(mappingResult);
			}
		}

		/// <summary>
		/// Either filter checkbox rebuilds the procedure list for the current mapping.
		/// </summary>
		private void chkHideMappedProcedures_CheckedChanged(object sender, EventArgs e) {
			UpdateStoredProceduresToItem();
		}

		private void chkHideInappropriateProcedures_CheckedChanged(object sender, EventArgs e) {
			UpdateStoredProceduresToItem();
		}

		/// <summary>
		/// Refills the procedure combo with an empty entry followed by the non-composable functions
		/// that pass the filters, ordered by their text. It then selects the entry whose function
		/// equals the mapping's function. With no current mapping, the combo stays empty.
		/// </summary>
		private void UpdateStoredProceduresToItem()
		{
			cbMethod.Properties.Items.Clear();
            if (_currentMapping == null)
            {
				return;
			}

			cbMethod.Properties.BeginUpdate();

			cbMethod.Properties.Items.Add(new FunctionItem(null));
			// The foreach casts each ordered element to StorageFunction, so any element of another
			// type throws InvalidCastException.
			foreach (StorageFunction sp in _entityClass.Model.StorageModel.Functions.ToList<StorageFunctionBase>().OrderBy(x => x.ToString()).ToList<StorageFunctionBase>())
			{
				if(ConditionIsApplied(sp))
				{
					cbMethod.Properties.Items.Add(new FunctionItem(sp));
				}
			}

			cbMethod.Properties.EndUpdate();

			foreach(FunctionItem sp in cbMethod.Properties.Items)
			{
				if(sp.GetFunction() == _currentMapping.Function)
				{
					cbMethod.SelectedItem = sp;
					return;
				}
			}
		}

		/// <summary>
		/// Composable functions are never offered. The current mapping's function is offered even
		/// when a filter would hide it, so the existing selection can still be shown; otherwise
		/// each checked filter can exclude the function.
		/// </summary>
		private bool ConditionIsApplied(StorageFunction sp) 
		{
			if(sp.IsComposable) return false;
            if (_currentMapping.Function == sp) return true;
			if (chkHideMappedProcedures.Checked && IsMapped(sp)) return false;
			if (chkHideInappropriateProcedures.Checked && !DoesntInputunknowParameter(sp)) return false;
			return true;
		}

		/// <summary>
		/// Tests whether a procedure's signature fits the current command. At most one non-input
		/// parameter is allowed, and it must be an integer type. The count of input parameters must
		/// lie between the required minimum and the number of bound properties. Every required
		/// property type must then be matched by a distinct input parameter, excluded types may use
		/// up leftovers, and nothing may remain unmatched.
		/// </summary>
		private bool DoesntInputunknowParameter(StorageFunction method)
		{
            List<StorageParameterBase> parametersLeft = method.Parameters.Where(w => w.Direction != ParameterDirection.Input).ToList();
            List<StorageParameterBase> parametersRight = method.Parameters.Where(w => w.Direction == ParameterDirection.Input).ToList();

            if (parametersLeft.Count > 0)
            {
                if (parametersLeft.Count > 1)
                    return false;
                StorageParameter par = (StorageParameter)parametersLeft[0];
                // A parameter's primitive type is resolved through the manifest provider once and
                // cached on the parameter; an unresolved type rejects the procedure.
                if (par.StoragePrimitiveType == null)
                    par.StoragePrimitiveType = _entityClass.Model.ManifestProvider.GetEdmPrimitiveType(par.Type, par.Precision, par.Scale);
                if (par.StoragePrimitiveType == null)
                    return false;
                switch (par.StoragePrimitiveType.EntityDataType)
                {
                    case EntityDataType.Byte:
                    case EntityDataType.Int16:
                    case EntityDataType.Int32:
                    case EntityDataType.Int64:
                    case EntityDataType.SByte:
                        break;

                    default:
                        return false;
                }
            }

            // The keys of the mapping's property bindings, cast to EntityProperty, are the
            // properties the procedure may receive.
            List<EntityDeveloper.EntityFramework.EntityProperty> boundProperties = _currentMapping.GetPropertyBindings()
                .Select(s => (EntityDeveloper.EntityFramework.EntityProperty)s.Key).ToList();

		    List<EntityDeveloper.EntityFramework.EntityProperty> excludedProperties;
		    List<EntityDeveloper.EntityFramework.EntityProperty> candidateProperties;

		    int minimumParameters;

		    switch (_currentMapping.Behavior) {
		        // Insert need not pass store-generated properties; Update must also pass generated
		        // primary keys; Delete needs exactly the entity key, and any other bound property
		        // is optional.
		        case ClassMethodMappingBehavior.Insert: {
		        	excludedProperties = boundProperties
		        		.Where(x => x.StoreGeneratedPattern != StoreGeneratedPattern.None).ToList();
                    candidateProperties = boundProperties.Where(x => !excludedProperties.Contains(x)).ToList();
		            minimumParameters = boundProperties.Count - excludedProperties.Count;
		            break;
                }
		        case ClassMethodMappingBehavior.Update: {
                    excludedProperties = boundProperties.Where(x => x.StoreGeneratedPattern != StoreGeneratedPattern.None && !x.PrimaryKey).ToList();
		            candidateProperties = boundProperties.Where(x => !excludedProperties.Contains(x)).ToList();
		            minimumParameters = boundProperties.Count - excludedProperties.Count;
		            break;
		        }
		        case ClassMethodMappingBehavior.Delete: {
		            candidateProperties = _entityClass.EntityKey.Cast<EntityDeveloper.EntityFramework.EntityProperty>().ToList();
                    excludedProperties = boundProperties.Where(x => !candidateProperties.Contains(x)).ToList();
		            minimumParameters = candidateProperties.Count;
		            break;
		        }
		        default:
		            // Any behavior other than insert, update or delete is rejected.
		            throw new System.InvalidOperationException();
		    }

		    // For example, an Insert mapping with an identity Id and a Name bound has minimum 1
		    // and maximum 2, so one, or two, input parameters are accepted here.
		    if (parametersRight.Count < minimumParameters || parametersRight.Count > boundProperties.Count) {
				return false;
			}

            List<EntityDataType> typesToMap = candidateProperties.Select(GetMappingType).ToList();
            List<EntityDataType> typesToSkip = excludedProperties.Select(GetMappingType).ToList();

            List<EntityDataType> typeMap = new List<EntityDataType>(parametersRight.Count);
            // Input parameters whose type cannot be resolved are not added, so they take no part
            // in the type matching.
            foreach (StorageParameter par in parametersRight) {
                if( par.StoragePrimitiveType == null ) {
                    par.StoragePrimitiveType = _entityClass.Model.ManifestProvider.GetEdmPrimitiveType(par.Type, par.Precision, par.Scale);
                }
                if( par.StoragePrimitiveType != null )
                    typeMap.Add(GetMappingType(par.StoragePrimitiveType.EntityDataType));
            }

            // Continuing the example, inputs [String] match Name's String and leave nothing; Id's
            // Decimal finds no match among the skipped types, which is allowed, so the result is
            // true.
            foreach (EntityDataType type in typesToMap) {
		        int index = typeMap.IndexOf(type);
		        if(index < 0)
		            return false;
                typeMap.RemoveAt(index);
            }

            foreach (EntityDataType type in typesToSkip) {
                int index = typeMap.IndexOf(type);
                if (index >= 0)
                    typeMap.RemoveAt(index);
            }

            return (typeMap.Count == 0);
		}


        /// <summary>
        /// True when any model method uses the procedure, or when any class, including this one,
        /// uses it for insert, update or delete.
        /// </summary>
        private bool IsMapped(StorageFunction sp)
        {
            foreach (EntityDeveloper.EntityFramework.EntityMethod method in _entityClass.Model.Methods)
            {
                if (method.StorageProcedure == sp)
                    return true;
            }
            foreach (EntityDeveloper.EntityFramework.EntityClass mapping in _entityClass.Model.Classes)
            {
                if (mapping.InsertMethodMapping.Function == sp || mapping.UpdateMethodMapping.Function == sp || mapping.DeleteMethodMapping.Function == sp)
                    return true;
            }

            return false;
        }

	    /// <summary>
	    /// Uses the primitive type, or an enum's underlying type, before collapsing; any other
	    /// property type throws.
	    /// </summary>
	    private EntityDataType GetMappingType(EntityDeveloper.EntityFramework.EntityProperty property) {
            EntityDataType type;
            if( property.Type is EntityDataType )
                type = (EntityDataType)property.Type;
            else if( property.IsEnumType )
                type = ((EntityEnumType)property.Type).EntityUnderlyingDataType;
            else throw new InvalidOperationException(string.Format("Unexpected property type: {0}", property.Type.GetType().FullName));
            return GetMappingType(type);
		}
        /// <summary>
        /// Collapses every numeric type to Decimal, so an Int32 property matches a decimal
        /// parameter. Other types are compared as they are.
        /// </summary>
        private EntityDataType GetMappingType(EntityDataType propertyType) {
            switch (propertyType)
            {
                case EntityDataType.Byte:
                case EntityDataType.Decimal:
                case EntityDataType.Double:
                case EntityDataType.Int16:
                case EntityDataType.Int32:
                case EntityDataType.Int64:
                case EntityDataType.SByte:
                case EntityDataType.Single:
                    return EntityDataType.Decimal;
                default:
                    return propertyType;
            }
        }


        /// <summary>
        /// Once the frame has a parent, hooks the dialog's closing so the filter states get saved,
        /// then loads them from the registry key named after this control. A missing key or value
        /// leaves a box unchecked, and any nonzero integer checks it. Setting Checked rebuilds the
        /// procedure list, which returns early while no mapping is selected.
        /// </summary>
        private void StoredProcedureMappingFrame_ParentChanged(object sender, EventArgs args)
        {
            if (Parent == null)
                return;

            var frm = this.GetBaseDialog;
            if (frm != null)
            {
                frm.FormClosing += new FormClosingEventHandler(StoredProcedureMappingFrame_FormClosing);
            }

            RegistryKey regKey = EditorHelper.GetRegistryKeyIfExists(Name);
            if (regKey == null)
            {
                chkHideMappedProcedures.Checked = false;
                chkHideInappropriateProcedures.Checked = false;
                return;
            }

            object hideMapped = regKey.GetValue(_CHideMappedProcedures);
            if (hideMapped == null)
                chkHideMappedProcedures.Checked = false;
            else
                chkHideMappedProcedures.Checked = ((int)hideMapped == 0) ? false : true;

            hideMapped = regKey.GetValue(_CHideInappropriateProcedures);
            if (hideMapped == null)
                chkHideInappropriateProcedures.Checked = false;
            else
                chkHideInappropriateProcedures.Checked = ((int)hideMapped == 0) ? false : true;

            // With large fonts, the dialog is given a fixed minimum and starting size of 700 by
            // 600.
            if (StartupInfo.IsLargeFonts())
            {
                if (frm != null)
                {
                    frm.MinimumSize = new Size(700, 600);
                    frm.Size = new Size(700, 600);
                }
            }
        
        }

        /// <summary>
        /// Stores each filter checkbox as 1 or 0 under the same names that are read when the frame
        /// gets its parent.
        /// </summary>
        private void StoredProcedureMappingFrame_FormClosing(object sender, FormClosingEventArgs args)
        {
            RegistryKey regKey = EditorHelper.GetRegistryKey(Name);
            regKey.SetValue(_CHideMappedProcedures,chkHideMappedProcedures.Checked?1:0);
            regKey.SetValue(_CHideInappropriateProcedures, chkHideInappropriateProcedures.Checked?1:0);
        }
	}
}
