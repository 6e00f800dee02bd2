/*
 * Adds Entity Framework rules to the generic model actions of ModelActionProvider. It checks the
 * model's framework version, turns method creation on the model builder on and off around database
 * imports, and keeps column, association and function mappings in step when properties are moved
 * or copied. It also splits a table into a one-to-one class pair, repairs storage references after
 * a paste and turns associations into table-per-type inheritances. Every method reaches the entity
 * model through GetContextModel. Changes to mappings are made directly on the mapping objects, and
 * only the inheritance-modifier change runs inside an undo transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.Mapping;
using Devart.Data.Utils;
using Devart.Shell.ServiceManager;
using EntityDeveloper.Common;
using EntityDeveloper.Common.BaseModel;
using EntityDeveloper.CommonModel.ActionProvider;
using EntityDeveloper.CommonModel.Library;
using EntityDeveloper.CommonModel.ModelManagement;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.EntityFramework.Materialization;
using EntityDeveloper.EntityFramework.Parser;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.Storage.Parser;
using EntityDeveloper.EntityFramework.UndoRedo;
using EntityDeveloper.Orm;
using EntityDeveloper.Storage;
using EntityDeveloper.CommonModel;
using EntityDeveloper.EntityFramework.UpdatingServices;
using EntityDeveloper.QueryModel;

namespace EntityDeveloper.EntityFramework
{
	/// <summary>
	/// Entity Model Actions
	/// </summary>
	class EntityFrameworkActionProvider: ModelActionProvider
	{
		
		/// <summary>
		/// Holds no state of its own; every method reads the model that the base class holds.
		/// </summary>
		public EntityFrameworkActionProvider()
		{ 
		}

		/// <summary>
		/// The explicit cast throws InvalidCastException if the provider is attached to a model
		/// that is not an EntityContextModel.
		/// </summary>
		public EntityContextModel GetContextModel()
		{
			return (EntityContextModel)base.Model;
		}

		/// <summary>
		/// Adds the new enum type.
		/// </summary>
		/// <returns></returns>
		public override EnumType AddNewEnumType()
		{
			// The less-than test compares the values of the EntityFrameworkVersions enum, so any
			// version ordered below Version5 is rejected before the base adds anything.
			if (GetContextModel().Settings.EntityFrameworkVersion < EntityFrameworkVersions.Version5)
				throw new EDApplicationException(
					"Enum Types are supported in Entity Framework starting with version 5.0. Specify the Entity Framework version that supports this model object type in the Model Settings dialog.");
			return base.AddNewEnumType();
		}

		public override List<ModelObjectBase> AddDbObjectsToModel(List<DbSchemaObject> dbObjects)
		{
			// The try/finally resets the builder flag even when the base import throws, so later
			// imports that expect method creation off are not affected.
			try
			{
				((EntityModelBuilder) Services.GetModelBuilder(Model)).IsMethodCreationEnabled = true;
				return base.AddDbObjectsToModel(dbObjects);
			}
			finally
			{
				((EntityModelBuilder) Services.GetModelBuilder(Model))
					.IsMethodCreationEnabled = false;
			}
		}



		/// <summary>
		/// Storage-only imports always run with method creation off, whatever an earlier call left
		/// the flag set to.
		/// </summary>
		public override List<ModelObjectBase> AddDbObjectsToStorageModel(List<DbSchemaObject> dbObjects)
		{
			((EntityModelBuilder)Services.GetModelBuilder(Model)).IsMethodCreationEnabled = false;
			return base.AddDbObjectsToStorageModel(dbObjects);
		}

		/// <summary>
		/// Returns false when the modifier would not change or the user cancels; otherwise returns
		/// the result of the undo transaction.
		/// </summary>
		public override bool SetClassInheritanceModifier(Class cls, ClassInheritanceModifier value)
		{
			
			if (cls.InheritanceModifier == value)
				return false;
			if (value == ClassInheritanceModifier.Abstract)
			{
				// The user is asked only if at least one of the insert, update or delete mappings
				// is non-empty; turning a class abstract with no function mappings goes ahead
				// without a prompt.
				if (!cls.InsertMethodMapping.IsEmpty || !cls.UpdateMethodMapping.IsEmpty || !cls.DeleteMethodMapping.IsEmpty)
				{
					var dialogResult = Messages.ShowCustomMessage(Windows.DialogOwner, "Defining an entity type as abstract will remove all existing function mappings for that entity type.", "Entity Developer", new string[] {"Yes", "No"}, 1, 1, MessageBoxIcon.Exclamation);
					// Result 0 is the first button, "Yes"; any other result leaves the class
					// untouched.
					if (dialogResult != 0)
						return false;
				}
			}
			// The modifier change and the clearing of mappings share one undo step, so undo
			// restores both together.
			return UndoHelper.ExecuteInTransaction("InheritanceModifier change",

				delegate
				{
					cls.InheritanceModifier = value;
					// For each of the three method mappings, the function and rows-affected
					// parameter are cleared, the arguments are re-mapped against the now-null
					// function, and the result bindings are emptied.
					if(value == ClassInheritanceModifier.Abstract)
					{
						((EntityClassMethodMapping) cls.InsertMethodMapping).Function = null;
						((EntityClassMethodMapping) cls.InsertMethodMapping).RowsAffectedParameter = null;
						((EntityClassMethodMapping)cls.InsertMethodMapping).MapArguments();
						((EntityClassMethodMapping) cls.InsertMethodMapping).ResultBindings.Clear();
				
						((EntityClassMethodMapping) cls.UpdateMethodMapping).Function = null;
						((EntityClassMethodMapping) cls.UpdateMethodMapping).RowsAffectedParameter = null;
						((EntityClassMethodMapping) cls.UpdateMethodMapping).MapArguments();
						((EntityClassMethodMapping) cls.UpdateMethodMapping).ResultBindings.Clear();
				
						((EntityClassMethodMapping) cls.DeleteMethodMapping).Function = null;
						((EntityClassMethodMapping) cls.DeleteMethodMapping).RowsAffectedParameter = null; 
						((EntityClassMethodMapping) cls.DeleteMethodMapping).MapArguments();
						((EntityClassMethodMapping) cls.DeleteMethodMapping).ResultBindings.Clear();
					}
					return true;
				});
		}


		protected override Property CreateNewProperty(BaseClass baseClass)
		{
			Property newProperty = base.CreateNewProperty(baseClass);
			// The first property created on a Class with no own and no inherited properties at the
			// time of this check becomes its entity key: primary key, not nullable, required.
			if (newProperty != null && newProperty != null && baseClass is Class &&
			    baseClass.Properties.Count == 0 && ((Class) baseClass).BaseProperties.Count == 0)
			{
				newProperty.PrimaryKey = true;
				newProperty.Nullable = false;
				newProperty.ValidateRequired = true;
			}
			return newProperty;
		}

		/// <summary>
		/// Deletes the storage objects.
		/// </summary>
		/// <param name="o">The model object.</param>
		/// <param name="completeDelete">if set to <c>true</c> [complete delete].</param>
		public override bool DeleteStorageObjects(object o, bool completeDelete)
		{
			// For entity classes, associations and methods, every storage object found for the
			// conceptual object is deleted with completeDelete forced to true, and the method
			// reports true whatever those deletes return.
			if (o is EntityClass || o is EntityAssociation || o is EntityMethod)
			{
				foreach (EntityDeveloper.Storage.StorageModelObjectBase storageModel in
					((StorageActionProvider) GetContextModel().StorageModel.ActionProvider).FindStorageObjects(
						(ModelObjectBase) o))
				{
					GetContextModel().StorageModel.EntityActionProvider.DeleteObjectFromModel(storageModel, true);
				}
				return true;
			}
			// Any other object is passed to the storage model's action provider with the caller's
			// completeDelete flag, and that call's result is returned.
			return GetContextModel().StorageModel.EntityActionProvider.DeleteObjectFromModel(o, completeDelete);
		}

		protected override void MovePropertyMapping(Property baseProperty, Property destProperty, Property parentProperty)
		{
			// Nothing happens unless the destination is a complex parent, that is, the property is
			// being moved into a complex type.
			if (!destProperty.IsComplexParent)
				return;
			List<EntityClass> entityClasses = new List<EntityClass>();
			// A plain property has column mappings only in its own class, but a complex-parent
			// source can be reached from any class, so every class in the model is scanned.
			if (!baseProperty.IsComplexParent)
				entityClasses.Add((EntityClass) baseProperty.ParentClass);
			else
			{
				foreach (EntityClass entityClass in baseProperty.ParentClass.Model.Classes)
				{
					entityClasses.Add(entityClass);
				}
			}
			foreach (EntityClass entityClass in entityClasses)
			{
				foreach (EntityTableMapping mapping in entityClass.ClassMapping.TableMappings)
				{
					// The loop counts down because a matching mapping is removed and a new one
					// appended at the end; the appended item sits at an index already passed, so
					// it is never visited again.
					for (int i = mapping.ColumnMappings.Count - 1; i >= 0; i--)
					{
						if (mapping.ColumnMappings[i].Property == baseProperty)
						{
							// Direct match: the column is remapped to destProperty, and
							// parentProperty is appended to the copied parent chain. Example:
							// chain [A] on baseProperty becomes chain [A, parentProperty] on
							// destProperty.
							ColumnMapping newMapping = new ColumnMapping(mapping.ColumnMappings[i].Column,
							                                             destProperty);
							foreach (Property property in mapping.ColumnMappings[i].ParentProperties)
							{
								newMapping.ParentProperties.Add(property);
							}
							newMapping.ParentProperties.Add(parentProperty);
							mapping.ColumnMappings.Remove(mapping.ColumnMappings[i]);
							mapping.ColumnMappings.Add(newMapping);
						}
						else if (baseProperty.IsComplexType && destProperty.IsComplexType)
						{
							// Nested match: baseProperty appears in the parent chain, so it is
							// replaced by destProperty and parentProperty is inserted just before
							// it. Example: [P0, base, P2] with j=1 becomes [P0, parentProperty,
							// dest, P2].
							for (int j = 0; j < mapping.ColumnMappings[i].ParentProperties.Count; j++)
							{
								if (mapping.ColumnMappings[i].ParentProperties[j] == baseProperty)
								{
									ColumnMapping newMapping = new ColumnMapping(mapping.ColumnMappings[i].Column,
									                                             mapping.ColumnMappings[i].Property);
									foreach (Property property in mapping.ColumnMappings[i].ParentProperties)
									{
										newMapping.ParentProperties.Add(property);
									}
									newMapping.ParentProperties[j] = destProperty;
									newMapping.ParentProperties.Insert(j, parentProperty);
									mapping.ColumnMappings.Remove(mapping.ColumnMappings[i]);
									mapping.ColumnMappings.Add(newMapping);
									// The old mapping has been removed, so its parent list must
									// not be walked further.
									break;
								}
							}
							
						}
					}
				}
			}
		}

		protected override void CopyColumnMapping(Property sourceProperty, Property targetProperty, Class targetBaseClass, bool update)
		{
			// Complex-parent properties have no columns of their own; their columns are handled
			// through the leaf properties.
			if (sourceProperty.IsComplexParent || targetProperty.IsComplexParent)
				return;
			EntityClass sourceEntityClass = (EntityClass) sourceProperty.ParentClass;
			// When targetBaseClass is given, mappings go to that class instead of the target
			// property's own class.
			EntityClass targetEntityClass = 
				targetBaseClass != null ? (EntityClass)targetBaseClass : (EntityClass)targetProperty.ParentClass;

			foreach (EntityTableMapping sourceTableMapping in sourceEntityClass.ClassMapping.TableMappings)
			{
				for (int i = sourceTableMapping.ColumnMappings.Count - 1; i >= 0; i--)
				{
					ColumnMapping sourceColumnMapping = sourceTableMapping.ColumnMappings[i];
					// True when both properties are complex types and the column is reached
					// through sourceProperty as the first link of its parent chain; the leaf
					// property is then kept and only the chain head changes.
					bool isComplexColumnMappingFlag = sourceProperty.IsComplexType && targetProperty.IsComplexType && 
						sourceColumnMapping.ParentProperties.Count > 0 && sourceColumnMapping.ParentProperties[0] == sourceProperty;
					if (sourceColumnMapping.Property == sourceProperty || isComplexColumnMappingFlag)
					{
						// Looks for a target table mapping on the same storage entity, and creates
						// and attaches a new one if none exists.
						EntityTableMapping targetEntityTableMapping = targetEntityClass.ClassMapping.TableMappings.Cast<EntityTableMapping>().
							FirstOrDefault(tm => tm.StorageEntity == sourceTableMapping.StorageEntity);
						// Try to find necessary mapping table, copy existed or create new
						if (targetEntityTableMapping == null)
						{
							targetEntityTableMapping = new EntityTableMapping(targetEntityClass, sourceTableMapping.StorageEntity);
							targetEntityClass.ClassMapping.TableMappings.Add(targetEntityTableMapping); 
						}
						Property newProperty = (isComplexColumnMappingFlag ? sourceColumnMapping.Property : targetProperty);
						ColumnMapping targetColumnMapping = targetEntityTableMapping.ColumnMappings.FirstOrDefault(
							cm => cm.Column == sourceColumnMapping.Column);
						// Try to find necessary mapping column, update exist or copy new
						if (targetColumnMapping != null)
						{
							// When the column is already mapped on the target, update mode
							// overwrites its property; otherwise the whole method returns,
							// skipping any remaining source columns.
							if (update)
								targetColumnMapping.Property = newProperty;
							else
								return; // Do nothing if the column mapping already exists, but we do not want update it
						}
						else
						{
							// Create new column mapping
							targetColumnMapping = new ColumnMapping(sourceColumnMapping.Column, newProperty);
							// The parent chain is copied item by item, so the new mapping gets its
							// own list rather than the source's list.
							foreach (Property property in sourceColumnMapping.ParentProperties)
							{
								targetColumnMapping.ParentProperties.Add(property);
							}
							targetEntityTableMapping.ColumnMappings.Add(targetColumnMapping);
						}
						// Fix complex parent property for new complex column mapping
						if (isComplexColumnMappingFlag)
							targetColumnMapping.ParentProperties[0] = targetProperty;
					}
				}
			}
			// In update mode every remaining reference to sourceProperty in the target class's
			// associations is redirected: endpoint key lists and association column mappings on
			// both the parent and the child side.
			if (update)
			{
				// Update used parent properties for association mappings
				foreach (EntityAssociation association in targetEntityClass.ChildAssociations)
				{
					if (association.Parent.Properties.Contains(sourceProperty))
						association.Parent.Properties[association.Parent.Properties.IndexOf(sourceProperty)] = targetProperty;

					foreach (ColumnMapping mapping in association.AssociationMapping.Parent.ColumnMappings)
					{
						if (mapping.Property == sourceProperty)
							mapping.Property = targetProperty;
					}
				}

				// Update used child properties for association mappings
				foreach (EntityAssociation association in targetEntityClass.ParentAssociations)
				{
					if (association.Child.Properties.Contains(sourceProperty))
						association.Child.Properties[association.Child.Properties.IndexOf(sourceProperty)] = targetProperty;

					foreach (ColumnMapping mapping in association.AssociationMapping.Child.ColumnMappings)
					{
						if (mapping.Property == sourceProperty)
							mapping.Property = targetProperty;
					}
				}


				// Update function mapping
				foreach (EntityClassMethodMapping methodMapping in targetEntityClass.MethodMappings)
				{
					// Only method mappings that have a function bound get their argument and
					// result references rewritten.
					if (methodMapping.Function != null)
					{
						methodMapping.ReplacePropertyReferences(sourceProperty, targetProperty);
					}
				}
			}
		}

		/// <summary>
		/// Splits the table.
		/// </summary>
		/// <param name="source">The source entity class.</param>
		/// <param name="dest">The dest entity class.</param>
		/// <param name="properties">The properties.</param>
		protected override bool SplitTable(Class source, Class dest, IList<Property> properties)
		{
			// Each primary key of source is copied to dest, and keys records source key to copy so
			// the pairs can later form the one-to-one association; count numbers the copies in
			// order.
			int count = 0;
			Dictionary<Property, Property> keys = new Dictionary<Property, Property>(2);
			foreach (Property property in source.Properties)
			{
				if (property.PrimaryKey)
				{
					keys.Add(property, CopyProperty(property, dest, 
						null, true, count, false));
					count++;
				}
			}
			// Requires at least one key; otherwise the two classes could not be joined by key.
			if (count == 0)
				throw new EDApplicationException("Source class does not have the entity key property.");
			// Splitting needs exactly one table mapping; its storage entity is the table both
			// classes will share.
			if (((EntityClass)source).ClassMapping.TableMappings.Count != 1)
				throw new EDApplicationException("Source entity mapping is empty.");

			StorageEntity sourceStorageEntity = ((EntityTableMapping)((EntityClass)source).ClassMapping.TableMappings[0]).StorageEntity;
			foreach (Property property in properties)
			{
				// The selected properties are moved from source to dest before dest joins the
				// model.
				MoveProperty(property, dest, null, true, -1);
			}
			
			GetContextModel().AddClass(dest);

			// Source becomes the One parent and dest the One child, and each source key is paired
			// with its copy on the child side.
			EntityAssociation association =
				GetContextModel().CreateNewAssociation() as EntityAssociation;
			association.Parent.Multiplicity = Multiplicity.One;
			association.Child.Multiplicity = Multiplicity.One;
			association.Parent.RelationClass = source;
			association.Child.RelationClass = dest;

			foreach (KeyValuePair<Property, Property> keyValuePair in keys)
			{
				association.Parent.Properties.Add(keyValuePair.Key);
				association.Child.Properties.Add(keyValuePair.Value);
			}

			// The association mapping is built against the source's table, and then the
			// association is added through the usual path.
			association.AssociationMapping.IntitMapping(sourceStorageEntity);
			return AddNewAssociation(association, false);
		}

		protected override void AddPastedDependentObjects(CopiedObjectInfo[] deserializedObjects)
		{
			base.AddPastedDependentObjects(deserializedObjects);
		    var modelMappingSyncService = Services.GetModelMappingSyncService((ContextModel)Model);
            // Storage reconciliation runs only while the mapping sync service is inactive.
            if (modelMappingSyncService.Active == false)
			{
				EntityContextModel model = GetContextModel();
				foreach (CopiedObjectInfo copiedObjectInfo in deserializedObjects.Where(copiedObjectInfo => copiedObjectInfo.ModelObject is Class))
				{
					EntityClass cls = (EntityClass)copiedObjectInfo.ModelObject;
					// Does it have table mappings
					if (string.IsNullOrEmpty(cls.ClassMapping.QueryView))
					{
						// ToList takes a snapshot because mappings may be removed from the live
						// collection inside the loop.
						foreach (TableMapping tableMapping in ((EntityClassMapping)cls.ClassMapping).TableMappings.ToList())
						{
							EntityTableMapping entityTableMapping = (EntityTableMapping)tableMapping;
							if (!model.StorageModel.Entities.Contains(entityTableMapping.StorageEntity))
							{
								// If the model already has a table with the same name and schema
								// but a different instance, the pasted mapping is dropped;
								// otherwise the pasted table is added to the storage model.
								if (model.StorageModel.Entities.Any(tb => tb.Name == entityTableMapping.StorageEntity.Name && tb.Schema == entityTableMapping.StorageEntity.Schema))
								{
									cls.ClassMapping.TableMappings.Remove(entityTableMapping);
								}
								else
								{
									model.StorageModel.AddTable(entityTableMapping.StorageEntity);
								}
							}
						}
					}
				}

				foreach (CopiedObjectInfo copiedObjectInfo in deserializedObjects.Where(copiedObjectInfo => copiedObjectInfo.ModelObject is Association))
				{
					EntityAssociation association = (EntityAssociation) copiedObjectInfo.ModelObject;
					foreach (StorageModelObjectBase dependcyObject in copiedObjectInfo.DependencyObjects.OfType
						<StorageModelObjectBase>())
					{
						if (dependcyObject is StorageEntity)
						{
							// A pasted table is added only if neither the same instance nor a
							// table with the same name and schema is already in the model.
							if (!model.StorageModel.Entities.Contains((StorageEntity) dependcyObject) &&
							    !model.StorageModel.Entities.Any(tb => tb.Name == ((StorageEntity)dependcyObject).Name && tb.Schema == ((StorageEntity)dependcyObject).Schema))
								model.StorageModel.AddTable((StorageEntity) dependcyObject);
						}
						else if (dependcyObject is StorageRelation &&
						         !model.StorageModel.Relations.Contains(
						         	(StorageRelation) dependcyObject) &&
								 !model.StorageModel.Relations.Any(r => r.Name == ((StorageRelation)dependcyObject).Name) &&
						         model.StorageModel.Entities.Contains(
						         	((StorageRelation) dependcyObject).Parent.RelationTable) &&
						         model.StorageModel.Entities.Contains(
						         	((StorageRelation) dependcyObject).Child.RelationTable))
						{
							// A relation is added only if it is absent by instance and by name and
							// both its parent and child tables are already in the model, so it
							// never points outside the model.
							model.StorageModel.AddRelation((StorageRelation) dependcyObject);
						}
					}
					// If the mapping entity, parent table or child table is set but missing from
					// the model, the whole association mapping is cleared.
					if (association.AssociationMapping.MappingEntity != null &&
					    !model.StorageModel.Entities.Contains(association.AssociationMapping.MappingEntity))
						association.AssociationMapping.Clear();
					else if (association.AssociationMapping.Parent.StorageEntity != null &&
						 !model.StorageModel.Entities.Contains(association.AssociationMapping.Parent.StorageEntity))
						association.AssociationMapping.Clear();
					else if (association.AssociationMapping.Child.StorageEntity != null &&
						 !model.StorageModel.Entities.Contains(association.AssociationMapping.Child.StorageEntity))
						association.AssociationMapping.Clear();
				}
			}
		}

		protected override void ClearCopedStorage(CopiedObjectInfo[] deserializedObjects)
		{
			// Removes every storage link from pasted classes and associations: class table
			// mappings and association mappings are emptied.
			foreach (object @class in deserializedObjects.Where(o => o.ModelObject is EntityClass).Select(o => (object)o.ModelObject))
			{
				((EntityClass)@class).ClassMapping.TableMappings.Clear();
			}
			foreach (object a in deserializedObjects.Where(o => o.ModelObject is EntityAssociation).Select(o => (object)o.ModelObject))
			{	
				((EntityAssociation)a).AssociationMapping.Clear();
			}
		}

		protected override List<object> GetAssociationDependencyObjects(Association association)
		{
			List<object> dependencies = new List<object>();
			// A many-to-many association depends on its link table and that table's parent
			// relations; any other association depends only on the storage relation it is mapped
			// to.
			if (association.Parent.Multiplicity == Multiplicity.Many && association.Child.Multiplicity == Multiplicity.Many)
			{
				// N : N
				StorageEntity mappingEntity = ((EntityAssociation)association).AssociationMapping.MappingEntity;
				if (mappingEntity != null)
				{
					dependencies.Add(mappingEntity);
					dependencies.AddRange(mappingEntity.ParentRelations.ToArray());
				}
			}
			else
			{
				StorageRelation dependancyRelation = EntityModelMapper.GetMappedStorageRelation((EntityAssociation) association);
				if (dependancyRelation != null)
					dependencies.Add(dependancyRelation);
			}
			// Empty when the association has no mapped storage object.
			return dependencies;
		}


		public override string GetSelectClass(Class cls, QueryType queryType)
		{
			// Persisted-object queries get an entity-set query built from the class; every other
			// query type uses the base behaviour.
			if (queryType == QueryType.PersistedObject)
			{
				return QueryInvokerCodeGenerator.BuildEntitySetQuery(cls);
			}
			return base.GetSelectClass(cls, queryType);
		}

		#region Model actions

		public static List<StorageColumn> GetStorageColumns(EntityProperty entityProperty, EntityClassMapping classMapping)
		{
			List<StorageColumn> columns = new List<StorageColumn>();
			foreach (TableMapping tableMapping in classMapping.TableMappings)
			{
				// Matches columns whose parent chain contains the property, so this finds the
				// columns reached through a complex property, not those where it is the direct
				// Property.
				foreach (ColumnMapping cm in ((EntityTableMapping) tableMapping).ColumnMappings.Where(cm => cm.ParentProperties.Contains(entityProperty)))
				{
					columns.Add((StorageColumn)cm.Column);
				}
			}
			return columns;
		}


		public override bool TransformAssociationsToTptInheritances(Dictionary<Inheritance, Association> convertibleAssociations)
		{
			foreach (EntityInheritance inheritance in convertibleAssociations.Keys)
			{
				// For each pair, the derived class's key columns are moved onto the base keys, and
				// then the association is replaced by the inheritance.
				EntityClass @class = (EntityClass)inheritance.DerivedClass;
				EntityAssociation association = (EntityAssociation)convertibleAssociations[inheritance];

				// Base keys come from the root class and are paired with derived keys by index, so
				// list order decides which columns map to which key.
				List<Property> basePrimaryKeys = inheritance.BaseClass.RootClass.Properties.Where(p => p.PrimaryKey).ToList();
				List<Property> primaryKeys = @class.Properties.Where(p => p.PrimaryKey).ToList();

				//Move primary key properties from DerivedClass to BaseClass
				List<Property> derivedPrimaryKeys = inheritance.DerivedClass.Properties.Where(p => !p.PrimaryKey && inheritance.BaseClass.Properties.Any(p2 => p2.Name == p.Name)).ToList();
				List<RelationProperty> derivedRelationPrimaryKeys = ((BaseClass)inheritance.DerivedClass).RelationProperties.Where(p => ((BaseClass)inheritance.BaseClass).RelationProperties.Any(p2 => p2.Name == p.Name)).ToList();

				foreach (Property sourcePrimaryKey in derivedPrimaryKeys.OfType<EntityProperty>())
				{
					Property derivedKey = inheritance.BaseClass.Properties.First(p => p.Name == sourcePrimaryKey.Name);
					if (sourcePrimaryKey.Type.Equals(derivedKey.Type) && sourcePrimaryKey.Nullable == derivedKey.Nullable && sourcePrimaryKey.CanRemoveFromClass)
					{
						basePrimaryKeys.Add(derivedKey);
						primaryKeys.Add(sourcePrimaryKey);
					}
				}
				// Each pair's column mappings are copied onto the base property in update mode,
				// which also redirects association and function references, and then the derived
				// property is removed.
				for (var i = primaryKeys.Count - 1; i >= 0; i--)
				{
					Property derivedPrimaryKey = primaryKeys[i];
					Property basePrimaryKey = basePrimaryKeys[i];

					CopyColumnMapping(derivedPrimaryKey, basePrimaryKey, @class, true);
					
					@class.Properties.Remove(derivedPrimaryKey);
				}
				// Relation properties whose names clash with the base class are renamed with the
				// class name as prefix, for example "Orders" on Employee becomes a valid name
				// built from "EmployeeOrders".
				foreach (RelationProperty derivedPrimaryKey in ((BaseClass)inheritance.DerivedClass).RelationProperties.Where(p => ((BaseClass)inheritance.BaseClass).RelationProperties.Any(p2 => p2.Name == p.Name)).ToList())
				{
					((ModelObjectBase) derivedPrimaryKey).Name = derivedPrimaryKey.GetValidRelationPropertyName(((ModelObjectBase) @class).Name + ((ModelObjectBase) derivedPrimaryKey).Name);
				}

				GetContextModel().AddInheritance(inheritance);
				// A failed removal returns false at once; inheritances already converted earlier
				// in the loop stay applied.
				if (!GetContextModel().RemoveAssociation(association))
					return false;
			}
			return true;
		}
		#endregion
	}
}
