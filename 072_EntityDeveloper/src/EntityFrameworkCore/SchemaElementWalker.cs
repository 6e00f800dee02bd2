/*
 * Extends the base walker's child lists for an element. An entity class adds its discriminator and
 * join tables, and a discriminator adds its column, each appended after the lists the base
 * returned.
 */
using System.Collections.Generic;
using System.Collections;

namespace EntityDeveloper.EntityFrameworkCore
{
	internal class SchemaElementWalker : SchemaModelWalker
	{
		protected override List<IList> GetElementInfo(object element)
		{
			List<IList> result = base.GetElementInfo(element);

			if (element is EntityClass)
			{
				result.Add(new List<EntityDiscriminator> {((EntityClass)element).Discriminator});
				result.Add(((EntityClass)element).JoinTables);
			}
			else if (element is EntityDiscriminator)
			{
				result.Add(new List<EntityColumn> { ((EntityDiscriminator)element).Column });
			}

			return result;
		}
	}
}
