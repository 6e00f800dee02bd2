/*
 * Extends element traversal after the base walker's child lists: an entity class also yields its
 * discriminator, wrapped in a one-item list, and its join tables, and a discriminator yields its
 * column.
 */
using System.Collections.Generic;
using Devart.ObjectModel;
using System.Collections;

namespace EntityDeveloper.EntityFrameworkCore
{
  internal class EntitySchemaModelWalker : SchemaModelWalker
  {
    protected override List<IList> GetElementInfo(object element)
    {
      List<IList> inheritances = base.GetElementInfo(element);
      if (element is EntityClass)
      {
        inheritances.Add(new List<EntityDiscriminator>() { ((EntityClass)element).Discriminator });
        inheritances.Add(((EntityClass)element).JoinTables);
      }
      else if (element is EntityDiscriminator)
        inheritances.Add(new List<EntityColumn>() { ((EntityDiscriminator)element).Column });
      return inheritances;
    }
  }
}
