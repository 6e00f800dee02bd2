/*
 * Implements a mapping-details panel for one entity class. It offers two modes: default mapping,
 * edited in three linked grids, and a free-text query view. Assigning EntityClass fills the lookup
 * tables and the storage-entity grid. Selecting a row in that grid loads its column mappings and
 * conditions into the other two grids, and each combo-box edit writes straight back to the class's
 * ClassMapping objects. Every grid keeps a trailing placeholder row that the user picks to add an
 * item. Typing a query greys out the grids, and AcceptChanges stores the query, clearing table
 * mappings when a query is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using EntityDeveloper;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Mapping;
using Devart.Shell;
using EntityDeveloper.NetShell;

namespace EntityDeveloper.EditorDialogs.EntityFramework.MappingDetails {
  internal class EntityClassMappingFrame: BaseDialogFrame {
    /// <summary>
    /// Sentinel texts shown in grid cells and combo items. Placeholder rows and the delete choice
    /// are recognized only by comparing against these strings, so they must not equal a real
    /// storage entity or column name.
    /// </summary>
    private const string AddNewTableMapping = "<Add a Table or View>";
    private const string AddNewCondition = "<Add a Condition>";
    private const string Delete = "<Delete>";
    /// <summary>
    /// Operator texts shown in the conditions grid. The operator handler's switch maps them back to
    /// MappingConditionType values.
    /// </summary>
    private const string Equal = "=";
    private const string IsNull = "Is Null";
    private const string IsNotNull = "Is Not Null";

    private EntityClass entityClass;
    /// <summary>
    /// Table mapping whose columns and conditions are currently shown. It is null when the
    /// placeholder row is selected, and every grid rebuild and condition handler checks it first.
    /// </summary>
    private EntityTableMapping currentTableMapping;

    /// <summary>
    /// Maps each flattened property description to its PropertyFullInfo, plus "(None)" mapped to
    /// null. Its keys are exactly the items of the property combo, so the column-mapping handler
    /// can index it without a key check.
    /// </summary>
    private Dictionary<string, PropertyFullInfo> storagePropertis;

    public EntityClassMappingFrame(): base("Entity Mapping Details") {
      InitializeComponent();

      // init sytax editor
      storagePropertis = new Dictionary<string, PropertyFullInfo>(20);

      // The helper receives the field by ref and may put a different control into it. The Enter
      // handler is therefore attached afterwards, so it binds to whatever control the field
      // finally holds.
      if (!DesignMode)
        DocumentUtils.CreateCodeEditor(ref tbQueryView, NetShell.ParserType.Sql, tbQueryView_TextChanged);

      tbQueryView.Enter += new EventHandler(tbQueryView_Enter);
    }

    public EntityClass EntityClass {
      get { return entityClass; }
      set {
        // The setter rebuilds every lookup and the storage-entity grid from the new class, so it
        // must be assigned before the frame is used.
        entityClass = value;

        clConditionOperator.Items.Clear();
        clConditionOperator.Items.Add(Equal);
        clConditionOperator.Items.Add(IsNull);
        clConditionOperator.Items.Add(IsNotNull);

        clProperty.Items.Clear();
        storagePropertis.Clear();

        // "(None)" is stored with a null value so that choosing it in the property combo means
        // "remove the mapping".
        storagePropertis.Add("(None)", null);
        List<string> names = new List<string>();

        // Own properties are flattened first and base-class properties afterwards. Dictionary.Add
        // throws if two properties produce the same description text.
        foreach (EntityProperty property in entityClass.Properties)
          FindAllProperties(property, new List<Property>());

        // Check that this class does not contain entity properties 
        // with the same names that the base classes.
        foreach (Property baseProperty in entityClass.BaseProperties) {
          // A property that repeats an ancestor's name aborts the whole assignment with an
          // exception, before any base properties are added.
          foreach (Property property in entityClass.Properties) {
            if (property.Name == baseProperty.Name)
              throw new EDApplicationException(String.Format("A member '{0}' cannot be defined in class '{1}'. It is defined in ancestor class '{2}'.", property.Name, property.ParentClass.Name, baseProperty.ParentClass.Name));
          }
        }

        foreach (EntityProperty property in entityClass.BaseProperties)
          FindAllProperties(property, new List<Property>());

        foreach (string name in storagePropertis.Keys)
          names.Add(name);

        // The description keys are sorted ordinally by string.CompareTo, so "(None)" normally
        // sorts ahead of names that start with letters.
        names.Sort(delegate (string p1, string p2) { return p1.CompareTo(p2); });
        // init property combobox
        foreach (string name in names)
          clProperty.Items.Add(name);

        foreach (StorageEntity storageEntity in entityClass.Model.StorageModel.Entities)
          mappingTableColumn.Items.Add(storageEntity.ToString());

        // The add sentinel has to be a legal item of the combo column. Otherwise the placeholder
        // cell's value would not be found among the column's items.
        mappingTableColumn.Items.Add(AddNewTableMapping);

        // The table has one row per existing table mapping, holding the display text and the
        // hidden mapping object, followed by one placeholder row whose mapping is null.
        DataTable dataTable = new DataTable();
        dataTable.Columns.Add("StorageEntity", typeof(string));
        dataTable.Columns.Add("TableMapping", typeof(TableMapping));

        foreach (EntityTableMapping tableMapping in entityClass.ClassMapping.TableMappings) {
          DataRow row = dataTable.NewRow();
          row["StorageEntity"] = tableMapping.StorageEntity.ToString();
          row["TableMapping"] = tableMapping;
          dataTable.Rows.Add(row);
        }

        DataRow lastRow = dataTable.NewRow();
        lastRow["StorageEntity"] = AddNewTableMapping;
        lastRow["TableMapping"] = null;
        dataTable.Rows.Add(lastRow);

        // This is reset so the first SelectionChanged after binding always reloads the column and
        // condition grids.
        currentTableMapping = null;

        dgwTables.DataSource = dataTable;

        // A stored query view switches the frame to query mode on load: the grids are disabled and
        // the query tab is shown.
        if (!String.IsNullOrEmpty(entityClass.ClassMapping.QueryView)) {
          tbQueryView.Text = entityClass.ClassMapping.QueryView;
          EnableDefaultMapping(false);
          tabControl.SelectTab(tpQueryView);
        }
      }
    }

    /// <summary>
    /// Runs when the dialog is confirmed. Setting the base dialog's DialogResult to None keeps the
    /// dialog open after a refusal or an error.
    /// </summary>
    public override void AcceptChanges() {
      if (!string.IsNullOrEmpty(tbQueryView.Text)) {
        // Confirmation is asked only when a query is added where none existed before; editing an
        // existing query does not ask again.
        if (string.IsNullOrEmpty(entityClass.ClassMapping.QueryView) && !string.IsNullOrEmpty(tbQueryView.Text))
          if (ServiceManager.Messages.ShowCustomMessage(
            ServiceManager.Windows.DialogOwner,
            "If you set mapping through Query View, default mapping will be disabled. Do you want to continue?",
            DialogText,
            new string[] { "Yes", "No" }, 1, 1, MessageBoxIcon.Warning) != 0) {
            GetBaseDialog.DialogResult = DialogResult.None;
            return;
          }
        // Whenever query text is present, all table mappings of the class are discarded. An empty
        // query leaves them untouched and stores an empty QueryView.
        entityClass.ClassMapping.TableMappings.Clear();
      }

      try {
        // The QueryView setter may reject the text. Its exception is shown to the user instead of
        // propagating.
        entityClass.ClassMapping.QueryView = tbQueryView.Text;
      } catch(Exception ex) {
        ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, ex);
        GetBaseDialog.DialogResult = DialogResult.None;
        return;
      }
    }

    /// <summary>
    /// Recursively flattens a property into storagePropertis. Scalar properties are stored under
    /// their dotted path; complex-typed ones are descended into. For example, complex Address
    /// containing complex Geo containing scalar Lat gives the key "Address.Geo.Lat : " followed by
    /// Lat's type text, with parent list [Address, Geo].
    /// </summary>
    private void FindAllProperties(Property property, List<Property> parentProps) {
      if (property == null)
        return;

      if (!property.IsComplexType) {
        PropertyFullInfo p = new PropertyFullInfo(property);
        // The chain of enclosing complex properties is copied into the info. Column mappings built
        // later replay this chain in the same order.
        p.ParentProperties.AddRange(parentProps);
        storagePropertis.Add(GetDescriptionFromProperty(p.Property, p.ParentProperties), p);

      } else {
        // This mutates the caller's list. It is harmless because every caller passes a fresh list.
        parentProps.Add(property);
        
        // Each child gets its own copy of the path, so siblings never see each other's entries.
        foreach (Property childProperty in ((EntityComplexType)property.Type).Properties)
          FindAllProperties(childProperty, new List<Property>(parentProps));
      }
    }

    /// <summary>
    /// Rebuilds the storage-entity combo each time a cell enters edit mode. Its items are a delete
    /// choice for real rows, every storage entity not yet mapped by this class, and the row's own
    /// entity, so no entity can be mapped twice.
    /// </summary>
    private void dgwTables_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e) {
      if (dgwTables.CurrentRow != null) {
        // Clear Items
        ((DataGridViewComboBoxEditingControl)e.Control).Items.Clear();

        // The placeholder row has nothing to delete, so "<Delete>" is offered only on rows that
        // already hold a mapping.
        if (dgwTables.CurrentRow.Cells["mappingTableColumn"].Value.ToString() != AddNewTableMapping)
          ((DataGridViewComboBoxEditingControl)e.Control).Items.Add(Delete);

        List<string> names = new List<string>();

        foreach (StorageEntity storageEntity in entityClass.Model.StorageModel.Entities) {
          bool isMapping = false;
          foreach (EntityTableMapping tableMapping in entityClass.ClassMapping.TableMappings)
            if (tableMapping.StorageEntity == storageEntity) {
              isMapping = true;
              break;
            }

          if (!isMapping)
            names.Add(storageEntity.ToString());
        }

        // Set current items
        string selectedItem = null;

        // The row's current entity is excluded by the loop above because it is already mapped. It
        // is added back here so it can stay selected.
        if (dgwTables.CurrentRow.Cells["mappingTableColumn"].Value.ToString() != AddNewTableMapping) {
          names.Add(dgwTables.CurrentRow.Cells["mappingTableColumn"].Value as string);
          selectedItem = dgwTables.CurrentRow.Cells["mappingTableColumn"].Value as string;
        }

        // Only the entity names are sorted. "<Delete>" was added to the combo before them and
        // stays first.
        names.Sort(delegate (string p1, string p2) { return p1.CompareTo(p2); });
        foreach (string name in names)
          ((DataGridViewComboBoxEditingControl)e.Control).Items.Add(name);

        ((DataGridViewComboBoxEditingControl)e.Control).SelectedItem = selectedItem;
        // Event
        ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += new EventHandler(dgwTablesEditingControl_SelectedValueChanged);
      }
    }

    /// <summary>
    /// Applies a choice from the storage-entity combo. The guard ignores events whose selection
    /// equals the cell's current text, so re-selecting the same value changes nothing.
    /// </summary>
    private void dgwTablesEditingControl_SelectedValueChanged(object sender, EventArgs e) {
      // For ComboBoxColumn
      if (sender is DataGridViewComboBoxEditingControl && ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null
          && dgwTables.CurrentRow != null
          && dgwTables.CurrentRow.Cells["mappingTableColumn"].Value.ToString() != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem)
      {
        string newStorageEntityName = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;

        // Deleting removes the mapping from the class and its grid row. The combo's items are
        // cleared first.
        if (newStorageEntityName == Delete) {
          ((DataGridViewComboBoxEditingControl)sender).Items.Clear();

          TableMapping deletedTableMapping = dgwTables.CurrentRow.Cells["tableMappingColumn"].Value as TableMapping;
          entityClass.ClassMapping.TableMappings.Remove(deletedTableMapping);
          dgwTables.Rows.Remove(dgwTables.CurrentRow);
        
        } else {
          StorageEntity newStorageEntity = FindEntity(newStorageEntityName);
          if (newStorageEntity == null)
            return;

          // Choosing an entity on the placeholder row creates a new mapping. FindColumnMappings is
          // called on it before it is added to the class.
          if(dgwTables.CurrentRow.Cells["mappingTableColumn"].Value.ToString() == AddNewTableMapping) {
            // Add TableMapping
            EntityTableMapping newTableMapping = new EntityTableMapping(entityClass, newStorageEntity);
            newTableMapping.FindColumnMappings();
            entityClass.ClassMapping.TableMappings.Add(newTableMapping);

            // Change DataGridView row data
            dgwTables.CurrentRow.Cells["mappingTableColumn"].Value = newStorageEntityName;
            dgwTables.CurrentRow.Cells["tableMappingColumn"].Value = newTableMapping;

            // A fresh placeholder row is appended, so the grid always ends with exactly one "<Add
            // a Table or View>" row.
            DataRow dr = ((DataTable)dgwTables.DataSource).NewRow();
            dr["StorageEntity"] = AddNewTableMapping;
            dr["TableMapping"] = null;
            ((DataTable)dgwTables.DataSource).Rows.Add(dr);

            // Redraw Grid
            currentTableMapping = newTableMapping;
            // The new mapping becomes current right away, so the column and condition grids show
            // it without waiting for a selection change.
            InitColumnsGridView(currentTableMapping);
            InitConditionsGridView(currentTableMapping);
                        
          } else {
            // change StorageEntity
            EntityTableMapping tableMapping = dgwTables.CurrentRow.Cells["tableMappingColumn"].Value as EntityTableMapping;

            // Change DataGridView row data
            dgwTables.CurrentRow.Cells["mappingTableColumn"].Value = newStorageEntityName;
            if (tableMapping != null) {
              // Retargeting an existing mapping calls FindColumnMappings on it again with the new
              // storage entity, then reloads both detail grids.
              tableMapping.StorageEntity = newStorageEntity;
              tableMapping.FindColumnMappings();

              // Redraw Grid
              currentTableMapping = tableMapping;
              InitColumnsGridView(currentTableMapping);
              InitConditionsGridView(currentTableMapping);
            }
          }

          ((DataGridViewComboBoxEditingControl)sender).Hide();
        }
     }
    }

    /// <summary>
    /// Linear search matching on ToString, the same text used for the grid cells. It returns the
    /// first match, or null when no entity has that text.
    /// </summary>
    private StorageEntity FindEntity(string entityName) {
      foreach (StorageEntity storageEntity in entityClass.Model.StorageModel.Entities)
        if (storageEntity.ToString() == entityName)
          return storageEntity;
      return null;
    }

    /// <summary>
    /// Keyboard row deletion. The placeholder row is protected by cancelling. Its mapping cell
    /// holds null, so the removal below does nothing for it.
    /// </summary>
    private void dgwTables_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e) {
      if (e.Row == null)
        return;

      if((string)e.Row.Cells["mappingTableColumn"].Value == AddNewTableMapping)
        e.Cancel = true;

      TableMapping tableMapping = e.Row.Cells["tableMappingColumn"].Value as TableMapping;
      if (tableMapping != null)
        entityClass.ClassMapping.TableMappings.Remove(tableMapping);
    }

    /// <summary>
    /// Reloads the detail grids only when the selected row's mapping differs from the current one.
    /// Selecting the placeholder yields null, which clears both grids.
    /// </summary>
    private void dgwTables_SelectionChanged(object sender, EventArgs e) {
      if (dgwTables.CurrentRow != null) {
        EntityTableMapping tableMapping = dgwTables.CurrentRow.Cells["tableMappingColumn"].Value as EntityTableMapping;
        if (currentTableMapping != tableMapping) {
          currentTableMapping = tableMapping;
          InitColumnsGridView(currentTableMapping);
          InitConditionsGridView(currentTableMapping);
        }
      }
    }

    /// <summary>
    /// The parameter hides the field of the same name. A null mapping empties the existing rows but
    /// keeps the bound table.
    /// </summary>
    private void InitColumnsGridView(EntityTableMapping currentTableMapping) {
      if (currentTableMapping == null) {
        if (dgColumnsMapping.DataSource != null)
          ((DataTable)dgColumnsMapping.DataSource).Rows.Clear();

        return;
      }

      DataTable dataTable = new DataTable();
      dataTable.Columns.AddRange(new DataColumn[] {
        new DataColumn("Column"    , typeof(string)),
        new DataColumn("ColumnObj" , typeof(StorageColumn)),
        new DataColumn("Property"  , typeof(string)),
        new DataColumn("PropertyObj" , typeof(PropertyFullInfo))
      });

      // Each storage column gets at most one row. A column mapped here shows its property. A
      // column mapped by a base class's mapping on the same storage entity is left out entirely.
      // Any other column shows "(None)" with a null property object.
      bool findMappingColumn;
      foreach (StorageColumn column in currentTableMapping.StorageEntity.Columns) {
        findMappingColumn = false;
        foreach (ColumnMapping columnMapping in currentTableMapping.ColumnMappings) {
          if (columnMapping.Column == column) {
            dataTable.Rows.Add(new object[] {
              GetDescriptionFromColumn((StorageColumn)columnMapping.Column),
              columnMapping.Column,
              GetDescriptionFromProperty(columnMapping.Property, columnMapping.ParentProperties),
              columnMapping.GetPropertyFullInfo()
            });

            findMappingColumn = true;
            break;
          }
        }

        if (!findMappingColumn) {
          // Searches every base class's table mappings. Both loops stop as soon as one base
          // mapping of this column is found.
          foreach (EntityClass baseClass in entityClass.BaseClasses) {
            foreach (EntityTableMapping classMapping in baseClass.ClassMapping.TableMappings) {

              if (classMapping.StorageEntity == currentTableMapping.StorageEntity) {
                foreach (ColumnMapping columnMapping in classMapping.ColumnMappings) {
                  if (columnMapping.Column == column) {
                    findMappingColumn = true;
                    break;
                  }
                }
              }

              if (findMappingColumn)
                break;
            }

            if (findMappingColumn)
              break;
          }

          if(!findMappingColumn)
            dataTable.Rows.Add(new object[] {GetDescriptionFromColumn(column), column, "(None)", null});
        }
      }
      dgColumnsMapping.DataSource = dataTable;
    }

    /// <summary>
    /// Also resets the column combo's items to all column names plus the add sentinel, so every
    /// value a cell may hold is a legal combo item.
    /// </summary>
    private void InitConditionsGridView(EntityTableMapping currentTableMapping) {
      if (currentTableMapping == null) {
        if (dgwConditions.DataSource != null)
          ((DataTable)dgwConditions.DataSource).Rows.Clear();

        return;
      }

      ((DataGridViewComboBoxColumn)dgwConditions.Columns["clConditionColumn"]).Items.Clear();
      foreach (StorageColumn column in currentTableMapping.StorageEntity.Columns)
        ((DataGridViewComboBoxColumn)dgwConditions.Columns["clConditionColumn"]).Items.Add(column.Name);
      ((DataGridViewComboBoxColumn)dgwConditions.Columns["clConditionColumn"]).Items.Add(AddNewCondition);

      DataTable dataTable = new DataTable();
      dataTable.Columns.AddRange(new DataColumn[] {
        new DataColumn("Column", typeof(string)),
        new DataColumn("Operator", typeof(string)),
        new DataColumn("Value", typeof(string)),
        new DataColumn("ConditionMapping", typeof(ConditionMapping))
      });

      foreach (ConditionMapping conditionMapping in currentTableMapping.Conditions) {
        // Maps ConditionType to display text. Any type other than Equal or IsNull is shown as "Is
        // Not Null".
        string operatorText = conditionMapping.ConditionType == MappingConditionType.Equal ? 
          "=" : (conditionMapping.ConditionType == MappingConditionType.IsNull ? IsNull : IsNotNull);

        // The model is changed here: null-test conditions have their Value emptied each time the
        // grid is rebuilt.
        if (conditionMapping.ConditionType != MappingConditionType.Equal)
          conditionMapping.Value = String.Empty;

        dataTable.Rows.Add(new object[] { conditionMapping.Column.Name, operatorText, conditionMapping.Value, conditionMapping });
      }

      // The placeholder row supplies three of the four values, so its ConditionMapping cell is
      // left as DBNull and later "as ConditionMapping" casts on it give null.
      dataTable.Rows.Add(new object[] { AddNewCondition, "=", String.Empty});
      dgwConditions.DataSource = dataTable;
    }

    /// <summary>
    /// For example, a column named Id whose DataType prints as int gives "Id : int".
    /// </summary>
    private string GetDescriptionFromColumn(StorageColumn c) {
      return c.Name + " : " + c.DataType;
    }

    /// <summary>
    /// Builds the same text that serves as the storagePropertis key: each parent's name followed by
    /// a dot, then the property name, " : " and its type text. With parents [Address] and property
    /// City it gives "Address.City : " plus City's type text.
    /// </summary>
    private string GetDescriptionFromProperty(Property property, IList<Property> parentProperties) {
      string parentName = String.Empty;
      foreach(Property parent in  parentProperties)
        parentName =  parentName + parent.Name + ".";

      return parentName + property.Name + " : " + property.Type;
    }

    private void dgColumnsMapping_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e) {
      ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += new EventHandler(dgColumnsMappingEditingControl_SelectedValueChanged);
    }

    /// <summary>
    /// Applies a property choice for the current column row. A "(None)" row gets a new
    /// ColumnMapping. A mapped row has its mapping replaced, or removed when "(None)" is chosen.
    /// </summary>
    private void dgColumnsMappingEditingControl_SelectedValueChanged(object sender, EventArgs e) {
      if (sender is DataGridViewComboBoxEditingControl
          && ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null
          && dgColumnsMapping.CurrentRow != null
          && dgColumnsMapping.CurrentRow.Cells["clProperty"].Value.ToString() != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem)
      {
        string newPropertyName = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;
              
        // Lookup by display text. It resolves to null for "(None)", which signals removal below.
        PropertyFullInfo newProperty = storagePropertis[newPropertyName];

        StorageColumn storageColumn = dgColumnsMapping.CurrentRow.Cells["clColumnObj"].Value as StorageColumn;
        if (storageColumn == null)
          return;

        // The cell text, not the hidden object, decides whether the column is currently unmapped.
        if(dgColumnsMapping.CurrentRow.Cells["clProperty"].Value.ToString() == "(None)") {
          // Add new columnMapping
          if(newProperty != null && currentTableMapping != null) {
            ColumnMapping newColumnMapping = new ColumnMapping(storageColumn, newProperty.Property);
            // The parent chain is copied in order, so the mapping reaches nested complex members
            // by the same path the description shows.
            foreach(Property parentProperty in newProperty.ParentProperties)
              newColumnMapping.ParentProperties.Add(parentProperty);

            currentTableMapping.ColumnMappings.Add(newColumnMapping);
            dgColumnsMapping.CurrentRow.Cells["clProperty"].Value = newPropertyName;
            dgColumnsMapping.CurrentRow.Cells["clPropertyObj"].Value = newProperty;
          }
        } else {
          // Change or Delete current mapping
          PropertyFullInfo changedProperty = dgColumnsMapping.CurrentRow.Cells["clPropertyObj"].Value as PropertyFullInfo;
          ColumnMapping columnMapping = null;

          // The existing mapping is found by column, leaf property and a parent chain with the
          // same length and the same element at each position. Two mappings of one leaf through
          // different paths are therefore told apart.
          foreach (ColumnMapping _columnMapping in currentTableMapping.ColumnMappings) {
            if (_columnMapping.Column == storageColumn 
                && _columnMapping.Property == changedProperty.Property
                && _columnMapping.ParentProperties.Count == changedProperty.ParentProperties.Count) {
              // Determinate identity collection                
              bool isEqual = true;
              for(int i = 0; i < _columnMapping.ParentProperties.Count; i++) {
                if(_columnMapping.ParentProperties[i] != changedProperty.ParentProperties[i])
                  isEqual = false;
              }
              
              if(isEqual) {
                  columnMapping= _columnMapping;
                  break;
              }
            }
          }

          if(columnMapping != null) {
            if (newProperty == null) {
              currentTableMapping.ColumnMappings.Remove(columnMapping);
              dgColumnsMapping.CurrentRow.Cells["clProperty"].Value = "(None)";
              dgColumnsMapping.CurrentRow.Cells["clPropertyObj"].Value = null;
            } else {
              // A replacement mapping object is created instead of editing the old one. Removing
              // then adding places it at the end of ColumnMappings.
              ColumnMapping newColumnMapping = new ColumnMapping(columnMapping.Column, newProperty.Property);
              foreach(Property parentProperty in newProperty.ParentProperties)
                newColumnMapping.ParentProperties.Add(parentProperty);

              currentTableMapping.ColumnMappings.Remove(columnMapping);
              currentTableMapping.ColumnMappings.Add(newColumnMapping);
              dgColumnsMapping.CurrentRow.Cells["clProperty"].Value = newPropertyName;
              dgColumnsMapping.CurrentRow.Cells["clPropertyObj"].Value = newProperty;

            }
          }
        }
      }
    }

    /// <summary>
    /// Runs before each row is painted, so cell editability always follows the row's current
    /// operator without separate bookkeeping. The placeholder row is fully read-only except its
    /// column cell.
    /// </summary>
    private void dgwConditions_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e) {
      DataGridViewRow row = dgwConditions.Rows[e.RowIndex];

      if (row != null) {
        if ((string)row.Cells["clConditionColumn"].Value == AddNewCondition) {
          row.Cells["clConditionOperator"].ReadOnly = true;
          row.Cells["clConditionValue"].ReadOnly = true;
        } else {
          row.Cells["clConditionOperator"].ReadOnly = false;

          DataGridViewCell cellValue = row.Cells["clConditionValue"];

          // Only "=" takes a value. For example, a row showing "Is Null" gets a read-only, grey
          // value cell.
          if (row.Cells["clConditionOperator"].Value is string && (string)row.Cells["clConditionOperator"].Value != "=") {
            cellValue.ReadOnly = true;
            cellValue.Style.ForeColor = SystemColors.GrayText;
            cellValue.Style.SelectionForeColor = SystemColors.GrayText;
          } else {
            cellValue.ReadOnly = false;
            cellValue.Style.ForeColor = SystemColors.ControlText;
            cellValue.Style.SelectionForeColor = SystemColors.ControlText;
          }
        }
      }
    }

    /// <summary>
    /// On every repaint, marks the Property cell of the current row as selected.
    /// </summary>
    private void dgColumnsMapping_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e) {
      DataGridViewRow row = dgColumnsMapping.Rows[e.RowIndex];

      if (row != null && row == dgColumnsMapping.CurrentRow) {
        DataGridViewCell cellColumn = row.Cells["clProperty"];
        cellColumn.Selected = true;
      }
    }

    /// <summary>
    /// Hooks the editor that matches the edited column. For the column combo it first rebuilds the
    /// items: a delete choice for real rows, then in storage order every column without a
    /// condition, plus the row's own column, which stays selected.
    /// </summary>
    private void dgwConditions_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e) {
      if (dgwConditions.CurrentRow != null && currentTableMapping != null) {
        if (dgwConditions.CurrentCell.OwningColumn.Name == "clConditionColumn") {
          // Clear Items
          ((DataGridViewComboBoxEditingControl)e.Control).Items.Clear();
                    
          string selectedName = null;
          if(dgwConditions.CurrentRow.Cells["clConditionColumn"].Value.ToString() != AddNewCondition) {
            ((DataGridViewComboBoxEditingControl)e.Control).Items.Add(Delete);
            selectedName = dgwConditions.CurrentRow.Cells["clConditionColumn"].Value as string;
          }

          foreach (StorageColumn column in currentTableMapping.StorageEntity.Columns) {
            bool isMapping = false;
            foreach (ConditionMapping condition in currentTableMapping.Conditions) {
              // A column already used by any condition is hidden from other rows, so a mapping
              // never gets two conditions on the same column.
              if (condition.Column == column) {
                isMapping = true;
                break;
              }
            }

            if (!isMapping)
              ((DataGridViewComboBoxEditingControl)e.Control).Items.Add(column.Name);
            else if (!String.IsNullOrEmpty(selectedName) && column.Name == selectedName) {
              ((DataGridViewComboBoxEditingControl)e.Control).Items.Add(column.Name);
              ((DataGridViewComboBoxEditingControl)e.Control).SelectedItem = column.Name;
            }
          }

          ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged +=
            new EventHandler(dgwConditionsColumnsEditingControl_SelectedValueChanged);

        } else if (dgwConditions.CurrentCell.OwningColumn.Name == "clConditionOperator") {
          ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged +=
            new EventHandler(dgwConditionsOperatorEditingControl_SelectedValueChanged);

        } else if (dgwConditions.CurrentCell.OwningColumn.Name == "clConditionValue") {
          ((DataGridViewTextBoxEditingControl)e.Control).TextChanged += new EventHandler(dgwConditionsValueEditingControl_TextChanged);
        }
      }
    }

    /// <summary>
    /// Writes the typed text into the row's condition on each change. The placeholder row has no
    /// condition object, so its edits are dropped.
    /// </summary>
    private void dgwConditionsValueEditingControl_TextChanged(object sender, EventArgs e) {
      // For TextBox edit
      if (dgwConditions.CurrentCell.OwningColumn.Name == "clConditionValue" && sender is DataGridViewTextBoxEditingControl
          && dgwConditions.CurrentRow != null
          && dgwConditions.CurrentRow.Cells["clConditionValue"].Value.ToString()
            != ((DataGridViewTextBoxEditingControl)sender).Text
          && currentTableMapping != null)
      {
        string newPropertyValue = ((DataGridViewTextBoxEditingControl)sender).Text;

        ConditionMapping condition = dgwConditions.CurrentRow.Cells["clConditionMappingObj"].Value as ConditionMapping;

        if (condition != null)
          condition.Value = newPropertyValue;
      }
    }

    private void dgwConditionsOperatorEditingControl_SelectedValueChanged(object sender, EventArgs e) {
      // For ComboBoxColumn edit
      if (dgwConditions.CurrentCell.OwningColumn.Name == "clConditionOperator" && sender is DataGridViewComboBoxEditingControl
          && ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null
          && dgwConditions.CurrentRow != null
          && dgwConditions.CurrentRow.Cells["clConditionOperator"].Value.ToString()
            != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem
          && currentTableMapping != null)
      {
        string newConditionOperator = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;
        if (newConditionOperator == null)
          return;

        // Text not matching any of the three operator strings falls back to Equal.
        MappingConditionType operatorType = MappingConditionType.Equal;
        switch (newConditionOperator) {
          case Equal:
            operatorType = MappingConditionType.Equal;
            break;
          
          case IsNull:
            operatorType = MappingConditionType.IsNull;
          break;
          
          case IsNotNull:
            operatorType = MappingConditionType.IsNotNull;
            break;
          }

        ConditionMapping condition = dgwConditions.CurrentRow.Cells["clConditionMappingObj"].Value as ConditionMapping;
        
        if(condition != null) {
          dgwConditions.CurrentRow.Cells["clConditionOperator"].Value = newConditionOperator;
          // The stored Value is kept when switching to a null test. It is only emptied on the next
          // InitConditionsGridView.
          condition.ConditionType = operatorType;
        }
      }
    }

    /// <summary>
    /// Applies a column choice in the conditions grid: delete the condition, create one from the
    /// placeholder row, or move an existing condition to another column.
    /// </summary>
    private void dgwConditionsColumnsEditingControl_SelectedValueChanged(object sender, EventArgs e) {
      // For ComboBoxColumn edit
      if (dgwConditions.CurrentCell.OwningColumn.Name  == "clConditionColumn"
          && sender is DataGridViewComboBoxEditingControl
          && ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null
          && dgwConditions.CurrentRow != null
          && dgwConditions.CurrentRow.Cells["clConditionColumn"].Value.ToString()
            != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem
          && currentTableMapping != null) 
      {
        string newPropertyName = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;

        if (newPropertyName == Delete) {
          ((DataGridViewComboBoxEditingControl)sender).Items.Clear();

          ConditionMapping deletedConditionMapping = dgwConditions.CurrentRow.Cells["clConditionMappingObj"].Value as ConditionMapping;
          if (deletedConditionMapping != null && currentTableMapping != null) {
            currentTableMapping.Conditions.Remove(deletedConditionMapping);
            dgwConditions.Rows.Remove(dgwConditions.CurrentRow);
          }

        } else {
          // find column in current table
          StorageColumn newColumn = null;
          // The chosen name is resolved against the current storage entity. A name not found there
          // aborts silently.
          foreach (StorageColumn column in currentTableMapping.StorageEntity.Columns)
            if (column.Name == newPropertyName) {
              newColumn = column;
              break;
            }

          if (newColumn == null)
            return;

          if(dgwConditions.CurrentRow.Cells["clConditionColumn"].Value.ToString() == AddNewCondition) {
            // Add ConditionMapping
            ConditionMapping newConditionMapping = new ConditionMapping();
            newConditionMapping.Column = newColumn;
            newConditionMapping.Value = string.Empty;
            currentTableMapping.Conditions.Add(newConditionMapping);

            dgwConditions.CurrentRow.Cells["clConditionColumn"].Value = newPropertyName;
            dgwConditions.CurrentRow.Cells["clConditionOperator"].Value = "=";
            dgwConditions.CurrentRow.Cells["clConditionValue"].Value = "";
            dgwConditions.CurrentRow.Cells["clConditionMappingObj"].Value = newConditionMapping;
            
            // Set new last row
            ((DataTable)dgwConditions.DataSource).Rows.Add(new object[] { AddNewCondition, "=", string.Empty});
                        
         } else {
            // changed column 
            ConditionMapping ConditionMapping = dgwConditions.CurrentRow.Cells["clConditionMappingObj"].Value as ConditionMapping;
            if(ConditionMapping != null) {
              dgwConditions.CurrentRow.Cells["clConditionColumn"].Value = newPropertyName;
              ConditionMapping.Column = newColumn;
            }
          }

          ((DataGridViewComboBoxEditingControl)sender).Hide();
        }
      }
    }

    /// <summary>
    /// Keyboard deletion of a condition row. The placeholder row is protected by cancelling, and
    /// having no condition object it removes nothing from the model.
    /// </summary>
    private void dgwConditions_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e) {
      if (e.Row == null)
        return;

      if((string)e.Row.Cells["clConditionColumn"].Value == AddNewCondition)
        e.Cancel = true;

      ConditionMapping condition = e.Row.Cells["clConditionMappingObj"].Value as ConditionMapping;
      if (condition != null && currentTableMapping != null)
        currentTableMapping.Conditions.Remove(condition);
    }

    /// <summary>
    /// Clears text that is only whitespace when the editor gains focus. The resulting TextChanged
    /// then re-enables default mapping, which non-empty whitespace would otherwise keep disabled.
    /// </summary>
    private void tbQueryView_Enter(object sender, EventArgs e) {
      if (tbQueryView.Text != string.Empty && tbQueryView.Text.Trim() == string.Empty)
        tbQueryView.Text = string.Empty;
    }

    /// <summary>
    /// Any non-empty query text, even a single space, disables the default-mapping grids. Emptying
    /// the text enables them again.
    /// </summary>
    private void tbQueryView_TextChanged(object sender, EventArgs e) {
      if (!String.IsNullOrEmpty(tbQueryView.Text))
        EnableDefaultMapping(false);
      else
        EnableDefaultMapping(true);
    }

    /// <summary>
    /// Switches the three grids and their labels together. When disabling, it clears their current
    /// cells so no editor stays active, and repaints the backgrounds with the Control colour;
    /// enabling restores the Window colour.
    /// </summary>
    private void EnableDefaultMapping(bool enabled) {
      dgColumnsMapping.Enabled = enabled;
      dgwConditions.Enabled = enabled;
      dgwTables.Enabled = enabled;

      mappingTableColumn.ReadOnly = !enabled;

      if (!enabled) {
        dgwTables.CurrentCell = null;
        dgColumnsMapping.CurrentCell = null;
        dgwConditions.CurrentCell = null;

        dgColumnsMapping.BackgroundColor = SystemColors.Control;
        dgColumnsMapping.RowsDefaultCellStyle.BackColor = SystemColors.Control;

        dgwConditions.BackgroundColor = SystemColors.Control;
        dgwConditions.RowsDefaultCellStyle.BackColor = SystemColors.Control;
        dgwConditions.DefaultCellStyle.SelectionBackColor = SystemColors.Control;
        dgwConditions.AlternatingRowsDefaultCellStyle.BackColor = SystemColors.Control;

        dgwTables.BackgroundColor = SystemColors.Control;
        dgwTables.RowsDefaultCellStyle.BackColor = SystemColors.Control;
        dgwTables.AlternatingRowsDefaultCellStyle.BackColor = SystemColors.Control;
      } else {
        dgColumnsMapping.BackgroundColor = SystemColors.Window;
        dgColumnsMapping.RowsDefaultCellStyle.BackColor = SystemColors.Window;

        dgwConditions.BackgroundColor = SystemColors.Window;
        dgwConditions.RowsDefaultCellStyle.BackColor = SystemColors.Window;
        dgwConditions.DefaultCellStyle.SelectionBackColor = SystemColors.Window;
        dgwConditions.AlternatingRowsDefaultCellStyle.BackColor = SystemColors.Window;

        dgwTables.BackgroundColor = SystemColors.Window;
        dgwTables.RowsDefaultCellStyle.BackColor = SystemColors.Window;
        dgwTables.AlternatingRowsDefaultCellStyle.BackColor = SystemColors.Window;
      }

      lbConditions.Enabled = enabled;
      lbColumns.Enabled = enabled;
      lbTables.Enabled = enabled;
    }

    #region Component Designer generated code
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      // Releases designer-created components only on an explicit dispose, then defers to the base
      // class.
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
      DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
      DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityClassMappingFrame));
      this.tabControl = new System.Windows.Forms.TabControl();
      this.tpDefault = new System.Windows.Forms.TabPage();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.lbTables = new System.Windows.Forms.Label();
      this.dgwTables = new System.Windows.Forms.DataGridView();
      this.mappingTableColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.tableMappingColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.lbColumns = new System.Windows.Forms.Label();
      this.dgwConditions = new System.Windows.Forms.DataGridView();
      this.clConditionImage = new System.Windows.Forms.DataGridViewImageColumn();
      this.clConditionColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.clConditionOperator = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.clConditionValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.clConditionMappingObj = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.lbConditions = new System.Windows.Forms.Label();
      this.dgColumnsMapping = new System.Windows.Forms.DataGridView();
      this.clImage2 = new System.Windows.Forms.DataGridViewImageColumn();
      this.clColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.clImage1 = new System.Windows.Forms.DataGridViewImageColumn();
      this.clProperty = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.clColumnObj = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.clPropertyObj = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.tpQueryView = new System.Windows.Forms.TabPage();
      this.tbQueryView = new VelneNo.Editor.SyntaxEdit(this.components);
      this.parser = new VelneNo.Syntax.Parser();
      this.textSource = new VelneNo.Editor.TextSource.TextSource(this.components);
      this.lbQueryView = new System.Windows.Forms.Label();
      this.dataGridViewImageColumn3 = new System.Windows.Forms.DataGridViewImageColumn();
      this.dataGridViewImageColumn2 = new System.Windows.Forms.DataGridViewImageColumn();
      this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
      this.tabControl.SuspendLayout();
      this.tpDefault.SuspendLayout();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgwTables)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgwConditions)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgColumnsMapping)).BeginInit();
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
      this.tabControl.Size = new System.Drawing.Size(797, 441);
      this.tabControl.TabIndex = 0;
      // 
      // tpDefault
      // 
      this.tpDefault.Controls.Add(this.splitContainer1);
      this.tpDefault.Location = new System.Drawing.Point(4, 22);
      this.tpDefault.Name = "tpDefault";
      this.tpDefault.Padding = new System.Windows.Forms.Padding(3);
      this.tpDefault.Size = new System.Drawing.Size(789, 415);
      this.tpDefault.TabIndex = 0;
      this.tpDefault.Text = "Default";
      this.tpDefault.UseVisualStyleBackColor = true;
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer1.Location = new System.Drawing.Point(3, 3);
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.lbTables);
      this.splitContainer1.Panel1.Controls.Add(this.dgwTables);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.lbColumns);
      this.splitContainer1.Panel2.Controls.Add(this.dgwConditions);
      this.splitContainer1.Panel2.Controls.Add(this.lbConditions);
      this.splitContainer1.Panel2.Controls.Add(this.dgColumnsMapping);
      this.splitContainer1.Size = new System.Drawing.Size(783, 409);
      this.splitContainer1.SplitterDistance = 265;
      this.splitContainer1.TabIndex = 7;
      // 
      // lbTables
      // 
      this.lbTables.AutoSize = true;
      this.lbTables.Location = new System.Drawing.Point(6, 12);
      this.lbTables.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbTables.Name = "lbTables";
      this.lbTables.Size = new System.Drawing.Size(87, 13);
      this.lbTables.TabIndex = 0;
      this.lbTables.Text = "&Storage Entities:";
      // 
      // dgwTables
      // 
      this.dgwTables.AllowDrop = true;
      this.dgwTables.AllowUserToAddRows = false;
      this.dgwTables.AllowUserToResizeColumns = false;
      this.dgwTables.AllowUserToResizeRows = false;
      this.dgwTables.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.dgwTables.BackgroundColor = System.Drawing.SystemColors.Window;
      this.dgwTables.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
      this.dgwTables.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      this.dgwTables.ColumnHeadersVisible = false;
      this.dgwTables.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.mappingTableColumn,
            this.tableMappingColumn});
      this.dgwTables.Location = new System.Drawing.Point(10, 33);
      this.dgwTables.Margin = new System.Windows.Forms.Padding(4);
      this.dgwTables.MultiSelect = false;
      this.dgwTables.Name = "dgwTables";
      this.dgwTables.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
      dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.ControlDark;
      dataGridViewCellStyle1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.dgwTables.RowHeadersDefaultCellStyle = dataGridViewCellStyle1;
      this.dgwTables.RowHeadersVisible = false;
      this.dgwTables.RowHeadersWidth = 20;
      this.dgwTables.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
      this.dgwTables.RowTemplate.Height = 24;
      this.dgwTables.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgwTables.ShowRowErrors = false;
      this.dgwTables.Size = new System.Drawing.Size(252, 370);
      this.dgwTables.TabIndex = 1;
      this.dgwTables.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgwTables_UserDeletingRow);
      this.dgwTables.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgwTables_EditingControlShowing);
      this.dgwTables.SelectionChanged += new System.EventHandler(this.dgwTables_SelectionChanged);
      // 
      // mappingTableColumn
      // 
      this.mappingTableColumn.AutoComplete = false;
      this.mappingTableColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.mappingTableColumn.DataPropertyName = "StorageEntity";
      this.mappingTableColumn.DisplayStyleForCurrentCellOnly = true;
      this.mappingTableColumn.HeaderText = "Table";
      this.mappingTableColumn.Name = "mappingTableColumn";
      this.mappingTableColumn.Sorted = true;
      // 
      // tableMappingColumn
      // 
      this.tableMappingColumn.DataPropertyName = "TableMapping";
      this.tableMappingColumn.HeaderText = "TableMapping";
      this.tableMappingColumn.Name = "tableMappingColumn";
      this.tableMappingColumn.Visible = false;
      // 
      // lbColumns
      // 
      this.lbColumns.AutoSize = true;
      this.lbColumns.Location = new System.Drawing.Point(7, 12);
      this.lbColumns.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbColumns.Name = "lbColumns";
      this.lbColumns.Size = new System.Drawing.Size(94, 13);
      this.lbColumns.TabIndex = 2;
      this.lbColumns.Text = "&Column Mappings:";
      // 
      // dgwConditions
      // 
      this.dgwConditions.AllowUserToAddRows = false;
      this.dgwConditions.AllowUserToResizeRows = false;
      dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
      dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
      dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Window;
      dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.ControlText;
      this.dgwConditions.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle2;
      this.dgwConditions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.dgwConditions.BackgroundColor = System.Drawing.SystemColors.Window;
      this.dgwConditions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgwConditions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clConditionImage,
            this.clConditionColumn,
            this.clConditionOperator,
            this.clConditionValue,
            this.clConditionMappingObj});
      dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
      dataGridViewCellStyle3.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
      dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Window;
      dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.ControlText;
      dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this.dgwConditions.DefaultCellStyle = dataGridViewCellStyle3;
      this.dgwConditions.Location = new System.Drawing.Point(11, 269);
      this.dgwConditions.Margin = new System.Windows.Forms.Padding(4);
      this.dgwConditions.MultiSelect = false;
      this.dgwConditions.Name = "dgwConditions";
      this.dgwConditions.RowHeadersVisible = false;
      this.dgwConditions.RowTemplate.Height = 24;
      this.dgwConditions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgwConditions.Size = new System.Drawing.Size(491, 134);
      this.dgwConditions.TabIndex = 5;
      this.dgwConditions.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgwConditions_UserDeletingRow);
      this.dgwConditions.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dgwConditions_RowPrePaint);
      this.dgwConditions.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgwConditions_EditingControlShowing);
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
      this.clConditionOperator.DisplayStyleForCurrentCellOnly = true;
      this.clConditionOperator.HeaderText = "Operator";
      this.clConditionOperator.Name = "clConditionOperator";
      // 
      // clConditionValue
      // 
      this.clConditionValue.DataPropertyName = "Value";
      this.clConditionValue.HeaderText = "Value";
      this.clConditionValue.Name = "clConditionValue";
      this.clConditionValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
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
      this.lbConditions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lbConditions.AutoSize = true;
      this.lbConditions.Location = new System.Drawing.Point(7, 249);
      this.lbConditions.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbConditions.Name = "lbConditions";
      this.lbConditions.Size = new System.Drawing.Size(61, 13);
      this.lbConditions.TabIndex = 4;
      this.lbConditions.Text = "Con&ditions:";
      // 
      // dgColumnsMapping
      // 
      this.dgColumnsMapping.AllowUserToAddRows = false;
      this.dgColumnsMapping.AllowUserToDeleteRows = false;
      this.dgColumnsMapping.AllowUserToResizeRows = false;
      this.dgColumnsMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.dgColumnsMapping.BackgroundColor = System.Drawing.SystemColors.Window;
      this.dgColumnsMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgColumnsMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clImage2,
            this.clColumn,
            this.clImage1,
            this.clProperty,
            this.clColumnObj,
            this.clPropertyObj});
      this.dgColumnsMapping.Location = new System.Drawing.Point(11, 33);
      this.dgColumnsMapping.Margin = new System.Windows.Forms.Padding(4);
      this.dgColumnsMapping.MultiSelect = false;
      this.dgColumnsMapping.Name = "dgColumnsMapping";
      this.dgColumnsMapping.RowHeadersVisible = false;
      this.dgColumnsMapping.RowTemplate.Height = 24;
      this.dgColumnsMapping.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgColumnsMapping.Size = new System.Drawing.Size(491, 211);
      this.dgColumnsMapping.TabIndex = 3;
      this.dgColumnsMapping.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dgColumnsMapping_RowPrePaint);
      this.dgColumnsMapping.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgColumnsMapping_EditingControlShowing);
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
      this.clColumn.HeaderText = "Column";
      this.clColumn.Name = "clColumn";
      this.clColumn.ReadOnly = true;
      this.clColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.clColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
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
      this.clProperty.DisplayStyleForCurrentCellOnly = true;
      this.clProperty.HeaderText = "Property";
      this.clProperty.Name = "clProperty";
      this.clProperty.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      // 
      // clColumnObj
      // 
      this.clColumnObj.DataPropertyName = "ColumnObj";
      this.clColumnObj.HeaderText = "clColumnObj";
      this.clColumnObj.Name = "clColumnObj";
      this.clColumnObj.Visible = false;
      // 
      // clPropertyObj
      // 
      this.clPropertyObj.DataPropertyName = "PropertyObj";
      this.clPropertyObj.HeaderText = "clPropertyObj";
      this.clPropertyObj.Name = "clPropertyObj";
      this.clPropertyObj.Visible = false;
      // 
      // tpQueryView
      // 
      this.tpQueryView.Controls.Add(this.tbQueryView);
      this.tpQueryView.Controls.Add(this.lbQueryView);
      this.tpQueryView.Location = new System.Drawing.Point(4, 22);
      this.tpQueryView.Name = "tpQueryView";
      this.tpQueryView.Padding = new System.Windows.Forms.Padding(3);
      this.tpQueryView.Size = new System.Drawing.Size(789, 415);
      this.tpQueryView.TabIndex = 2;
      this.tpQueryView.Text = "Query View";
      this.tpQueryView.UseVisualStyleBackColor = true;
      // 
      // tbQueryView
      // 
      this.tbQueryView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbQueryView.BackColor = System.Drawing.SystemColors.Window;
      this.tbQueryView.Cursor = System.Windows.Forms.Cursors.IBeam;
      this.tbQueryView.Font = new System.Drawing.Font("Courier New", 10F);
      this.tbQueryView.Location = new System.Drawing.Point(13, 36);
      this.tbQueryView.Name = "tbQueryView";
      this.tbQueryView.Size = new System.Drawing.Size(761, 370);
      this.tbQueryView.TabIndex = 3;
      this.tbQueryView.TextChanged += new System.EventHandler(this.tbQueryView_TextChanged);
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
      // lbQueryView
      // 
      this.lbQueryView.AutoSize = true;
      this.lbQueryView.Location = new System.Drawing.Point(9, 15);
      this.lbQueryView.Name = "lbQueryView";
      this.lbQueryView.Size = new System.Drawing.Size(41, 13);
      this.lbQueryView.TabIndex = 2;
      this.lbQueryView.Text = "&Query:";
      // 
      // dataGridViewImageColumn3
      // 
      this.dataGridViewImageColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.dataGridViewImageColumn3.HeaderText = "";
      this.dataGridViewImageColumn3.Image = global::EntityDeveloper.Properties.Resources.Column;
      this.dataGridViewImageColumn3.Name = "dataGridViewImageColumn3";
      this.dataGridViewImageColumn3.ReadOnly = true;
      this.dataGridViewImageColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      // 
      // dataGridViewImageColumn2
      // 
      this.dataGridViewImageColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.dataGridViewImageColumn2.HeaderText = "";
      this.dataGridViewImageColumn2.Image = global::EntityDeveloper.Properties.Resources.Property;
      this.dataGridViewImageColumn2.Name = "dataGridViewImageColumn2";
      this.dataGridViewImageColumn2.ReadOnly = true;
      this.dataGridViewImageColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      // 
      // dataGridViewImageColumn1
      // 
      this.dataGridViewImageColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.dataGridViewImageColumn1.HeaderText = "";
      this.dataGridViewImageColumn1.Image = global::EntityDeveloper.Properties.Resources.Column;
      this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
      this.dataGridViewImageColumn1.ReadOnly = true;
      this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      // 
      // EntityClassMappingFrame
      // 
      this.Controls.Add(this.tabControl);
      this.HelpKeyword = EntityDeveloper.HelpKeywords.Dropdown_Mapping_EntityMappingDetails;
      this.Margin = new System.Windows.Forms.Padding(5);
      this.MinimumSize = new System.Drawing.Size(652, 441);
      this.Name = "EntityClassMappingFrame";
      this.Size = new System.Drawing.Size(797, 441);
      this.tabControl.ResumeLayout(false);
      this.tpDefault.ResumeLayout(false);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel1.PerformLayout();
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.Panel2.PerformLayout();
      this.splitContainer1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.dgwTables)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgwConditions)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgColumnsMapping)).EndInit();
      this.tpQueryView.ResumeLayout(false);
      this.tpQueryView.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion
    #endregion

    private TabControl tabControl;
    private TabPage tpDefault;
    private SplitContainer splitContainer1;
    private Label lbTables;
    private DataGridView dgwTables;
    private Label lbColumns;
    private DataGridView dgwConditions;
    private Label lbConditions;
    private DataGridView dgColumnsMapping;
    private TabPage tpQueryView;
    /// <summary>
    /// Visible combo column bound to the StorageEntity text. Its items are rebuilt per edit in
    /// dgwTables_EditingControlShowing.
    /// </summary>
    private DataGridViewComboBoxColumn mappingTableColumn;
    /// <summary>
    /// Hidden column carrying the EntityTableMapping object of each row, null on the placeholder
    /// row.
    /// </summary>
    private DataGridViewTextBoxColumn tableMappingColumn;
    private DataGridViewImageColumn clConditionImage;
    private DataGridViewComboBoxColumn clConditionColumn;
    private DataGridViewComboBoxColumn clConditionOperator;
    private DataGridViewTextBoxColumn clConditionValue;
    /// <summary>
    /// Hidden column carrying each row's ConditionMapping. Handlers read it with "as" casts, which
    /// give null for the placeholder's DBNull.
    /// </summary>
    private DataGridViewTextBoxColumn clConditionMappingObj;
    private DataGridViewImageColumn dataGridViewImageColumn3;
    private DataGridViewImageColumn clImage2;
    private DataGridViewTextBoxColumn clColumn;
    private DataGridViewImageColumn dataGridViewImageColumn2;
    private DataGridViewImageColumn clImage1;
    private DataGridViewComboBoxColumn clProperty;
    /// <summary>
    /// Hidden column holding the StorageColumn of a column-mapping row. The property handler
    /// returns early when it is missing.
    /// </summary>
    private DataGridViewTextBoxColumn clColumnObj;
    /// <summary>
    /// Hidden column holding the PropertyFullInfo currently mapped to the row's column, null for
    /// "(None)".
    /// </summary>
    private DataGridViewTextBoxColumn clPropertyObj;
    private DataGridViewImageColumn dataGridViewImageColumn1;
    /// <summary>
    /// Typed as Control so the code-editor helper can store its own editor instance in this field.
    /// </summary>
    protected Control tbQueryView;
    private VelneNo.Syntax.Parser parser;
    private VelneNo.Editor.TextSource.TextSource textSource;
    protected Label lbQueryView;
  }
}
