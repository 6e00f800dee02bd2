using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFrameworkCore.Dialogs
{
  // The join table part of the association editor, shown for many-to-many associations: the join
  // table's name and schema, and for each end the key properties with their join table columns.
  // An empty table name means the default name (built from the two navigation property names).
  internal class EntityManyToManyAssociationMapFrame : FixedUserControl
  {
    private readonly Label lbJoinTable = new Label();
    private readonly TextBox tbJoinTable = new TextBox();
    private readonly Label lbJoinTableSchema = new Label();
    private readonly TextBox tbJoinTableSchema = new TextBox();
    /// <summary>
    /// Both grids share one layout: a read-only property column and an editable column name. Rows
    /// cannot be added or deleted, so a grid always holds the rows Fill built.
    /// </summary>
    private readonly DataGridView dgViewParent = CreateGrid();
    private readonly DataGridView dgViewChild = CreateGrid();
    private TextBox tbName1;
    private TextBox tbName2;
    private EntityAssociation modifiedAssociation;

    public EntityManyToManyAssociationMapFrame()
    {
      lbJoinTable.AutoSize = true;
      lbJoinTable.Location = new Point(3, 6);
      lbJoinTable.Text = "Join Table:";
      tbJoinTable.Location = new Point(80, 3);
      tbJoinTable.Width = 160;
      lbJoinTableSchema.AutoSize = true;
      lbJoinTableSchema.Location = new Point(250, 6);
      lbJoinTableSchema.Text = "Schema:";
      tbJoinTableSchema.Location = new Point(310, 3);
      tbJoinTableSchema.Width = 120;
      dgViewParent.Location = new Point(3, 30);
      dgViewParent.Size = new Size(260, 118);
      dgViewChild.Location = new Point(280, 30);
      dgViewChild.Size = new Size(260, 118);
      Controls.AddRange(new Control[] { lbJoinTable, tbJoinTable, lbJoinTableSchema, tbJoinTableSchema, dgViewParent, dgViewChild });
    }

    private static DataGridView CreateGrid()
    {
      DataGridView grid = new DataGridView { AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
      grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Properties", ReadOnly = true });
      grid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Join Table Columns" });
      return grid;
    }

    public EntityAssociation ModifiedAssociation
    {
      get { return modifiedAssociation; }
      set
      {
        modifiedAssociation = value;
        // Setting null leaves the controls showing the previous association.
        if (value != null)
          InitControlsValues();
      }
    }

    public void SetProperty1NameTextBox(TextBox tbName1)
    {
      this.tbName1 = tbName1;
    }

    public void SetProperty2NameTextBox(TextBox tbName2)
    {
      this.tbName2 = tbName2;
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
      dgViewChild.Left = x;
    }

    public void ShowFrame()
    {
      Visible = true;
    }

    public void HideFrame()
    {
      Visible = false;
    }

    private void InitControlsValues()
    {
      // Null is shown as empty. AcceptChanges writes back trimmed text, so a null name comes back
      // as an empty string.
      tbJoinTable.Text = modifiedAssociation.JoinTable ?? string.Empty;
      tbJoinTableSchema.Text = modifiedAssociation.JoinTableSchema ?? string.Empty;
      FillParentProperties();
      FillChildProperties();
    }

    // The rows of an end: the key properties of its class, each with its join table column.
    public void FillParentProperties()
    {
      if (modifiedAssociation != null)
        Fill(dgViewParent, modifiedAssociation.Parent);
    }

    public void FillChildProperties()
    {
      if (modifiedAssociation != null)
        Fill(dgViewChild, modifiedAssociation.Child);
    }

    private void Fill(DataGridView grid, EntityRelationProperty end)
    {
      // Rows are cleared before the end is checked, so an end without a class leaves the grid
      // empty.
      grid.Rows.Clear();
      if (end == null || end.RelationClass == null)
        return;
      // Records which end the rows were built for; Accept writes to an end only when this still
      // matches.
      grid.Tag = end;
      grid.Columns[0].HeaderText = end.RelationClass.Name + " Properties";
      foreach (EntityProperty property in KeyProperties(end))
      {
        // The mapped column is used only for properties already in the end's list. The others show
        // the name GetForeignKeyColumnName proposes.
        EntityColumn column = end.Properties.Contains(property) ? property.GetColumn(new PropertyMappingKey(null, end)) : null;
        grid.Rows.Add(property.Name, column != null ? column.Name : end.GetForeignKeyColumnName(property));
      }
    }

    private static IEnumerable<EntityProperty> KeyProperties(EntityRelationProperty end)
    {
      // Every primary-key property found in the class's AllProperties.
      return end.RelationClass.AllProperties.OfType<EntityProperty>().Where(p => p.PrimaryKey);
    }

    // Writes the table name, the schema and, for each end, its key properties with their columns.
    public void AcceptChanges()
    {
      // Trimmed; an empty name means the default join table name.
      modifiedAssociation.JoinTable = tbJoinTable.Text.Trim();
      modifiedAssociation.JoinTableSchema = tbJoinTableSchema.Text.Trim();
      Accept(dgViewParent, modifiedAssociation.Parent);
      Accept(dgViewChild, modifiedAssociation.Child);
    }

    private void Accept(DataGridView grid, EntityRelationProperty end)
    {
      // Skips an end its grid was not filled for, so rows built for another end never overwrite
      // it.
      if (end == null || end.RelationClass == null || grid.Tag != end)
        return;
      // The end's list is rebuilt from the rows in row order. A row whose name no longer matches a
      // key property is dropped.
      end.Properties.Clear();
      foreach (DataGridViewRow row in grid.Rows)
      {
        EntityProperty property = KeyProperties(end).FirstOrDefault(p => p.Name == (string)row.Cells[0].Value);
        if (property == null)
          continue;
        end.Properties.Add(property);
        // Each kept property gets a new column carrying the cell's name, which replaces its
        // mapping for this end.
        property.SetColumn(new EntityColumn { Name = (string)row.Cells[1].Value }, new PropertyMappingKey(null, end), end.RelationClass);
      }
    }
  }
}
