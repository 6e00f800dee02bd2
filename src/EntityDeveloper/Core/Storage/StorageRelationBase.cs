using System.Runtime.Serialization;

namespace EntityDeveloper.Storage
{
  // A foreign key between two storage tables.
  [DataContract(IsReference = true)]
  public abstract class StorageRelationBase : StorageModelObjectBase
  {
  }
}
