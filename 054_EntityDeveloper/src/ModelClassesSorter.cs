/*
 * Groups the model's classes by a schema key that the subclass supplies through GetClassSchema. It
 * returns one list per key, with classes in their Model.Classes order.
 */
using System.Collections.Generic;
using EntityDeveloper.Storage;

namespace EntityDeveloper
{
    public abstract class ModelClassesSorter
    {
        public ModelClassesSorter(ContextModel model)
        {
            Model = model;
        }

        public Dictionary<string, List<Class>> SortBySchemas()
        {
            Dictionary<string, List<Class>> result = new Dictionary<string, List<Class>>();
            foreach (Class cls in Model.Classes)
            {
                // The key must not be null, because Dictionary rejects null keys.
                string key = GetClassSchema(cls);
                if (!result.ContainsKey(key))
                    result[key] = new List<Class>();
                result[key].Add(cls);
            }
            return result;
        }

        public ContextModel Model { get; private set; }
    
        protected abstract string GetClassSchema(Class cls);
    }
}
