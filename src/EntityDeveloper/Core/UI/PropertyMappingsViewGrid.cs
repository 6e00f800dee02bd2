/*
 * Shows a class's properties in a tree-list grid with Type, Nullable, Entity Key and Column
 * columns, added to those of a base property grid. A class or a single property given as data
 * source becomes a ClassMappingsDataSource for the owning class. Whenever focus moves, and again
 * after Init, the focused row's object decides which columns take edits. Empty mapping-column
 * cells are painted by hand with text from two overridable hooks.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EditorDialogs
{
  // The General view of a class's properties: name, type, nullable, entity key and the mapped
  // column. Each row is a PropertyMappingsDataSource (CreatePropertyDataSource); the cells of the
  // focused row are editable as far as the row allows (SetColumnsEditable), and an unmapped
  // column cell shows its default column name in grey.
  public class PropertyMappingsViewGrid : BasePropertyViewGrid
  {
    protected TreeListColumn tlcType, tlcNullable, tlcEntityKey, tlcMappingColumn;
    protected RepositoryItemCheckEdit riCheck = new RepositoryItemCheckEdit();

    public PropertyMappingsViewGrid()
    {
      // The check-box editor goes into the grid's repository before the Nullable and Entity Key
      // columns that share it are created.
      RepositoryItems.Add(riCheck);
      tlcType = PropertyGridColumns.Create("tlcType", "Type", 1);
      tlcNullable = PropertyGridColumns.Create("tlcNullable", "Nullable", 2, riCheck);
      tlcEntityKey = PropertyGridColumns.Create("tlcEntityKey", "Entity Key", 3, riCheck);
      tlcMappingColumn = PropertyGridColumns.Create("tlcMappingColumn", "Column", 4);
      Columns.AddRange(new[] { tlcType, tlcNullable, tlcEntityKey, tlcMappingColumn });
      // A null node gives a null edit, which locks the name, type, nullable, entity key and column
      // cells.
      AfterFocusNode += (s, e) => SetColumnsEditable(e.Node == null ? null : e.Node.GetValue(tlcObject) as IEdit);
      CustomDrawNodeCell += DrawDefaultColumnName;
    }

    public override ContextModel Model
    {
      get
      {
        // An explicitly set model wins; otherwise it comes from the data source, and for a
        // Property it comes from its ParentClass.
        if (base.Model != null)
          return base.Model;
        BaseClass cls = DataSource as BaseClass ?? (DataSource is Property ? ((Property)DataSource).ParentClass : null);
        return cls == null ? null : cls.Model;
      }
      set { base.Model = value; }
    }

    protected override ITreeListData CreateTreeDataSource(object value)
    {
      if (value is BaseClass)
        return new ClassMappingsDataSource(this, (BaseClass)value);
      // A single property still lists every row of its parent class.
      if (value is Property)
        return new ClassMappingsDataSource(this, ((Property)value).ParentClass);
      return null;
    }

    protected override void Init()
    {
      base.Init();
      // Re-applies editability to whatever node is focused once base.Init has run, so the flags
      // match the current row rather than the last focus change.
      if (FocusedNode != null)
        SetColumnsEditable(FocusedNode.GetValue(tlcObject) as IEdit);
    }

    public virtual PropertyMappingsDataSource CreatePropertyDataSource(PropertyMappingsViewGrid owner, BaseClass mappedClass, Property prop, PropertyMappingKey key)
    {
      return new PropertyMappingsDataSource(owner, mappedClass, prop, key);
    }

    // Whether an empty column name removes a property's mapping.
    public virtual bool CanRemoveMapping()
    {
      return false;
    }

    // Sets which cells of the focused row (edit) can be edited.
    protected virtual void SetColumnsEditable(IEdit edit)
    {
      bool canEdit = edit != null && edit.CanEdit();
      PropertyMappingsDataSource row = edit as PropertyMappingsDataSource;
      // The name is editable only when the grid shows a whole class, not a single Property.
      tlcPropertyName.OptionsColumn.AllowEdit = DataSource is BaseClass && edit != null;
      tlcType.OptionsColumn.AllowEdit = edit != null;
      tlcNullable.OptionsColumn.AllowEdit = canEdit;
      // Only properties declared on the shown class itself qualify. A Property data source never
      // equals a ParentClass here, so Entity Key stays locked in that case.
      tlcEntityKey.OptionsColumn.AllowEdit = canEdit && row != null && row.Property.ParentClass == DataSource;
      tlcMappingColumn.OptionsColumn.AllowEdit = canEdit && edit is IColumnEdit;
      // Clearing ReadOnly lets the AllowEdit flag alone decide.
      tlcMappingColumn.OptionsColumn.ReadOnly = false;
    }

    // The model's own types a property can have: its complex types and enums.
    protected List<object> GetModelObjectTypes()
    {
      List<object> types = new List<object>();
      if (Model != null)
      {
        types.AddRange(Model.ComplexTypes);
        types.AddRange(Model.EnumTypes);
      }
      return types;
    }

    protected virtual bool IsNeedDrawDefaultColumnName(object columnValue)
    {
      // Only rows that implement IColumnEdit get default text.
      return columnValue is IColumnEdit;
    }

    protected virtual string GetDefaultColumnName(object columnValue)
    {
      IColumnEdit edit = columnValue as IColumnEdit;
      // A row whose GetSource() returns null shows "<not mapped>". Any other row gets an empty
      // string, so its cell is handled but stays blank.
      return edit != null && edit.GetSource() == null ? "<not mapped>" : "";
    }

    void DrawDefaultColumnName(object sender, CustomDrawNodeCellEventArgs e)
    {
      // Cells in other columns, and column cells that already have text, keep the grid's normal
      // drawing.
      if (e.Column != tlcMappingColumn || !string.IsNullOrEmpty(e.CellText))
        return;
      object row = e.Node.GetValue(tlcObject);
      if (!IsNeedDrawDefaultColumnName(row))
        return;
      e.Handled = true;
      // The text is inset 3 px on each side and drawn grey and vertically centred. It gets an
      // ellipsis when too long, and "&" is not read as a mnemonic.
      TextRenderer.DrawText(e.Graphics, GetDefaultColumnName(row), Font, Rectangle.Inflate(e.Bounds, -3, 0), SystemColors.GrayText,
        TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
    }
  }
}
