/*
 * Links model objects to their database counterparts through a dictionary. Add throws on a
 * duplicate key, and Get throws when the object is absent or its value is not of the requested
 * DbObject type.
 */
namespace EntityDeveloper.Linq.UpdatingServices
{
  using System.Collections.Generic;

  using Devart.Common;

  public class ModelToDbObjectsMap
  {
    public void Clear()
    {
      map.Clear();
    }

    public void Add(ModelObjectBase modelObject, DbObject dbObject)
    {
      map.Add(modelObject, dbObject);
    }

    public void Remove(ModelObjectBase modelObject)
    {
      map.Remove(modelObject);
    }

    public T Get<T>(ModelObjectBase modelObject) where T : DbObject
    {
      return (T)map[modelObject];
    }

    private Dictionary<ModelObjectBase, DbObject> map = new Dictionary<ModelObjectBase, DbObject>();
  }
}
