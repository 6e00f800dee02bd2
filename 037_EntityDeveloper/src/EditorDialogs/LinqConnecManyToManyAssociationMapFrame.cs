/*
 * Edits the many-to-many mapping of an association through a join-table name box and two grids,
 * one for the parent side and one for the child side. Each grid row pairs a class property, picked
 * from a combo column, with a join-table column name typed as text. ModifiedAssociation must be
 * set before the panel is shown; setting it to a non-null value loads the grids. Edits are pushed
 * into cells as the user types, and a row whose two cells are both empty is dropped. AcceptChanges
 * rebuilds the association's property and link-column lists from the rows, keeping the two lists
 * index-aligned.
 */
using System.Windows.Forms;

namespace EntityDeveloper.EditorDialogs
{
  public class LinqConnecManyToManyAssociationMapFrame : FixedUserControl
  {
		private System.ComponentModel.IContainer container;
		
		protected DataGridView dgViewParent;
		
		protected Label lbParent;

		private Label lbJoinTable;

		private TextBox tbJoinTable;
		
		protected DataGridView dgViewChild;
		
		protected Label lbChild;
		
		private DataGridViewComboBoxColumn ParentPropertiesColumn;

		private DataGridViewTextBoxColumn ParentSourcesColumn;

		private DataGridViewComboBoxColumn ChildPropertiesColumn;

		private DataGridViewTextBoxColumn ChildSourcesColumn;

    /// <summary>
    /// Association being edited; the grids read from it on load and write into it only in
    /// AcceptChanges.
    /// </summary>
    private EntityDeveloper.Linq.LinqConnectAssociation modifiedAssociation;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (container != null)
				{
					container.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Builds a join-table box on top and two side-by-side grids below, one for the parent at
		/// x=10 and one for the child at x=281. Both grids share the same event handlers.
		/// </summary>
		private void InitializeComponent()
		{
      this.dgViewParent = new System.Windows.Forms.DataGridView();
      this.ParentPropertiesColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.ParentSourcesColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.lbParent = new System.Windows.Forms.Label();
      this.lbJoinTable = new System.Windows.Forms.Label();
      this.tbJoinTable = new System.Windows.Forms.TextBox();
      this.dgViewChild = new System.Windows.Forms.DataGridView();
      this.ChildPropertiesColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.ChildSourcesColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.lbChild = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.dgViewParent)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgViewChild)).BeginInit();
      this.SuspendLayout();
      // 
      // dgViewParent
      // 
      this.dgViewParent.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
      this.dgViewParent.AllowUserToResizeRows = false;
      this.dgViewParent.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.dgViewParent.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgViewParent.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ParentPropertiesColumn,
            this.ParentSourcesColumn});
      this.dgViewParent.Location = new System.Drawing.Point(10, 58);
      this.dgViewParent.MultiSelect = false;
      this.dgViewParent.Name = "dgViewParent";
      this.dgViewParent.RowHeadersVisible = false;
      this.dgViewParent.Size = new System.Drawing.Size(261, 84);
      this.dgViewParent.TabIndex = 4;
      this.dgViewParent.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellValueChanged);
      this.dgViewParent.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.OnEditingControlShowing);
      this.dgViewParent.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnEditButtonKeyDown);
      // 
      // ParentPropertiesColumn
      // 
      this.ParentPropertiesColumn.DisplayStyleForCurrentCellOnly = true;
      this.ParentPropertiesColumn.HeaderText = " Properties";
      this.ParentPropertiesColumn.Name = "ParentProperties";
      // 
      // ParentSourcesColumn
      // 
      this.ParentSourcesColumn.HeaderText = "Column";
      this.ParentSourcesColumn.Name = "ParentSources";
      // 
      // lbParent
      // 
      this.lbParent.AutoSize = true;
      this.lbParent.Location = new System.Drawing.Point(10, 42);
      this.lbParent.Name = "lbParent";
      this.lbParent.Size = new System.Drawing.Size(41, 13);
      this.lbParent.TabIndex = 3;
      this.lbParent.Text = "Pare&nt:";
      // 
      // lbJoinTable
      // 
      this.lbJoinTable.AutoSize = true;
      this.lbJoinTable.Location = new System.Drawing.Point(10, 4);
      this.lbJoinTable.Name = "lbLinqTable";
      this.lbJoinTable.Size = new System.Drawing.Size(57, 13);
      this.lbJoinTable.TabIndex = 1;
      this.lbJoinTable.Text = "&Join Table:";
      // 
      // tbJoinTable
      // 
      this.tbJoinTable.Location = new System.Drawing.Point(92, 1);
      this.tbJoinTable.Name = "tbLinqTable";
      this.tbJoinTable.Size = new System.Drawing.Size(179, 20);
      this.tbJoinTable.TabIndex = 2;
      // 
      // dgViewChild
      // 
      this.dgViewChild.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
      this.dgViewChild.AllowUserToResizeRows = false;
      this.dgViewChild.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.dgViewChild.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgViewChild.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ChildPropertiesColumn,
            this.ChildSourcesColumn});
      this.dgViewChild.Location = new System.Drawing.Point(281, 58);
      this.dgViewChild.MultiSelect = false;
      this.dgViewChild.Name = "dgViewChild";
      this.dgViewChild.RowHeadersVisible = false;
      this.dgViewChild.Size = new System.Drawing.Size(261, 84);
      this.dgViewChild.TabIndex = 6;
      this.dgViewChild.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellValueChanged);
      this.dgViewChild.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.OnEditingControlShowing);
      this.dgViewChild.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnEditButtonKeyDown);
      // 
      // ChildPropertiesColumn
      // 
      this.ChildPropertiesColumn.DisplayStyleForCurrentCellOnly = true;
      this.ChildPropertiesColumn.HeaderText = " Properties";
      this.ChildPropertiesColumn.Name = "ChildProperties";
      // 
      // ChildSourcesColumn
      // 
      this.ChildSourcesColumn.HeaderText = "Column";
      this.ChildSourcesColumn.Name = "ChildSources";
      // 
      // lbChild
      // 
      this.lbChild.AutoSize = true;
      this.lbChild.Location = new System.Drawing.Point(281, 42);
      this.lbChild.Name = "lbChild";
      this.lbChild.Size = new System.Drawing.Size(33, 13);
      this.lbChild.TabIndex = 5;
      this.lbChild.Text = "C&hild:";
      // 
      // LinqConnecManyToManyAssociationMapFrame
      // 
      this.Controls.Add(this.dgViewChild);
      this.Controls.Add(this.lbChild);
      this.Controls.Add(this.tbJoinTable);
      this.Controls.Add(this.lbJoinTable);
      this.Controls.Add(this.dgViewParent);
      this.Controls.Add(this.lbParent);
      this.Name = "LinqConnecManuToManutAssociationMapFrame";
      this.Size = new System.Drawing.Size(551, 153);
      ((System.ComponentModel.ISupportInitialize)(this.dgViewParent)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.dgViewChild)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
		}
		
		public LinqConnecManyToManyAssociationMapFrame()
		{
			InitializeComponent();
		}
		
    public EntityDeveloper.Linq.LinqConnectAssociation ModifiedAssociation
    {
      get{ return modifiedAssociation; }
      // A null value is stored but does not reload the grids, so the previous rows stay visible.
      set
      {
        modifiedAssociation = value;
        if (value != null)
          InitControlsValues();
      }
    }

    /// <summary>
    /// Requires modifiedAssociation to be non-null. Each combo list starts with an empty entry so a
    /// cell can be blanked. Complex-type and complex-parent properties are left out. Rows pair
    /// Properties[i] with LinkColumns[i], or with "" when there are fewer link columns; with three
    /// properties and two link columns, the third row gets an empty column.
    /// </summary>
    protected virtual void InitControlsValues(){
      tbJoinTable.Text = modifiedAssociation.JoinTable;
      ParentPropertiesColumn.Items.Clear();
      ChildPropertiesColumn.Items.Clear();
      this.ParentPropertiesColumn.Items.Add(string.Empty);
      this.ChildPropertiesColumn.Items.Add(string.Empty);
      
      if (modifiedAssociation.Parent.RelationClass != null)
      {
        foreach (Property property in modifiedAssociation.Parent.RelationClass.AllProperties)
        {
          if (!property.IsComplexType && !property.IsComplexParent)
          {
            ParentPropertiesColumn.Items.Add(((ModelObjectBase)property).Name);
          }
        }
        ParentPropertiesColumn.HeaderText = ((ModelObjectBase)modifiedAssociation.Parent.RelationClass).Name + " Properties";
      }
      if (modifiedAssociation.Child.RelationClass != null)
      {
        foreach (Property property in modifiedAssociation.Child.RelationClass.AllProperties)
        {
          if (!property.IsComplexType && !property.IsComplexParent)
          {
            ChildPropertiesColumn.Items.Add(((ModelObjectBase)property).Name);
          }
        }
        ChildPropertiesColumn.HeaderText = ((ModelObjectBase)modifiedAssociation.Child.RelationClass).Name + " Properties";
      }
      // Rows are rebuilt after the combo items, so each property name already exists in its
      // column's item list when the row is added.
      dgViewParent.Rows.Clear();
      dgViewChild.Rows.Clear();
      for (int i = 0; i < modifiedAssociation.Parent.Properties.Count; i++)
      {
        dgViewParent.Rows.Add(new object[] {
          ((ModelObjectBase)modifiedAssociation.Parent.Properties[i]).Name,
          (modifiedAssociation.Parent.LinkColumns.Count > i ? modifiedAssociation.Parent.LinkColumns[i] : "")});
      }
      for (int j = 0; j < this.modifiedAssociation.Child.Properties.Count; j++)
      {
        dgViewChild.Rows.Add(new object[] {
          ((ModelObjectBase)modifiedAssociation.Child.Properties[j]).Name,
          (modifiedAssociation.Child.LinkColumns.Count > j ? modifiedAssociation.Child.LinkColumns[j] : "")});
      }
    }

    public void FillParentProperties()
    {
      // Does nothing until an association with a parent class exists. Clearing the rows avoids
      // leaving property names that belong to the previous class.
      if (modifiedAssociation != null && modifiedAssociation.Parent != null && modifiedAssociation.Parent.RelationClass != null)
      {
        Class Parent = modifiedAssociation.Parent.RelationClass;
        ParentPropertiesColumn.HeaderText = ((ModelObjectBase)Parent).Name + " Properties";
        dgViewParent.Rows.Clear();
        ParentPropertiesColumn.Items.Clear();
        this.ParentPropertiesColumn.Items.Add(string.Empty);
        foreach (Property property in Parent.AllProperties)
        {
          if (!property.IsComplexType && !property.IsComplexParent)
          {
            ParentPropertiesColumn.Items.Add(((ModelObjectBase)property).Name);
          }
        }
        // The join-table box is overwritten only by a non-empty stored name, so text the user has
        // typed is kept otherwise.
        if (!string.IsNullOrEmpty(modifiedAssociation.JoinTable))
          tbJoinTable.Text = modifiedAssociation.JoinTable;
      }
    }

    public void FillChildProperties()
    {
      // Mirror of FillParentProperties for the child side: the same guards, the reset of rows and
      // combo items, and the join-table rule.
      if (modifiedAssociation != null && modifiedAssociation.Child != null && modifiedAssociation.Child.RelationClass != null)
      {
        Class Child = modifiedAssociation.Child.RelationClass;
        ChildPropertiesColumn.HeaderText = ((ModelObjectBase)Child).Name + " Properties";
        dgViewChild.Rows.Clear();
        ChildPropertiesColumn.Items.Clear();
        this.ChildPropertiesColumn.Items.Add(string.Empty);
        foreach (Property property in Child.AllProperties)
        {
          if (!property.IsComplexType && !property.IsComplexParent)
          {
            ChildPropertiesColumn.Items.Add(((ModelObjectBase)property).Name);
          }
        }
        if (!string.IsNullOrEmpty(modifiedAssociation.JoinTable))
          tbJoinTable.Text = modifiedAssociation.JoinTable;
      }
    }
  
		private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
      DataGridView dgv = (DataGridView) sender;
			// Ignores header cells and changes made before an association is set.
			if (modifiedAssociation == null || e.RowIndex < 0 || e.ColumnIndex < 0)
				return;
			// Tests the changed row but removes the grid's current row, and only when that is not
			// the new-row placeholder. The handler is detached during removal so the removal does
			// not re-enter this method.
			if (string.IsNullOrEmpty((string) dgv[0, e.RowIndex].Value) &&
				string.IsNullOrEmpty((string) dgv[1, e.RowIndex].Value) && !dgv.CurrentRow.IsNewRow)
			{
        dgv.CellValueChanged -= OnCellValueChanged;
				dgv.Rows.Remove(dgv.CurrentRow);
				dgv.CurrentCell = null;
        dgv.CellValueChanged += OnCellValueChanged;
			}
			for (int i = 0; i < dgv.Rows.Count; ++i)
			{
				DataGridViewRow row = dgv.Rows[i];
				bool isProperty = string.IsNullOrEmpty((string) row.Cells[0].Value);
				bool isSource = string.IsNullOrEmpty((string) row.Cells[1].Value);
				if (!isProperty || row.IsNewRow)
				{
					if (isProperty)
        	{
						if (isSource && !row.IsNewRow)
						{
							dgv.Rows.Remove(row);
							i--;
						}
					}
				}
			}
    }
    
    private void OnEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
    {
      // The sender may be the grid itself or an editing control, so the grid is resolved from
      // either.
      DataGridView dgv = sender is IDataGridViewEditingControl ? ((IDataGridViewEditingControl) sender).EditingControlDataGridView : sender as DataGridView;
      // Hooks the editing control so each selection or keystroke is copied into the cell at once,
      // and so Delete works while editing.
      if (e.Control is ComboBox){
        ((ComboBox) e.Control).SelectedIndexChanged += OnCellEditingControlValueChanged;
        ((ComboBox) e.Control).KeyDown += OnEditButtonKeyDown;
      }
      else if (e.Control is TextBox){
         ((TextBox) e.Control).TextChanged += OnCellEditingControlValueChanged;
         ((TextBox) e.Control).KeyDown += OnEditButtonKeyDown;
      }
      // Detaches itself from this grid, so these hooks are attached only for the first editing
      // control the grid shows.
      dgv.EditingControlShowing -= OnEditingControlShowing;
    }

    private void OnEditButtonKeyDown(object sender, KeyEventArgs e)
    {
      DataGridView dataGridView = sender is IDataGridViewEditingControl ? ((IDataGridViewEditingControl) sender).EditingControlDataGridView : sender as DataGridView;
      // Delete blanks the current cell. The value change then raises CellValueChanged, which drops
      // the row if its other cell is also empty.
      if (e.KeyCode == Keys.Delete && dataGridView.CurrentCell != null)
        dataGridView.CurrentCell.Value = (string.Empty);
    }

    private void OnCellEditingControlValueChanged(object sender, System.EventArgs e)
    {
      DataGridView dataGridView = ((IDataGridViewEditingControl) sender).EditingControlDataGridView;
      // Copies the editor's formatted value into the cell while editing, so CellValueChanged fires
      // without waiting for the edit to end.
      if (dataGridView.CurrentCell.Value != ((IDataGridViewEditingControl) sender).EditingControlFormattedValue)
      {
        dataGridView.CurrentCell.Value = ((IDataGridViewEditingControl) sender).EditingControlFormattedValue;
      }
    }

    /// <summary>
    /// Replaces both sides' lists rather than merging, so removed rows disappear from the
    /// association.
    /// </summary>
    public void AcceptChanges()
    {
      modifiedAssociation.Parent.Properties.Clear();
      modifiedAssociation.Child.Properties.Clear();
      modifiedAssociation.Parent.LinkColumns = new System.Collections.Generic.List<string>();
      modifiedAssociation.Child.LinkColumns = new System.Collections.Generic.List<string>();
      modifiedAssociation.JoinTable = tbJoinTable.Text;

      foreach (DataGridViewRow row in dgViewParent.Rows)
      {
        // Rows without a property are skipped. Property and link column are added together so
        // LinkColumns[i] stays paired with Properties[i], the order InitControlsValues reads back.
        if (!row.IsNewRow && !string.IsNullOrEmpty((string)row.Cells[0].Value)){
          modifiedAssociation.Parent.Properties.Add(GetProperty(modifiedAssociation.Parent.RelationClass, (string)row.Cells[0].Value));
          modifiedAssociation.Parent.LinkColumns.Add((string)row.Cells[1].Value);
        }
      }
      foreach (DataGridViewRow row in dgViewChild.Rows)
      {
        if (!row.IsNewRow && !string.IsNullOrEmpty((string)row.Cells[0].Value))
        {
          modifiedAssociation.Child.Properties.Add(GetProperty(modifiedAssociation.Child.RelationClass, (string)row.Cells[0].Value));
          modifiedAssociation.Child.LinkColumns.Add((string)row.Cells[1].Value);
        }
      }
    }

    private Property GetProperty(Class Table, string propertyName)
    {
      // Enumerable.First throws InvalidOperationException when no property of the class has that
      // name.
      return
        System.Linq.Enumerable.First<Property>((System.Collections.Generic.IEnumerable<Property>)
                                               Table.AllProperties,
                                               (prop => ((ModelObjectBase)prop).Name == propertyName));
    }

    public void ShowFrame()
    {
      base.Visible = true;
      // Reloads after becoming visible, so the panel always starts from the association's current
      // state.
      this.InitControlsValues();
    }

    public void HideFrame()
    {
      // Only hides; the grids keep their rows until the next load.
      base.Visible = false;
    }

    public void SetLinqTableTextboxWidth(int width)
    {
      tbJoinTable.Width = width;
    }

    public void SetViewParentWidth(int width)
    {
      dgViewParent.Width = width;
    }

    public void SetViewChildWidth(int width)
    {
      dgViewChild.Width = width;
    }

    public void SetViewChildXLocation(int x)
    {
      // Moves the child label and grid together and keeps their Y, so the label stays above its
      // grid.
      dgViewChild.Location = new System.Drawing.Point(x,dgViewChild.Location.Y);
      lbChild.Location = new System.Drawing.Point(x, lbChild.Location.Y);
    }
  }
}
