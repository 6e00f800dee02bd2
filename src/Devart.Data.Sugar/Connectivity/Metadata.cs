// Own code: the metadata model that 066's module loader (SugarModuleLoader) fills, joined to the layer's schema
// classes (SchemaProvider, EntityDefinition, FieldBase, ColumnCollection): tables of modules, their columns with
// the service's field flags, value lists of pick-list fields and the references between modules (written from
// the callers).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Devart.Data;

namespace Devart.Connectivity
{
  // The context a metadata load runs in.
  internal class MetadataContext
  {
  }

  // A schema whose tables are found by name.
  internal abstract class NamedTableSchema : SchemaProvider
  {
    // The table of that name (null when the service has none).
    internal SqlInfoTable FindTable(string name)
    {
      return (SqlInfoTable)Tables.Find(name);
    }
  }

  // The metadata of a service: its tables are added by LoadModules, then each table's fields by LoadModuleFields.
  internal abstract class MetadataProvider : NamedTableSchema
  {
    private readonly MetadataContext context;

    protected MetadataProvider(MetadataContext context)
    {
      this.context = context;
    }

    internal new SqlInfoTable GetTable(string name)
    {
      return (SqlInfoTable)base.GetTable(name);
    }
  }

  internal abstract class ModuleMetadataProvider : MetadataProvider
  {
    private readonly List<LoadingTable> added = new List<LoadingTable>();

    protected ModuleMetadataProvider(MetadataContext context)
      : base(context)
    {
    }

    public abstract bool IsEnabled { get; }

    protected abstract void LoadModules();

    protected abstract void LoadModuleFields(LoadingTable table);

    protected override void Fill()
    {
      if (!IsEnabled)
        return;
      LoadModules();
      foreach (LoadingTable table in added)
        LoadModuleFields(table);
    }

    // Adds a table of that name.
    internal LoadingTable AddModuleTable(string name)
    {
      LoadingTable table = new LoadingTable(this);
      table.Name = name;
      added.Add(table);
      AddTable(table);
      return table;
    }

    // Whether a table of that name was added.
    internal bool HasTable(string name)
    {
      return added.Any(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
    }
  }

  internal class SqlInfoTable : EntityDefinition
  {
    protected bool selectable;

    internal SqlInfoTable(SchemaProvider schema)
      : base(schema)
    {
    }

    // Whether the service gives the rows of the table.
    internal bool IsSelectable()
    {
      return selectable;
    }

    protected override FieldBase CreateColumn()
    {
      return new LoadingColumnInfo();
    }

    // Whether the table has a column of that name.
    internal bool HasColumn(string name)
    {
      return Columns.Any(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    public new SqlColumnInfo GetColumn(string name)
    {
      return (SqlColumnInfo)base.GetColumn(name);
    }

    public IEnumerable<SqlColumnInfo> ColumnCollection
    {
      get { return GetColumns(); }
    }

    internal IEnumerable<SqlColumnInfo> GetColumns()
    {
      return Columns.Cast<SqlColumnInfo>();
    }
  }

  // A table while the loader fills it: what the service allows on it, its columns and references.
  internal sealed class LoadingTable : SqlInfoTable
  {
    private bool insertable;
    private bool updatable;
    private bool deletable;

    internal LoadingTable(SchemaProvider schema)
      : base(schema)
    {
    }

    internal void SetInsertable(bool value) { insertable = value; }
    internal void SetUpdatable(bool value) { updatable = value; }
    internal void SetDeletable(bool value) { deletable = value; }
    internal void SetSelectable(bool value) { selectable = value; }
    internal bool IsInsertable() { return insertable; }
    internal bool IsUpdatable() { return updatable; }
    internal bool IsDeletable() { return deletable; }

    internal new LoadingColumnInfo GetOrAddColumn(string name)
    {
      return (LoadingColumnInfo)base.GetOrAddColumn(name);
    }

    // A reference from a column of this table to another table.
    internal new ReferenceBuilder AddReference(string name)
    {
      return new ReferenceBuilder(base.AddReference(name));
    }

    // A reference from another table's column to this table.
    internal new ReferenceBuilder AddReferenceFrom(string name)
    {
      return new ReferenceBuilder(base.AddReferenceFrom(name));
    }
  }

  internal sealed class ReferenceBuilder
  {
    private readonly ReferenceLink link;

    internal ReferenceBuilder(ReferenceLink link)
    {
      this.link = link;
    }

    internal void SetColumn(SqlColumnInfo column) { link.SetColumn(column); }
    internal void SetName(string name) { link.Name = name; }
    internal void SetTargetTable(string table) { link.SetTargetTable(table); }
    internal void SetTargetColumn(string column) { link.SetTargetColumn(column); }
  }

  internal class SqlColumnInfo : FieldBase
  {
    protected bool filterable = true;

    // Whether the column is the key of its table.
    internal bool IsKeyColumn() { return IsKey; }
    // The service's field type (SugarNativeType).
    internal int GetNativeType() { return PhysicalType; }
    // Whether the service filters by the column.
    internal bool IsFilterable() { return filterable; }

    protected PickListValue[] values;
    protected bool autoIncrement;

    public string PropName { get { return Name; } }
    public int NativeType { get { return PhysicalType; } }
    public new DbType DataType { get { return DbType; } }
    public PickListValue[] Values { get { return values; } }
    public bool AutoIncrement { get { return autoIncrement; } }
  }

  internal class NamedColumnInfo : SqlColumnInfo
  {
  }

  internal class PickListColumnInfo : NamedColumnInfo
  {

    internal PickListValue[] GetValues() { return values; }
    internal void SetValues(PickListValue[] values) { this.values = values; SetAllowedValues(values != null && values.Length > 0 ? values.Select(v => new AllowedValue { Name = v.GetText(), Value = v.GetValue() }).ToArray() : null); }
  }

  // A column while the loader fills it.
  internal sealed class LoadingColumnInfo : PickListColumnInfo
  {
    private bool computed;
    private bool custom;
    private bool insertable;
    private bool hasDefault;
    private bool singleSelect;
    private bool multiSelect;

    internal void SetAutoIncrement(bool value) { autoIncrement = value; }
    internal bool IsAutoIncrement() { return autoIncrement; }
    internal void SetComputed(bool value) { computed = value; }
    internal bool IsComputed() { return computed; }
    internal void SetCustom(bool value) { custom = value; }
    internal bool IsCustom() { return custom; }
    internal void SetFilterable(bool value) { filterable = value; SetHasAllowedValues(value && HasAllowedValues); }
    internal int GetPrecision() { return Precision; }
    internal int GetScale() { return Scale; }
    internal void SetInsertable(bool value) { insertable = value; }
    internal void ApplyUpdatable(bool updatable) { SetUpdatable(updatable); base.SetReadOnly(!updatable && !insertable); }
    internal bool IsInsertable() { return insertable; }
    internal bool IsUpdatable() { return Updatable; }
    internal void SetHasDefault(bool value) { hasDefault = value; }
    internal bool HasDefaultValue() { return hasDefault; }
    internal void SetSingleSelect(bool value) { singleSelect = value; }
    internal void SetMultiSelect(bool value) { multiSelect = value; }
    internal bool IsMultiSelect() { return multiSelect; }
  }

  // A value of a pick-list field: the text shown (GetText) and the value the service keeps (GetValue).
  internal abstract class PickListValue
  {
    internal abstract string GetText();
    internal abstract string GetValue();

    public string Text { get { return GetText(); } }
    public string Value { get { return GetValue(); } }
  }

  internal sealed class PickListEntry : PickListValue
  {
    private string text;
    private string key;

    internal void SetText(string text) { this.text = text; }
    internal void SetKey(string key) { this.key = key; }
    internal override string GetText() { return text; }
    internal override string GetValue() { return key; }
  }

  internal sealed class ResultSchema : ColumnCollection
  {
    internal void AddColumn(string name, string table, string alias, DbType dbType)
    {
      SqlColumnInfo column = new SqlColumnInfo();
      column.Name = name;
      column.SetDbType(dbType);
      Add(new SelectItem(column));
    }

  }

  internal static class ColumnUtils
  {
    internal static ResultSchema ToSelectColumns(IEnumerable<SqlColumnInfo> columns)
    {
      ResultSchema result = new ResultSchema();
      foreach (SqlColumnInfo column in columns)
        result.Add(new SelectItem(column));
      result.Commit();
      return result;
    }

    // The text as a part of a URL's query.
    internal static string EscapeQueryText(string text)
    {
      return Uri.EscapeDataString(text);
    }
  }
}
