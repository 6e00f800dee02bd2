/*
 * Holds a one-to-one dictionary from model objects to the database objects created for them. Add
 * throws when the key is already present; Get throws when the key is absent or the stored object
 * is not a T.
 */
using System.Collections.Generic;

using EntityDeveloper.Core.Mapping;
using EntityDeveloper.Core.Metadata;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityDAC.UpdatingServices
{
    internal class ModelToDbObjectsMap
    {
        private Dictionary<ModelObjectBase, DbObject> modelObjectsMap = new Dictionary<ModelObjectBase, DbObject>();

        public void Clear()
        {
            modelObjectsMap.Clear();
        }

        public void Add(ModelObjectBase modelObject, DbObject dbObject)
        {
            modelObjectsMap.Add(modelObject, dbObject);
        }

        public void Remove(ModelObjectBase modelObject)
        {
            modelObjectsMap.Remove(modelObject);
        }

        public T Get<T>(ModelObjectBase modelObject) where T: DbObject
        {
            return (T)modelObjectsMap[modelObject];
        }
    }
}
