using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

// EF Core 2.x read and set relational facets through these annotation objects; 3.1 holds the same
// facets as extension methods on the metadata, which these wrap.
namespace Microsoft.EntityFrameworkCore.Metadata
{
  public interface IRelationalModelAnnotations
  {
  }

  /// <summary>
  /// Holds only the model; it has no facets of its own to read or set.
  /// </summary>
  public class RelationalModelAnnotations : IRelationalModelAnnotations
  {
    public RelationalModelAnnotations(IModel model)
    {
      Model = model;
    }

    protected IModel Model { get; }
  }

  /// <summary>
  /// The interfaces expose getters only; the setters exist on the classes.
  /// </summary>
  public interface IRelationalEntityTypeAnnotations
  {
    string TableName { get; }
  }

  public class RelationalEntityTypeAnnotations : IRelationalEntityTypeAnnotations
  {
    private readonly IEntityType entityType;

    public RelationalEntityTypeAnnotations(IEntityType entityType)
    {
      this.entityType = entityType;
    }

    public string TableName
    {
      get { return entityType.GetTableName(); }
      // The setter casts to the mutable interface, so it works only while the metadata is still
      // mutable. On read-only metadata the cast throws InvalidCastException.
      set { ((IMutableEntityType)entityType).SetTableName(value); }
    }

    /// <summary>
    /// Schema is read-only here, and the interface does not expose it.
    /// </summary>
    public string Schema
    {
      get { return entityType.GetSchema(); }
    }
  }

  public interface IRelationalPropertyAnnotations
  {
    string ColumnName { get; }
    string ColumnType { get; }
    string DefaultValueSql { get; }
  }

  public class RelationalPropertyAnnotations : IRelationalPropertyAnnotations
  {
    private readonly IProperty property;

    public RelationalPropertyAnnotations(IProperty property)
    {
      this.property = property;
    }

    public string ColumnName
    {
      get { return property.GetColumnName(); }
      set { ((IMutableProperty)property).SetColumnName(value); }
    }

    public string ColumnType
    {
      get { return property.GetColumnType(); }
      set { ((IMutableProperty)property).SetColumnType(value); }
    }

    public string DefaultValueSql
    {
      get { return property.GetDefaultValueSql(); }
      set { ((IMutableProperty)property).SetDefaultValueSql(value); }
    }
  }

  public interface IRelationalKeyAnnotations
  {
    string Name { get; }
  }

  public class RelationalKeyAnnotations : IRelationalKeyAnnotations
  {
    private readonly IKey key;

    public RelationalKeyAnnotations(IKey key)
    {
      this.key = key;
    }

    public string Name
    {
      get { return key.GetName(); }
      set { ((IMutableKey)key).SetName(value); }
    }
  }

  public interface IRelationalIndexAnnotations
  {
    string Name { get; }
  }

  public class RelationalIndexAnnotations : IRelationalIndexAnnotations
  {
    private readonly IIndex index;

    public RelationalIndexAnnotations(IIndex index)
    {
      this.index = index;
    }

    public string Name
    {
      get { return index.GetName(); }
      set { ((IMutableIndex)index).SetName(value); }
    }
  }

  public interface IRelationalForeignKeyAnnotations
  {
    string Name { get; }
  }

  public class RelationalForeignKeyAnnotations : IRelationalForeignKeyAnnotations
  {
    private readonly IForeignKey foreignKey;

    public RelationalForeignKeyAnnotations(IForeignKey foreignKey)
    {
      this.foreignKey = foreignKey;
    }

    /// <summary>
    /// A foreign key's Name is its constraint name in the database, not a navigation name.
    /// </summary>
    public string Name
    {
      get { return foreignKey.GetConstraintName(); }
      set { ((IMutableForeignKey)foreignKey).SetConstraintName(value); }
    }
  }
}
