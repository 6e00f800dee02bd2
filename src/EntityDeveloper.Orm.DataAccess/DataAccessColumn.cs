using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.DataAccess
{
  // The column of a mapped property, a table-per-type key or a discriminator (its Owner is the
  // PropertyMappingValue or the DataAccessDiscriminator). Edited in DataAccessColumnFrame and saved
  // by DataAccessModelSerializer; the facets left unset (null or empty) come from the property.
  [DataContract]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class DataAccessColumn : MappableDbColumn
  {
    [DataMember] private DataAccessColumnUsage usage;
    [DataMember] private string defaultValue = string.Empty;
    [DataMember] private bool? notNull;
    [DataMember] private int? length;
    [DataMember] private int? precision;
    [DataMember] private int? scale;
    [DataMember] private bool? unicode;
    [DataMember] private string sqlType = string.Empty;
    [DataMember] private bool unique;
    [DataMember] private string uniqueKey = string.Empty;
    [DataMember] private bool fixedLength;

    public DataAccessColumn()
    {
    }

    // A discriminator column is not null.
    public DataAccessColumn(DataAccessColumnUsage usage)
    {
      this.usage = usage;
      if (usage == DataAccessColumnUsage.Discriminator)
        notNull = true;
    }

    // A copy of another column's facets (its name and owner are not taken).
    public DataAccessColumn(DataAccessColumn column)
    {
      usage = column.usage;
      defaultValue = column.defaultValue;
      notNull = column.notNull;
      length = column.length;
      precision = column.precision;
      scale = column.scale;
      unicode = column.unicode;
      sqlType = column.sqlType;
      unique = column.unique;
      uniqueKey = column.uniqueKey;
      fixedLength = column.fixedLength;
    }

    [Category("General")]
    [DisplayName("Default Value")]
    [Description("Default value (SQL expression) for the column.")]
    public string Default
    {
      get { return defaultValue; }
      set { Change(ref defaultValue, value ?? string.Empty, "Default"); }
    }

    [Category("General")]
    [DisplayName("Not Null")]
    [DefaultValue(null)]
    [Description("Specifies that the column is non-nullable.")]
    public bool? NotNull
    {
      get { return notNull; }
      set { Change(ref notNull, value, "NotNull"); }
    }

    [Category("General")]
    [DefaultValue(null)]
    [Description("Column length.")]
    public int? Length
    {
      get { return length; }
      set { Change(ref length, value, "Length"); }
    }

    [Category("General")]
    [DefaultValue(null)]
    [Description("Column decimal precision.")]
    public int? Precision
    {
      get { return precision; }
      set { Change(ref precision, value, "Precision"); }
    }

    [Category("General")]
    [DefaultValue(null)]
    [Description("Column decimal scale.")]
    public int? Scale
    {
      get { return scale; }
      set { Change(ref scale, value, "Scale"); }
    }

    [Category("General")]
    [DefaultValue(null)]
    [Description("Specifies that the column is Unicode.")]
    public bool? Unicode
    {
      get { return unicode; }
      set { Change(ref unicode, value, "Unicode"); }
    }

    [Category("General")]
    [DisplayName("SQL Type")]
    [Description("Type of the column in the database table.")]
    public string SqlType
    {
      get { return sqlType; }
      set { Change(ref sqlType, value ?? string.Empty, "SqlType"); }
    }

    [Category("General")]
    [DefaultValue(false)]
    [Description("Specifies that the column has a unique constraint.")]
    public bool Unique
    {
      get { return unique; }
      set { Change(ref unique, value, "Unique"); }
    }

    [Category("General")]
    [DisplayName("Unique Key")]
    [Description("Name of a multi-column unique constraint.")]
    public string UniqueKey
    {
      get { return uniqueKey; }
      set { Change(ref uniqueKey, value ?? string.Empty, "UniqueKey"); }
    }

    [Category("General")]
    [DisplayName("Fixed Length")]
    [DefaultValue(false)]
    [Description("Specifies that the column is fixed length.")]
    public bool FixedLength
    {
      get { return fixedLength; }
      set { Change(ref fixedLength, value, "FixedLength"); }
    }

    // The name the column gets when it has none of its own: a discriminator by the model-first
    // discriminator rule of its class, a table-per-type key column by the inheritance, a foreign
    // key column of a relation by the foreign key rule, a column of a complex type member by the
    // complex member rule; otherwise the property's default column name.
    public string GetKeyedColumnName(PropertyMappingKey key)
    {
      DataAccessDiscriminator discriminator = Owner as DataAccessDiscriminator;
      if (discriminator != null)
        return discriminator.Owner.Model == null ? Name : discriminator.Owner.Model.Settings.ModelFirstSettings.GetTPHDiscriminatorColumnName(discriminator.Owner.Name);
      PropertyMappingValue mapping = Owner as PropertyMappingValue;
      if (mapping == null)
        return Name;
      DataAccessProperty property = (DataAccessProperty)mapping.Property;
      if (key != null && key.PropertyPath.Count > 0)
      {
        object first = key.PropertyPath.First();
        if (first is DataAccessInheritance)
          return ((DataAccessInheritance)first).GetValidTptKeyColumnName(property.Name);
        if (first is DataAccessRelationProperty && property.Model != null)
        {
          DataAccessRelationProperty relation = (DataAccessRelationProperty)first;
          return NamesValidator.GetValidName(
            property.Model.Settings.ModelFirstSettings.GetForeignKeyColumnName(property.Name, property.Column.GetUsedName(), relation.RelationClass.Name, relation.ParentClass.Name),
            property.Model.Settings.ModelFirstSettings.DbObjectMemberRules);
        }
        if (first is DataAccessProperty)
          return property.GetValidColumnName(property.Name, property.PrimaryKey, ((DataAccessProperty)first).Name);
      }
      return property.GetDefaultColumnName();
    }

    // The name written to the database: the prefixes of the path's complex properties, then the
    // column's own name or, without one, its keyed name. A quoted name keeps the prefix inside the quotes.
    public string GetUsedName(PropertyMappingKey key)
    {
      string prefix = GetPrefix(key);
      string value = Name;
      if (string.IsNullOrEmpty(value))
        return prefix + GetKeyedColumnName(key);
      if (ServerInfoBase.IsUniversalQuoted(value))
        return value.Insert(1, prefix);
      return prefix + value;
    }

    public string GetUsedName()
    {
      return GetUsedName(null);
    }

    public static string GetPrefix(PropertyMappingKey key)
    {
      string prefix = string.Empty;
      if (key != null)
      {
        foreach (DataAccessProperty property in key.PropertyPath.OfType<DataAccessProperty>())
          prefix += property.Prefix;
      }
      return prefix;
    }

    public override object Clone()
    {
      DataAccessColumn column = new DataAccessColumn(this);
      column.Name = Name;
      return column;
    }

    private void Change<T>(ref T field, T value, string propertyName)
    {
      if (!Equals(field, value))
      {
        SendPropertyChanging(propertyName);
        field = value;
        SendPropertyChanged(propertyName);
      }
    }
  }
}
