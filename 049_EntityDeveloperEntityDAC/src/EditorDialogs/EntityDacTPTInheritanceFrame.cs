using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

namespace EntityDeveloper.EntityDAC.EditorDialogs
{
  public class EntityDacTPTInheritanceFrame : FixedUserControl
  {
    private EntityInheritance modifiedInheritance = null;      
    private EntityClass baseClass;
    private EntityClass derivedClass;

    public EntityDacTPTInheritanceFrame()
    {
      InitializeComponent();
    }

    public EntityInheritance ModifiedInheritance
    {
      get {return modifiedInheritance;}
      set {modifiedInheritance = value;}
    }

    public void InitFrame()
    {
      baseClass = (EntityClass)modifiedInheritance.BaseClass;
      derivedClass = (EntityClass)modifiedInheritance.DerivedClass;
      InitControlsValues();
    }

    public void AcceptChanges()
    {
      modifiedInheritance.TPTColumnMappings.Clear();
      for (int j = 0; j < dgViewInheritanceColumnMapping.Rows.Count; j++)
      {
         DataGridViewRow row = dgViewInheritanceColumnMapping.Rows[j];
         if (!row.IsNewRow && string.IsNullOrEmpty((string)row.Cells[0].Value))
         {
            throw new EDApplicationException("Inheritance column mapping are specified incorrectly. "
                                                + "Join property must be specified.");
         }
      }

      foreach (DataGridViewRow row in dgViewInheritanceColumnMapping.Rows)
      {
         if (!row.IsNewRow)
         {
            EntityInheritanceColumnMapping mapping = new EntityInheritanceColumnMapping();
            mapping.BaseJoinProperty = (EntityProperty)(GetRootBaseClass(baseClass)).Properties.First(cl => cl.Name == (string)row.Cells[0].Value);
            mapping.ThisJoinColumn = row.Cells[1].Value != null ? (string)row.Cells[1].Value : string.Empty;
            modifiedInheritance.TPTColumnMappings.Add(mapping);
         }
      }
    }

    private EntityClass GetRootBaseClass(EntityClass baseClass)
    {
      if (baseClass.BaseClass != null)
        return GetRootBaseClass((EntityClass)baseClass.BaseClass);
      else
        return baseClass;
    }

    public void BaseClassChanged(EntityClass cls)
    {
      baseClass = cls;
      FillBaseProperties();
    }

    public void DerivedClassChanged(EntityClass cls)
    {
      derivedClass = cls;
      FillDerivedColumns();
    }
    
    protected virtual void InitControlsValues()
    {
      BaseProperties.Items.Clear();
      BaseProperties.Items.Add(string.Empty);
      InitJoinPropertiesGrid();
    }

    private void InitJoinPropertiesGrid()
    {
      dgViewInheritanceColumnMapping.Rows.Clear();
      if (baseClass != null)
      {
        foreach (Property prop in GetRootBaseClass(baseClass).Properties)
        {
          if (prop.PrimaryKey && !prop.IsComplexType && !prop.IsComplexParent)
          {
              BaseProperties.Items.Add(prop.Name);
          }
        }
        BaseProperties.HeaderText = GetRootBaseClass(baseClass).Name + " Properties";
      }

      if (derivedClass != null)
      {
        if (String.IsNullOrEmpty(derivedClass.Source))
          DerivedColumns.HeaderText = "Join Columns";
        else
          DerivedColumns.HeaderText = derivedClass.Source + " Columns";
      }
      
      foreach (EntityInheritanceColumnMapping mapping in modifiedInheritance.TPTColumnMappings)
      {
        dgViewInheritanceColumnMapping.Rows.Add(new object[] {mapping.BaseJoinProperty.Name, mapping.ThisJoinColumn});
      }
    }

    private void FillBaseProperties()
    {
      if (baseClass != null)
      {
        BaseProperties.HeaderText = GetRootBaseClass(baseClass).Name + " Properties";
        dgViewInheritanceColumnMapping.Rows.Clear();
        BaseProperties.Items.Clear();
        BaseProperties.Items.Add(string.Empty);
        foreach (Property prop in GetRootBaseClass(baseClass).Properties)
        {
           if (prop.PrimaryKey && !prop.IsComplexType && !prop.IsComplexParent)
           {
              BaseProperties.Items.Add(prop.Name);
           }
        }
      }
    }

    private void FillDerivedColumns()
    {
      if (derivedClass != null)
      {
        if (String.IsNullOrEmpty(derivedClass.Source))
          DerivedColumns.HeaderText = "Join Columns";
        else
          DerivedColumns.HeaderText = derivedClass.Source + " Columns";
        dgViewInheritanceColumnMapping.Rows.Clear();
      }
    }

    private void dgViewInheritanceColumnMapping_KeyDown(object sender, KeyEventArgs e)
    {
      DataGridView dataGridView = sender is IDataGridViewEditingControl ? 
                                                                        ((IDataGridViewEditingControl)sender).EditingControlDataGridView : 
                                                                        sender as DataGridView;
      if (e.KeyCode == Keys.Delete)
      {
        if (dataGridView.CurrentCell != null)
          dataGridView.CurrentCell.Value = string.Empty;
      }
    }

    private void dgViewInheritanceColumnMapping_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      if (e.RowIndex < 0 || e.ColumnIndex < 0)
      {
        return;
      }
      // removing of empty string
      if (string.IsNullOrEmpty((string)dgViewInheritanceColumnMapping[0, e.RowIndex].Value) &&
          string.IsNullOrEmpty((string)dgViewInheritanceColumnMapping[1, e.RowIndex].Value) &&
          !dgViewInheritanceColumnMapping.CurrentRow.IsNewRow)
      {
        dgViewInheritanceColumnMapping.CellValueChanged -= new DataGridViewCellEventHandler(dgViewInheritanceColumnMapping_CellValueChanged);
        dgViewInheritanceColumnMapping.Rows.Remove(dgViewInheritanceColumnMapping.CurrentRow);
        dgViewInheritanceColumnMapping.CurrentCell = null;
        dgViewInheritanceColumnMapping.CellValueChanged += new DataGridViewCellEventHandler(dgViewInheritanceColumnMapping_CellValueChanged);
      }

      for (int i = 0; i < dgViewInheritanceColumnMapping.Rows.Count; i++)
      {            
         DataGridViewRow row = dgViewInheritanceColumnMapping.Rows[i];
         bool isEmptyProperty = string.IsNullOrEmpty((string)row.Cells[0].Value);
         bool isEmptyPrettyColumn = string.IsNullOrEmpty((string)row.Cells[1].Value);
         if (!isEmptyProperty || row.IsNewRow) 
         {
            if (isEmptyProperty) 
            {
               if (isEmptyPrettyColumn && !row.IsNewRow)
               {
                  dgViewInheritanceColumnMapping.Rows.Remove(row);
                  i--;
               }
            }           
         }
      }
    }

    private void dgViewInheritanceColumnMapping_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
      DataGridView dgView = sender is IDataGridViewEditingControl ? 
                                                                  ((IDataGridViewEditingControl)sender).EditingControlDataGridView : 
                                                                  sender as DataGridView;
      if (e.Control is ComboBox)
      {
        ((ComboBox)e.Control).SelectedIndexChanged += new EventHandler(this.CellTextChanged);
        ((ComboBox)e.Control).KeyDown += new KeyEventHandler(this.dgViewInheritanceColumnMapping_KeyDown);
      }
      else if (e.Control is TextBox)
      {
        ((TextBox)e.Control).TextChanged += new EventHandler(this.CellTextChanged);
        ((TextBox)e.Control).KeyDown += new KeyEventHandler(this.dgViewInheritanceColumnMapping_KeyDown);
      }
      dgView.EditingControlShowing -= new DataGridViewEditingControlShowingEventHandler(dgViewInheritanceColumnMapping_EditingControlShowing);
    }

    private void CellTextChanged(object sender, EventArgs args)
    {
      DataGridView dataGridView = ((IDataGridViewEditingControl)sender).EditingControlDataGridView;
      if (dataGridView.CurrentCell.Value != ((IDataGridViewEditingControl)sender).EditingControlFormattedValue)
        dataGridView.CurrentCell.Value = ((IDataGridViewEditingControl)sender).EditingControlFormattedValue;
    }

    private EntityContextModel CurrentContext
    {
        get { return this.modifiedInheritance.Model as EntityContextModel; }
    }

    #region Component Designer generated code
      /// <summary>
      /// Required designer variable.
      /// </summary>
      private System.ComponentModel.IContainer components;
      protected System.Windows.Forms.DataGridView dgViewInheritanceColumnMapping;
      private System.Windows.Forms.DataGridViewComboBoxColumn BaseProperties;
      private System.Windows.Forms.DataGridViewTextBoxColumn DerivedColumns;
      protected System.Windows.Forms.Label lbInheritanceColumnMapping;
    
      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null) 
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }
      #endregion

    #region Component Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.dgViewInheritanceColumnMapping = new System.Windows.Forms.DataGridView();
         this.BaseProperties = new System.Windows.Forms.DataGridViewComboBoxColumn();
         this.DerivedColumns = new System.Windows.Forms.DataGridViewTextBoxColumn();
         this.lbInheritanceColumnMapping = new System.Windows.Forms.Label();
         ((System.ComponentModel.ISupportInitialize)(this.dgViewInheritanceColumnMapping)).BeginInit();
         this.SuspendLayout();
         // 
         // dgViewInheritanceColumnMapping
         // 
         this.dgViewInheritanceColumnMapping.AllowUserToResizeRows = false;
         this.dgViewInheritanceColumnMapping.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                     | System.Windows.Forms.AnchorStyles.Left)
                     | System.Windows.Forms.AnchorStyles.Right)));
         this.dgViewInheritanceColumnMapping.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
         this.dgViewInheritanceColumnMapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         this.dgViewInheritanceColumnMapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.BaseProperties,
            this.DerivedColumns});
         this.dgViewInheritanceColumnMapping.EnableHeadersVisualStyles = false;
         this.dgViewInheritanceColumnMapping.Location = new System.Drawing.Point(10, 15);
         this.dgViewInheritanceColumnMapping.MultiSelect = false;
         this.dgViewInheritanceColumnMapping.Name = "dgViewInheritanceColumnMapping";
         this.dgViewInheritanceColumnMapping.RowHeadersVisible = false;
         this.dgViewInheritanceColumnMapping.Size = new System.Drawing.Size(390, 89);
         this.dgViewInheritanceColumnMapping.TabIndex = 2;
         this.dgViewInheritanceColumnMapping.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgViewInheritanceColumnMapping_CellValueChanged);
         this.dgViewInheritanceColumnMapping.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgViewInheritanceColumnMapping_EditingControlShowing);
         this.dgViewInheritanceColumnMapping.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgViewInheritanceColumnMapping_KeyDown);
         // 
         // BaseProperties
         // 
         this.BaseProperties.DisplayStyleForCurrentCellOnly = true;
         this.BaseProperties.HeaderText = " Properties";
         this.BaseProperties.Name = "BaseProperties";
         // 
         // DerivedColumns
         // 
         this.DerivedColumns.HeaderText = "Columns";
         this.DerivedColumns.Name = "DerivedColumns";
         // 
         // lbInheritanceColumnMapping
         // 
         this.lbInheritanceColumnMapping.AutoSize = true;
         this.lbInheritanceColumnMapping.Location = new System.Drawing.Point(10, 0);
         this.lbInheritanceColumnMapping.Name = "lbInheritanceColumnMapping";
         this.lbInheritanceColumnMapping.Size = new System.Drawing.Size(145, 13);
         this.lbInheritanceColumnMapping.TabIndex = 1;
         this.lbInheritanceColumnMapping.Text = "Inheritance Column &Mapping:";
         // 
         // EntityDacTPTInheritanceFrame
         // 
         this.Controls.Add(this.dgViewInheritanceColumnMapping);
         this.Controls.Add(this.lbInheritanceColumnMapping);
         this.Name = "EntityDacTPTInheritanceFrame";
         this.Size = new System.Drawing.Size(410, 117);
         ((System.ComponentModel.ISupportInitialize)(this.dgViewInheritanceColumnMapping)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #endregion
   }
}
