/*
 * Extends the schema walk: beyond what the base reports, each LINQ method mapping also yields its
 * argument mappings as an extra child list.
 */
using System.Collections;
using System.Collections.Generic;
using EntityDeveloper.Linq;

namespace EntityDeveloper
{
    public class LinqSchemaWalker : SchemaModelWalker
    {
        protected override List<IList> GetElementInfo(object element)
        {
            List<IList> result = base.GetElementInfo(element);
            if (element is LinqClassMethodMapping)
            {
                result.Add(((LinqClassMethodMapping)element).ArgumentMappings);
            }
            return result;
        }
    }
}
