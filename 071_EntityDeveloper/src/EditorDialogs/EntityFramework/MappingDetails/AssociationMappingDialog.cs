/*
 * Edits how an entity association maps to storage, in one of two ways. The first is a default
 * mapping: a chosen storage entity, its parent and child role mappings with their key-column
 * assignments, and optional IsNotNull conditions. The second is a free-text query view.
 * LoadAssociation fills the entity combo and selects the current mapping entity, which runs
 * myentities_SelectedValueChanged; that handler initialises the mapping, lists both roles and
 * reloads the conditions, and picking a role reloads the property-to-column grid. Combo edits in
 * either grid go straight into the association's mapping objects as they happen, not into a
 * buffer. Any text in the query editor disables the default controls, and AcceptChanges confirms
 * the switch to a query view and stores the text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Mapping;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.NetShell;
using VelneNo.Editor;
using VelneNo.Editor.TextSource;
using VelneNo.Syntax;
using Devart.Shell.ServiceManager;

namespace EntityDeveloper.EditorDialogs.EntityFramework.MappingDetails
{
    /// <summary>
    /// Association Mapping Details Frame
    /// </summary>
    internal class AssociationMappingDialog : BaseDialogFrame
    {
        #region field

        /// <summary>
        /// Set by LoadAssociation; every later handler reads and writes its AssociationMapping
        /// directly, so changes take effect before AcceptChanges runs.
        /// </summary>
        private EntityAssociation association;
        /// <summary>
        /// The same marker serves two combos: it is added to the entity combo once an entity is
        /// mapped, and it is offered first in a condition cell's combo to remove that condition.
        /// </summary>
        private static readonly string delText = "<Delete>";
        /// <summary>
        /// Text of the trailing placeholder row in the conditions grid; choosing a column in that
        /// row creates a new condition.
        /// </summary>
        private static readonly string addConditionText = "<Add a Condition>";
        /// <summary>
        /// Maps each display string from buildMappingForColumnEdit to its storage column, plus
        /// "(None)" to null, so the text picked in a combo cell can be turned back into a column;
        /// rebuilt on every reloadRolesMapping call.
        /// </summary>
        private Dictionary<string, StorageColumn> dictColumns;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tpDefault;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Label lbClasses;
        /// <summary>
        /// Conditions grid (runtime name "dgwConditions"); its hidden clConditionMappingObj column
        /// holds the ConditionMapping for each row.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridView;
        private System.Windows.Forms.DataGridViewImageColumn clConditionImage;
        private System.Windows.Forms.DataGridViewComboBoxColumn clConditionColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn clConditionOperator;
        private System.Windows.Forms.DataGridViewTextBoxColumn clConditionMappingObj;
        private System.Windows.Forms.Label lbConditions;
        private System.Windows.Forms.Label lbRoles;
        /// <summary>
        /// Holds exactly two items once an entity is mapped: the Parent and Child role mappings, in
        /// that order.
        /// </summary>
        private System.Windows.Forms.ListBox myroles;
        private System.Windows.Forms.ComboBox myentities;
        private System.Windows.Forms.Label lbRolesMappings;
        /// <summary>
        /// Despite its name this is the role-mapping grid (runtime name "dgRolesMappings"), bound
        /// to a System.Data.DataTable built in reloadRolesMapping.
        /// </summary>
        private System.Windows.Forms.DataGridView dataTable;
        private System.Windows.Forms.DataGridViewImageColumn clImage1;
        private System.Windows.Forms.DataGridViewTextBoxColumn clProperty;
        private System.Windows.Forms.DataGridViewImageColumn clImage2;
        private System.Windows.Forms.DataGridViewComboBoxColumn clColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn clColumnObj;
        private System.Windows.Forms.DataGridViewTextBoxColumn clPropertyObj;
        private System.Windows.Forms.TabPage tpQueryView;
        /// <summary>
        /// Created as a SyntaxEdit in InitializeComponent and then passed by ref to
        /// DocumentUtils.CreateCodeEditor outside design mode.
        /// </summary>
        protected System.Windows.Forms.Control queryEditor;
        protected System.Windows.Forms.Label queryLabel;
        private VelneNo.Syntax.Parser parser;
        private VelneNo.Editor.TextSource.TextSource textSource;

        #endregion field

        /// <summary>
        /// Initializes a new instance of the <see cref="AssociationMappingDialog"/> class.
        /// </summary>
        public AssociationMappingDialog()
            : base("Association Mapping Details")
        {
            // Has to run first, because every later line uses controls created here.
            this.InitializeComponent();

            // 20 is only the starting capacity; the dictionary grows as entities with more columns
            // are loaded.
            dictColumns = new Dictionary<string, StorageColumn>(20);

            // Control.Update forces the entity combo to paint any invalidated area right away
            // after each resize.
            this.Resize += new EventHandler(AssociationMappingDetailsFrame_Resize);

            if (!DesignMode)
            {
                // queryEditor is passed by ref, so the call can replace or reconfigure the
                // designer-created editor; the callback routes text changes to OnParserChanged.
                DocumentUtils.CreateCodeEditor(ref queryEditor, ParserType.Xml, new EventHandler<Devart.Shell.TextChangedEventArgs>(OnParserChanged));
            }

            // Subscribed after CreateCodeEditor so the Enter handler lands on whichever control
            // queryEditor refers to after that call.
            queryEditor.Enter += new EventHandler(editor_Enter);
        }

        /// <summary>
        /// Handles the Resize event of the frame.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void AssociationMappingDetailsFrame_Resize(object sender, EventArgs e)
        {
            myentities.Update();
        }

        /// <summary>
        /// Sets the association.
        /// </summary>
        /// <param name="value">The association.</param>
        public void LoadAssociation(EntityAssociation value)
        {
            // Every storage entity of the model is listed, and the one already used by the mapping
            // is found by reference equality.
            this.association = value;

            StorageEntity MappingEntity = null;
            foreach (StorageEntity en in ((EntityContextModel)association.Model).StorageModel.Entities)
            {
                myentities.Items.Add(en);
                if (association.AssociationMapping.MappingEntity != null &&
                    en == association.AssociationMapping.MappingEntity)
                {
                    MappingEntity = en;
                }
            }
            // Setting SelectedItem raises SelectedValueChanged, so the roles, role mapping grid
            // and conditions are built through myentities_SelectedValueChanged; if no entity is
            // mapped, those controls stay empty.
            if (MappingEntity != null)
            {
                myentities.SelectedItem = MappingEntity;
            }

            // An existing query view wins: its text is loaded, the default tab is disabled and the
            // Query View tab is shown instead.
            if (!string.IsNullOrEmpty(association.AssociationMapping.QueryView))
            {
                queryEditor.Text = association.AssociationMapping.QueryView;
                this.OpenSyntaxView(false);
                tabControl.SelectTab(tpQueryView);
            }
        }

        /// <summary>
        /// Commits the query view text. Returning with the host dialog's result set to None keeps
        /// the dialog open, either when the user declines the warning or when assigning QueryView
        /// throws.
        /// </summary>
        public override void AcceptChanges()
        {
            if (!string.IsNullOrEmpty(queryEditor.Text))
            {
                // The warning appears only when the mapping had no query view before, so
                // re-editing an existing one asks nothing; a result other than 0, the index of
                // "Yes", cancels.
                if (string.IsNullOrEmpty(association.AssociationMapping.QueryView) && !string.IsNullOrEmpty(queryEditor.Text))
                {
                    // User set Query Views after creation.
                    if (Messages.ShowCustomMessage(Windows.DialogOwner, "If you set mapping through Query View, default mapping will be disabled. Do you want to continue?", DialogText, new string[] { "Yes", "No" }, 1, 1, MessageBoxIcon.Warning) != 0)
                    {
                        GetBaseDialog.DialogResult = DialogResult.None;
                        return;
                    }
                }
                // Called with null, the same call used when "<Delete>" is picked in the entity
                // combo, so a query view replaces the default mapping.
                association.AssociationMapping.IntitMapping(null);
            }

            try
            {
                // Runs for empty text too, so clearing the editor stores an empty query view; the
                // setter's exception message is shown to the user.
                association.AssociationMapping.QueryView = queryEditor.Text;
            }
            catch (Exception e)
            {
                Messages.ShowError(Windows.DialogOwner, e);
                GetBaseDialog.DialogResult = DialogResult.None;
                return;
            }
        }

        /// <summary>
        /// Reacts to the entity combo. A real entity initialises the mapping with it and rebuilds
        /// roles and conditions; "&lt;Delete&gt;" clears the mapping and empties all dependent
        /// controls.
        /// </summary>
        private void myentities_SelectedValueChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(myentities.Text))
            {
                if (myentities.Text != delText)
                {
                    // The role index is kept before clearing, so switching entities stays on the
                    // same side (0 = Parent, 1 = Child); with no prior selection the parent is
                    // chosen.
                    int index = myroles.SelectedIndex;
                    myroles.Items.Clear();

                    StorageEntity StorageEntity = myentities.SelectedItem as StorageEntity;
                    if (StorageEntity == null)
                    {
                        return;
                    }

                    // Initialises the mapping before reading Parent and Child, so the role list
                    // reflects the newly chosen entity.
                    association.AssociationMapping.IntitMapping(StorageEntity);
                    myroles.Items.AddRange(
                        new object[] {
                                    association.AssociationMapping.Parent,
                                    association.AssociationMapping.Child});

                    if (index >= 0)
                    {
                        myroles.SelectedIndex = index;
                    }
                    else
                    {
                        myroles.SelectedIndex = 0;
                    }

                    // Setting SelectedIndex above raises SelectedIndexChanged, which reloads the
                    // role mapping grid for that role.
                    myroles.Focus();

                    // "<Delete>" is added only once. The combo is sorted, so the current text is
                    // saved and restored around Add to keep the chosen entity shown.
                    if (!myentities.Items.Contains(delText))
                    {
                        string oldValue = myentities.Text;
                        myentities.Items.Add(delText);
                        myentities.Text = oldValue;
                    }

                    // Conditions are only edited when the association's parent end has
                    // multiplicity One; otherwise the grid and its label are hidden and left
                    // unloaded.
                    if (association.Parent.Multiplicity != Multiplicity.One)
                    {
                        dataGridView.Visible = false;
                        lbConditions.Visible = false;
                        return;
                    }

                    reloadConditions(association);
                }
                else
                {
                    association.AssociationMapping.IntitMapping(null);
                    // A null role mapping only clears the grid rows and returns.
                    reloadRolesMapping((RoleMapping)null);

                    if (association.Parent.Multiplicity != Multiplicity.One)
                    {
                        dataGridView.Visible = false;
                        lbConditions.Visible = false;
                    }
                    else
                    {
                        reloadConditions(null);
                    }

                    // After "<Delete>" the roles are emptied and the marker is removed, since
                    // nothing is mapped any more.
                    myroles.Items.Clear();
                    myentities.Items.Remove(delText);
                }
            }
        }

        private void myroles_SelectedValueChanged(object sender, EventArgs e)
        {
            reloadRolesMapping(myroles.SelectedItem as RoleMapping);
        }

        /// <summary>
        /// Display text that also serves as the dictColumns key; for a column named OrderId whose
        /// DataType prints as int, it yields "OrderId : int".
        /// </summary>
        private string buildMappingForColumnEdit(StorageColumn column)
        {
            return column.Name + " : " + column.DataType;
        }

        private string buildMappingForPropertyEdit(Property property)
        {
            return property.Name + " : " + property.Type;
        }

        /// <summary>
        /// Rebuilds the role mapping grid with one row per primary-key property of the role's
        /// related class. Each row carries display strings plus the property and column objects in
        /// hidden cells for the combo handler.
        /// </summary>
        private void reloadRolesMapping(RoleMapping roleMapping)
        {
            // Old rows are cleared first, so an early return below leaves an empty grid rather
            // than stale data.
            if (dataTable.DataSource != null)
            {
                ((System.Data.DataTable)dataTable.DataSource).Rows.Clear();
            }

            if ((roleMapping == null) || (association.AssociationMapping.MappingEntity == null))
            {
                return;
            }

            DataTable table = new DataTable();
            table.Columns.AddRange(new DataColumn[] {
                    new DataColumn("Property", typeof(string)),
                    new DataColumn("PropertyObj", typeof(EntityProperty)),                    
                    new DataColumn("Column", typeof(string)),
                    new DataColumn("ColumnObj", typeof(StorageColumn))
                });


            // Заполним дикт по колонкам стораджа и комбобокс
            this.dictColumns.Clear();
            ((DataGridViewComboBoxColumn)dataTable.Columns["clColumn"]).Items.Clear();
            ((DataGridViewComboBoxColumn)dataTable.Columns["clColumn"]).Items.Add("(None)");
            // "(None)" maps to null; the combo handler reads a null column as "remove this
            // property's mapping".
            dictColumns.Add("(None)", null);

            // Because the display string is the key, each column's "Name : DataType" text has to
            // be unique within the entity for Add to succeed.
            foreach (StorageColumn column in association.AssociationMapping.MappingEntity.Columns)
            {
                ((DataGridViewComboBoxColumn)dataTable.Columns["clColumn"]).Items.Add(buildMappingForColumnEdit(column));
                dictColumns.Add(buildMappingForColumnEdit(column), column);
            }

            // Сформируем список доступных свойств
            List<EntityProperty> listProps = new List<EntityProperty>();

            // Complex-type properties are left out because each row maps one scalar property to
            // one column.
            foreach (EntityProperty prop in roleMapping.RelationProperty.RelationClass.Properties)
            {
                if (!prop.IsComplexType)
                {
                    listProps.Add(prop);
                }
            }

            // Расширим еще свойствами бейзовых классов.
            foreach (EntityProperty baseProp in ((EntityClass)roleMapping.RelationProperty.RelationClass).BaseProperties)
            {
                // A base property is added only if no property with the same name is already
                // listed. Example: the class has Id and Name, the base has Id and Created; the
                // list becomes Id, Name, Created.
                if (!baseProp.IsComplexType)
                {
                    bool needAdd = true;
                    foreach (EntityProperty childProp in listProps)
                    {
                        if (childProp.Name == baseProp.Name)
                        {
                            needAdd = false;
                            break;
                        }
                    }
                    if (needAdd)
                    {
                        listProps.Add(baseProp);
                    }
                }
            }

            foreach (EntityProperty prop in listProps)
            {
                // Only key properties get rows. An existing ColumnMapping for the property
                // supplies its column; otherwise the row starts at "(None)" with a null column
                // object.
                if (prop.PrimaryKey)
                {
                    bool needDefault = true;

                    foreach (ColumnMapping colMapping in roleMapping.ColumnMappings)
                    {
                        if (colMapping.Property == prop)
                        {
                            table.Rows.Add(
                                new object[] {
                                        buildMappingForPropertyEdit(colMapping.Property),
                                        colMapping.Property,
                                        buildMappingForColumnEdit((StorageColumn)colMapping.Column),
                                        colMapping.Column
                                    });

                            needDefault = false;
                            break;
                        }
                    }

                    if (needDefault)
                    {
                        table.Rows.Add(
                            new object[] {
                                        buildMappingForPropertyEdit(prop),
                                        prop,
                                        "(None)",
                                        null
                                    });
                    }
                }
            }

            // Setting a new DataSource replaces the bound table wholesale; the grid's columns find
            // their cells through DataPropertyName.
            this.dataTable.DataSource = table;
        }

        /// <summary>
        /// Rebuilds the conditions grid from the association's conditions and ends it with a
        /// placeholder row. A null argument just leaves the grid empty.
        /// </summary>
        private void reloadConditions(EntityAssociation relationships)
        {
            if (this.dataGridView.DataSource != null)
            {
                ((DataTable)this.dataGridView.DataSource).Rows.Clear();
            }

            if (relationships == null)
            {
                return;
            }

            ((DataGridViewComboBoxColumn)this.dataGridView.Columns["clConditionColumn"]).Items.Clear();

            // Only nullable columns of the parent's storage entity are offered, matching the
            // IsNotNull condition type used for every condition created here.
            foreach (StorageColumn column in relationships.AssociationMapping.Parent.StorageEntity.Columns)
            {
                if (column.Nullable)
                {
                    ((DataGridViewComboBoxColumn)this.dataGridView.Columns["clConditionColumn"]).Items.Add(column.Name);
                }
            }

            ((DataGridViewComboBoxColumn)this.dataGridView.Columns["clConditionColumn"]).Items.Add(addConditionText);

            // The combo column's item list is filled before binding, because a combo cell whose
            // value is not among its items raises a DataError.
            DataTable dataTable = new DataTable();
            dataTable.Columns.AddRange(new DataColumn[] {
                new System.Data.DataColumn("Column", typeof(string)),
                new System.Data.DataColumn("Operator", typeof(string)),
                new System.Data.DataColumn("ConditionMapping", typeof(ConditionMapping))});

            // The Operator text is always the IsNotNull name, and the ConditionMapping object
            // rides along in the hidden column.
            foreach (ConditionMapping condition in relationships.AssociationMapping.Conditions)
            {
                dataTable.Rows.Add(
                                new object[] {
                                    condition.Column.Name,
                                    Enum.GetName(typeof(MappingConditionType), MappingConditionType.IsNotNull),
                                    condition});
            }

            // The trailing placeholder row has a null mapping object, which lets the handlers tell
            // it apart from real conditions.
            dataTable.Rows.Add(
                                new object[] {
                                    addConditionText,
                                    Enum.GetName(typeof(MappingConditionType), MappingConditionType.IsNotNull),
                                    null});

            dataGridView.DataSource = dataTable;
        }

        /// <summary>
        /// Hooks the editing combo so a pick is written to the role mapping as soon as it is made,
        /// not when the cell is committed.
        /// </summary>
        private void dataTable_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += new EventHandler(comboBoxStorageColumns_SelectedValueChanged);
        }

        /// <summary>
        /// Applies a column pick in the role mapping grid. From "(None)", a ColumnMapping is added;
        /// from a column, the matching mapping is retargeted, or removed if "(None)" was picked.
        /// Nothing happens if the pick equals the cell's current text.
        /// </summary>
        private void comboBoxStorageColumns_SelectedValueChanged(object sender, EventArgs e)
        {
            if ((sender is DataGridViewComboBoxEditingControl) &&
                (((DataGridViewComboBoxEditingControl)sender).SelectedItem != null) &&
                (this.dataTable.CurrentRow != null) &&
                (this.dataTable.CurrentRow.Cells["clColumn"].Value.ToString() != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem))
            {
                string newCOlumnText = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;
                // Looked up before the guard below, so the selected text has to be a key built by
                // reloadRolesMapping.
                StorageColumn storageColumn = dictColumns[newCOlumnText];
                EntityProperty property = this.dataTable.CurrentRow.Cells["clPropertyObj"].Value as EntityProperty;

                RoleMapping rolemapping = (RoleMapping)myroles.SelectedItem;

                if (property == null || myroles.SelectedItem == null || !(myroles.SelectedItem is RoleMapping))
                {
                    return;
                }

                // Example: the row shows "(None)" and the user picks "OrderId : int"; a new
                // ColumnMapping(OrderId column, property) is added and both cells are updated to
                // match.
                if (this.dataTable.CurrentRow.Cells["clColumn"].Value.ToString() == "(None)")
                {
                    // Добавляем новый мэппинг
                    if (storageColumn != null)
                    {
                        rolemapping.ColumnMappings.Add(new ColumnMapping(storageColumn, property));
                        this.dataTable.CurrentRow.Cells["clColumn"].Value = newCOlumnText;
                        this.dataTable.CurrentRow.Cells["clColumnObj"].Value = storageColumn;
                    }
                }
                else if (dataTable.CurrentRow.Cells["clColumn"].Value.ToString() != "(None)")
                {
                    // Выбор существующей колонки.
                    StorageColumn oldStorageColumn = this.dataTable.CurrentRow.Cells["clColumnObj"].Value as StorageColumn;
                    ColumnMapping columnMapping = null;
                    // Находим старый мэппинг
                    foreach (ColumnMapping colmap in rolemapping.ColumnMappings)
                    {
                        // The old mapping is matched on both the previous column object and the
                        // row's property, so another property mapped to the same column is left
                        // alone.
                        if (colmap.Column == oldStorageColumn && colmap.Property == property)
                        {
                            columnMapping = colmap;
                            break;
                        }
                    }

                    if (columnMapping != null)
                    {
                        if (storageColumn == null)
                        {
                            // Удаляем мэппинг
                            rolemapping.ColumnMappings.Remove(columnMapping);

                            this.dataTable.CurrentRow.Cells["clColumn"].Value = "(None)";
                            this.dataTable.CurrentRow.Cells["clColumnObj"].Value = null;
                        }
                        else
                        {
                            columnMapping.Column = storageColumn;

                            this.dataTable.CurrentRow.Cells["clColumn"].Value = newCOlumnText;
                            this.dataTable.CurrentRow.Cells["clColumnObj"].Value = storageColumn;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deleting the placeholder row is cancelled. For a real row, its condition is removed from
        /// the mapping, and the grid then deletes the row.
        /// </summary>
        private void dataGridView_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            if (e.Row == null)
            {
                return;
            }

            if ((string)e.Row.Cells["clConditionColumn"].Value == addConditionText)
            {
                e.Cancel = true;
            }

            ConditionMapping conditionMapping = e.Row.Cells["clConditionMappingObj"].Value as ConditionMapping;
            if ((conditionMapping != null) && (association != null))
            {
                association.AssociationMapping.Conditions.Remove(conditionMapping);
            }
        }

        /// <summary>
        /// Runs only for the Column cell of the conditions grid. It rebuilds the combo each time,
        /// so columns used by other conditions are not offered twice.
        /// </summary>
        private void dataGridView_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (this.dataGridView.CurrentRow != null && association != null && this.dataGridView.CurrentCell.OwningColumn.Name == "clConditionColumn")
            {
                ((DataGridViewComboBoxEditingControl)e.Control).Items.Clear();

                string currentText = null;
                // Real condition rows get "<Delete>" as their first choice; the placeholder row
                // gets none.
                if (this.dataGridView.CurrentRow.Cells["clConditionColumn"].Value.ToString() != addConditionText)
                {
                    ((DataGridViewComboBoxEditingControl)e.Control).Items.Add(delText);
                    currentText = this.dataGridView.CurrentRow.Cells["clConditionColumn"].Value as string;
                }

                foreach (StorageColumn column in association.AssociationMapping.Parent.StorageEntity.Columns)
                {
                    bool existMappedColumn = false;
                    foreach (ConditionMapping map in association.AssociationMapping.Conditions)
                    {
                        if (map.Column == column)
                        {
                            existMappedColumn = true;
                            break;
                        }
                    }

                    // Example: columns A and B are nullable, and B is used by another row's
                    // condition. On the placeholder row the list is just A. On B's own row it is
                    // "<Delete>", A, B, with B selected.
                    if (!existMappedColumn && column.Nullable)
                    {
                        ((DataGridViewComboBoxEditingControl)e.Control).Items.Add(column.Name);
                    }
                    else if (!String.IsNullOrEmpty(currentText) && column.Name == currentText)
                    {
                        ((DataGridViewComboBoxEditingControl)e.Control).Items.Add(column.Name);
                        ((DataGridViewComboBoxEditingControl)e.Control).SelectedItem = column.Name;
                    }
                }

                ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += new EventHandler(dataGridViewComboBox_SelectedValueChanged);
            }
        }

        /// <summary>
        /// Applies a pick in the conditions grid: "&lt;Delete&gt;" removes the condition and its
        /// row, and a column name either creates a condition from the placeholder row or retargets
        /// an existing one.
        /// </summary>
        private void dataGridViewComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            if ((dataGridView.CurrentCell.OwningColumn.Name == "clConditionColumn") &&
                (sender is DataGridViewComboBoxEditingControl) &&
                (((DataGridViewComboBoxEditingControl)sender).SelectedItem != null) &&
                (this.dataGridView.CurrentRow != null) &&
                (this.dataGridView.CurrentRow.Cells["clConditionColumn"].Value.ToString() != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem) &&
                (association != null))
            {
                string text = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;

                if (text == delText)
                {
                    ((DataGridViewComboBoxEditingControl)sender).Items.Clear();

                    ConditionMapping oldConditionMapping = this.dataGridView.CurrentRow.Cells["clConditionMappingObj"].Value as ConditionMapping;

                    if (oldConditionMapping != null && association != null)
                    {
                        association.AssociationMapping.Conditions.Remove(oldConditionMapping);
                        this.dataGridView.Rows.Remove(this.dataGridView.CurrentRow);
                    }
                    return;
                }
                else
                {
                    // The chosen text is a column name, resolved against the parent's storage
                    // entity columns; an unmatched name changes nothing.
                    StorageColumn storageColumn = null;
                    foreach (StorageColumn column in association.AssociationMapping.Parent.StorageEntity.Columns)
                    {
                        if (column.Name == text)
                        {
                            storageColumn = column;
                            break;
                        }
                    }
                    if (storageColumn == null)
                    {
                        return;
                    }

                    // Filling the placeholder turns it into a real row, and a fresh placeholder is
                    // appended so one always stays at the bottom of the grid.
                    if (this.dataGridView.CurrentRow.Cells["clConditionColumn"].Value.ToString() == addConditionText)
                    {
                        ConditionMapping conditionMapping = new ConditionMapping();
                        conditionMapping.Column = storageColumn;
                        conditionMapping.ConditionType = MappingConditionType.IsNotNull;
                        association.AssociationMapping.Conditions.Add(conditionMapping);

                        this.dataGridView.CurrentRow.Cells["clConditionColumn"].Value = text;
                        this.dataGridView.CurrentRow.Cells["clConditionOperator"].Value = Enum.GetName(typeof(MappingConditionType), MappingConditionType.IsNotNull);
                        this.dataGridView.CurrentRow.Cells["clConditionMappingObj"].Value = conditionMapping;

                        ((DataTable)dataGridView.DataSource).Rows.Add(
                            new object[] {
                                    addConditionText,
                                    Enum.GetName(typeof(MappingConditionType), MappingConditionType.IsNotNull),
                                    null});
                    }
                    else
                    {
                        ConditionMapping conditionMapping = this.dataGridView.CurrentRow.Cells["clConditionMappingObj"].Value as ConditionMapping;
                        if (conditionMapping != null)
                        {
                            this.dataGridView.CurrentRow.Cells["clConditionColumn"].Value = text;
                            conditionMapping.Column = storageColumn;
                        }
                    }

                    ((DataGridViewComboBoxEditingControl)sender).Hide();
                }
            }
        }

        /// <summary>
        /// Text made only of whitespace is cleared on entering the editor, because AcceptChanges
        /// and OnParserChanged count any non-empty text as a query view.
        /// </summary>
        private void editor_Enter(object sender, EventArgs e)
        {
            if (queryEditor.Text != String.Empty)
            {
                if (queryEditor.Text.Trim() == String.Empty)
                {
                    queryEditor.Text = String.Empty;
                }
            }
        }

        #region SyntaxPreview

        /// <summary>
        /// Enables the default mapping controls only while the query view text is empty.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnParserChanged(object sender, EventArgs e)
        {
            // Even whitespace counts as text here, so it disables the default mapping controls.
            if (!String.IsNullOrEmpty(queryEditor.Text))
            {
                OpenSyntaxView(false);
            }
            else
            {
                OpenSyntaxView(true);
            }
        }

        /// <summary>
        /// Enables or disables the default mapping controls.
        /// </summary>
        /// <param name="Open">if set to <c>true</c> the default mapping can be edited.</param>
        private void OpenSyntaxView(bool Open)
        {
            // Locks both grids, their editable combo columns and the entity combo together. The
            // roles list stays usable, so roles can still be browsed while disabled.
            this.dataTable.Enabled = Open;
            this.dataGridView.Enabled = Open;
            clConditionColumn.ReadOnly = !Open;
            clColumn.ReadOnly = !Open;
            myentities.Enabled = Open;

            if (!Open)
            {
                // Clearing the current cells ends any cell edit in progress, so no combo editor
                // stays open on a disabled grid.
                this.dataTable.CurrentCell = null;
                this.dataGridView.CurrentCell = null;

                // Control colour marks the default mapping as inactive; SelectionBackColor is
                // changed too, so a selected row does not stand out.
                myroles.BackColor = SystemColors.Control;
                this.dataTable.BackgroundColor = SystemColors.Control;
                this.dataTable.RowsDefaultCellStyle.BackColor = SystemColors.Control;

                dataGridView.BackgroundColor = SystemColors.Control;
                dataGridView.RowsDefaultCellStyle.BackColor = SystemColors.Control;
                dataGridView.DefaultCellStyle.SelectionBackColor = SystemColors.Control;
                dataGridView.AlternatingRowsDefaultCellStyle.BackColor = SystemColors.Control;
            }
            else
            {
                // Window colour restores the normal editable look set in InitializeComponent.
                myroles.BackColor = SystemColors.Window;
                this.dataTable.BackgroundColor = SystemColors.Window;
                this.dataTable.RowsDefaultCellStyle.BackColor = SystemColors.Window;

                dataGridView.BackgroundColor = SystemColors.Window;
                dataGridView.RowsDefaultCellStyle.BackColor = SystemColors.Window;
                dataGridView.DefaultCellStyle.SelectionBackColor = SystemColors.Window;
                dataGridView.AlternatingRowsDefaultCellStyle.BackColor = SystemColors.Window;
            }

            lbConditions.Enabled = Open;
            this.lbRolesMappings.Enabled = Open;
            lbClasses.Enabled = Open;
        }

        #endregion SyntaxPreview

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container owns components added to it; controls placed in Controls are
            // disposed through the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer layout. Runtime Name values differ from field names (for example
        /// "dgwConditions", "dgRolesMappings"), while the code finds grid columns by their Name
        /// strings such as "clColumn" and "clConditionMappingObj", so renaming columns here breaks
        /// those lookups. The roles list routes SelectedIndexChanged to
        /// myroles_SelectedValueChanged, and the entity combo is sorted.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssociationMappingDialog));
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tpDefault = new System.Windows.Forms.TabPage();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.lbClasses = new System.Windows.Forms.Label();
            this.dataGridView = new System.Windows.Forms.DataGridView();
            this.clConditionImage = new System.Windows.Forms.DataGridViewImageColumn();
            this.clConditionColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clConditionOperator = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clConditionMappingObj = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lbConditions = new System.Windows.Forms.Label();
            this.lbRoles = new System.Windows.Forms.Label();
            this.myroles = new System.Windows.Forms.ListBox();
            this.myentities = new System.Windows.Forms.ComboBox();
            this.lbRolesMappings = new System.Windows.Forms.Label();
            this.dataTable = new System.Windows.Forms.DataGridView();
            this.clImage1 = new System.Windows.Forms.DataGridViewImageColumn();
            this.clProperty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clImage2 = new System.Windows.Forms.DataGridViewImageColumn();
            this.clColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.clColumnObj = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.clPropertyObj = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tpQueryView = new System.Windows.Forms.TabPage();
            this.queryEditor = new VelneNo.Editor.SyntaxEdit(this.components);
            this.parser = new VelneNo.Syntax.Parser();
            this.textSource = new VelneNo.Editor.TextSource.TextSource(this.components);
            this.queryLabel = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.tpDefault.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable)).BeginInit();
            this.tpQueryView.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tpDefault);
            this.tabControl.Controls.Add(this.tpQueryView);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(705, 300);
            this.tabControl.TabIndex = 0;
            // 
            // tpDefault
            // 
            this.tpDefault.Controls.Add(this.splitContainer1);
            this.tpDefault.Location = new System.Drawing.Point(4, 22);
            this.tpDefault.Name = "tpDefault";
            this.tpDefault.Padding = new System.Windows.Forms.Padding(3);
            this.tpDefault.Size = new System.Drawing.Size(697, 274);
            this.tpDefault.TabIndex = 0;
            this.tpDefault.Text = "Default";
            this.tpDefault.UseVisualStyleBackColor = true;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(3, 3);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.lbClasses);
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView);
            this.splitContainer1.Panel1.Controls.Add(this.lbConditions);
            this.splitContainer1.Panel1.Controls.Add(this.lbRoles);
            this.splitContainer1.Panel1.Controls.Add(this.myroles);
            this.splitContainer1.Panel1.Controls.Add(this.myentities);
            this.splitContainer1.Panel2.Controls.Add(this.lbRolesMappings);
            this.splitContainer1.Panel2.Controls.Add(this.dataTable);
            this.splitContainer1.Size = new System.Drawing.Size(691, 268);
            this.splitContainer1.SplitterDistance = 265;
            this.splitContainer1.TabIndex = 7;
            // 
            // lbClasses
            // 
            this.lbClasses.AutoSize = true;
            this.lbClasses.Location = new System.Drawing.Point(4, 4);
            this.lbClasses.Name = "lbClasses";
            this.lbClasses.Size = new System.Drawing.Size(80, 13);
            this.lbClasses.TabIndex = 0;
            this.lbClasses.Text = "Mapped &Entity:";
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            this.dataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clConditionImage,
            this.clConditionColumn,
            this.clConditionOperator,
            this.clConditionMappingObj});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView.Location = new System.Drawing.Point(7, 179);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dgwConditions";
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.RowTemplate.Height = 24;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.Size = new System.Drawing.Size(254, 86);
            this.dataGridView.TabIndex = 5;
            this.dataGridView.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dataGridView_UserDeletingRow);
            this.dataGridView.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridView_EditingControlShowing);
            // 
            // clConditionImage
            // 
            this.clConditionImage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.clConditionImage.HeaderText = "";
            this.clConditionImage.Image = global::EntityDeveloper.Properties.Resources.Condition;
            this.clConditionImage.Name = "clConditionImage";
            this.clConditionImage.ReadOnly = true;
            this.clConditionImage.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clConditionImage.Width = 5;
            // 
            // clConditionColumn
            // 
            this.clConditionColumn.AutoComplete = false;
            this.clConditionColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clConditionColumn.DataPropertyName = "Column";
            this.clConditionColumn.DisplayStyleForCurrentCellOnly = true;
            this.clConditionColumn.HeaderText = "Column";
            this.clConditionColumn.Name = "clConditionColumn";
            this.clConditionColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // clConditionOperator
            // 
            this.clConditionOperator.DataPropertyName = "Operator";
            this.clConditionOperator.HeaderText = "Operator";
            this.clConditionOperator.Name = "clConditionOperator";
            this.clConditionOperator.ReadOnly = true;
            this.clConditionOperator.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.clConditionOperator.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // clConditionMappingObj
            // 
            this.clConditionMappingObj.DataPropertyName = "ConditionMapping";
            this.clConditionMappingObj.HeaderText = "ConditionMapping";
            this.clConditionMappingObj.Name = "clConditionMappingObj";
            this.clConditionMappingObj.Visible = false;
            // 
            // lbConditions
            // 
            this.lbConditions.AutoSize = true;
            this.lbConditions.Location = new System.Drawing.Point(4, 159);
            this.lbConditions.Name = "lbConditions";
            this.lbConditions.Size = new System.Drawing.Size(61, 13);
            this.lbConditions.TabIndex = 4;
            this.lbConditions.Text = "&Conditions:";
            // 
            // lbRoles
            // 
            this.lbRoles.AutoSize = true;
            this.lbRoles.Location = new System.Drawing.Point(4, 53);
            this.lbRoles.Name = "lbRoles";
            this.lbRoles.Size = new System.Drawing.Size(37, 13);
            this.lbRoles.TabIndex = 1;
            this.lbRoles.Text = "&Roles:";
            // 
            // myroles
            // 
            this.myroles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.myroles.IntegralHeight = false;
            this.myroles.Location = new System.Drawing.Point(7, 73);
            this.myroles.Name = "lsbRoles";
            this.myroles.Size = new System.Drawing.Size(254, 82);
            this.myroles.TabIndex = 1;
            this.myroles.SelectedIndexChanged += new System.EventHandler(this.myroles_SelectedValueChanged);
            // 
            // myentities
            // 
            this.myentities.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.myentities.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.myentities.Location = new System.Drawing.Point(7, 24);
            this.myentities.Name = "cbEntities";
            this.myentities.Size = new System.Drawing.Size(254, 21);
            this.myentities.Sorted = true;
            this.myentities.TabIndex = 0;
            this.myentities.SelectedValueChanged += new System.EventHandler(this.myentities_SelectedValueChanged);
            // 
            // lbRolesMappings
            // 
            this.lbRolesMappings.AutoSize = true;
            this.lbRolesMappings.Location = new System.Drawing.Point(2, 4);
            this.lbRolesMappings.Name = "lbRolesMappings";
            this.lbRolesMappings.Size = new System.Drawing.Size(85, 13);
            this.lbRolesMappings.TabIndex = 2;
            this.lbRolesMappings.Text = "Roles &Mappings:";
            // 
            // dataTable
            // 
            this.dataTable.AllowUserToAddRows = false;
            this.dataTable.AllowUserToResizeRows = false;
            this.dataTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.dataTable.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clImage1,
            this.clProperty,
            this.clImage2,
            this.clColumn,
            this.clColumnObj,
            this.clPropertyObj});
            this.dataTable.Location = new System.Drawing.Point(2, 24);
            this.dataTable.MultiSelect = false;
            this.dataTable.Name = "dgRolesMappings";
            this.dataTable.RowHeadersVisible = false;
            this.dataTable.RowTemplate.Height = 24;
            this.dataTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataTable.Size = new System.Drawing.Size(417, 241);
            this.dataTable.TabIndex = 3;
            this.dataTable.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataTable_EditingControlShowing);
            // 
            // clImage1
            // 
            this.clImage1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.clImage1.HeaderText = "";
            this.clImage1.Image = global::EntityDeveloper.Properties.Resources.Property;
            this.clImage1.Name = "clImage1";
            this.clImage1.ReadOnly = true;
            this.clImage1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clImage1.Width = 5;
            // 
            // clProperty
            // 
            this.clProperty.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clProperty.DataPropertyName = "Property";
            this.clProperty.HeaderText = "Property";
            this.clProperty.Name = "clProperty";
            this.clProperty.ReadOnly = true;
            // 
            // clImage2
            // 
            this.clImage2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.clImage2.HeaderText = "";
            this.clImage2.Image = global::EntityDeveloper.Properties.Resources.Column;
            this.clImage2.Name = "clImage2";
            this.clImage2.ReadOnly = true;
            this.clImage2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.clImage2.Width = 5;
            // 
            // clColumn
            // 
            this.clColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.clColumn.DataPropertyName = "Column";
            this.clColumn.DisplayStyleForCurrentCellOnly = true;
            this.clColumn.HeaderText = "Column";
            this.clColumn.Name = "clColumn";
            // 
            // clColumnObj
            // 
            this.clColumnObj.DataPropertyName = "ColumnObj";
            this.clColumnObj.HeaderText = "ColumnObj";
            this.clColumnObj.Name = "clColumnObj";
            this.clColumnObj.Visible = false;
            // 
            // clPropertyObj
            // 
            this.clPropertyObj.DataPropertyName = "PropertyObj";
            this.clPropertyObj.HeaderText = "PropertyObj";
            this.clPropertyObj.Name = "clPropertyObj";
            this.clPropertyObj.Visible = false;
            // 
            // tpQueryView
            // 
            this.tpQueryView.Controls.Add(this.queryEditor);
            this.tpQueryView.Controls.Add(this.queryLabel);
            this.tpQueryView.Location = new System.Drawing.Point(4, 22);
            this.tpQueryView.Name = "tpQueryView";
            this.tpQueryView.Padding = new System.Windows.Forms.Padding(3);
            this.tpQueryView.Size = new System.Drawing.Size(697, 274);
            this.tpQueryView.TabIndex = 1;
            this.tpQueryView.Text = "Query View";
            this.tpQueryView.UseVisualStyleBackColor = true;
            // 
            // queryEditor
            // 
            this.queryEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.queryEditor.BackColor = System.Drawing.SystemColors.Window;
            this.queryEditor.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.queryEditor.Font = new System.Drawing.Font("Courier New", 10F);
            this.queryEditor.Location = new System.Drawing.Point(10, 27);
            this.queryEditor.Name = "tbQueryView";
            this.queryEditor.Size = new System.Drawing.Size(681, 241);
            this.queryEditor.TabIndex = 3;
            this.queryEditor.TextChanged += new System.EventHandler(this.OnParserChanged);
            // 
            // parser
            // 
            this.parser.DefaultState = 0;
            this.parser.Enabled = true;
            this.parser.XmlScheme = resources.GetString("parser.XmlScheme");
            // 
            // textSource
            // 
            this.textSource.Lexer = this.parser;
            this.textSource.Text = "";
            // 
            // queryLabel
            // 
            this.queryLabel.AutoSize = true;
            this.queryLabel.Location = new System.Drawing.Point(7, 7);
            this.queryLabel.Name = "lbQueryView";
            this.queryLabel.Size = new System.Drawing.Size(41, 13);
            this.queryLabel.TabIndex = 2;
            this.queryLabel.Text = "&Query:";
            // 
            // AssociationMappingDialog
            // 
            this.Controls.Add(this.tabControl);
            this.HelpKeyword = HelpKeywords.AssociationMapping;
            this.MinimumSize = new System.Drawing.Size(705, 300);
            this.Name = "EntityAssociationMappingFrame";
            this.Size = new System.Drawing.Size(705, 300);
            this.tabControl.ResumeLayout(false);
            this.tpDefault.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable)).EndInit();
            this.tpQueryView.ResumeLayout(false);
            this.tpQueryView.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
