using System;

namespace Devart.Data.Linq.Mapping
{
  /// <summary>
  /// Inherited, so an entity class derived from a mapped class also carries its table name.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public sealed class TableAttribute : Attribute
  {
    public string Name { get; set; }
  }

  /// <summary>
  /// A member can carry at most one column mapping.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
  public sealed class ColumnAttribute : Attribute
  {
    public ColumnAttribute()
    {
      // Columns are nullable unless set otherwise, but MetaDataMember still makes primary keys
      // non-nullable.
      CanBeNull = true;
    }

    public string Name { get; set; }
    public string DbType { get; set; }
    public bool IsPrimaryKey { get; set; }
    public bool IsDbGenerated { get; set; }
    public bool CanBeNull { get; set; }
  }

  [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
  public sealed class AssociationAttribute : Attribute
  {
    public string Name { get; set; }
    public string ThisKey { get; set; }
    public string OtherKey { get; set; }
    public bool IsForeignKey { get; set; }
  }

  [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
  public sealed class FunctionAttribute : Attribute
  {
    public string Name { get; set; }
    public bool IsComposable { get; set; }
  }

  // The provider class a data context type works through.
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
  public sealed class ProviderAttribute : Attribute
  {
    public ProviderAttribute(Type type)
    {
      Type = type;
    }

    public Type Type { get; private set; }
  }
}
