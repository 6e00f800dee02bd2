/*
 * Extends a model's search targets with its storage side, appended after the base targets. Each
 * storage entity is followed by its columns and each storage function by its parameters, then
 * every storage relation is added.
 */
using System.Collections.Generic;
using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.NetShell
{
  class EntitySearchTargetProvider : SearchTargetProvider
  {
    public EntitySearchTargetProvider(ContextModel contextModel) :
      base(contextModel)
    {
    }

    /// <summary>
    /// The model is cast to EntityContextModel, so passing any other ContextModel throws
    /// InvalidCastException.
    /// </summary>
    protected override ICollection<ModelObjectBase> GetSearchTargets(ContextModel contextModel)
    {
      ICollection<ModelObjectBase> targets = base.GetSearchTargets(contextModel);

      foreach (StorageEntity storageEntity in ((EntityContextModel)contextModel).StorageModel.Entities)
      {
        targets.Add(storageEntity);
        foreach (StorageColumn column in storageEntity.Columns)
          targets.Add(column);
      }

      foreach (StorageFunction function in ((EntityContextModel)contextModel).StorageModel.Functions)
      {
        targets.Add(function);

        foreach (StorageParameter param in function.Parameters)
          targets.Add(param);
      }
        
      foreach (StorageRelation relation in ((EntityContextModel)contextModel).StorageModel.Relations)
        targets.Add(relation);

      return targets;
    }
  }
}
