/*
 * Plugs the entity model into the schema services. The services hand out an EntityModelWalker and
 * an EntityTypeNameProvider. The walker extends GetElementInfo so that a traversal reaches every
 * part of the model, including storage, mappings, roles, columns, parameters and documentation. It
 * does this by listing each element's child collections after those the base returns. Single child
 * objects are wrapped in one-item lists, so every child collection is an IList.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.Data.SqlClient;
using System.Runtime.CompilerServices;
using Devart.ObjectModel;

using EntityDeveloper.EntityFramework;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.Mapping;
using System.Data.Objects.DataClasses;

using EFAssociation = EntityDeveloper.EntityFramework.EntityAssociation;

using Devart.Common;

namespace EntityDeveloper {
  internal class EntityModelServices : SchemaModelServices {
    public EntityModelServices(ContextModel contextModel)
      : base(contextModel) {
    }

    /// <summary>
    /// Each call returns a new walker instance.
    /// </summary>
    public override IWalker CreateWalker() {
      return new EntityModelWalker();
    }

    protected override SchemaModelOIDProvider CreateOidProvider(ContextModel contextModel) {
      return new EntityTypeNameProvider(contextModel);
    }
  }
}

namespace EntityDeveloper {
  internal class EntityModelWalker : SchemaModelWalker {
    /// <summary>
    /// The base's collections come first. Only the first matching type branch runs, so an element
    /// matching several checks gets only that branch's children.
    /// </summary>
    protected override List<IList> GetElementInfo(object element) {
      List<IList> collections = base.GetElementInfo(element);
      if (element is ContextModel) {
        // A ContextModel reaching this branch must be an EntityContextModel, because the cast is
        // direct.
        EntityContextModel contextModel = (EntityContextModel)element;
        collections.Add(new List<EntityStorageModel>() {
          contextModel.StorageModel });
      }
      else if (element is EntityClass) {
        collections.Add(new List<EntityClassMapping>(){ ((EntityClass)element).ClassMapping });
      }
      else if (element is EFAssociation) {
        // The association mapping and both function mappings are added as three separate one-item
        // collections.
        collections.Add(new List<EntityAssociationMapping>() { ((EFAssociation)element).AssociationMapping });
        collections.Add(new List<EntityAssociationFunctionMapping>() { ((EFAssociation)element).InsertFunctionMapping });
        collections.Add(new List<EntityAssociationFunctionMapping>() { ((EFAssociation)element).DeleteFunctionMapping });
      }
      else if (element is EntityClassMethodMapping) {
        // Argument mappings and result bindings are separate collections, added in that order.
        collections.Add(((EntityClassMethodMapping)element).ArgumentMappings);
        collections.Add(((EntityClassMethodMapping)element).ResultBindings);
      }
      else if (element is EntityAssociationFunctionMapping) {
        collections.Add(((EntityAssociationFunctionMapping)element).ArgumentMappings);
      }
      else if (element is EntityStorageModel) {
        EntityStorageModel contextModel = (EntityStorageModel)element;
        // The live Entities, Relations and Functions collections are added themselves, not copies.
        collections.Add(contextModel.Entities);
        collections.Add(contextModel.Relations);
        collections.Add(contextModel.Functions);
      }
      else if (element is StorageEntity) {
        collections.Add(new List<Documentation>(){ ((StorageEntity)element).Documentation } );
        collections.Add(((StorageEntity)element).Columns);
      }
      else if (element is StorageColumn) {
        collections.Add(new List<Documentation>(){ ((StorageColumn)element).Documentation });
      }
      else if (element is StorageRelation) {
        StorageRelation constraint = (StorageRelation)element;
        // The child role is listed before the parent.
        collections.Add(new List<StorageRole>() { constraint.Child, constraint.Parent });
      }
      else if (element is StorageFunction) {
        collections.Add(new List<Documentation>(){ ((StorageFunction)element).Documentation });
        collections.Add(((StorageFunction)element).Parameters);
      }
      else if (element is StorageRole) {
        collections.Add(((StorageRole)element).Columns);
      }
      else if (element is EntityClassMapping) {
        collections.Add(((EntityClassMapping)element).TableMappings);
      }
      else if (element is EntityTableMapping) {
        collections.Add(((EntityTableMapping)element).ColumnMappings);
        collections.Add(((EntityTableMapping)element).Conditions);
      }
      else if (element is EntityAssociationMapping) {
        EntityAssociationMapping associationMapping = (EntityAssociationMapping)element;
        // The child mapping comes before the parent, followed by the live Conditions list.
        collections.Add(new List<RoleMapping>() { associationMapping.Child, associationMapping.Parent });
        collections.Add(associationMapping.Conditions);
      }
      else if (element is EntityDeveloper.EntityFramework.Mapping.RoleMapping) {
        collections.Add(((RoleMapping)element).ColumnMappings);
      }
      else if (element is EntityDeveloper.Mapping.ColumnMapping) {
        // A column mapping's children are its parent properties. The two argument and result
        // branches below follow the same pattern.
        collections.Add(((EntityDeveloper.Mapping.ColumnMapping)element).ParentProperties);
      }
      else if (element is EntityFuctionMappingArgument) {
        collections.Add(((EntityFuctionMappingArgument)element).ParentProperties);
      }
      else if (element is EntityClassMethodMappingResult) {
        collections.Add(((EntityClassMethodMappingResult)element).ParentProperties);
      }
      // An element matching no branch gets the base collections unchanged.
      return collections;
    }
  }
}
