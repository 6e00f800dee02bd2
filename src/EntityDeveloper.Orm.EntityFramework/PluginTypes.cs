// Names part 071 uses that no part declares.
global using CustomAttributeList = System.Collections.Generic.List<EntityDeveloper.CustomAttribute>;

namespace EntityDeveloper.EntityFramework.Storage
{
  // Marks a storage-model end of a constraint (StorageRole); nothing asks it for members.
  public interface IStorageRole
  {
  }
}

namespace EntityDeveloper.EntityFramework.UpdatingServices
{
  // Which database objects become which model objects during an update; EntityModelBuilder takes
  // one and its callers pass none.
  public class DbObjectMap
  {
  }
}
