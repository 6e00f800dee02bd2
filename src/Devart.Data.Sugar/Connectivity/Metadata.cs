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
  internal class r
  {
  }

  // A schema whose tables are found by name.
  internal abstract class q : SchemaProvider
  {
    // The table of that name (null when the service has none).
    internal v a(string name)
    {
      return (v)Tables.Find(name);
    }
  }

  // The metadata of a service: its tables are added by LoadModules, then each table's fields by LoadModuleFields.
  internal abstract class MetadataProvider : q
  {
    private readonly r context;

    protected MetadataProvider(r context)
    {
      this.context = context;
    }

    internal new v GetTable(string name)
    {
      return (v)base.GetTable(name);
    }
  }

  internal abstract class ai : MetadataProvider
  {
    private readonly List<l> added = new List<l>();

    protected ai(r context)
      : base(context)
    {
    }

    public abstract bool IsEnabled { get; }

    protected abstract void LoadModules();

    protected abstract void LoadModuleFields(l table);

    protected override void Fill()
    {
      if (!IsEnabled)
        return;
      LoadModules();
      foreach (l table in added)
        LoadModuleFields(table);
    }

    // Adds a table of that name.
    internal l u(string name)
    {
      l table = new l(this);
      table.Name = name;
      added.Add(table);
      AddTable(table);
      return table;
    }

    // Whether a table of that name was added.
    internal bool p(string name)
    {
      return added.Any(t => string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
    }
  }

  internal class v : EntityDefinition
  {
    protected bool selectable;

    internal v(SchemaProvider schema)
      : base(schema)
    {
    }

    // Whether the service gives the rows of the table.
    internal bool g()
    {
      return selectable;
    }

    protected override FieldBase CreateColumn()
    {
      return new i();
    }

    internal new string a()
    {
      return Name;
    }

    // Whether the table has a column of that name.
    internal bool a(string name)
    {
      return Columns.Any(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    internal new aa b(string name)
    {
      return (aa)GetColumn(name);
    }

    public new aa GetColumn(string name)
    {
      return (aa)base.GetColumn(name);
    }

    public IEnumerable<aa> ColumnCollection
    {
      get { return l(); }
    }

    internal IEnumerable<aa> l()
    {
      return Columns.Cast<aa>();
    }

    internal bool l(string name)
    {
      return a(name);
    }
  }

  // A table while the loader fills it: what the service allows on it, its columns and references.
  internal sealed class l : v
  {
    private bool insertable;
    private bool updatable;
    private bool deletable;

    internal l(SchemaProvider schema)
      : base(schema)
    {
    }

    internal string aa() { return Name; }
    internal void q(bool value) { insertable = value; }
    internal void r(bool value) { updatable = value; }
    internal void s(bool value) { deletable = value; }
    internal void t(bool value) { selectable = value; }
    internal bool ad() { return insertable; }
    internal bool ae() { return updatable; }
    internal bool af() { return deletable; }

    internal new i n(string name)
    {
      return (i)base.GetOrAddColumn(name);
    }

    internal new aa m(string name)
    {
      return b(name);
    }

    // A reference from a column of this table to another table.
    internal new k o(string name)
    {
      return new k(base.AddReference(name));
    }

    // A reference from another table's column to this table.
    internal new k p(string name)
    {
      return new k(base.AddReferenceFrom(name));
    }
  }

  internal sealed class k
  {
    private readonly ReferenceLink link;

    internal k(ReferenceLink link)
    {
      this.link = link;
    }

    internal void a(aa column) { link.SetColumn(column); }
    internal void c(string name) { link.Name = name; }
    internal void d(string table) { link.SetTargetTable(table); }
    internal void e(string column) { link.SetTargetColumn(column); }
  }

  internal class aa : FieldBase
  {
    protected bool filterable = true;

    // Whether the column is the key of its table.
    internal new bool ao() { return IsKey; }
    internal DbType ab() { return DbType; }
    // The service's field type (SugarNativeType).
    internal int ad() { return PhysicalType; }
    // Whether the service filters by the column.
    internal bool @as() { return filterable; }

    protected ag[] values;
    protected bool autoIncrement;

    public string PropName { get { return Name; } }
    public int NativeType { get { return PhysicalType; } }
    public new DbType DataType { get { return DbType; } }
    public ag[] Values { get { return values; } }
    public bool AutoIncrement { get { return autoIncrement; } }
  }

  internal class z : aa
  {
    internal string a() { return Name; }
  }

  internal class y : z
  {

    internal ag[] ae() { return values; }
    internal void a(ag[] values) { this.values = values; SetAllowedValues(values != null && values.Length > 0 ? values.Select(v => new AllowedValue { Name = v.bi(), Value = v.bj() }).ToArray() : null); }
  }

  // A column while the loader fills it.
  internal sealed class i : y
  {
    private bool computed;
    private bool custom;
    private bool insertable;
    private bool hasDefault;
    private bool singleSelect;
    private bool multiSelect;

    internal string w() { return Name; }
    internal new void q(bool key) { SetKey(key); }
    internal new void p(bool value) { autoIncrement = value; }
    internal bool ar() { return autoIncrement; }
    internal new void n(bool value) { computed = value; }
    internal new bool ad() { return computed; }
    internal void l(bool value) { custom = value; }
    internal new bool z() { return custom; }
    internal new void o(bool nullable) { base.SetNullable(nullable); }
    internal new void k(bool required) { SetRequired(required); }
    internal void s(bool value) { filterable = value; SetHasAllowedValues(value && HasAllowedValues); }
    internal new void t(bool sortable) { base.SetAllowSorting(sortable); }
    internal int ay() { return PhysicalType; }
    internal DbType ax() { return DbType; }
    internal int av() { return Precision; }
    internal int aw() { return Scale; }
    internal int au() { return Size; }
    internal void v(bool value) { insertable = value; }
    internal new void w(bool updatable) { SetUpdatable(updatable); base.SetReadOnly(!updatable && !insertable); }
    internal bool aj() { return insertable; }
    internal bool ak() { return Updatable; }
    internal void r(bool value) { hasDefault = value; }
    internal bool at() { return hasDefault; }
    internal new void j(string defaultValue) { SetDefaultValue(defaultValue); }
    internal void ab(bool value) { singleSelect = value; }
    internal void ac(bool value) { multiSelect = value; }
    internal bool aq() { return multiSelect; }
  }

  // A value of a pick-list field: the text shown (bi) and the value the service keeps (bj).
  internal abstract class ag
  {
    internal abstract string bi();
    internal abstract string bj();

    public string Text { get { return bi(); } }
    public string Value { get { return bj(); } }
  }

  internal sealed class f : ag
  {
    private string text;
    private string key;

    internal string a() { return text; }
    internal void a(string text) { this.text = text; }
    internal void b(string key) { this.key = key; }
    internal override string bi() { return text; }
    internal override string bj() { return key; }
  }

  internal sealed class bd : ColumnCollection
  {
    internal void a(string name, string table, string alias, DbType dbType)
    {
      aa column = new aa();
      column.Name = name;
      column.SetDbType(dbType);
      Add(new SelectItem(column));
    }

    internal void b()
    {
      Commit();
    }
  }

  internal static class by
  {
    internal static bd a(IEnumerable<aa> columns)
    {
      bd result = new bd();
      foreach (aa column in columns)
        result.Add(new SelectItem(column));
      result.b();
      return result;
    }

    // The text as a part of a URL's query.
    internal static string e(string text)
    {
      return Uri.EscapeDataString(text);
    }
  }
}
