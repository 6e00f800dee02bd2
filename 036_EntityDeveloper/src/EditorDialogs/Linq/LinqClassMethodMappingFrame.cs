/*
 * Provides an editor panel that maps a LINQ class's insert, update and delete behaviors to model
 * methods, and binds each method argument to a class property and a row version. Setting Class
 * fills the property and method lists, then selects the first behavior, which loads that
 * behavior's mapping into mappedMethod. Choosing a method resets the mapping when the method
 * changes and refills the grid from a fresh DataTable. Grid edits and the return box write
 * straight into the mapping objects, and raise EDApplicationException when one property would feed
 * two outputs. Class must be set before any behavior is selected, because the behavior handler
 * reads the mappings from it.
 */
namespace EntityDeveloper.EditorDialogs.Linq
{
  using EntityDeveloper;
  using EntityDeveloper.Linq;
  using System;
  using System.ComponentModel;
  using System.Data;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;
  using ParameterDirection = EntityDeveloper.ParameterDirection;

  internal class LinqClassMethodMappingFrame : BaseDialogFrame
  {
    /// <summary>
    /// Class being edited; the edit handlers change its Insert, Update and Delete mapping objects.
    /// </summary>
    private LinqClass classToMap = null;
    /// <summary>
    /// Mapping for the behavior selected in cbBehavior; the handlers skip every mapping update
    /// while it is null.
    /// </summary>
    private LinqClassMethodMapping mappedMethod;
    /// <summary>
    /// Maps each "Name : Type" string shown in the property and return lists back to its property;
    /// the "(None)" key maps to null, so choosing it clears a binding.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, LinqProperty> propToMap;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Label lbBehavior;
    private System.Windows.Forms.ComboBox cbBehavior;
    private System.Windows.Forms.Label lbMethod;
    private System.Windows.Forms.ComboBox cbMethod;
    private System.Windows.Forms.GroupBox gbCustomize;
    private System.Windows.Forms.DataGridView dgParametersMapping;
    private System.Windows.Forms.Label lbReturn;
    private System.Windows.Forms.ComboBox cbReturn;
    private System.Windows.Forms.DataGridViewTextBoxColumn clParameter;
    private System.Windows.Forms.DataGridViewImageColumn clImage2;
    private System.Windows.Forms.DataGridViewComboBoxColumn clProperty;
    private System.Windows.Forms.DataGridViewComboBoxColumn clVersion;
    private System.Windows.Forms.DataGridViewTextBoxColumn clArgumentMappingObj;

    public LinqClassMethodMappingFrame()
      : base("Stored Procedure Mapping")
    {
      this.InitializeComponent();
      HelpKeyword = HelpKeywords.LinqMap;
      propToMap = new System.Collections.Generic.Dictionary<string, LinqProperty>(10);
      mappedMethod = null;
      // Behavior and version lists hold enum names as strings, so Behavior and
      // EditVersionValueChanged turn selections back into enums with Enum.Parse.
      cbBehavior.Items.AddRange(Enum.GetNames(typeof(ClassMethodMappingBehavior)));
      clVersion.Items.AddRange(Enum.GetNames(typeof(RowVersion)));
    }

    public LinqClass Class
    {
      get
      {
        return classToMap;
      }
      set
      {
        classToMap = value;
        // "(None)" is added before the sorted properties, so it heads both lists; cbReturn is not
        // sorted, so it stays first.
        clProperty.Items.Add("(None)");
        cbReturn.Items.Add("(None)");
        propToMap.Add("(None)", null);

        var allPropsList = new System.Collections.Generic.List<Property>();
        allPropsList.AddRange(classToMap.AllProperties);
        // The sort puts both lists in alphabetical order; when two properties give the same "Name
        // : Type" string, only the first after sorting is kept, because dictionary keys must be
        // unique.
        allPropsList.Sort(delegate(Property p1, Property p2) { return p1.Name.CompareTo(p2.Name); });
        // The loop casts each Property to LinqProperty, so AllProperties is expected to hold
        // LinqProperty instances.
        foreach (LinqProperty property in allPropsList)
        { 
          // Complex-type properties are left out, so only these properties can be bound to
          // parameters or to the return value.
          if(!property.IsComplexType)
          {
            var propName = GetPropertyName(property);
            if (!propToMap.ContainsKey(propName))
            {
              clProperty.Items.Add(propName);
              cbReturn.Items.Add(propName);
              propToMap.Add(propName, property);
            }
          }
        }

        // cbMethod is Sorted, so items appear in MethodSignature text order rather than model
        // order; the null item shows as "(None)".
        foreach (Method method in classToMap.Model.Methods)
        {
          cbMethod.Items.Add(new MethodItem(method));
        }
        cbMethod.Items.Add(new MethodItem(null));

        // Selecting the first enum name fires cbBehavior_SelectedIndexChanged, which loads that
        // mapping into the panel.
        if (cbBehavior.Items.Count > 0)
        {
          cbBehavior.SelectedItem = cbBehavior.Items[0];
        }
      }
    }

    public ClassMethodMappingBehavior Behavior
    {
      get
      {
        // With no selection, Insert is reported.
        if (cbBehavior.SelectedItem == null)
          return ClassMethodMappingBehavior.Insert;

        return (ClassMethodMappingBehavior)Enum.Parse(
            typeof(ClassMethodMappingBehavior), cbBehavior.SelectedItem as string);
      }
      set
      {
        // Selecting by name fires the behavior handler whenever the selection changes, which
        // reloads that behavior's mapping.
        cbBehavior.SelectedItem = value.ToString();
      }
    }

    private void cbBehavior_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (cbBehavior.SelectedItem != null)
      {
        // Clearing the method box first means the assignment below always changes the selection,
        // so cbMethod_SelectedValueChanged runs against the new mapping; the clear itself reaches
        // that handler with a null item, which does nothing.
        cbMethod.SelectedItem = null;
        switch (Behavior)
        {
          case ClassMethodMappingBehavior.Insert:
            {
              mappedMethod = classToMap.InsertMethodMapping;
              // Finds the item that wraps the mapping's current method. A mapping with no method
              // matches the "(None)" item, so the method handler takes its unbind branch and
              // disables the return box and the grid.
              foreach (object comboBoxItem in cbMethod.Items)
              {
                MethodItem mth = (MethodItem)comboBoxItem;
                if (mth.Method == mappedMethod.Method)
                {
                  cbMethod.SelectedItem = mth;
                  break;
                }
              }

              // Setting the return box fires cbReturn_SelectedValueChanged, which writes the same
              // property back into the mapping.
              if (mappedMethod.ReturnProperty != null)
                cbReturn.SelectedItem = GetPropertyName(mappedMethod.ReturnProperty);
              else
                cbReturn.SelectedItem = "(None)";
            }
            break;

          // Update and Delete repeat the Insert steps against their own mapping objects.
          case ClassMethodMappingBehavior.Update:
            {
              mappedMethod = classToMap.UpdateMethodMapping;
              foreach (object comboBoxItem in cbMethod.Items)
              {
                MethodItem mth = (MethodItem)comboBoxItem;
                if (mth.Method == mappedMethod.Method)
                {
                  cbMethod.SelectedItem = mth;
                  break;
                }
              }

              if (mappedMethod.ReturnProperty != null)
                cbReturn.SelectedItem = GetPropertyName(mappedMethod.ReturnProperty);
              else
                cbReturn.SelectedItem = "(None)";
            }
            break;

          case ClassMethodMappingBehavior.Delete:
            {
              mappedMethod = classToMap.DeleteMethodMapping;
              foreach (object comboBoxItem in cbMethod.Items)
              {
                MethodItem mth = (MethodItem)comboBoxItem;
                if (mth.Method == mappedMethod.Method)
                {
                  cbMethod.SelectedItem = mth;
                  break;
                }
              }

              if (mappedMethod.ReturnProperty != null)
                cbReturn.SelectedItem = GetPropertyName(mappedMethod.ReturnProperty);
              else
                cbReturn.SelectedItem = "(None)";
            }
            break;
        }
      }
    }

    private void cbMethod_SelectedValueChanged(object sender, EventArgs e)
    {
      if (cbMethod.SelectedItem != null)
      {
        var methodHolder = (MethodItem)cbMethod.SelectedItem;
        // A real method is chosen while a behavior mapping is loaded.
        if ((methodHolder.Method != null) && (mappedMethod != null))
        {
          // The return box stays disabled for methods of type User.
          cbReturn.Enabled = methodHolder.Method.MethodType != MethodType.User;
          lbReturn.Enabled = methodHolder.Method.MethodType != MethodType.User;
          dgParametersMapping.Enabled = true;

          // Only a different method resets the mapping: the return property is cleared and
          // RebuildArgumentMappings is called. Reselecting the current method keeps the user's
          // bindings.
          if (mappedMethod.Method != methodHolder.Method)
          {
            mappedMethod.Method = methodHolder.Method;
            mappedMethod.ReturnProperty = null;
            mappedMethod.RebuildArgumentMappings();
            // This fires cbReturn_SelectedValueChanged, which stores null as the return property
            // again.
            cbReturn.SelectedItem = "(None)";
          }

          ShowMethodsTable(mappedMethod);
        }
        else
        {
          // "(None)" was chosen or no mapping is loaded: any mapping is detached from its method,
          // and the editing controls are disabled.
          if (mappedMethod != null)
          {
            mappedMethod.Method = null;
            mappedMethod.ReturnProperty = null;
            mappedMethod.RebuildArgumentMappings();
          }
          cbReturn.Enabled = false;
          lbReturn.Enabled = false;
          dgParametersMapping.Enabled = false;
          cbReturn.SelectedItem = "(None)";
          // The cast expects DataSource to be the table built by ShowMethodsTable.
          if (dgParametersMapping.DataSource != null)
          {
            ((System.Data.DataTable)dgParametersMapping.DataSource).Rows.Clear();
          }
        }
      }
    }

    private string GetPropertyName(LinqMethodParameter param)
    {
      // Example: parameter Id of type System.Int32 gives "Id : System.Int32".
      return param.Name + " : " + param.Type;
    }

    private string GetPropertyName(LinqProperty prop)
    {
      // The same format serves as the key into propToMap, so cell and combo text can be looked up
      // back to the property; null gives "(None)" to match that key.
      if (prop == null)
        return "(None)";

      return prop.Name + " : " + prop.Type;
    }

    private void ShowMethodsTable(LinqClassMethodMapping method)
    {
      if ((method == null) || (method.Method == null))
      {
        if (dgParametersMapping.DataSource != null)
        {
          ((System.Data.DataTable)dgParametersMapping.DataSource).Rows.Clear();
        }
        return;
      }

      // A new table is built on each call. Its column names match the grid columns'
      // DataPropertyName values, which is how the cells are bound.
      DataTable methodsMappingTable = new DataTable();
      methodsMappingTable.Columns.AddRange(new DataColumn[] 
      {
        new DataColumn("Parameter", typeof(string)),
        new DataColumn("Property", typeof(string)),
        new DataColumn("Version", typeof(string)),
        new DataColumn("ArgumentMappingObj", typeof(LinqClassMethodMappingArgument)),
      });
      // One row per argument mapping; the hidden last column holds the mapping object itself, so
      // the edit handlers can reach it from the current row.
      foreach (LinqClassMethodMappingArgument argument in method.ArgumentMappings)
      {
        methodsMappingTable.Rows.Add(new object[] 
			    {
				    GetPropertyName(argument.Parameter),
				    GetPropertyName(argument.Property),
            argument.RowVersion.ToString(),
            argument
            });
      }
      dgParametersMapping.DataSource = methodsMappingTable;
    }

    private void cbReturn_SelectedValueChanged(object sender, EventArgs e)
    {
      if (cbReturn.SelectedItem != null)
      {
        var propToMapName = (string)cbReturn.SelectedItem;
        // Each cbReturn item was added together with a propToMap key, so the lookup succeeds;
        // "(None)" yields null.
        var propToMap = this.propToMap[propToMapName];

        if (mappedMethod != null)
        {
          // A property may not be both the return value and the target of a non-Input parameter;
          // Input parameters may share it.
          if (propToMap != null && mappedMethod.ArgumentMappings.Any(p => p.Property == propToMap && p.Parameter.Direction != ParameterDirection.Input))
          {
            // The previous selection is restored before throwing, so the box matches the mapping.
            // The assignment re-enters this handler with the old value.
            cbReturn.SelectedItem = mappedMethod.ReturnProperty == null
                                     ? "(None)"
                                     : GetPropertyName(mappedMethod.ReturnProperty);
            throw new EDApplicationException(string.Format("The '{0}' property is already mapped to one of the output parameters.", propToMap.Name));
          }

          // A null value, from "(None)", clears the return property.
          mappedMethod.ReturnProperty = propToMap;
        }
      }
    }

    private void dgParametersMapping_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
      if (dgParametersMapping.CurrentRow != null && mappedMethod != null)
      {
        // Attaches to the combo box that DataGridView supplies for editing, choosing the handler
        // by column name; each handler checks the current column again before acting.
        if (dgParametersMapping.CurrentCell.OwningColumn.Name == "clProperty")
          ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += EditPropertyValueChanged;
        else if (dgParametersMapping.CurrentCell.OwningColumn.Name == "clVersion")
          ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += EditVersionValueChanged;
      }
    }

    private void EditPropertyValueChanged(object sender, EventArgs e)
    {
      // The handler acts only when the picked text differs from the cell's value, so writing the
      // cell below does not repeat the work.
      var newDataValueChanged = dgParametersMapping.CurrentCell.OwningColumn.Name == "clProperty" &&
        sender is DataGridViewComboBoxEditingControl && ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null &&
        dgParametersMapping.CurrentRow != null && dgParametersMapping.CurrentRow.Cells["clProperty"].Value.ToString() != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem &&
        mappedMethod != null;
      if (newDataValueChanged)
      {
        var propName = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;
        if (propName == null)
        {
          return;
        }
        // "(None)" resolves to null.
        var prop = propToMap[propName];
        var argumentMappingObj = dgParametersMapping.CurrentRow.Cells["clArgumentMappingObj"].Value as LinqClassMethodMappingArgument;
        // Clash checks apply only when a real property is bound to a non-Input parameter: that
        // property cannot also be the return value or the target of another output parameter.
        if (prop != null && argumentMappingObj.Parameter.Direction != ParameterDirection.Input)
        {
          if (mappedMethod.ReturnProperty == prop)
          {
            ((DataGridViewComboBoxEditingControl)sender).Hide();
            throw new EDApplicationException(string.Format("The '{0}' property is already mapped as a return property for the method.", prop.Name));
          }

          // Excluding this row's own mapping means re-picking its current property is not counted
          // as a clash.
          if (mappedMethod.ArgumentMappings.Any(p => p != argumentMappingObj && p.Property == prop && p.Parameter.Direction != ParameterDirection.Input))
          {
            ((DataGridViewComboBoxEditingControl)sender).Hide();
            throw new EDApplicationException(string.Format("The '{0}' property is already mapped to one of the output parameters.", prop.Name));
          }
        }

        if (prop != null)
        {
          argumentMappingObj.Property = prop;
          dgParametersMapping.CurrentRow.Cells["clProperty"].Value = propName;
        }
        else
        {
          // Unbinding also resets the row version to None, on the mapping and in the cell.
          argumentMappingObj.Property = prop;
          dgParametersMapping.CurrentRow.Cells["clProperty"].Value = "(None)";

          argumentMappingObj.RowVersion = RowVersion.None;
          dgParametersMapping.CurrentRow.Cells["clVersion"].Value = RowVersion.None.ToString();
        }
      }
    }

    private void EditVersionValueChanged(object sender, EventArgs e)
    {
      var propValueChanged = dgParametersMapping.CurrentCell.OwningColumn.Name == "clVersion" &&
        sender is DataGridViewComboBoxEditingControl && ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null &&
        dgParametersMapping.CurrentRow != null && dgParametersMapping.CurrentRow.Cells["clVersion"].Value.ToString() != (string)((DataGridViewComboBoxEditingControl)sender).SelectedItem &&
        mappedMethod != null;
      if (propValueChanged)
      {
        string prop = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;
        if (prop == null)
        {
          return;
        }
        var argumentMappingObj = dgParametersMapping.CurrentRow.Cells["clArgumentMappingObj"].Value as LinqClassMethodMappingArgument;
        if (argumentMappingObj != null)
        {
          // The text comes from clVersion items filled with RowVersion names, so the parse maps it
          // back to the enum.
          argumentMappingObj.RowVersion = (RowVersion)Enum.Parse(typeof(RowVersion), prop);
          dgParametersMapping.CurrentRow.Cells["clVersion"].Value = prop;
        }
      }
    }

    private void dgParametersMapping_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
      DataGridViewRow row = dgParametersMapping.Rows[e.RowIndex];
      if (row != null)
      {
        // Version is editable only under the Update behavior; with Insert, Delete or no mapping
        // the cell is read-only. This is set again on each row paint.
        if(mappedMethod != null && mappedMethod.Behavior == ClassMethodMappingBehavior.Update)
        {
          row.Cells["clVersion"].ReadOnly = false;
        }
        else
        {
          row.Cells["clVersion"].ReadOnly = true;
        }
      }
    }


    #region Component Designer generated code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.cbBehavior = new System.Windows.Forms.ComboBox();
      this.lbBehavior = new System.Windows.Forms.Label();
      this.lbMethod = new System.Windows.Forms.Label();
      this.cbMethod = new System.Windows.Forms.ComboBox();
      this.gbCustomize = new System.Windows.Forms.GroupBox();
      this.lbReturn = new System.Windows.Forms.Label();
      this.cbReturn = new System.Windows.Forms.ComboBox();
      this.dgParametersMapping = new System.Windows.Forms.DataGridView();
      this.clParameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.clImage2 = new System.Windows.Forms.DataGridViewImageColumn();
      this.clProperty = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.clVersion = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.clArgumentMappingObj = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.gbCustomize.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgParametersMapping)).BeginInit();
      this.SuspendLayout();
      // 
      // cbBehavior
      // 
      this.cbBehavior.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbBehavior.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbBehavior.FormattingEnabled = true;
      this.cbBehavior.Location = new System.Drawing.Point(13, 26);
      this.cbBehavior.Name = "cbBehavior";
      this.cbBehavior.Size = new System.Drawing.Size(368, 21);
      this.cbBehavior.TabIndex = 2;
      this.cbBehavior.SelectedIndexChanged += new System.EventHandler(this.cbBehavior_SelectedIndexChanged);
      // 
      // lbBehavior
      // 
      this.lbBehavior.AutoSize = true;
      this.lbBehavior.Location = new System.Drawing.Point(10, 10);
      this.lbBehavior.Name = "lbBehavior";
      this.lbBehavior.Size = new System.Drawing.Size(53, 13);
      this.lbBehavior.TabIndex = 1;
      this.lbBehavior.Text = "&Behavior:";
      // 
      // lbMethod
      // 
      this.lbMethod.AutoSize = true;
      this.lbMethod.Location = new System.Drawing.Point(6, 17);
      this.lbMethod.Name = "lbMethod";
      this.lbMethod.Size = new System.Drawing.Size(47, 13);
      this.lbMethod.TabIndex = 1;
      this.lbMethod.Text = "&Method:";
      // 
      // cbMethod
      // 
      this.cbMethod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbMethod.Location = new System.Drawing.Point(10, 33);
      this.cbMethod.Name = "cbMethod";
      this.cbMethod.Size = new System.Drawing.Size(348, 21);
      this.cbMethod.Sorted = true;
      this.cbMethod.TabIndex = 2;
      this.cbMethod.SelectedValueChanged += new System.EventHandler(this.cbMethod_SelectedValueChanged);
      // 
      // gbCustomize
      // 
      this.gbCustomize.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gbCustomize.Controls.Add(this.lbReturn);
      this.gbCustomize.Controls.Add(this.cbReturn);
      this.gbCustomize.Controls.Add(this.dgParametersMapping);
      this.gbCustomize.Controls.Add(this.cbMethod);
      this.gbCustomize.Controls.Add(this.lbMethod);
      this.gbCustomize.Location = new System.Drawing.Point(13, 53);
      this.gbCustomize.Name = "gbCustomize";
      this.gbCustomize.Size = new System.Drawing.Size(368, 301);
      this.gbCustomize.TabIndex = 3;
      this.gbCustomize.TabStop = false;
      this.gbCustomize.Text = "&Customize";
      // 
      // lbReturn
      // 
      this.lbReturn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.lbReturn.AutoSize = true;
      this.lbReturn.Enabled = false;
      this.lbReturn.Location = new System.Drawing.Point(7, 264);
      this.lbReturn.Name = "lbReturn";
      this.lbReturn.Size = new System.Drawing.Size(47, 13);
      this.lbReturn.TabIndex = 4;
      this.lbReturn.Text = "&Return :";
      // 
      // cbReturn
      // 
      this.cbReturn.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cbReturn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbReturn.Enabled = false;
      this.cbReturn.Location = new System.Drawing.Point(60, 261);
      this.cbReturn.Name = "cbReturn";
      this.cbReturn.Size = new System.Drawing.Size(298, 21);
      this.cbReturn.TabIndex = 5;
      this.cbReturn.SelectedValueChanged += new System.EventHandler(this.cbReturn_SelectedValueChanged);
      // 
      // dgParametersMapping
      // 
      this.dgParametersMapping.AllowUserToAddRows = false;
      this.dgParametersMapping.AllowUserToDeleteRows = false;
      this.dgParametersMapping.AllowUserToResizeRows = false;
      this.dgParametersMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.dgParametersMapping.BackgroundColor = System.Drawing.SystemColors.Window;
      this.dgParametersMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgParametersMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clParameter,
            this.clImage2,
            this.clProperty,
            this.clVersion,
            this.clArgumentMappingObj});
      this.dgParametersMapping.Enabled = false;
      this.dgParametersMapping.Location = new System.Drawing.Point(10, 64);
      this.dgParametersMapping.MultiSelect = false;
      this.dgParametersMapping.Name = "dgParametersMapping";
      this.dgParametersMapping.RowHeadersVisible = false;
      this.dgParametersMapping.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgParametersMapping.Size = new System.Drawing.Size(348, 186);
      this.dgParametersMapping.TabIndex = 3;
      this.dgParametersMapping.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dgParametersMapping_RowPrePaint);
      this.dgParametersMapping.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgParametersMapping_EditingControlShowing);
      // 
      // clParameter
      // 
      this.clParameter.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.clParameter.DataPropertyName = "Parameter";
      this.clParameter.HeaderText = "Method Argument";
      this.clParameter.Name = "clParameter";
      this.clParameter.ReadOnly = true;
      this.clParameter.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.clParameter.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // clImage2
      // 
      this.clImage2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.clImage2.HeaderText = "";
      this.clImage2.Image = global::EntityDeveloper.Properties.Resources.Property;
      this.clImage2.Name = "clImage2";
      this.clImage2.ReadOnly = true;
      this.clImage2.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this.clImage2.Width = 5;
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
      // clVersion
      // 
      this.clVersion.DataPropertyName = "Version";
      this.clVersion.DisplayStyleForCurrentCellOnly = true;
      this.clVersion.HeaderText = "Version";
      this.clVersion.Name = "clVersion";
      // 
      // clArgumentMappingObj
      // 
      this.clArgumentMappingObj.DataPropertyName = "ArgumentMappingObj";
      this.clArgumentMappingObj.HeaderText = "ArgumentMapping";
      this.clArgumentMappingObj.Name = "clArgumentMappingObj";
      this.clArgumentMappingObj.Visible = false;
      // 
      // LinqClassMethodMappingFrame
      // 
      this.Controls.Add(this.gbCustomize);
      this.Controls.Add(this.cbBehavior);
      this.Controls.Add(this.lbBehavior);
      this.Name = "LinqClassMethodMappingFrame";
      this.Size = new System.Drawing.Size(395, 359);
      this.gbCustomize.ResumeLayout(false);
      this.gbCustomize.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgParametersMapping)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
