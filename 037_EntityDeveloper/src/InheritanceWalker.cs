/*
 * Makes the schema walker also visit the TPT column mappings of each LinqConnectInheritance by
 * appending that collection to the lists the base walker returns for the element.
 */
using System.Collections;
using System.Collections.Generic;
using Devart.ObjectModel;

namespace EntityDeveloper
{
	internal class InheritanceWalker : LinqSchemaWalker
	{
		protected override List<IList> GetElementInfo(object element)
		{
			List<IList> result = base.GetElementInfo(element);
			if(element is LinqConnectInheritance)
				result.Add(((LinqConnectInheritance)element).TPTColumnMappings);

			return result;
		}
	}
}
