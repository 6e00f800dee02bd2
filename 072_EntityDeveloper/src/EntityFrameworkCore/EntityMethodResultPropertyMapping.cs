/*
 * Maps a method result property whose default column name is its column's used name; the property
 * must be an EntityProperty for the cast to succeed.
 */
namespace EntityDeveloper.EntityFrameworkCore
{
  /// <summary>
  /// Provides Entity Framework method mapping information.
  /// </summary>
  public class EntityMethodResultPropertyMapping : MethodResultPropertyMapping
  {
    public EntityMethodResultPropertyMapping(Property property, EntityDeveloper.Mapping.PropertyMappingKey mappingKey)
      : base(property, mappingKey)
    {
    }

    protected override string GetDefaultColumnName()
    {
      return ((EntityProperty)Property).Column.GetUsedName();
    }
  }
}
