/*
 * A frame edits the join mapping of a Table Per Type inheritance in a two-column grid. Each row
 * pairs a primary-key property of the root base class, chosen from a combo column, with a column
 * name of the derived class, typed into a text column. Callers assign ModifiedInheritance, call
 * InitFrame to cache the two classes and fill the grid, and may call BaseClassChanged or
 * DerivedClassChanged, which rebind the headers and clear the rows. Cell-edit handlers delete rows
 * whose two cells are both empty, and AcceptChanges rebuilds TPTColumnMappings from the remaining
 * rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.ComponentModel.Design;

using EntityDeveloper.Linq;

namespace EntityDeveloper.EditorDialogs.Linq
{
  public class LinqTPTInheritanceFrame : FixedUserControl
  {
    /// <summary>
    /// InitFrame and BindControls read this inheritance, and AcceptChanges replaces its mapping
    /// list.
    /// </summary>
    private LinqConnectInheritance modifiedInheritance;
    private IContainer components;
    /// <summary>
    /// Cell 0 of each row holds the base property name and cell 1 holds the derived column name.
    /// </summary>
    protected DataGridView dgViewInheritanceColumnMapping;
    private DataGridViewComboBoxColumn columnBaseProperty;
    private DataGridViewTextBoxColumn columnDerivedColumn;
    protected Label lbInheritanceColumnMapping;

    protected override void Dispose(bool disposing)
    {
      if(disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.dgViewInheritanceColumnMapping = new System.Windows.Forms.DataGridView();
      this.columnBaseProperty = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.columnDerivedColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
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
            this.columnBaseProperty,
            this.columnDerivedColumn});
      this.dgViewInheritanceColumnMapping.EnableHeadersVisualStyles = false;
      this.dgViewInheritanceColumnMapping.Location = new System.Drawing.Point(10, 15);
      this.dgViewInheritanceColumnMapping.MultiSelect = false;
      this.dgViewInheritanceColumnMapping.Name = "dgViewInheritanceColumnMapping";
      this.dgViewInheritanceColumnMapping.RowHeadersVisible = false;
      this.dgViewInheritanceColumnMapping.Size = new System.Drawing.Size(390, 89);
      this.dgViewInheritanceColumnMapping.TabIndex = 2;
      this.dgViewInheritanceColumnMapping.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(dgViewInheritanceColumnMapping_CellValueChanged);
      this.dgViewInheritanceColumnMapping.EditingControlShowing += new DataGridViewEditingControlShowingEventHandler(dgViewInheritanceColumnMapping_EditingControlShowing);
      this.dgViewInheritanceColumnMapping.KeyDown += new System.Windows.Forms.KeyEventHandler(dgViewInheritanceColumnMapping_KeyDown);
      // 
      // columnBaseProperty
      // 
      this.columnBaseProperty.DisplayStyleForCurrentCellOnly = true;
      this.columnBaseProperty.HeaderText = " Properties";
      this.columnBaseProperty.Name = "BaseProperties";
      // 
      // columnDerivedColumn
      // 
      this.columnDerivedColumn.HeaderText = "Columns";
      this.columnDerivedColumn.Name = "DerivedColumns";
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
      // LinqTPTInheritanceFrame
      // 
      this.Controls.Add(this.dgViewInheritanceColumnMapping);
      this.Controls.Add(this.lbInheritanceColumnMapping);
      this.Name = "LinqTPTInheritanceFrame";
      this.Size = new System.Drawing.Size(410, 117);
      ((System.ComponentModel.ISupportInitialize)(this.dgViewInheritanceColumnMapping)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    #region Ctor

    public LinqTPTInheritanceFrame()
    {
      InitializeComponent();
    }

    #endregion

    #region Properies

    /// <summary>
    /// This must be set before InitFrame is called, because InitFrame dereferences it.
    /// </summary>
    public LinqConnectInheritance ModifiedInheritance
    {
      get { return modifiedInheritance; }
      set { modifiedInheritance = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// InitFrame caches these from the inheritance and the change methods replace them; when one is
    /// null, its binding step is skipped.
    /// </summary>
    private LinqClass baseType;
    private LinqClass derivedType;

    public void InitFrame()
    {
      baseType = (LinqClass)this.modifiedInheritance.BaseClass;
      derivedType = (LinqClass)this.modifiedInheritance.DerivedClass;
      InitControlsValues();
    }

    public void AcceptChanges()
    {
      // The list is cleared before validation, so if the exception below is thrown, the
      // inheritance is left with no mappings.
      modifiedInheritance.TPTColumnMappings.Clear();

      for(int i = 0; i < dgViewInheritanceColumnMapping.Rows.Count; i++)
      {
        DataGridViewRow row = dgViewInheritanceColumnMapping.Rows[i];
        if(!row.IsNewRow && string.IsNullOrEmpty((string)row.Cells[0].Value))
        {
          throw new EDApplicationException("Inheritance column mapping are specified incorrectly. Join property must be specified.");
        }
      }

      foreach(DataGridViewRow row in dgViewInheritanceColumnMapping.Rows)
      {
        if(!row.IsNewRow)
        {
          InheritanceColumnMapping mapping = new InheritanceColumnMapping();
          // First throws if no property has that name; names come from the combo items built from
          // Base(baseType), so they match unless the class's properties changed after binding.
          mapping.BaseJoinProperty = (LinqConnectProperty)Base(baseType).Properties.First(property => property.Name == (string)row.Cells[0].Value);
          mapping.ThisJoinColumn = row.Cells[1].Value != null ? (string)row.Cells[1].Value : string.Empty;
          this.modifiedInheritance.TPTColumnMappings.Add(mapping);
        }
      }
    }

    /// <summary>
    /// Walks BaseClass up to the root. For C derived from B derived from A, Base(C) calls Base(B),
    /// then Base(A), and returns A.
    /// </summary>
    private LinqClass Base(LinqClass type)
    {
      if(type.BaseClass != null)
      {
        return Base((LinqClass)type.BaseClass);
      }
      return type;
    }

    public void BaseClassChanged(LinqClass cls)
    {
      baseType = cls;
      BindBaseProperties();
    }

    public void DerivedClassChanged(LinqClass cls)
    {
      this.derivedType = cls;
      BindDerivedColumns();
    }

    /// <summary>
    /// Init all UI Controls values with object values 
    /// </summary>
    protected virtual void InitControlsValues()
    {
      // The empty first item lets the user clear a selected property.
      columnBaseProperty.Items.Clear();
      columnBaseProperty.Items.Add(string.Empty);
      BindControls();
    }

    private void BindControls()
    {
      dgViewInheritanceColumnMapping.Rows.Clear();
      if(baseType != null)
      {
        foreach(Property property in Base(baseType).Properties)
        {
          // Only primary-key properties that are not complex types or complex parents are offered
          // for joining.
          if(property.PrimaryKey && !property.IsComplexType && !property.IsComplexParent)
          {
            columnBaseProperty.Items.Add(property.Name);
          }
        }
        columnBaseProperty.HeaderText = Base(baseType).Name + " Properties";
      }

      if(derivedType != null)
      {
        if(string.IsNullOrEmpty(derivedType.Source))
        {
          columnDerivedColumn.HeaderText = "Join Columns";
        }
        else
        {
          columnDerivedColumn.HeaderText = derivedType.Source + " Columns";
        }
      }
      // Each stored mapping becomes a row, so every BaseJoinProperty must be non-null here.
      foreach(var item in this.modifiedInheritance.TPTColumnMappings)
      {
        dgViewInheritanceColumnMapping.Rows.Add(item.BaseJoinProperty.Name, item.ThisJoinColumn);
      }
    }

    private void BindBaseProperties()
    {
      if(baseType != null)
      {
        columnBaseProperty.HeaderText = Base(baseType).Name + " Properties";
        // Rows are cleared because names chosen for the previous base class may not exist in the
        // new one.
        dgViewInheritanceColumnMapping.Rows.Clear();
        columnBaseProperty.Items.Clear();
        columnBaseProperty.Items.Add(string.Empty);
        foreach(Property property in Base(baseType).Properties)
        {
          if(property.PrimaryKey && !property.IsComplexType && !property.IsComplexParent)
          {
            columnBaseProperty.Items.Add(property.Name);
          }
        }
      }
    }

    private void BindDerivedColumns()
    {
      if(derivedType != null)
      {
        if(string.IsNullOrEmpty(derivedType.Source))
        {
          columnDerivedColumn.HeaderText = "Join Columns";
        }
        else
        {
          columnDerivedColumn.HeaderText = derivedType.Source + " Columns";
        }
        dgViewInheritanceColumnMapping.Rows.Clear();
      }
		}

    private void dgViewInheritanceColumnMapping_KeyDown(object sender, KeyEventArgs e)
    {
      // The handler is attached both to the grid and to editing controls, so sender may be either;
      // in the second case the grid is taken from the control.
      DataGridView dGVSender = sender as IDataGridViewEditingControl != null ? (sender as IDataGridViewEditingControl).EditingControlDataGridView : sender as DataGridView;
      if(e.KeyCode == Keys.Delete && dGVSender.CurrentCell != null)
      {
        // Blanking the cell can raise CellValueChanged, which removes the row if both cells are
        // then empty.
        dGVSender.CurrentCell.Value = string.Empty;
      }
    }

    private void dgViewInheritanceColumnMapping_CellValueChanged(object sender, DataGridViewCellEventArgs e)
    {
      // Header cells report index -1 and are ignored.
      if(e.RowIndex < 0 || e.ColumnIndex < 0)
        return;
      if(string.IsNullOrEmpty((string)dgViewInheritanceColumnMapping[0, e.RowIndex].Value) &&
        string.IsNullOrEmpty((string)dgViewInheritanceColumnMapping[1, e.RowIndex].Value)
         && !dgViewInheritanceColumnMapping.CurrentRow.IsNewRow)
      {
        // The handler is detached while the row is removed and CurrentCell is reset, so these
        // changes do not re-enter it.
        dgViewInheritanceColumnMapping.CellValueChanged -= new DataGridViewCellEventHandler(dgViewInheritanceColumnMapping_CellValueChanged);
        dgViewInheritanceColumnMapping.Rows.Remove(dgViewInheritanceColumnMapping.CurrentRow);
        dgViewInheritanceColumnMapping.CurrentCell = null;
        dgViewInheritanceColumnMapping.CellValueChanged += new DataGridViewCellEventHandler(dgViewInheritanceColumnMapping_CellValueChanged);
      }
      for(int i = 0; i < dgViewInheritanceColumnMapping.Rows.Count; i++)
      {
        DataGridViewRow row = dgViewInheritanceColumnMapping.Rows[i];
        bool isNamesNull = string.IsNullOrEmpty((string)row.Cells[0].Value);
        bool isTableNull = string.IsNullOrEmpty((string)row.Cells[1].Value);
        // Together these tests remove only existing rows with both cells empty. A row ("Id", "")
        // is kept, a row ("", "X") is kept, and a row ("", "") that is not the new row is removed.
        if(!isNamesNull || row.IsNewRow)
        {
          if(isNamesNull)
          {
            if(isTableNull && !row.IsNewRow)
            {
              dgViewInheritanceColumnMapping.Rows.Remove(row);
              // Stepping back keeps i on the row that moved into the removed row's place.
              i--;
            }
          }
        }
      }
    }

    /// <summary>
    /// The handler detaches itself after its first run, so its value and key handlers are attached
    /// only to the first editing control shown.
    /// </summary>
    private void dgViewInheritanceColumnMapping_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
      DataGridView dgwEditedControl = sender as IDataGridViewEditingControl != null ? (sender as IDataGridViewEditingControl).EditingControlDataGridView : sender as DataGridView;
      if(e.Control is ComboBox)
      {
        (e.Control as ComboBox).SelectedIndexChanged += new EventHandler(KeyboardTextChanged_ValueChanged);
        (e.Control as ComboBox).KeyDown += new KeyEventHandler(dgViewInheritanceColumnMapping_KeyDown);
      }
      else if(e.Control is TextBox)
      {
        (e.Control as TextBox).TextChanged += new EventHandler(KeyboardTextChanged_ValueChanged);
        (e.Control as TextBox).KeyDown += new KeyEventHandler(dgViewInheritanceColumnMapping_KeyDown);
      }
      dgwEditedControl.EditingControlShowing -= dgViewInheritanceColumnMapping_EditingControlShowing;
    }

    /// <summary>
    /// Copies the edited value into the cell on every selection or keystroke, so CellValueChanged
    /// runs during editing and not only when the cell is left.
    /// </summary>
    private void KeyboardTextChanged_ValueChanged(object sender, EventArgs e)
    {
      DataGridView dgwEditedControl = ((IDataGridViewEditingControl)sender).EditingControlDataGridView;
      if(dgwEditedControl.CurrentCell.Value != ((IDataGridViewEditingControl)sender).EditingControlFormattedValue)
        dgwEditedControl.CurrentCell.Value = ((IDataGridViewEditingControl)sender).EditingControlFormattedValue;
    }

    private LinqContextModel CurrentContext
    {
      get { return ModifiedInheritance.Model as LinqContextModel; }
    }

    #endregion
  }
}
