/*
 * Edits which model method an entity class uses for each of its Insert, Update and Delete
 * behaviors, which property receives the return value, and how each method argument maps to a
 * property and row version. Setting ModifiedClass fills the lookups and drop-downs and then
 * selects the first behavior. Each behavior change loads that class mapping into
 * currentClassMethodMapping and selects its method and return property. A method change resets the
 * mapping if the method differs and rebuilds the argument grid. Grid and return edits write
 * straight into the mapping objects, checked against the shared storageProperties lookup.
 * ModifiedClass must be set before CurrentBehavior, because the behavior handler dereferences
 * modifiedClass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using EntityDeveloper.EntityDAC.Designer;
using System.Linq;
using EntityDeveloper.EditorDialogs;

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
	internal partial class EntityDacMethodMappingFrame : BaseDialogFrame
    {
        private EntityClass modifiedClass = null;
        /// <summary>
        /// Mapping for the selected behavior, edited in place by every handler; null until a
        /// behavior has been chosen.
        /// </summary>
        private EntityClassMethodMapping currentClassMethodMapping = null;
        /// <summary>
        /// Keys are the "Name : Type" strings shown in both clProperty and cbReturn, so any string
        /// from either list can be looked up here; "(None)" maps to null.
        /// </summary>
        private Dictionary<string, EntityProperty> storageProperties;

        public EntityDacMethodMappingFrame()
            : base("Stored Procedure Mapping")
		{
            InitializeComponent();
            HelpKeyword = HelpKeywords.LinqConfigureBehavior;

            storageProperties = new Dictionary<string, EntityProperty>(10);
            currentClassMethodMapping = null;

            // Items are enum names, which lets CurrentBehavior parse the selection back with
            // Enum.Parse.
            cbBehavior.Items.AddRange(Enum.GetNames(typeof(ClassMethodMappingBehavior)));
            // These names match RowVersion.ToString(), which is what InitArgumentMappingsGridView
            // writes into the Version cells.
            clVersion.Items.AddRange(Enum.GetNames(typeof(RowVersion)));
        }

        #region Properties

        public EntityClass ModifiedClass
        {
            get { return modifiedClass; }
            // Set this only once: a second assignment would add "(None)" to storageProperties
            // again, and Dictionary.Add throws on a duplicate key.
            set
            {
                modifiedClass = value;
                this.clProperty.Items.Add("(None)");
                this.cbReturn.Items.Add("(None)");
                storageProperties.Add("(None)", null);

                List<Property> list = new List<Property>();
                list.AddRange(modifiedClass.AllProperties);
                // Sorted by name so both property lists appear alphabetically; the grid column
                // does not sort its items itself.
                list.Sort(delegate(Property p1, Property p2)
                {
                    return p1.Name.CompareTo(p2.Name);
                });

                string description;
                // The foreach casts each Property in the list to EntityProperty.
                foreach (EntityProperty p in list)
                {
                    // Add scalar properties only
                    if (!p.IsComplexType)
                    {
                        description = GetDescriptionFromProperty(p);
                        // Add unique property names only
                        if (!storageProperties.ContainsKey(description))
                        {
                            this.clProperty.Items.Add(description);
                            this.cbReturn.Items.Add(description);
                            storageProperties.Add(description, p);
                        }
                    }
                }

                // One item per model method plus a null item shown as "(None)"; cbMethod is
                // Sorted, so the order follows the items' ToString text.
                foreach (Method m in modifiedClass.Model.Methods)
                {
                    this.cbMethod.Items.Add(new MethodComboboxItem(m));
                }
                this.cbMethod.Items.Add(new MethodComboboxItem(null));


                // Selecting the first behavior raises cbBehavior_SelectedIndexChanged, which loads
                // that mapping into the controls.
                if (cbBehavior.Items.Count > 0)
                {
                    this.cbBehavior.SelectedItem = this.cbBehavior.Items[0];
                }
            }
        }

        public ClassMethodMappingBehavior CurrentBehavior
        {
            get
            {
                // With nothing selected the getter falls back to Insert.
                if (cbBehavior.SelectedItem == null)
                    return ClassMethodMappingBehavior.Insert;

                return (ClassMethodMappingBehavior)Enum.Parse(typeof(ClassMethodMappingBehavior),
                    cbBehavior.SelectedItem as string);
            }
            set
            {
                cbBehavior.SelectedItem = value.ToString();
            }
        }

        #endregion

        /// <summary>
        /// Loads the mapping for the chosen behavior into the method combo, the return combo and,
        /// through cbMethod_SelectedValueChanged, the grid.
        /// </summary>
        private void cbBehavior_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ( cbBehavior.SelectedItem != null )
            {
                // Clearing first makes the later selection always a change, so the method handler
                // runs even when the new mapping uses the same method. That handler does nothing
                // for a null selection, and it runs after currentClassMethodMapping has been
                // switched.
                cbMethod.SelectedItem = null;

                switch ( CurrentBehavior )
                {
                    case ClassMethodMappingBehavior.Insert:
                        currentClassMethodMapping = modifiedClass.InsertMethodMapping;
                        foreach ( MethodComboboxItem item in cbMethod.Items )
                        {
                            // A mapping with no method matches the "(None)" item, whose Method is
                            // null; selecting it clears the grid.
                            if ( item.Method == currentClassMethodMapping.Method )
                            {
                                cbMethod.SelectedItem = item;
                                break;
                            }
                        }
                        // Setting cbReturn raises cbReturn_SelectedValueChanged, which assigns the
                        // same ReturnProperty back after its duplicate check.
                        if (currentClassMethodMapping.ReturnProperty != null)
                            cbReturn.SelectedItem = GetDescriptionFromProperty(currentClassMethodMapping.ReturnProperty);
                        else
                            cbReturn.SelectedItem = "(None)";
                        break;
                    case ClassMethodMappingBehavior.Update:
                        currentClassMethodMapping = modifiedClass.UpdateMethodMapping;
                        foreach ( MethodComboboxItem item in cbMethod.Items )
                        {
                            if ( item.Method == currentClassMethodMapping.Method )
                            {
                                cbMethod.SelectedItem = item;
                                break;
                            }
                        }
                        if (currentClassMethodMapping.ReturnProperty != null)
                            cbReturn.SelectedItem = GetDescriptionFromProperty(currentClassMethodMapping.ReturnProperty);
                        else
                            cbReturn.SelectedItem = "(None)";
                        break;
                    case ClassMethodMappingBehavior.Delete:
                        currentClassMethodMapping = modifiedClass.DeleteMethodMapping;
                        foreach ( MethodComboboxItem item in cbMethod.Items )
                        {
                            if ( item.Method == currentClassMethodMapping.Method )
                            {
                                cbMethod.SelectedItem = item;
                                break;
                            }
                        }
                        if (currentClassMethodMapping.ReturnProperty != null)
                            cbReturn.SelectedItem = GetDescriptionFromProperty(currentClassMethodMapping.ReturnProperty);
                        else
                            cbReturn.SelectedItem = "(None)";
                        break;
                    // Any other behavior value leaves currentClassMethodMapping and the controls
                    // unchanged.
                    default:
                        break;
                }
            }
        }

        private void cbMethod_SelectedValueChanged(object sender, EventArgs e)
        {
            if ( cbMethod.SelectedItem != null )
            {
                MethodComboboxItem item = (MethodComboboxItem)cbMethod.SelectedItem;
                if ( item.Method != null && currentClassMethodMapping != null )
                {
                    // The return choice is available only for methods whose MethodType is not
                    // Query.
                    cbReturn.Enabled = item.Method.MethodType != MethodType.Query;
                    lbReturn.Enabled = item.Method.MethodType != MethodType.Query;

                    dgParametersMapping.Enabled = true;
                    // The mapping is reset only when a different method is chosen. Re-selecting
                    // the current method, as a behavior switch does, keeps its argument mappings
                    // and return property.
                    if ( currentClassMethodMapping.Method != item.Method )
                    {
                        currentClassMethodMapping.Method = item.Method;
                        // ReturnProperty is cleared before cbReturn is set to "(None)", so the
                        // handler that fires then simply stores null again.
                        currentClassMethodMapping.ReturnProperty = null;
                        currentClassMethodMapping.InitArgumentMappings();
                        cbReturn.SelectedItem = "(None)";
                    }
                    InitArgumentMappingsGridView(currentClassMethodMapping);
                }
                else
                {
                    // The "(None)" item or no mapping: the mapping loses its method, return
                    // property and arguments, and the return combo and grid are disabled.
                    if ( currentClassMethodMapping != null )
                    {
                        currentClassMethodMapping.Method = null;
                        currentClassMethodMapping.ReturnProperty = null;
                        currentClassMethodMapping.InitArgumentMappings();
                    }
                    cbReturn.Enabled = false;
                    lbReturn.Enabled = false;

                    dgParametersMapping.Enabled = false;
                    cbReturn.SelectedItem = "(None)";
                    // The grid's DataSource is only ever a DataTable built by
                    // InitArgumentMappingsGridView, which makes this cast hold.
                    if ( dgParametersMapping.DataSource != null )
                        ((DataTable)dgParametersMapping.DataSource).Rows.Clear();
                }
            }
        }

        private string GetDescriptionFromParameter(EntityMethodParameter p)
        {
            return p.Name + " : " + p.Type.ToString();
        }

        /// <summary>
        /// Produces the key used by storageProperties and the grid cells: the name, " : ", then the
        /// type's ToString(). A null property gives "(None)", matching the null entry.
        /// </summary>
        private string GetDescriptionFromProperty(EntityProperty p)
        {
            if (p == null)
                return "(None)";
            else
                return p.Name + " : " + p.Type.ToString();
        }

        /// <summary>
        /// Rebuilds the grid from scratch: one row per argument mapping, in the mapping's own
        /// order.
        /// </summary>
        private void InitArgumentMappingsGridView(EntityClassMethodMapping classMethodMapping)
        {
            if ( classMethodMapping == null || classMethodMapping.Method == null )
            {
                if ( dgParametersMapping.DataSource != null )
                    ((DataTable)dgParametersMapping.DataSource).Rows.Clear();
                return;
            }

            // The column names equal the DataPropertyName values of the designer columns, which
            // binds them. The hidden ArgumentMappingObj column holds the argument object that the
            // cell edit handlers update.
            DataTable dataTable = new DataTable();
            // Columns: Parameter, Property, Version, ArgumentMappingObj
            dataTable.Columns.AddRange( new DataColumn[] { 
                                                new DataColumn("Parameter", typeof(string)),
                                                new DataColumn("Property", typeof(string)),
                                                new DataColumn("Version", typeof(string)),
                                                new DataColumn("ArgumentMappingObj", typeof(EntityClassMethodMappingArgument)) } );

            foreach ( EntityClassMethodMappingArgument argMap in classMethodMapping.ArgumentMappings )
            {
                dataTable.Rows.Add(new object[]{this.GetDescriptionFromParameter(argMap.Parameter),
                                                  this.GetDescriptionFromProperty(argMap.Property),
                                                  argMap.RowVersion.ToString(),
                                                  argMap} );
            }
            dgParametersMapping.DataSource = dataTable;
        }

        /// <summary>
        /// Stores the chosen return property in the current mapping. "(None)" stores null and is
        /// never rejected.
        /// </summary>
        private void cbReturn_SelectedValueChanged(object sender, EventArgs e)
        {
            if ( cbReturn.SelectedItem != null )
            {
                string name = (string)cbReturn.SelectedItem;
                EntityProperty returnProperty = storageProperties[name];
                if ( currentClassMethodMapping != null )
                {
                    if ( returnProperty != null )
                    {
                        // A property is refused if any argument whose parameter direction is not
                        // Output already maps to it.
                        bool containsInMappings = currentClassMethodMapping.ArgumentMappings.Any(am => am.Property == returnProperty && am.Parameter.Direction != ParameterDirection.Output);
                        if ( containsInMappings )
                        {
                            // The previous selection is restored before throwing so the combo does
                            // not keep showing the refused property. That re-selection raises this
                            // handler again with the earlier value.
                            if ( currentClassMethodMapping.ReturnProperty == null )
                                cbReturn.SelectedItem = "(None)";
                            else
                                cbReturn.SelectedItem = this.GetDescriptionFromProperty(currentClassMethodMapping.ReturnProperty);
                            throw new EDApplicationException(String.Format("The '{0}' property is already mapped to one of the output parameters.",
                                                    returnProperty.Name));
                        }
                    }
                    currentClassMethodMapping.ReturnProperty = returnProperty;
                }
            }
        }

        /// <summary>
        /// Attaches a value-change handler to the combo editor of the Property or Version cell
        /// being edited. Both handlers check the current column and compare with the cell's stored
        /// value, so they act only on a real change in their own column.
        /// </summary>
        private void dgParametersMapping_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if ( dgParametersMapping.CurrentRow != null && currentClassMethodMapping != null )
            {
                if ( dgParametersMapping.CurrentCell.OwningColumn.Name == clProperty.Name )
                {
                    ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += new EventHandler(dgParametersMappingPropertyEditingControl_SelectedValueChanged);
                }
                else if ( dgParametersMapping.CurrentCell.OwningColumn.Name == clVersion.Name )
                {
                    ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += new EventHandler(dgParametersMappingVersionEditingControl_SelectedValueChanged);
                }
            }
        }

        /// <summary>
        /// Applies a Property cell choice to its argument mapping, writes the chosen string back
        /// into the cell, and raises errors for conflicting choices.
        /// </summary>
        private void dgParametersMappingPropertyEditingControl_SelectedValueChanged(object sender, EventArgs e)
        {
            if ( dgParametersMapping.CurrentCell.OwningColumn.Name == clProperty.Name && 
                sender is DataGridViewComboBoxEditingControl && 
                ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null && 
                dgParametersMapping.CurrentRow != null &&
                dgParametersMapping.CurrentRow.Cells[clProperty.Name].Value.ToString() != (string)(((DataGridViewComboBoxEditingControl)sender).SelectedItem) &&
                currentClassMethodMapping != null)
            {
                string propName = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;
                if ( propName == null )
                    return;
                EntityProperty newProp = storageProperties[propName];
                EntityClassMethodMappingArgument map = dgParametersMapping.CurrentRow.Cells["clArgumentMappingObj"].Value as EntityClassMethodMappingArgument;
                // Duplicate checks apply only to arguments whose parameter is not Output: the
                // property may not already be the return property or belong to another such
                // argument.
                if ( newProp != null && map.Parameter.Direction != ParameterDirection.Output)
                {
                    if ( currentClassMethodMapping.ReturnProperty == newProp )
                    {
                        ((DataGridViewComboBoxEditingControl)sender).Hide();
                        throw new EDApplicationException(String.Format("The '{0}' property is already mapped as a return property for the method.",
                                                    newProp.Name));
                    }

                    bool containsInMappings = currentClassMethodMapping.ArgumentMappings.Any(am => am != map && am.Property == newProp && am.Parameter.Direction != ParameterDirection.Output);

                    if ( containsInMappings )
                    {
                        ((DataGridViewComboBoxEditingControl)sender).Hide();
                        throw new EDApplicationException(String.Format("The '{0}' property is already mapped to one of the output parameters.",
                                                        newProp.Name));
                    }
                }

                if ( newProp != null )
                {
                    map.Property = newProp;
                    dgParametersMapping.CurrentRow.Cells[clProperty.Name].Value = propName;
                }
                else
                {
                    // Choosing "(None)" also resets the argument's row version to Default, in the
                    // mapping object and in the Version cell.
                    map.Property = newProp;
                    dgParametersMapping.CurrentRow.Cells[clProperty.Name].Value = "(None)";
                    map.RowVersion = RowVersion.Default;
                    dgParametersMapping.CurrentRow.Cells[clVersion.Name].Value = RowVersion.Default.ToString();

                }
            }
        }

        /// <summary>
        /// Parses the chosen RowVersion name and stores it in the row's argument mapping and its
        /// cell.
        /// </summary>
        private void dgParametersMappingVersionEditingControl_SelectedValueChanged(object sender, EventArgs e)
        {
            if ( dgParametersMapping.CurrentCell.OwningColumn.Name == clVersion.Name &&
                sender is DataGridViewComboBoxEditingControl &&
                ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null &&
                dgParametersMapping.CurrentRow != null &&
                dgParametersMapping.CurrentRow.Cells[clVersion.Name].Value.ToString() != (string)(((DataGridViewComboBoxEditingControl)sender).SelectedItem) &&
                currentClassMethodMapping != null )
            {
                string versionStr = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;
                if ( versionStr == null )
                    return;

                // get row version from versionStr
                RowVersion rowVersion = (RowVersion)Enum.Parse(typeof(RowVersion), versionStr);
                EntityClassMethodMappingArgument map = dgParametersMapping.CurrentRow.Cells["clArgumentMappingObj"].Value as EntityClassMethodMappingArgument;
                if ( map != null )
                {
                    map.RowVersion = rowVersion;
                    dgParametersMapping.CurrentRow.Cells[clVersion.Name].Value = versionStr;
                }
            }
        }

        /// <summary>
        /// The Version cell is editable only while the Update mapping is shown. Because this runs
        /// before each row is painted, a behavior switch takes effect as the rows repaint.
        /// </summary>
        private void dgParametersMapping_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            DataGridViewRow row = dgParametersMapping.Rows[e.RowIndex];
            if ( row != null )
            {
                if ( currentClassMethodMapping != null && currentClassMethodMapping.Behavior == ClassMethodMappingBehavior.Update )
                {
                    row.Cells[clVersion.Name].ReadOnly = false;
                }
                else
                {
                    row.Cells[clVersion.Name].ReadOnly = true;
                }
            }
        }
    }

    /// <summary>
    /// Combo item for a method; a null Method stands for "(None)". The behavior handler matches
    /// items to a mapping by comparing Method with ==.
    /// </summary>
    internal class MethodComboboxItem
    {
        public MethodComboboxItem(Method method)
        {
            this.method = method;
        }
        public override string ToString()
        {
            if ( method != null )
                return method.MethodSignature;
            return "(None)";
        }
        public Method Method
        {
            get { return this.method; }
        }
        private Method method;
    }
}
