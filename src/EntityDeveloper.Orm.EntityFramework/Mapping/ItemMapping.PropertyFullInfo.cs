using EntityDeveloper.EntityFramework;

namespace EntityDeveloper.Mapping
{
  // The mapped property as the mapping editors list it: the property, the complex properties it
  // sits under and, for a function argument bound through an association, the relation property.
  public abstract partial class ItemMapping
  {
    internal PropertyFullInfo GetPropertyFullInfo()
    {
      PropertyFullInfo info = new PropertyFullInfo(Property);
      info.ParentProperties.AddRange(ParentProperties);
      EntityFuctionMappingArgument argument = this as EntityFuctionMappingArgument;
      if (argument != null)
        info.RelationProperty = argument.RelationProperty;
      return info;
    }
  }
}
