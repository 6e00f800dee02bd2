/*
 * Result-type mapping for methods whose per-property mappings are created as
 * EntityMethodResultPropertyMapping from the property and its mapping key.
 */
namespace EntityDeveloper.EntityFrameworkCore
{
  public class EntityMethodResultTypeMapping: MethodResultTypeMapping
	{
	  public EntityMethodResultTypeMapping(Method method): base(method)
    {
    }

    protected override MethodResultPropertyMapping CreateMethodResultPropertyMapping(Property property, EntityDeveloper.Mapping.PropertyMappingKey mappingKey)
    {
      return new EntityMethodResultPropertyMapping(property, mappingKey);
    }
	}		
}
