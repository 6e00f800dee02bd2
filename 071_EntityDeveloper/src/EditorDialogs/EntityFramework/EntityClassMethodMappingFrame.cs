/*
 * Lets the user map an entity class's insert, update and delete operations onto storage
 * procedures, and writes each choice straight into the class's method mapping objects. Setting
 * ModifiedClass does three things: it lists the three mappings, builds a keyed table of the
 * properties that can be mapped, and selects the first command. Choosing a command refills the
 * procedure combo. Choosing a procedure stores it on the current mapping and rebuilds the
 * parameter grid, the rows-affected list and the result grid from that mapping. Edits in the grids
 * go to argument and result objects held in hidden columns, and every handler checks
 * currentClassMethodMapping before acting. The two hide filters are restored from the registry
 * when the frame gets a parent and are saved again when its dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Microsoft.Win32;
using EntityDeveloper;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.Mapping;
using static Devart.Shell.ServiceManager;
using EntityDeveloper.Properties;
using EntityDeveloper.Storage;
using Property = EntityDeveloper.Property;

namespace EntityDeveloper.EditorDialogs.EntityFramework
{
  internal class EntityClassMethodMappingFrame : BaseDialogFrame
  {
    #region Fields

    /// <summary>
    /// Wraps one method mapping for the command list. ToString shows the behavior's enum name
    /// followed by the mapped function name, or "None" when no function is set, so an unmapped
    /// insert reads "Insert (None)".
    /// </summary>
    private class EntityClassMethodMappingListItem
    {
      public EntityClassMethodMapping ClassMethodMapping;

      public EntityClassMethodMappingListItem(EntityClassMethodMapping classMethodMapping)
      {
        ClassMethodMapping = classMethodMapping;
      }

      public override string ToString()
      {
        var functionName = ClassMethodMapping.Function == null ? "None" : ClassMethodMapping.Function.Name;
        return string.Format("{0} ({1})", ClassMethodMapping.Behavior.ToString(), functionName);
      }
    }

    /// <summary>
    /// Text of the trailing blank row in the result grid, used both as that column's NullValue and
    /// as the value stored in the row. A row holding this text is the slot for a new binding and is
    /// never treated as bound.
    /// </summary>
    private const string AddResultBinding = "<Add Result Binding>";
    /// <summary>
    /// Names of the registry values, under the key named after this frame, that keep the two filter
    /// checkboxes as 1 or 0.
    /// </summary>
    private const string HideMappedProcedures = "HideMappedProcedures";
    private const string HideInappropriateProcedures = "HideInappropriateProcedures";

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label lbMethod;
    private DevExpress.XtraEditors.ComboBoxEdit cbMethod;
    private System.Windows.Forms.GroupBox gbCustomize;
    private System.Windows.Forms.DataGridView dgParametersMapping;
    private System.Windows.Forms.DataGridViewTextBoxColumn clParameter;
    private System.Windows.Forms.DataGridViewImageColumn clImage2;
    private System.Windows.Forms.DataGridViewComboBoxColumn clProperty;
    private System.Windows.Forms.DataGridViewComboBoxColumn clVersion;
    private System.Windows.Forms.DataGridViewTextBoxColumn clArgumentMappingObj;
    private System.Windows.Forms.Label lbResult;
    private System.Windows.Forms.DataGridView dgResultColumnMapping;
    private System.Windows.Forms.DataGridViewTextBoxColumn clResultColumn;
    private System.Windows.Forms.DataGridViewImageColumn dataGridViewImageColumn1;
    private System.Windows.Forms.DataGridViewComboBoxColumn clResultProperty;
    private System.Windows.Forms.DataGridViewTextBoxColumn clResultColumnMapping;
    private System.Windows.Forms.ComboBox cbRowsAffectedParameter;
    private System.Windows.Forms.Label lbRowsAffectedParameter;
    private System.Windows.Forms.CheckBox chkHideMappedProcedures;
    private System.Windows.Forms.CheckBox chkHideInappropriateProcedures;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.Label lbTables;
    private System.Windows.Forms.ListBox lsbCommands;

    private EntityClass modifiedClass;
    /// <summary>
    /// Maps each display key, made of an optional parent or relation prefix followed by the name
    /// and type, to the property it stands for. The "(None)" key maps to null. The same keys fill
    /// both Property combo columns and are looked up again when a cell's choice changes.
    /// </summary>
    private Dictionary<string, PropertyFullInfo> storageProperties;
    /// <summary>
    /// Mapping of the command selected in the list. It is null when nothing is selected, and then
    /// the grid and combo handlers leave everything untouched.
    /// </summary>
    private EntityClassMethodMapping currentClassMethodMapping;

    #endregion

    #region Constructors and Destructors

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
      this.lbMethod = new System.Windows.Forms.Label();
      this.cbMethod = new DevExpress.XtraEditors.ComboBoxEdit();
      this.gbCustomize = new System.Windows.Forms.GroupBox();
      this.cbRowsAffectedParameter = new System.Windows.Forms.ComboBox();
      this.lbRowsAffectedParameter = new System.Windows.Forms.Label();
      this.lbResult = new System.Windows.Forms.Label();
      this.dgResultColumnMapping = new System.Windows.Forms.DataGridView();
      this.clResultColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dataGridViewImageColumn1 = new System.Windows.Forms.DataGridViewImageColumn();
      this.clResultProperty = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.clResultColumnMapping = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.dgParametersMapping = new System.Windows.Forms.DataGridView();
      this.clParameter = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.clImage2 = new System.Windows.Forms.DataGridViewImageColumn();
      this.clProperty = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.clVersion = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.clArgumentMappingObj = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.chkHideInappropriateProcedures = new System.Windows.Forms.CheckBox();
      this.chkHideMappedProcedures = new System.Windows.Forms.CheckBox();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.lsbCommands = new System.Windows.Forms.ListBox();
      this.lbTables = new System.Windows.Forms.Label();
      this.gbCustomize.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgResultColumnMapping)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgParametersMapping)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.SuspendLayout();
      // 
      // lbMethod
      // 
      this.lbMethod.AutoSize = true;
      this.lbMethod.Location = new System.Drawing.Point(6, 20);
      this.lbMethod.Name = "lbMethod";
      this.lbMethod.Size = new System.Drawing.Size(101, 13);
      this.lbMethod.TabIndex = 3;
      this.lbMethod.Text = "&Storage Procedure:";
      // 
      // cbMethod
      // 
      this.cbMethod.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.cbMethod.Properties.PopupSizeable = true;
      this.cbMethod.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
      this.cbMethod.Location = new System.Drawing.Point(10, 39);
      this.cbMethod.Name = "cbMethod";
      this.cbMethod.Size = new System.Drawing.Size(430, 21);
      this.cbMethod.TabIndex = 4;
      this.cbMethod.SelectedValueChanged += new System.EventHandler(this.cbMethod_SelectedValueChanged);
      this.cbMethod.QueryPopUp += new CancelEventHandler(this.cbMethod_QueryPopUp);
      // 
      // gbCustomize
      // 
      this.gbCustomize.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.gbCustomize.Controls.Add(this.cbRowsAffectedParameter);
      this.gbCustomize.Controls.Add(this.lbRowsAffectedParameter);
      this.gbCustomize.Controls.Add(this.lbResult);
      this.gbCustomize.Controls.Add(this.dgResultColumnMapping);
      this.gbCustomize.Controls.Add(this.dgParametersMapping);
      this.gbCustomize.Controls.Add(this.cbMethod);
      this.gbCustomize.Controls.Add(this.lbMethod);
      this.gbCustomize.Controls.Add(this.chkHideInappropriateProcedures);
      this.gbCustomize.Controls.Add(this.chkHideMappedProcedures);
      this.gbCustomize.Location = new System.Drawing.Point(0, 10);
      this.gbCustomize.Name = "gbCustomize";
      this.gbCustomize.Size = new System.Drawing.Size(450, 485);
      this.gbCustomize.TabIndex = 3;
      this.gbCustomize.TabStop = false;
      this.gbCustomize.Text = "Mapping";
      // 
      // lbRowsAffectedParameter
      // 
      this.lbRowsAffectedParameter.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
      this.lbRowsAffectedParameter.AutoSize = true;
      this.lbRowsAffectedParameter.Location = new System.Drawing.Point(6, 302);
      this.lbRowsAffectedParameter.Name = "lbRowsAffectedParameter";
      this.lbRowsAffectedParameter.Size = new System.Drawing.Size(135, 13);
      this.lbRowsAffectedParameter.TabIndex = 6;
      this.lbRowsAffectedParameter.Text = "Rows &Affected Parameter:";
      // 
      // cbRowsAffectedParameter
      // 
      this.cbRowsAffectedParameter.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
      this.cbRowsAffectedParameter.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cbRowsAffectedParameter.Location = new System.Drawing.Point(147, 299);
      this.cbRowsAffectedParameter.Name = "cbRowsAffectedParameter";
      this.cbRowsAffectedParameter.Size = new System.Drawing.Size(293, 21);
      this.cbRowsAffectedParameter.Sorted = true;
      this.cbRowsAffectedParameter.TabIndex = 7;
      this.cbRowsAffectedParameter.SelectedValueChanged += new System.EventHandler(this.cbRowsAffectedParameter_SelectedValueChanged);
      // 
      // lbResult
      // 
      this.lbResult.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
      this.lbResult.AutoSize = true;
      this.lbResult.Enabled = false;
      this.lbResult.Location = new System.Drawing.Point(6, 329);
      this.lbResult.Name = "lbResult";
      this.lbResult.Size = new System.Drawing.Size(121, 13);
      this.lbResult.TabIndex = 8;
      this.lbResult.Text = "&Result Column Bindings:";
      // 
      // dgResultColumnMapping
      // 
      this.dgResultColumnMapping.AllowUserToAddRows = false;
      this.dgResultColumnMapping.AllowUserToResizeRows = false;
      this.dgResultColumnMapping.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
      this.dgResultColumnMapping.BackgroundColor = System.Drawing.SystemColors.Window;
      this.dgResultColumnMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgResultColumnMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clResultColumn,
            this.dataGridViewImageColumn1,
            this.clResultProperty,
            this.clResultColumnMapping});
      this.dgResultColumnMapping.Enabled = false;
      this.dgResultColumnMapping.Location = new System.Drawing.Point(10, 348);
      this.dgResultColumnMapping.MultiSelect = false;
      this.dgResultColumnMapping.Name = "dgResultColumnMapping";
      this.dgResultColumnMapping.RowHeadersVisible = false;
      this.dgResultColumnMapping.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgResultColumnMapping.Size = new System.Drawing.Size(430, 128);
      this.dgResultColumnMapping.TabIndex = 9;
      this.dgResultColumnMapping.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgResultColumnMapping_CellValueChanged);
      this.dgResultColumnMapping.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgResultColumnMapping_EditingControlShowing);
      this.dgResultColumnMapping.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dgResultColumnMapping_RowPrePaint);
      this.dgResultColumnMapping.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgResultColumnMapping_UserDeletingRow);
      // 
      // clResultColumn
      // 
      this.clResultColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.clResultColumn.DataPropertyName = "Column";
      dataGridViewCellStyle1.NullValue = AddResultBinding;
      this.clResultColumn.DefaultCellStyle = dataGridViewCellStyle1;
      this.clResultColumn.HeaderText = "Column";
      this.clResultColumn.Name = "clResultColumn";
      this.clResultColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      this.clResultColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // dataGridViewImageColumn1
      // 
      this.dataGridViewImageColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
      this.dataGridViewImageColumn1.DefaultCellStyle = dataGridViewCellStyle2;
      this.dataGridViewImageColumn1.HeaderText = "";
      this.dataGridViewImageColumn1.Image = global::EntityDeveloper.Properties.Resources.Property;
      this.dataGridViewImageColumn1.Name = "dataGridViewImageColumn1";
      this.dataGridViewImageColumn1.ReadOnly = true;
      this.dataGridViewImageColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this.dataGridViewImageColumn1.Width = 5;
      // 
      // clResultProperty
      // 
      this.clResultProperty.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.clResultProperty.DataPropertyName = "Property";
      dataGridViewCellStyle3.NullValue = "(None)";
      this.clResultProperty.DefaultCellStyle = dataGridViewCellStyle3;
      this.clResultProperty.DisplayStyleForCurrentCellOnly = true;
      this.clResultProperty.HeaderText = "Property";
      this.clResultProperty.Name = "clResultProperty";
      this.clResultProperty.Resizable = System.Windows.Forms.DataGridViewTriState.True;
      // 
      // clResultColumnMapping
      // 
      this.clResultColumnMapping.DataPropertyName = "ResultColumnMappingObj";
      this.clResultColumnMapping.HeaderText = "Result Column Mapping";
      this.clResultColumnMapping.Name = "clResultColumnMapping";
      this.clResultColumnMapping.Visible = false;
      // 
      // dgParametersMapping
      // 
      this.dgParametersMapping.AllowUserToAddRows = false;
      this.dgParametersMapping.AllowUserToDeleteRows = false;
      this.dgParametersMapping.AllowUserToResizeRows = false;
      this.dgParametersMapping.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
      this.dgParametersMapping.BackgroundColor = System.Drawing.SystemColors.Window;
      this.dgParametersMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgParametersMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clParameter,
            this.clImage2,
            this.clProperty,
            this.clVersion,
            this.clArgumentMappingObj});
      this.dgParametersMapping.Enabled = false;
      this.dgParametersMapping.Location = new System.Drawing.Point(10, 69);
      this.dgParametersMapping.MultiSelect = false;
      this.dgParametersMapping.Name = "dgParametersMapping";
      this.dgParametersMapping.RowHeadersVisible = false;
      this.dgParametersMapping.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgParametersMapping.Size = new System.Drawing.Size(430, 215);
      this.dgParametersMapping.TabIndex = 5;
      this.dgParametersMapping.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgParametersMapping_EditingControlShowing);
      this.dgParametersMapping.RowPrePaint += new System.Windows.Forms.DataGridViewRowPrePaintEventHandler(this.dgParametersMapping_RowPrePaint);
      // 
      // clParameter
      // 
      this.clParameter.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.clParameter.DataPropertyName = "Parameter";
      this.clParameter.HeaderText = "Parameter";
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
      // chkHideInappropriateProcedures
      // 
      this.chkHideInappropriateProcedures.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.chkHideInappropriateProcedures.AutoSize = true;
      this.chkHideInappropriateProcedures.Location = new System.Drawing.Point(326, 19);
      this.chkHideInappropriateProcedures.Name = "chkHideInappropriateProcedures";
      this.chkHideInappropriateProcedures.Size = new System.Drawing.Size(114, 17);
      this.chkHideInappropriateProcedures.TabIndex = 2;
      this.chkHideInappropriateProcedures.Text = "Hide &inappropriate";
      this.chkHideInappropriateProcedures.UseVisualStyleBackColor = true;
      this.chkHideInappropriateProcedures.CheckedChanged += new System.EventHandler(this.chkHideInappropriateProcedures_CheckedChanged);
      // 
      // chkHideMappedProcedures
      // 
      this.chkHideMappedProcedures.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.chkHideMappedProcedures.AutoSize = true;
      this.chkHideMappedProcedures.Location = new System.Drawing.Point(227, 19);
      this.chkHideMappedProcedures.Name = "chkHideMappedProcedures";
      this.chkHideMappedProcedures.Size = new System.Drawing.Size(88, 17);
      this.chkHideMappedProcedures.TabIndex = 1;
      this.chkHideMappedProcedures.Text = "Hide &mapped";
      this.chkHideMappedProcedures.UseVisualStyleBackColor = true;
      this.chkHideMappedProcedures.CheckedChanged += new System.EventHandler(this.chkHideMappedProcedures_CheckedChanged);
      // 
      // splitContainer1
      // 
      this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainer1.Location = new System.Drawing.Point(0, 0);
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this.lsbCommands);
      this.splitContainer1.Panel1.Controls.Add(this.lbTables);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this.gbCustomize);
      this.splitContainer1.Size = new System.Drawing.Size(700, 500);
      this.splitContainer1.SplitterDistance = 233;
      this.splitContainer1.TabIndex = 8;
      // 
      // lsbCommands
      // 
      this.lsbCommands.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
      this.lsbCommands.IntegralHeight = false;
      this.lsbCommands.Location = new System.Drawing.Point(10, 28);
      this.lsbCommands.Name = "lsbCommands";
      this.lsbCommands.Size = new System.Drawing.Size(219, 466);
      this.lsbCommands.TabIndex = 1;
      this.lsbCommands.SelectedIndexChanged += new System.EventHandler(this.lsbCommands_SelectedIndexChanged);
      // 
      // lbTables
      // 
      this.lbTables.AutoSize = true;
      this.lbTables.Location = new System.Drawing.Point(7, 10);
      this.lbTables.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.lbTables.Name = "lbTables";
      this.lbTables.Size = new System.Drawing.Size(63, 13);
      this.lbTables.TabIndex = 0;
      this.lbTables.Text = "&Commands:";
      // 
      // EntityClassMethodMappingFrame
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Controls.Add(this.splitContainer1);
      this.HelpKeyword = EntityDeveloper.HelpKeywords.EditingStoreProcedures;
      this.MinimumSize = new System.Drawing.Size(450, 250);
      this.Name = "EntityClassMethodMappingFrame";
      this.Size = new System.Drawing.Size(700, 500);
      this.ParentChanged += new System.EventHandler(this.EntityClassMethodMappingFrame_ParentChanged);
      this.gbCustomize.ResumeLayout(false);
      this.gbCustomize.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgResultColumnMapping)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgParametersMapping)).EndInit();
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel1.PerformLayout();
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    public EntityClassMethodMappingFrame()
      : base("Stored Procedure Mapping")
    {
      InitializeComponent();

      storageProperties = new Dictionary<string, PropertyFullInfo>(10);
      currentClassMethodMapping = null;
      // The Version column offers every RowVersion name. Cells hold the name as a string, and the
      // version handler parses it back with Enum.Parse.
      clVersion.Items.AddRange(Enum.GetNames(typeof(RowVersion)));
    }

    #endregion Constructors and Destructors

    #region Properties

    public EntityClass ModifiedClass
    {
      get
      {
        return this.modifiedClass;
      }
      set
      {
        this.modifiedClass = value;
        clProperty.Items.Clear();
        clResultProperty.Items.Clear();
        lsbCommands.Items.Clear();

        // Items are added in Insert, Update, Delete order. RefreshCommandsList rebuilds them the
        // same way, and SelectedIndex 0 below relies on Insert coming first.
        lsbCommands.Items.Add(new EntityClassMethodMappingListItem(modifiedClass.InsertMethodMapping));
        lsbCommands.Items.Add(new EntityClassMethodMappingListItem(modifiedClass.UpdateMethodMapping));
        lsbCommands.Items.Add(new EntityClassMethodMappingListItem(modifiedClass.DeleteMethodMapping));

        // A key with a null value lets a combo choice clear a mapping. GetDescriptionFromProperty
        // returns the same "(None)" text for a null info, so lookups in both directions agree.
        this.storageProperties.Add("(None)", null);

        var keys = new List<string>();
        foreach (var property in modifiedClass.Properties)
        {
          // Own properties are flattened first. A complex property contributes its leaf members,
          // each with its parent path, and a plain property contributes itself.
          FindAllProperties(property, new List<EntityDeveloper.Property>());
        }

        // A base property whose name repeats an own property stops setup. An error is shown, the
        // whole frame is disabled, and the method returns before any base or relation properties
        // are added or a command is selected.
        foreach (var property in modifiedClass.BaseProperties)
        {
          foreach (var prop in modifiedClass.Properties)
          {
            if (prop.Name == property.Name)
            {
              Devart.Shell.ServiceManager.Messages.ShowError(Devart.Shell.ServiceManager.Windows.DialogOwner,
              string.Format("A member '{0}' cannot be defined in class '{1}'. It is defined in ancestor class '{2}'.",
              prop.Name, prop.ParentClass.Name, property.ParentClass.Name));
              this.Enabled = false;
              return;
            }
          }
        }

        foreach (var property in modifiedClass.BaseProperties)
        {
          FindAllProperties(property, new List<EntityDeveloper.Property>());
        }

        // A generated relation whose multiplicity is not ZeroOrOne contributes the related class's
        // primary key properties. Each is keyed with the relation name and a dot before the key's
        // name and type, and it keeps the relation so an argument can store it.
        foreach (var relationProperty in modifiedClass.RelationProperties)
        {
          if (relationProperty.Generate && relationProperty.Multiplicity != Multiplicity.ZeroOrOne)
          {
            foreach (var property in relationProperty.RelationClass.Properties)
            {
              if (property.PrimaryKey)
              {
                var propInfo = new PropertyFullInfo(property);
                propInfo.RelationProperty = relationProperty;
                this.storageProperties.Add(GetDescriptionFromProperty(propInfo), propInfo);
              }
            }
          }
        }

        foreach (var key in this.storageProperties.Keys)
        {
          keys.Add(key);
        }

        // Keys are sorted with string.CompareTo, which is culture-aware. Both Property columns
        // then list their choices in the same order.
        keys.Sort((p1, p2) => p1.CompareTo(p2));

        // Every key is offered for parameters. Result bindings exclude complex-parent and
        // complex-type properties and relation keys, which matches the result handler: it stores
        // only a property and its parent path, never a relation.
        foreach (var item in keys)
        {
          clProperty.Items.Add(item);
          if (item != "(None)")
          {
            if (!this.storageProperties[item].Property.IsComplexParent &&
                !this.storageProperties[item].Property.IsComplexType &&
                  this.storageProperties[item].RelationProperty == null)
            {
              clResultProperty.Items.Add(item);
            }
          }
          else
          {
            clResultProperty.Items.Add(item);
          }
        }

        // The list has no selection after Clear, so setting index 0 raises SelectedIndexChanged
        // and loads the Insert mapping into the editors.
        lsbCommands.SelectedIndex = 0;
      }
    }

    /// <summary>
    /// This property is write-only. It selects the entry whose mapping has the given behavior; if
    /// no entry matches, the selection stays as it was. Selecting an entry raises
    /// SelectedIndexChanged unless the caller has detached that handler, as RefreshCommandsList
    /// does.
    /// </summary>
    public ClassMethodMappingBehavior CurrentBehavior
    {
      set
      {
        foreach (EntityClassMethodMappingListItem item in lsbCommands.Items)
        {
          if (item.ClassMethodMapping.Behavior == value)
          {
            lsbCommands.SelectedItem = item;
            break;
          }
        }
      }
    }

    #endregion

    #region Event handling

    /// <summary>
    /// Switching commands makes the selected mapping current and refills the procedure combo. The
    /// combo's selection change then rebuilds the grids for that mapping.
    /// </summary>
    private void lsbCommands_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (lsbCommands.SelectedItem != null)
      {
        currentClassMethodMapping = ((EntityClassMethodMappingListItem)lsbCommands.SelectedItem).ClassMethodMapping;
        FillStoredProceduresList();
      }
      else
      {
        currentClassMethodMapping = null;
      }
    }

    private void cbMethod_SelectedValueChanged(object sender, EventArgs e)
    {
      // A real function, with a command selected, enables the editors and binds them to the
      // mapping. The first combo item, which has no function, or the lack of a current mapping,
      // clears the mapping where there is one and disables and empties every editor.
      if (cbMethod.SelectedItem != null)
      {
        FunctionComboboxItem selectedItem = (FunctionComboboxItem)cbMethod.SelectedItem;
        if (selectedItem.Function != null && this.currentClassMethodMapping != null)
        {
          dgParametersMapping.Enabled = true;
          lbRowsAffectedParameter.Enabled = true;
          cbRowsAffectedParameter.Enabled = true;

          // Delete mappings get no result bindings, so the result grid is emptied and kept
          // disabled.
          if (currentClassMethodMapping.Behavior != ClassMethodMappingBehavior.Delete)
          {
            dgResultColumnMapping.Enabled = true;
            lbResult.Enabled = true;
          }
          else
          {
            if (dgResultColumnMapping.DataSource != null)
            {
              ((DataTable)(dgResultColumnMapping.DataSource)).Rows.Clear();
            }
            dgResultColumnMapping.Enabled = false;
            lbResult.Enabled = false;
          }

          // The mapping is reset only when the function really changes. Reselecting the same
          // function, as FillStoredProceduresList does when a command is reopened, keeps the saved
          // arguments, rows-affected parameter and result bindings.
          if (currentClassMethodMapping.Function != selectedItem.Function)
          {
            currentClassMethodMapping.Function = selectedItem.Function;
            currentClassMethodMapping.RowsAffectedParameter = null;
            currentClassMethodMapping.InitializeArguments();
            currentClassMethodMapping.ResultBindings.Clear();
          }

          // The grids are rebuilt even when the function did not change, so switching commands
          // always shows that command's own saved mapping.
          InitArgumentMappingsGridView(currentClassMethodMapping);
          InitRowsAffectedParameter(currentClassMethodMapping);
          if (currentClassMethodMapping.Behavior != ClassMethodMappingBehavior.Delete)
          {
            InitReturnMappingsGridView(currentClassMethodMapping);
          }
        }
        else
        {
          if (this.currentClassMethodMapping != null)
          {
            currentClassMethodMapping.Function = null;
            currentClassMethodMapping.RowsAffectedParameter = null;
            currentClassMethodMapping.InitializeArguments();
            if (currentClassMethodMapping.ResultBindings.Count > 0) { currentClassMethodMapping.ResultBindings.Clear(); }
          }

          dgParametersMapping.Enabled = false;
          lbRowsAffectedParameter.Enabled = false;
          cbRowsAffectedParameter.Enabled = false;
          dgResultColumnMapping.Enabled = false;
          lbResult.Enabled = false;

          if (dgParametersMapping.DataSource != null)
          {
            ((DataTable)(dgParametersMapping.DataSource)).Rows.Clear();
          }

          cbRowsAffectedParameter.Items.Clear();

          if (dgResultColumnMapping.DataSource != null)
          {
            ((DataTable)(dgResultColumnMapping.DataSource)).Rows.Clear();
          }
        }
      }

      // Rebuilding the list updates each item's text to the newly chosen function name.
      // BeginUpdate and EndUpdate keep the list from repainting while its items are replaced.
      lsbCommands.BeginUpdate();
      RefreshCommandsList();
      lsbCommands.EndUpdate();
    }

    #region CallBack

    /// <summary>
    /// Before the popup opens, writes a "ComboPopupSize" entry into the DevExpress repository
    /// item's non-public PropertyStore through reflection. The popup then starts as wide as the
    /// editor and 200 pixels high. An entry already in the store is left as it is.
    /// </summary>
    private void cbMethod_QueryPopUp(object sender, CancelEventArgs e)
    {
      ComboBoxEdit edit = (ComboBoxEdit)sender;

      PropertyInfo storeProperty = typeof(RepositoryItem).GetProperty("PropertyStore", BindingFlags.NonPublic | BindingFlags.Instance);

      // Obtain PropertyStore
      HybridDictionary store = (HybridDictionary)storeProperty.GetValue(edit.Properties, null);

      // Add only, if property not set
      if (store["ComboPopupSize"] == null)
      {
        store["ComboPopupSize"] = new Size(edit.Size.Width, 200);
      }
    }

    #endregion

    #region Arguments

    /// <summary>
    /// When a Property or Version cell enters edit mode, the matching handler is attached to the
    /// combo editing control. The choice is then applied to the argument object as soon as the
    /// selected value changes.
    /// </summary>
    private void dgParametersMapping_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
      if (dgParametersMapping.CurrentRow != null && this.currentClassMethodMapping != null)
      {
        if (dgParametersMapping.CurrentCell.OwningColumn.Name == "clProperty")
        {
          ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += dgParametersMappingPropertyEditingControl_SelectedValueChanged;
        }
        else if (dgParametersMapping.CurrentCell.OwningColumn.Name == "clVersion")
        {
          ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += dgParametersMappingVersionEditingControl_SelectedValueChanged;
        }
      }
    }

    /// <summary>
    /// Applies a Property choice to the argument held in the hidden clArgumentMappingObj cell, and
    /// only when the choice differs from the cell's current text. A real key copies the property,
    /// its complex parent path and its relation onto the argument. "(None)" clears all three and
    /// resets Version to Current, because RowPrePaint makes Version read-only on unmapped rows.
    /// </summary>
    private void dgParametersMappingPropertyEditingControl_SelectedValueChanged(object sender, EventArgs e)
    {
      if (dgParametersMapping.CurrentCell.OwningColumn.Name == "clProperty" && sender is DataGridViewComboBoxEditingControl
        && ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null && dgParametersMapping.CurrentRow != null
        && dgParametersMapping.CurrentRow.Cells["clProperty"].Value.ToString() != ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string
        && this.currentClassMethodMapping != null)
      {
        string key = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;
        if (key == null)
        {
          return;
        }

        // This lookup finds every choice, because the combo items were built from the keys of
        // storageProperties.
        PropertyFullInfo propInfo = storageProperties[key];
        EntityFuctionMappingArgument argumentMapping = dgParametersMapping.CurrentRow.Cells["clArgumentMappingObj"].Value as EntityFuctionMappingArgument;
        if (argumentMapping != null)
        {
          if (propInfo != null)
          {
            argumentMapping.Property = propInfo.Property;
            // The parent path is replaced rather than appended to. Switching from a member of a
            // complex property to a plain property therefore leaves no old parents behind.
            argumentMapping.ParentProperties.Clear();
            foreach (var parentProp in propInfo.ParentProperties)
            {
              argumentMapping.ParentProperties.Add(parentProp);
            }
            argumentMapping.RelationProperty = propInfo.RelationProperty;
            dgParametersMapping.CurrentRow.Cells["clProperty"].Value = key;
          }
          else
          {
            argumentMapping.Property = null;
            argumentMapping.ParentProperties.Clear();
            argumentMapping.RelationProperty = null;
            dgParametersMapping.CurrentRow.Cells["clProperty"].Value = "(None)";
            argumentMapping.RowVersion = RowVersion.Current;
            dgParametersMapping.CurrentRow.Cells["clVersion"].Value = RowVersion.Current.ToString();
          }
        }
      }
    }

    /// <summary>
    /// Stores a Version choice on the argument. The names come from Enum.GetNames in the
    /// constructor, so Enum.Parse always recognises them.
    /// </summary>
    private void dgParametersMappingVersionEditingControl_SelectedValueChanged(object sender, EventArgs e)
    {
      if (dgParametersMapping.CurrentCell.OwningColumn.Name == "clVersion" && sender is DataGridViewComboBoxEditingControl
        && ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null && dgParametersMapping.CurrentRow != null
        && dgParametersMapping.CurrentRow.Cells["clVersion"].Value.ToString() != ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string
        && this.currentClassMethodMapping != null)
      {

        string key = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;
        if (key == null)
        {
          return;
        }
        EntityFuctionMappingArgument argumentMapping = dgParametersMapping.CurrentRow.Cells["clArgumentMappingObj"].Value as EntityFuctionMappingArgument;
        if (argumentMapping != null)
        {
          argumentMapping.RowVersion = (RowVersion)(Enum.Parse(typeof(RowVersion), key));
          dgParametersMapping.CurrentRow.Cells["clVersion"].Value = key;
        }
      }
    }

    /// <summary>
    /// "(None)" clears the rows-affected parameter. Any other name is matched against the
    /// function's parameters, and the first parameter with that name is stored.
    /// </summary>
    private void cbRowsAffectedParameter_SelectedValueChanged(object sender, EventArgs e)
    {
      if (this.currentClassMethodMapping != null && this.currentClassMethodMapping.Function != null)
      {
        if ((string)cbRowsAffectedParameter.SelectedItem == "(None)")
        {
          this.currentClassMethodMapping.RowsAffectedParameter = null;
        }
        else
        {
          foreach (EntityDeveloper.EntityFramework.Storage.StorageParameter parameter in this.currentClassMethodMapping.Function.Parameters)
          {
            if (parameter.Name == (string)cbRowsAffectedParameter.SelectedItem)
            {
              this.currentClassMethodMapping.RowsAffectedParameter = parameter;
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Version stays editable on a mapped row of an Update mapping, or when no mapping is current.
    /// Rows showing "(None)" and rows of Insert and Delete mappings get a read-only Version cell.
    /// </summary>
    private void dgParametersMapping_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
      var row = this.dgParametersMapping.Rows[e.RowIndex];
      if (row != null)
      {
        if ((string)row.Cells["clProperty"].Value == "(None)" || (this.currentClassMethodMapping != null &&
          this.currentClassMethodMapping.Behavior != ClassMethodMappingBehavior.Update))
        {
          row.Cells["clVersion"].ReadOnly = true;
        }
        else
        {
          row.Cells["clVersion"].ReadOnly = false;
        }
      }
    }

    #endregion

    #region Results

    /// <summary>
    /// The placeholder row's Property cell is read-only. A binding therefore always gets a real
    /// column name before it gets a property.
    /// </summary>
    private void dgResultColumnMapping_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
    {
      DataGridViewRow row = this.dgResultColumnMapping.Rows[e.RowIndex];
      if (row != null)
      {
        if ((string)row.Cells["clResultColumn"].Value == AddResultBinding)
        {
          row.Cells["clResultProperty"].ReadOnly = true;
        }
        else
        {
          row.Cells["clResultProperty"].ReadOnly = false;
        }
      }
    }

    /// <summary>
    /// Attaches the property handler each time the result Property cell enters edit mode, so a
    /// choice takes effect as soon as it changes.
    /// </summary>
    private void dgResultColumnMapping_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
      if (dgResultColumnMapping.CurrentRow != null && this.currentClassMethodMapping != null)
      {
        if (dgResultColumnMapping.CurrentCell.OwningColumn.Name == "clResultProperty")
        {
          ((DataGridViewComboBoxEditingControl)e.Control).SelectedValueChanged += dgResultColumnMappingPropertyEditingControl_SelectedValueChanged;
        }
      }
    }

    /// <summary>
    /// Applies a Property choice to a result row. A row that already holds a binding in the hidden
    /// column gets the new property and parent path. A row without one, which is a placeholder row
    /// the user has renamed, gets a new binding in ResultBindings and a fresh placeholder row is
    /// appended, so one blank row always stays last. "(None)" on a named, bound row removes the
    /// binding and deletes the row.
    /// </summary>
    private void dgResultColumnMappingPropertyEditingControl_SelectedValueChanged(object sender, EventArgs e)
    {
      if (dgResultColumnMapping.CurrentCell.OwningColumn.Name == "clResultProperty" && sender is DataGridViewComboBoxEditingControl
        && ((DataGridViewComboBoxEditingControl)sender).SelectedItem != null && dgResultColumnMapping.CurrentRow != null
        && dgResultColumnMapping.CurrentRow.Cells["clResultProperty"].Value.ToString() != ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string
        && this.currentClassMethodMapping != null)
      {

        string key = ((DataGridViewComboBoxEditingControl)sender).SelectedItem as string;
        if (key == null)
        {
          return;
        }
        PropertyFullInfo info = this.storageProperties[key];
        var returnMapping = dgResultColumnMapping.CurrentRow.Cells["clResultColumnMapping"].Value as EntityClassMethodMappingResult;

        if (info != null)
        {
          if (returnMapping != null)
          {
            returnMapping.Property = info.Property;
            returnMapping.ParentProperties.Clear();
            foreach (var parentProp in info.ParentProperties)
            {
              returnMapping.ParentProperties.Add(parentProp);
            }
            dgResultColumnMapping.CurrentRow.Cells["clResultProperty"].Value = key;
          }
          else
          {
            // The column name comes from the row's Column cell, which at this point already holds
            // the name the user typed in place of the placeholder text.
            returnMapping = new EntityClassMethodMappingResult(dgResultColumnMapping.CurrentRow.Cells["clResultColumn"].Value as string, info.Property);
            foreach (var parentProp in info.ParentProperties)
            {
              returnMapping.ParentProperties.Add(parentProp);
            }
            this.currentClassMethodMapping.ResultBindings.Add(returnMapping);

            dgResultColumnMapping.CurrentRow.Cells["clResultProperty"].Value = key;
            dgResultColumnMapping.CurrentRow.Cells["clResultColumnMapping"].Value = returnMapping;
            if (dgResultColumnMapping.DataSource != null)
            {
              ((DataTable)(dgResultColumnMapping.DataSource)).Rows.Add(AddResultBinding);
            }
          }
        }
        else if ((string)dgResultColumnMapping.CurrentRow.Cells["clResultColumn"].Value != AddResultBinding && returnMapping != null)
        {
          this.currentClassMethodMapping.ResultBindings.Remove(returnMapping);
          dgResultColumnMapping.Rows.Remove(dgResultColumnMapping.CurrentRow);
        }
      }
    }

    /// <summary>
    /// Keeps a row's column name and its binding in step. If the name is cleared, or set to the
    /// placeholder text, an unbound row gets the placeholder text back, while a bound row loses its
    /// binding and is removed. Any other name is copied onto the bound result; an unbound row
    /// simply keeps the typed name until a property is chosen.
    /// </summary>
    private void dgResultColumnMapping_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      if (e.RowIndex >= 0)
      {
        DataGridViewRow row = this.dgResultColumnMapping.Rows[e.RowIndex];
        string ColumnName = row.Cells["clResultColumn"].Value as string;

        if (dgResultColumnMapping.Columns[e.ColumnIndex].Name == "clResultColumn")
        {
          if (string.IsNullOrEmpty(ColumnName) || ColumnName == AddResultBinding)
          {
            var columnMapping = dgResultColumnMapping.CurrentRow.Cells["clResultColumnMapping"].Value as EntityClassMethodMappingResult;
            if (columnMapping == null)
            {
              row.Cells["clResultColumn"].Value = AddResultBinding;
              return;
            }
            else
            {
              this.currentClassMethodMapping.ResultBindings.Remove(columnMapping);
              dgResultColumnMapping.Rows.Remove(row);
            }
          }
          else
          {
            var resultMapping = dgResultColumnMapping.CurrentRow.Cells["clResultColumnMapping"].Value as EntityClassMethodMappingResult;
            if (resultMapping != null) { resultMapping.ColumnName = ColumnName; }
          }
        }
      }
    }



    /// <summary>
    /// Cancels the delete for the placeholder row or a row without a binding. Then, whenever a
    /// mapping is current, it calls Remove on ResultBindings with the current row's binding.
    /// </summary>
    private void dgResultColumnMapping_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
    {
      if (e.Row == null) { return; }
      EntityClassMethodMappingResult columnMapping = dgResultColumnMapping.CurrentRow.Cells["clResultColumnMapping"].Value as EntityClassMethodMappingResult;
      if ((string)e.Row.Cells["clResultColumn"].Value == AddResultBinding || columnMapping == null)
      {
        e.Cancel = true;
      }
      if (this.currentClassMethodMapping != null)
      {
        currentClassMethodMapping.ResultBindings.Remove(columnMapping);
      }
    }


    #endregion

    #region Navigation

    /// <summary>
    /// A change to either filter refills the procedure combo. StorageFunctionCanBeUsed keeps the
    /// currently mapped function listed whatever the filters say.
    /// </summary>
    private void chkHideMappedProcedures_CheckedChanged(object sender, EventArgs e)
    {
      FillStoredProceduresList();
    }

    private void chkHideInappropriateProcedures_CheckedChanged(object sender, EventArgs e)
    {
      FillStoredProceduresList();
    }

    /// <summary>
    /// Runs once the frame has a parent. It hooks SaveOptions to the dialog's FormClosing, then
    /// restores both checkboxes from the registry key named after the frame. A missing key or value
    /// counts as unchecked, and any nonzero int counts as checked. A checkbox whose state changes
    /// refills the procedure list through CheckedChanged.
    /// </summary>
    private void EntityClassMethodMappingFrame_ParentChanged(object sender, EventArgs e)
    {
      if (this.Parent == null)
        return;
      ComponentEditorForm dialog = this.GetBaseDialog;
      if (dialog != null)
      {
        dialog.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SaveOptions);
      }

      var registryKey = EditorHelper.GetRegistryKeyIfExists(this.Name);
      if (registryKey == null)
      {
        chkHideMappedProcedures.Checked = false;
        chkHideInappropriateProcedures.Checked = false;
      }
      else
      {
        var val = registryKey.GetValue(HideMappedProcedures);
        if (val == null)
        {
          chkHideMappedProcedures.Checked = false;
        }
        else
        {
          chkHideMappedProcedures.Checked = (int)val != 0;
        }


        val = registryKey.GetValue(HideInappropriateProcedures);
        if (val == null)
        {
          chkHideInappropriateProcedures.Checked = false;
        }
        else
        {
          chkHideInappropriateProcedures.Checked = (int)val != 0;
        }

        // The larger 700 by 600 dialog size for large fonts is applied only inside this branch,
        // that is, only when the registry key already exists.
        if (StartupInfo.IsLargeFonts() && dialog != null)
        {
          dialog.MinimumSize = new Size(700, 600);
          dialog.Size = new Size(700, 600);
        }
      }
    }

    /// <summary>
    /// Stores each checkbox as 1 or 0, which the nonzero test in the ParentChanged handler reads
    /// back as checked or unchecked.
    /// </summary>
    private void SaveOptions(object sender, System.Windows.Forms.FormClosingEventArgs e)
    {
      RegistryKey registryKey = EditorHelper.GetRegistryKey(this.Name);
      registryKey.SetValue(HideMappedProcedures, chkHideMappedProcedures.Checked ? 1 : 0);
      registryKey.SetValue(HideInappropriateProcedures, chkHideInappropriateProcedures.Checked ? 1 : 0);
    }

    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Recreates the three list items so their text shows the current function names, then
    /// reselects the same behavior, or Insert if nothing was selected. SelectedIndexChanged is
    /// detached meanwhile, so the reselection does not call FillStoredProceduresList again while a
    /// combo change is still being handled.
    /// </summary>
    private void RefreshCommandsList()
    {
      var behavior = lsbCommands.SelectedItem != null ? ((EntityClassMethodMappingListItem)lsbCommands.SelectedItem).ClassMethodMapping.Behavior : ClassMethodMappingBehavior.Insert;
      lsbCommands.SelectedIndexChanged -= lsbCommands_SelectedIndexChanged;
      lsbCommands.Items.Clear();

      lsbCommands.Items.Add(new EntityClassMethodMappingListItem(modifiedClass.InsertMethodMapping));
      lsbCommands.Items.Add(new EntityClassMethodMappingListItem(modifiedClass.UpdateMethodMapping));
      lsbCommands.Items.Add(new EntityClassMethodMappingListItem(modifiedClass.DeleteMethodMapping));

      this.CurrentBehavior = behavior;
      lsbCommands.SelectedIndexChanged += lsbCommands_SelectedIndexChanged;
    }

    /// <summary>
    /// Recursively adds leaf properties to storageProperties. A complex property joins the parent
    /// path and each member of its complex type is visited with its own copy of that path, so
    /// siblings never share entries. For example, a complex Address holding City yields City with
    /// parents [Address], keyed "Address.City : " followed by its type. A null property adds
    /// nothing.
    /// </summary>
    private void FindAllProperties(Property property, List<Property> parentProps)
    {
      if (property != null)
      {
        if (!property.IsComplexType)
        {
          PropertyFullInfo item = new PropertyFullInfo(property);
          item.ParentProperties.AddRange(parentProps);
          this.storageProperties.Add(GetDescriptionFromProperty(item), item);
        }
        else
        {
          parentProps.Add(property);
          foreach (var prop in ((EntityComplexType)property.Type).Properties)
          {
            FindAllProperties(prop, new List<Property>(parentProps));
          }
        }
      }
    }

    #region Controls

    /// <summary>
    /// Rebuilds the procedure combo for the current mapping. It adds an item with no function, then
    /// every storage function that passes StorageFunctionCanBeUsed, sorted by ToString, and finally
    /// selects the item whose function equals the mapping's. That selection raises
    /// SelectedValueChanged, which rebuilds the grids. With no current mapping the combo is left
    /// empty.
    /// </summary>
    private void FillStoredProceduresList()
    {
      cbMethod.Properties.Items.Clear();
      if (this.currentClassMethodMapping == null)
      {
        return;
      }

      cbMethod.Properties.BeginUpdate();
      cbMethod.Properties.Items.Add(new FunctionComboboxItem(null));
      foreach (StorageFunction function in modifiedClass.Model.StorageModel.Functions.ToList<StorageFunctionBase>().OrderBy(f => f.ToString()).ToList<StorageFunctionBase>())
      {
        if (StorageFunctionCanBeUsed(function))
        {
          cbMethod.Properties.Items.Add(new FunctionComboboxItem(function));
        }
      }

      cbMethod.Properties.EndUpdate();

      foreach (FunctionComboboxItem item in cbMethod.Properties.Items)
      {
        if (item.Function == this.currentClassMethodMapping.Function)
        {
          cbMethod.SelectedItem = item;
          break;
        }
      }
    }

    /// <summary>
    /// Composable functions are always excluded. After that check, the mapping's own function is
    /// always kept even when a filter would hide it, so the combo can still show the current
    /// choice.
    /// </summary>
    private bool StorageFunctionCanBeUsed(StorageFunction func)
    {
      if (func.IsComposable)
      {
        return false;
      }

      if (this.currentClassMethodMapping.Function == func)
      {
        return true;
      }

      if (chkHideMappedProcedures.Checked)
      {
        if (IsStorageFunctionMapped(func))
        {
          return false;
        }
      }

      if (chkHideInappropriateProcedures.Checked)
      {
        if (!IsCompatibleFunction(func))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Decides from parameter counts and normalized types whether a procedure fits the current
    /// behavior. It allows at most one non-input parameter, which must resolve to an integer EDM
    /// type, the same parameters InitRowsAffectedParameter offers. Input parameters must cover each
    /// required property's type, one parameter for each, and optional properties must absorb
    /// whatever remains.
    /// </summary>
    private bool IsCompatibleFunction(StorageFunction func)
    {
      var argumentParams = func.Parameters.Where(param => param.Direction != ParameterDirection.Input).ToList<StorageParameterBase>();

      if (argumentParams.Count > 0)
      {
        if (argumentParams.Count > 1)
        {
          return false;
        }

        var argumentParam = (StorageParameter)argumentParams[0];
        // A missing primitive type is resolved through the model's manifest provider and stored on
        // the parameter, so later checks reuse it.
        if (argumentParam.StoragePrimitiveType == null)
        {
          argumentParam.StoragePrimitiveType = modifiedClass.Model.ManifestProvider.GetEdmPrimitiveType(argumentParam.Type, argumentParam.Precision, argumentParam.Scale);
        }

        if (argumentParam.StoragePrimitiveType == null)
        {
          return false;
        }

        switch (argumentParam.StoragePrimitiveType.EntityDataType)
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

      var resultParams = func.Parameters.Where(param => param.Direction == ParameterDirection.Input).ToList<StorageParameterBase>();

      List<EntityProperty> requiredProperties;
      List<EntityProperty> optionalProperties;

      // The candidate properties are the keys of the mapping's property bindings, cast to
      // EntityProperty, and their count is the upper limit on input parameters.
      var properties = this.currentClassMethodMapping.GetPropertyBindings().Select(p => (EntityProperty)p.Key).ToList<EntityProperty>();
      var propertiesCount = properties.Count;
      var requiredPropertiesCount = 0;

      // For Insert, store-generated properties are optional. For Update, store-generated
      // properties that are not keys are optional, so keys always stay required. For Delete, only
      // the entity key is required and the other bound properties are optional. Any other behavior
      // throws.
      switch (currentClassMethodMapping.Behavior)
      {
        case ClassMethodMappingBehavior.Insert:
          optionalProperties = properties.Where(prop => prop.StoreGeneratedPattern != StoreGeneratedPattern.None).ToList<EntityProperty>();
          requiredProperties = properties.Where(prop => !optionalProperties.Contains(prop)).ToList<EntityProperty>();
          requiredPropertiesCount = propertiesCount - optionalProperties.Count;
          break;

        case ClassMethodMappingBehavior.Update:
          optionalProperties = properties.Where(prop => prop.StoreGeneratedPattern != StoreGeneratedPattern.None && !prop.PrimaryKey).ToList<EntityProperty>();
          requiredProperties = properties.Where(prop => !optionalProperties.Contains(prop)).ToList<EntityProperty>();
          requiredPropertiesCount = propertiesCount - optionalProperties.Count;
          break;

        case ClassMethodMappingBehavior.Delete:
          requiredProperties = this.modifiedClass.EntityKey.Cast<EntityProperty>().ToList<EntityProperty>();
          optionalProperties = properties.Where(prop => !requiredProperties.Contains(prop)).ToList<EntityProperty>();
          requiredPropertiesCount = requiredProperties.Count;
          break;
        default:
          throw new InvalidOperationException();
      }

      // Example: suppose GetPropertyBindings yields Id (Int32, store-generated), Qty (Int16) and
      // Price (Double) for an Insert. That gives 2 required and 3 total, so a procedure with 1 or
      // 4 input parameters is rejected before any type matching.
      if (resultParams.Count < requiredPropertiesCount || resultParams.Count > propertiesCount)
      {
        return false;
      }

      // Types are compared after normalization, so every numeric type becomes Decimal. An Int16
      // property can therefore match a Double parameter.
      var requiredPropertyDataTypes = requiredProperties.Select(prop => GetNormilizedEntityDataType(prop)).ToList<EntityDataType>();
      var optionalPropertyDataTypes = optionalProperties.Select(prop => GetNormilizedEntityDataType(prop)).ToList<EntityDataType>();

      // An input parameter whose type cannot be resolved is left out of the pool, so the leftover
      // check at the end never counts it.
      var availableDataTypes = new List<EntityDataType>(resultParams.Count);
      foreach (var item in resultParams)
      {
        var param = (StorageParameter)item;
        if (param.StoragePrimitiveType == null)
        {
          param.StoragePrimitiveType = modifiedClass.Model.ManifestProvider.GetEdmPrimitiveType(param.Type, param.Precision, param.Scale);
        }

        if (param.StoragePrimitiveType != null)
        {
          availableDataTypes.Add(GetNormilizedEntityDataType(param.StoragePrimitiveType.EntityDataType));
        }
      }

      // Matching is greedy. Each required type takes one equal entry from the pool and fails the
      // check if none is left. In the Insert example, three numeric parameters give three
      // Decimals; Qty and Price take two, and the optional Id takes the third.
      foreach (var requiredPropertyDataType in requiredPropertyDataTypes)
      {
        int index = availableDataTypes.IndexOf(requiredPropertyDataType);
        if (index < 0)
        {
          return false;
        }

        availableDataTypes.RemoveAt(index);
      }

      // Optional types take a matching entry only when one is left. A missing optional match is
      // not an error, so the same example with only two parameters also passes.
      foreach (var optionalPropertyDataType in optionalPropertyDataTypes)
      {
        var index = availableDataTypes.IndexOf(optionalPropertyDataType);
        if (index >= 0)
        {
          availableDataTypes.RemoveAt(index);
        }
      }

      // The procedure fits only when every input parameter was claimed. A parameter whose type no
      // bound property has, such as a string parameter among numeric properties, rejects the
      // procedure.
      return availableDataTypes.Count == 0;
    }

    /// <summary>
    /// A function counts as mapped when any model method uses it as its storage procedure, or when
    /// any class, including the one being edited, uses it for insert, update or delete.
    /// </summary>
    private bool IsStorageFunctionMapped(StorageFunction function)
    {
      foreach (EntityMethod method in modifiedClass.Model.Methods)
      {
        if (method.StorageProcedure == function)
        {
          return true;
        }
      }

      foreach (EntityClass entityClass in modifiedClass.Model.Classes)
      {
        if (entityClass.InsertMethodMapping.Function == function || entityClass.UpdateMethodMapping.Function == function || entityClass.DeleteMethodMapping.Function == function)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Reduces a property to an EntityDataType: a primitive type is used directly and an enum uses
    /// its underlying type. Any other property type throws.
    /// </summary>
    private EntityDataType GetNormilizedEntityDataType(EntityProperty property)
    {
      EntityDataType entityDataType;
      if (property.Type is EntityDataType)
      {
        entityDataType = (EntityDataType)property.Type;
      }
      else if (property.IsEnumType)
      {
        var enumType = (EntityEnumType)property.Type;
        entityDataType = enumType.EntityUnderlyingDataType;
      }
      else
      {
        throw new InvalidOperationException(string.Format("Unexpected property type: {0}", property.Type.GetType().FullName));
      }

      return GetNormilizedEntityDataType(entityDataType);
    }

    /// <summary>
    /// Integer and floating-point types all become Decimal, so the check ignores width and
    /// precision. Every other type passes through unchanged.
    /// </summary>
    private EntityDataType GetNormilizedEntityDataType(EntityDataType entityDataType)
    {
      switch (entityDataType)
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
          return entityDataType;
      }
    }

    #endregion

    #region Utility Methods

    /// <summary>
    /// Parameter label for the grid, made of the name, " : ", then the storage type.
    /// </summary>
    private string GetDescriptionFromParameter(EntityDeveloper.EntityFramework.Storage.StorageParameter p)
    {
      return p.Name + " : " + p.Type;
    }

    /// <summary>
    /// Builds the display key used by storageProperties. A complex parent path takes precedence
    /// over a relation prefix, and the property's name and type follow. Parents [Address, Geo] give
    /// "Address.Geo.Lat : " followed by the type. A null info or property gives "(None)", the key
    /// the dictionary keeps for null.
    /// </summary>
    private string GetDescriptionFromProperty(PropertyFullInfo propInfo)
    {
      if (propInfo == null || propInfo.Property == null) { return "(None)"; }

      var prefix = string.Empty;
      if (propInfo.ParentProperties != null && propInfo.ParentProperties.Count != 0)
      {
        foreach (var parentProp in propInfo.ParentProperties)
        {
          prefix = prefix + parentProp.Name + ".";
        }
      }
      else if (propInfo.RelationProperty != null)
      {
        prefix = prefix + propInfo.RelationProperty.Name + ".";
      }
      return prefix + propInfo.Property.Name + " : " + propInfo.Property.Type;
    }

    /// <summary>
    /// Binds the parameter grid to a new DataTable built from the mapping's arguments, with each
    /// argument object kept in the hidden column so cell edits reach it. An argument whose
    /// description is not among the storageProperties keys is shown as "(None)" and loses its
    /// property, relation and parent path.
    /// </summary>
    private void InitArgumentMappingsGridView(EntityClassMethodMapping classMethodMapping)
    {
      if (classMethodMapping == null || classMethodMapping.Function == null)
      {
        if (dgParametersMapping.DataSource != null)
        {
          ((DataTable)(dgParametersMapping.DataSource)).Rows.Clear();
        }
        return;
      }

      DataTable table = new DataTable();
      // Column names equal the grid columns' DataPropertyName values, and that match is how each
      // grid cell finds its field.
      table.Columns.AddRange(new DataColumn[] { new DataColumn("Parameter", typeof(string)), new DataColumn("Property", typeof(string)), new DataColumn("Version", typeof(string)), new DataColumn("ArgumentMappingObj", typeof(EntityFuctionMappingArgument)) });

      foreach (EntityFuctionMappingArgument argMapping in classMethodMapping.ArgumentMappings)
      {

        string str = GetDescriptionFromProperty(argMapping.GetPropertyFullInfo());

        if (this.storageProperties.Keys.Contains(str))
        {
          table.Rows.Add(GetDescriptionFromParameter(argMapping.Parameter), str, argMapping.RowVersion.ToString(), argMapping);
        }
        else
        {
          table.Rows.Add(GetDescriptionFromParameter(argMapping.Parameter), "(None)", argMapping.RowVersion.ToString(), argMapping);
          argMapping.Property = null;
          argMapping.RelationProperty = null;
          argMapping.ParentProperties.Clear();
        }
      }

      dgParametersMapping.DataSource = table;
    }

    /// <summary>
    /// Offers "(None)" plus each non-input parameter, then selects the mapping's current choice.
    /// That selection raises the SelectedValueChanged handler, which writes the same choice back.
    /// Because the combo is Sorted, "(None)" is placed alphabetically among the names rather than
    /// first. With no function the list stays empty.
    /// </summary>
    private void InitRowsAffectedParameter(EntityClassMethodMapping classMethodMapping)
    {
      cbRowsAffectedParameter.Items.Clear();

      if (classMethodMapping == null || classMethodMapping.Function == null)
      {
        return;
      }

      cbRowsAffectedParameter.Items.Add("(None)");
      foreach (EntityDeveloper.EntityFramework.Storage.StorageParameter parameter in classMethodMapping.Function.Parameters)
      {
        if (parameter.Direction != ParameterDirection.Input)
        {
          cbRowsAffectedParameter.Items.Add(parameter.Name);
        }
      }

      if (classMethodMapping.RowsAffectedParameter != null)
      {
        cbRowsAffectedParameter.SelectedItem = classMethodMapping.RowsAffectedParameter.Name;
      }
      else
      {
        cbRowsAffectedParameter.SelectedItem = "(None)";
      }
    }

    /// <summary>
    /// Binds the result grid to one row per existing result binding, followed by a placeholder row.
    /// The placeholder row holds only the AddResultBinding text in Column, and its Property and
    /// binding cells stay empty until the user renames it.
    /// </summary>
    private void InitReturnMappingsGridView(EntityClassMethodMapping classMethodMapping)
    {
      if (classMethodMapping == null || classMethodMapping.Function == null)
      {
        if (dgResultColumnMapping.DataSource != null)
        {
          ((DataTable)(dgResultColumnMapping.DataSource)).Rows.Clear();
        }
        return;
      }

      DataTable table = new DataTable();
      table.Columns.AddRange(new DataColumn[] { new DataColumn("Column", typeof(string)), new DataColumn("Property", typeof(string)), new DataColumn("ResultColumnMappingObj", typeof(EntityClassMethodMappingResult)) });
      foreach (var resultMapping in classMethodMapping.ResultBindings)
      {
        table.Rows.Add(resultMapping.ColumnName, GetDescriptionFromProperty(resultMapping.GetPropertyFullInfo()), resultMapping);
      }
      table.Rows.Add(AddResultBinding);

      dgResultColumnMapping.DataSource = table;
    }

    #endregion

    #endregion

  }
}
