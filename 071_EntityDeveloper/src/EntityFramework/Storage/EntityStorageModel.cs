/*
 * Holds the storage side of an entity model: its entities, relations and functions, together with
 * a link back to the conceptual EntityContextModel. The Add methods set the item's owner before
 * inserting it. The Remove methods first deal with every conceptual object mapped to the item,
 * then drop the item. Their fireEvents flag chooses between removing those objects through the
 * context model and only clearing their mapping. Clear removes relations, then entities, then
 * functions, passing false each time, so conceptual classes and associations survive but lose
 * their storage mappings. Name and EntityContainer derive defaults from the context model while
 * their own values are empty.
 */
using System.Collections.Generic;
using System.ComponentModel;
using DP = System.Data.Common;
using System.Linq;
using System.Runtime.CompilerServices;
using EntityDeveloper.Storage;

namespace EntityDeveloper.EntityFramework.Storage {
  /// <summary>
  /// Describes the storage schema of the entity framework meta-model.
  /// </summary>
  public class EntityStorageModel : StorageModelBase {
    /// <summary>
    /// An empty containerName means EntityContainer reports a name derived from the context model.
    /// </summary>
    private string containerName;
    private EntityContextModel modelDesignation;
    private EntityFrameworkStorageActionProvider actionProvider;

    /// <summary>
    /// The action provider is created once and is bound to this model for its whole life.
    /// </summary>
    public EntityStorageModel(EntityContextModel contextModel) {
      this.modelDesignation = contextModel;
      this.containerName = string.Empty;
      this.actionProvider = new EntityFrameworkStorageActionProvider(this);
    }

    public override void Clear() {
      // Each loop iterates over a ToList snapshot, because the Remove methods change the live
      // collection. Relations go first, so the relation sweep inside RemoveEntity later finds
      // nothing left to remove.
      foreach (StorageRelation relation in Relations.ToList()) {
        RemoveRelation(relation, false);
      }
      foreach (StorageEntity table in Entities.ToList()) {
        RemoveEntity(table, false);
      }
      foreach (StorageFunction function in Functions.ToList()) {
        RemoveFunction(function, false);
      }
    }

    /// <summary>
    /// Sets the owner before insertion; there is no duplicate check. AddFunction and AddRelation
    /// follow the same pattern.
    /// </summary>
    internal void AddEntity(StorageEntity storageEntity) {
      storageEntity.StorageModel = this;
      Entities.Add(storageEntity);
    }

    internal void AddFunction(StorageFunction storageFunction) {
      storageFunction.StorageModel = this;
      Functions.Add(storageFunction);
    }

    internal void AddRelation(StorageRelation storageRelation) {
      storageRelation.StorageModel = this;
      Relations.Add(storageRelation);
    }

    /// <summary>
    /// Scans the table mappings of every class and matches them to the entity by reference. Every
    /// class must be an EntityClass for the cast to succeed. The result may be empty but is never
    /// null.
    /// </summary>
    internal List<Mapping.EntityTableMapping> GetTableMappings(StorageEntity storageEntity) {
      List<Mapping.EntityTableMapping> dependentMappings = new List<Mapping.EntityTableMapping>();
      foreach (Class intClass in modelDesignation.Classes) {
        foreach (Mapping.EntityTableMapping storageMapping in ((EntityClass)intClass).ClassMapping.TableMappings) {
          if (storageMapping.StorageEntity == storageEntity) {
            dependentMappings.Add(storageMapping);
          }
        }
      }
      return dependentMappings;
    }

    /// <summary>
    /// Each mapped class is either removed from the context model or has its table mappings for
    /// this entity stripped. Each mapped association is either removed or unmapped through
    /// IntitMapping(null). Other mapped object types are ignored. Relations touching the entity are
    /// then deleted and the entity is removed. The method always returns true.
    /// </summary>
    internal bool RemoveEntity(StorageEntity storageEntity, bool fireEvents) {
      foreach (ModelObjectBase relatedMappedObject in EntityContextModel.GetStorageEntityMappedObjects(storageEntity)) {
        if (relatedMappedObject is EntityClass) {
          if (fireEvents) {
            EntityContextModel.RemoveClass((Class)relatedMappedObject);
          }
          else {
            ((EntityClass)relatedMappedObject).RemoveTableMappingsFor(storageEntity);
          }
        }
        else if (relatedMappedObject is EntityAssociation) {
          if (fireEvents) {
            EntityContextModel.RemoveAssociation((EntityAssociation)relatedMappedObject);
          }
          else {
            ((EntityAssociation)relatedMappedObject).AssociationMapping.IntitMapping(null);
          }
        }
      }
      // Remove all role references to removed storage entity.
      for (int i = storageEntity.StorageModel.Relations.Count - 1; i >= 0; i--) {
        // The loop runs from the end so that RemoveAt does not shift entries not yet visited.
        // These relations are dropped directly rather than through RemoveRelation, so the
        // associations mapped to them are not unmapped here.
        StorageRelation storageRelation = (StorageRelation)storageEntity.StorageModel.Relations[i];
        if (storageRelation.Child.RelationTable == storageEntity || storageRelation.Parent.RelationTable == storageEntity) {
          storageEntity.StorageModel.Relations.RemoveAt(i);
        }
      }
      Entities.Remove(storageEntity);
      return true;
    }

    /// <summary>
    /// All unlinking is skipped when the owning storage model has no context model. Methods using
    /// the function are either removed or have StorageProcedure cleared. Insert, update and delete
    /// mappings on classes, and insert and delete mappings on associations, are cleared whatever
    /// fireEvents is.
    /// </summary>
    internal bool RemoveFunction(StorageFunction storageFunction, bool fireEvents) {
      if (storageFunction.StorageModel.EntityContextModel != null) {
        // The loop runs backwards because RemoveMethod shrinks Methods during the loop.
        for (int i = storageFunction.StorageModel.EntityContextModel.Methods.Count - 1; i >= 0; i--) {
          EntityMethod method = (EntityMethod)storageFunction.StorageModel.EntityContextModel.Methods[i];
          if (method.StorageProcedure == storageFunction) {
            if (fireEvents) {
              storageFunction.StorageModel.EntityContextModel.RemoveMethod(method);
            }
            else {
              method.StorageProcedure = null;
            }
          }
        }
        for (int i = storageFunction.StorageModel.EntityContextModel.Classes.Count - 1; i >= 0; i--) {
          EntityClass entityClass = (EntityClass)storageFunction.StorageModel.EntityContextModel.Classes[i];
          if (entityClass.InsertMethodMapping.Function == storageFunction) {
            entityClass.InsertMethodMapping.Function = null;
          }
          if (entityClass.UpdateMethodMapping.Function == storageFunction) {
            entityClass.UpdateMethodMapping.Function = null;
          }
          if (entityClass.DeleteMethodMapping.Function == storageFunction) {
            entityClass.DeleteMethodMapping.Function = null;
          }
        }
        for (int i = storageFunction.StorageModel.EntityContextModel.Associations.Count - 1; i >= 0; i--) {
          EntityAssociation entityAssociation = (EntityAssociation)storageFunction.StorageModel.EntityContextModel.Associations[i];
          if (entityAssociation.InsertFunctionMapping.Function == storageFunction) {
            entityAssociation.InsertFunctionMapping.Function = null;
          }
          if (entityAssociation.DeleteFunctionMapping.Function == storageFunction) {
            entityAssociation.DeleteFunctionMapping.Function = null;
          }
        }
      }
      Functions.Remove(storageFunction);
      return true;
    }

    /// <summary>
    /// Every association mapped to the relation is either removed or unmapped, and then the
    /// relation is dropped. The method always returns true.
    /// </summary>
    internal bool RemoveRelation(StorageRelation storageRelation, bool fireEvents) {
      foreach (EntityAssociation entityAssociation in EntityContextModel.GetStorageRelationMappedObjects(storageRelation)) {
        if (fireEvents) {
          EntityContextModel.RemoveAssociation(entityAssociation);
        }
        else {
          entityAssociation.AssociationMapping.IntitMapping(null);
        }
      }
      Relations.Remove(storageRelation);
      return true;
    }

    [Description("The name of entity storage model.")]
    public override string Name {
      get {
        // While unset, the name is the context model's name plus ".Store", so "Model" becomes
        // "Model.Store". The setter compares against this effective name, so assigning
        // "Model.Store" while unset stores nothing.
        if (string.IsNullOrEmpty(base.Name)) {
          return modelDesignation.Name + ".Store";
        }
        return base.Name;
      }
      set {
        if (Name != value) {
          base.Name = value;
        }
      }
    }

    public override void ValidateName(string name) {
      // Any name is accepted here, including null or empty.
      return;
    }

    [Description("The entity store container contains all instances of entities for the Entity Storage Model.")]
    public string EntityContainer {
      get {
        if (string.IsNullOrEmpty(containerName)) {
          // While unset, a container named "Entities" yields "EntitiesStoreContainer".
          return EntityContextModel.EntityContainerName + "StoreContainer";
        }
        return containerName;
      }
      set {
        if (containerName != value) {
          // Null, empty and values over 140 characters are rejected. The length check applies to
          // the value as passed, before any suffix is added.
          if (string.IsNullOrEmpty(value) || value.Length > 140) {
            throw new EDApplicationException(string.Format("The value for the property '{0}' is not valid.", "EntityContainer"));
          }
          // A value equal to the conceptual container name gets "StoreContainer" appended, so the
          // two containers never share that name.
          if (value == EntityContextModel.EntityContainerName) {
            value = value + "StoreContainer";
          }
          SendPropertyChanging("EntityContainer");
          containerName = value;
          SendPropertyChanged("EntityContainer");
        }
      }
    }

    [Browsable(false)]
    internal string EntityContainerInternal {
      get { return containerName; }
      set { containerName = value; }
    }

    [Browsable(false)]
    public EntityContextModel EntityContextModel {
      get { return this.modelDesignation; }
      set { modelDesignation = value; }
    }

    [Browsable(false)]
    public override IStorageActionProvider ActionProvider {
      get { return this.actionProvider; }
    }

    /// <summary>
    /// Gives internal callers the same provider as ActionProvider, typed as the concrete class.
    /// </summary>
    internal EntityFrameworkStorageActionProvider EntityActionProvider {
      get { return this.actionProvider; }
    }
  }
}
