/*
 * Applies Entity Framework rules to the generic model-editing actions of ModelActionProvider. Most
 * overrides either call the base implementation and then adjust the result, or patch the table,
 * column, association and function mappings that a structural edit would otherwise leave pointing
 * at the wrong property, class or storage object. These edits include moving or copying
 * properties, splitting a class off its table, pasting, deleting, and turning associations into
 * table-per-type inheritances. The typed Model property gives every method access to the storage
 * model, the model builder and the mapping sync service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EntityDeveloper.Common;
using EntityDeveloper.Common.Exceptions;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.StorageSchema;
using EntityDeveloper.EntityFramework.UpdatingServices;
using EntityDeveloper.Mapping;
using EntityDeveloper.Storage;
using Devart.Common;
using static Devart.Shell.ServiceManager;
using EntityDeveloper.EntityFramework.Util;

namespace EntityDeveloper.EntityFramework
{
	internal class EntityFrameworkActionProvider : ModelActionProvider
	{
		public EntityFrameworkActionProvider()
		{
		}

		#region ModelActionProvider Members

		public override EnumType AddNewEnumType()
		{
			// Enum types need Entity Framework 5 or later, so older models are rejected with an
			// EDApplicationException before the base method creates anything.
			if (Model.Settings.EntityFrameworkVersion < EntityFrameworkVersion.Version5)
				throw new EDApplicationException("Enum Types are supported in Entity Framework starting with version 5.0." +
					" Specify the Entity Framework version that supports this model object type in the Model Settings dialog.");
			return base.AddNewEnumType();
		}

		public override List<ModelObjectBase> AddDbObjectsToModel(List<DbSchemaObject> dbObjects)
		{
			// The builder's method-creation flag is switched on only while the base import runs.
			// The finally block turns it off again even if the import throws, so the flag never
			// stays on after this call.
			try
			{
				((EntityModelBuilder)Model.GetModelBuilder()).IsMethodCreationEnabled = true;
				return base.AddDbObjectsToModel(dbObjects);
			}
			finally
			{
				((EntityModelBuilder)Model.GetModelBuilder()).IsMethodCreationEnabled = false;
			}
		}

		/// <summary>
		/// The flag is forced off so that importing into the storage model alone never runs with
		/// method creation enabled.
		/// </summary>
		public override List<ModelObjectBase> AddDbObjectsToStorageModel(List<DbSchemaObject> dbObjects)
		{
			((EntityModelBuilder)Model.GetModelBuilder()).IsMethodCreationEnabled = false;
			return base.AddDbObjectsToStorageModel(dbObjects);
		}

		public override bool SetClassInheritanceModifier(Class cls, ClassInheritanceModifier value)
		{
			// An unchanged modifier returns false at once, so no undo transaction is recorded.
			if (cls.InheritanceModifier == value)
				return false;
			if (value == ClassInheritanceModifier.Abstract)
			{
				// The warning is shown only when switching to Abstract while at least one insert,
				// update or delete mapping is in use. ShowCustomMessage returns the index of the
				// chosen button, and "Yes" is index 0. Any other result, including "No", cancels
				// the change and returns false.
				if (!cls.InsertMethodMapping.IsEmpty || !cls.UpdateMethodMapping.IsEmpty ||
					!cls.DeleteMethodMapping.IsEmpty)
				{
					if (Messages.ShowCustomMessage(Windows.DialogOwner, "Defining an entity type as abstract will remove all existing function mappings for that entity type.",
						 "Entity Developer", new string[] { "Yes", "No" }, 1, 1, MessageBoxIcon.Warning) != 0)
						return false;
				}
			}

			// The modifier change and the mapping cleanup run in one undo transaction, so a single
			// undo restores both.
			return UndoHelper.ExecuteInTransaction("InheritanceModifier change",
				delegate
				{
					cls.InheritanceModifier = value;
					if (value == ClassInheritanceModifier.Abstract)
					{
						// All three function mappings are reset the same way: the function and
						// rows-affected parameter are cleared, the arguments are rebuilt, and the
						// result bindings are emptied. Each cast assumes an
						// EntityClassMethodMapping.
						EntityClassMethodMapping insertMapping = (EntityClassMethodMapping)cls.InsertMethodMapping;
						insertMapping.Function = null;
						insertMapping.RowsAffectedParameter = null;
						insertMapping.InitializeArguments();
						insertMapping.ResultBindings.Clear();

						EntityClassMethodMapping updateMapping = (EntityClassMethodMapping)cls.UpdateMethodMapping;
						updateMapping.Function = null;
						updateMapping.RowsAffectedParameter = null;
						updateMapping.InitializeArguments();
						updateMapping.ResultBindings.Clear();

						EntityClassMethodMapping deleteMapping = (EntityClassMethodMapping)cls.DeleteMethodMapping;
						deleteMapping.Function = null;
						deleteMapping.RowsAffectedParameter = null;
						deleteMapping.InitializeArguments();
						deleteMapping.ResultBindings.Clear();
					}
					return true;
				}
				);
		}

		protected override Property CreateNewProperty(BaseClass baseClass)
		{
			Property property = base.CreateNewProperty(baseClass);
			// The first property added to an entity class that has no properties of its own and no
			// base properties becomes its key. It is made a non-nullable, required primary key.
			// For example, in a brand-new class the first property added is the key and the second
			// keeps the base defaults.
			if (property != null && property is EntityProperty && baseClass is Class && baseClass.Properties.Count == 0 &&
				((Class)baseClass).BaseProperties.Count == 0)
			{
				property.PrimaryKey = true;
				property.Nullable = false;
				property.ValidateRequired = true;
			}
			return property;
		}

		public override bool DeleteStorageObjects(object o, bool completeDelete)
		{
			// For entity classes, associations and methods, the matching storage objects are found
			// through the storage action provider. Each one is deleted with completeDelete forced
			// to true, and true is returned. Any other object is passed straight through with the
			// caller's flag.
			if (o is EntityClass || o is EntityAssociation || o is EntityMethod)
			{
				List<StorageModelObjectBase> storageObjects = ((EntityFrameworkStorageActionProvider)Model.StorageModel.ActionProvider).FindStorageObjects((ModelObjectBase)o);
				foreach (StorageModelObjectBase storageObj in storageObjects)
					Model.StorageModel.EntityActionProvider.DeleteObjectWithoutTransaction(storageObj, true);
				return true;
			}
			return Model.StorageModel.EntityActionProvider.DeleteObjectWithoutTransaction(o, completeDelete);
		}

		protected override void MovePropertyMapping(Property baseProperty, Property destProperty, Property parentProperty)
		{
			// Only a move into a complex-parent property needs remapping. If the moved property is
			// not itself a complex parent, only its own class is scanned. Otherwise every class in
			// the model is scanned.
			if (!destProperty.IsComplexParent)
				return;
			List<EntityClass> baseClasses = new List<EntityClass>();
			if (!baseProperty.IsComplexParent)
				baseClasses.Add((EntityClass)baseProperty.ParentClass);
			else
			{
				foreach (EntityClass cls in baseProperty.ParentClass.Model.Classes)
					baseClasses.Add(cls);
			}
			foreach (EntityClass cls in baseClasses)
			{
				foreach (EntityTableMapping mapping in cls.ClassMapping.TableMappings)
				{
					// The loop runs backwards because a matching entry is removed and its
					// replacement is appended to the end. Entries below i keep their positions,
					// and the appended ones are never visited again.
					for (int i = mapping.ColumnMappings.Count - 1; i >= 0; i--)
					{
						// A direct mapping of the moved property is replaced by one that maps to
						// destProperty. It keeps the old parent chain and appends parentProperty
						// as the last link.
						if (mapping.ColumnMappings[i].Property == baseProperty)
						{
							ColumnMapping colMapping = new ColumnMapping(mapping.ColumnMappings[i].Column, destProperty);
							foreach (Property parentProp in mapping.ColumnMappings[i].ParentProperties)
								colMapping.ParentProperties.Add(parentProp);
							colMapping.ParentProperties.Add(parentProperty);
							mapping.ColumnMappings.Remove(mapping.ColumnMappings[i]);
							mapping.ColumnMappings.Add(colMapping);
						}
						else if (baseProperty.IsComplexType && destProperty.IsComplexType)
						{
							for (int j = 0; j < mapping.ColumnMappings[i].ParentProperties.Count; j++)
							{
								if (mapping.ColumnMappings[i].ParentProperties[j] == baseProperty)
								{
									ColumnMapping colMapping = new ColumnMapping(mapping.ColumnMappings[i].Column, mapping.ColumnMappings[i].Property);
									foreach (Property parentProp in mapping.ColumnMappings[i].ParentProperties)
										colMapping.ParentProperties.Add(parentProp);
									colMapping.ParentProperties[j] = destProperty;
									colMapping.ParentProperties.Insert(j, parentProperty);
									mapping.ColumnMappings.Remove(mapping.ColumnMappings[i]);
									mapping.ColumnMappings.Add(colMapping);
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
			// Complex-parent properties are skipped. The target class is targetBaseClass when
			// given, otherwise the class that owns the target property.
			if (sourceProperty.IsComplexParent || targetProperty.IsComplexParent)
				return;
			EntityClass oldCls = (EntityClass)sourceProperty.ParentClass;
			EntityClass newCls = targetBaseClass != null ? (EntityClass)targetBaseClass : (EntityClass)targetProperty.ParentClass;
			foreach (EntityTableMapping tableMapping in oldCls.ClassMapping.TableMappings)
			{
				for (int i = tableMapping.ColumnMappings.Count - 1; i >= 0; i--)
				{
					ColumnMapping oldColMapping = tableMapping.ColumnMappings[i];
					// This is true when both properties are complex types and the mapping's
					// outermost parent is the source property. In that case the mapping keeps its
					// leaf property and only parent 0 is swapped to targetProperty further down.
					bool complexPrropertyParent = sourceProperty.IsComplexType && targetProperty.IsComplexType && oldColMapping.ParentProperties.Count > 0 && oldColMapping.ParentProperties[0] == sourceProperty;
					if (oldColMapping.Property == sourceProperty || complexPrropertyParent)
					{
						// The target table mapping is matched by storage entity. If none exists,
						// one is created and added so the column can be mapped there.
						EntityTableMapping classTableMapping = newCls.ClassMapping.TableMappings.Cast<EntityTableMapping>().FirstOrDefault(mapping => mapping.StorageEntity == tableMapping.StorageEntity);
						if (classTableMapping == null)
						{
							classTableMapping = new EntityTableMapping(newCls, tableMapping.StorageEntity);
							newCls.ClassMapping.TableMappings.Add(classTableMapping);
						}
						Property modelProp = complexPrropertyParent ? oldColMapping.Property : targetProperty;
						ColumnMapping colMapping = classTableMapping.ColumnMappings.FirstOrDefault(targetColumnMapping => targetColumnMapping.Column == oldColMapping.Column);
						// If the column is already mapped in the target: with update, the mapping
						// is redirected to the new property; without update, the whole method
						// returns here, and later columns and the association pass are not
						// processed.
						if (colMapping != null)
						{
							if (update)
								colMapping.Property = modelProp;
							else
								return;
						}
						else
						{
							colMapping = new ColumnMapping(oldColMapping.Column, modelProp);
							foreach (Property parentProp in oldColMapping.ParentProperties)
								colMapping.ParentProperties.Add(parentProp);
							classTableMapping.ColumnMappings.Add(colMapping);
						}
						if (complexPrropertyParent)
							colMapping.ParentProperties[0] = targetProperty;
					}
				}
			}
			// Only in update mode are references to sourceProperty replaced by targetProperty.
			// This covers association end properties and column mappings in both directions, and
			// function mappings that have a function set.
			if (update)
			{
				//associations mapping
				foreach (EntityAssociation a in newCls.ChildAssociations)
				{
					if (a.Parent.Properties.Contains(sourceProperty))
						a.Parent.Properties[a.Parent.Properties.IndexOf(sourceProperty)] = targetProperty;
					foreach (ColumnMapping cm in a.AssociationMapping.Parent.ColumnMappings)
					{
						if (cm.Property == sourceProperty)
							cm.Property = targetProperty;
					}
				}
				foreach (EntityAssociation a in newCls.ParentAssociations)
				{
					if (a.Child.Properties.Contains(sourceProperty))
						a.Child.Properties[a.Child.Properties.IndexOf(sourceProperty)] = targetProperty;
					foreach (ColumnMapping cm in a.AssociationMapping.Child.ColumnMappings)
					{
						if (cm.Property == sourceProperty)
							cm.Property = targetProperty;
					}
				}
				//methods mapping
				foreach (EntityClassMethodMapping fm in newCls.MethodMappings)
				{
					if (fm.Function != null)
						fm.ReplacePropertyReferences(sourceProperty, targetProperty);
				}
			}
		}

		protected override bool SplitTable(Class source, Class dest, IList<Property> properties)
		{
			// First every key property of source is copied into dest, using keysCount as the
			// position. keysMap records each source key against its copy so both association ends
			// can be built from it.
			int keysCount = 0;
			Dictionary<Property, Property> keysMap = new Dictionary<Property, Property>(2);
			foreach (Property p in source.Properties)
			{
				if (p.PrimaryKey)
				{
					keysMap.Add(p, CopyProperty(p, dest, null, true, keysCount, false));
					keysCount++;
				}
			}
			// A class with no key, or one that does not have exactly one table mapping, cannot be
			// split and raises an EDApplicationException.
			if (keysCount == 0)
				throw new EDApplicationException("Source class does not have the entity key property.");
			if (((EntityClass)source).ClassMapping.TableMappings.Count != 1)
				throw new EDApplicationException("Source entity mapping is empty.");
			// This is the single table of source, which the new association mapping is initialised
			// with.
			StorageEntity oldTable = ((EntityTableMapping)(((EntityClass)source).ClassMapping.TableMappings[0])).StorageEntity;
			foreach (Property p in properties)
				MoveProperty(p, dest, null, true, -1);
			Model.AddClass(dest);
			EntityAssociation association = Model.CreateNewAssociation() as EntityAssociation;

			// Both ends are zero-or-one, so the classes are linked one to one. Each navigation
			// name is made valid against the class that will hold it.
			association.Parent.Multiplicity = Multiplicity.ZeroOrOne;
			association.Child.Multiplicity = Multiplicity.ZeroOrOne;
			association.Parent.RelationClass = source;
			association.Child.RelationClass = dest;
			association.Parent.Name = NamesValidator.GetValidPropertyName(dest, source.Name);
			association.Child.Name = NamesValidator.GetValidPropertyName(source, dest.Name);
			// Each map entry adds a source key and its copy at the same index on the two ends, so
			// the key columns line up.
			foreach (KeyValuePair<Property, Property> kvp in keysMap)
			{
				association.Parent.Properties.Add(kvp.Key);
				association.Child.Properties.Add(kvp.Value);
			}
			association.AssociationMapping.IntitMapping(oldTable);
			return AddNewAssociation(association, false);
		}

		protected override void AddPastedDependentObjects(CopiedObjectInfo[] deserializedObjects)
		{
			base.AddPastedDependentObjects(deserializedObjects);
			// This repair runs only when the mapping sync service is inactive. Pasted classes that
			// use a query view are left alone.
			if (!Model.GetModelMappingSyncService().Active)
			{
				foreach (CopiedObjectInfo co in deserializedObjects.Where(o => o.ModelObject is Class))
				{
					EntityClass entityClass = (EntityClass)co.ModelObject;
					if (string.IsNullOrEmpty(entityClass.ClassMapping.QueryView))
					{
						// The mappings are copied to a list because a mapping may be removed from
						// the live collection inside the loop.
						List<TableMapping> tmList = entityClass.ClassMapping.TableMappings.ToList();
						foreach (EntityTableMapping tm in tmList)
						{
							// A pasted table missing from the storage model is added if no entity
							// with the same name and schema exists. Otherwise the class's mapping
							// to the copy is dropped instead of creating a duplicate table.
							if (!Model.StorageModel.Entities.Contains(tm.StorageEntity))
							{
								if (!Model.StorageModel.Entities.Any(e => e.Name == tm.StorageEntity.Name && e.Schema == tm.StorageEntity.Schema))
									Model.StorageModel.AddEntity(tm.StorageEntity);
								else
									entityClass.ClassMapping.TableMappings.Remove(tm);
							}
						}
					}
				}
				// Pasted associations bring their storage dependencies. Entities are added by the
				// same name and schema rule. A relation is added only when no relation has its
				// name and both of its end tables are already in the storage model.
				foreach (CopiedObjectInfo co in deserializedObjects.Where(o => o.ModelObject is Association))
				{
					EntityAssociation association = (EntityAssociation)co.ModelObject;
					foreach (StorageModelObjectBase storageObj in co.DependencyObjects.OfType<StorageModelObjectBase>())
					{
						if (storageObj is StorageEntity)
						{
							if (!Model.StorageModel.Entities.Contains((StorageEntity)storageObj))
							{
								if (!Model.StorageModel.Entities.Any(e => e.Name == ((StorageEntity)storageObj).Name && e.Schema == ((StorageEntity)storageObj).Schema))
									Model.StorageModel.AddEntity((StorageEntity)storageObj);
							}
						}
						else if (storageObj is StorageRelation)
						{
							if (!Model.StorageModel.Relations.Contains((StorageRelation)storageObj))
							{
								if (!Model.StorageModel.Relations.Any(r => r.Name == ((StorageRelation)storageObj).Name) &&
									Model.StorageModel.Entities.Contains(((StorageRelation)storageObj).Parent.RelationTable) &&
									Model.StorageModel.Entities.Contains(((StorageRelation)storageObj).Child.RelationTable))
									Model.StorageModel.AddRelation((StorageRelation)storageObj);
							}
						}
					}
					// If the mapping entity, parent table or child table of the association is
					// still not in the storage model, the whole association mapping is cleared.
					if (association.AssociationMapping.MappingEntity != null &&
						!Model.StorageModel.Entities.Contains(association.AssociationMapping.MappingEntity))
					{
						association.AssociationMapping.Clear();
					}
					else if (association.AssociationMapping.Parent.StorageEntity != null &&
						!Model.StorageModel.Entities.Contains(association.AssociationMapping.Parent.StorageEntity))
					{
						association.AssociationMapping.Clear();
					}
					else if (association.AssociationMapping.Child.StorageEntity != null &&
						!Model.StorageModel.Entities.Contains(association.AssociationMapping.Child.StorageEntity))
					{
						association.AssociationMapping.Clear();
					}
				}
			}
		}

		/// <summary>
		/// Pasted entity classes lose all table mappings and pasted associations lose their
		/// mappings, so no copied object refers to storage.
		/// </summary>
		protected override void ClearCopedStorage(CopiedObjectInfo[] deserializedObjects)
		{
			foreach (EntityClass cls in deserializedObjects.Where(o => o.ModelObject is EntityClass).Select(o => (EntityClass)o.ModelObject))
				cls.ClassMapping.TableMappings.Clear();
			foreach (EntityAssociation association in deserializedObjects.Where(o => o.ModelObject is EntityAssociation).Select(o => (EntityAssociation)o.ModelObject))
				association.AssociationMapping.Clear();
		}

		protected override List<object> GetAssociationDependencyObjects(Association association)
		{
			List<object> objects = new List<object>();
			// A many-to-many association depends on its mapping entity and that entity's parent
			// relations. Any other association depends on the one storage relation it maps to. The
			// list is empty when nothing is mapped.
			if (association.Parent.Multiplicity == Multiplicity.Many && association.Child.Multiplicity == Multiplicity.Many)
			{
				StorageEntity mappingEntity = ((EntityAssociation)association).AssociationMapping.MappingEntity;
				if (mappingEntity != null)
				{
					objects.Add(mappingEntity);
					objects.AddRange(mappingEntity.ParentRelations.ToArray());
				}
			}
			else
			{
				StorageRelation mappingRelation = EntityModelMapper.GetMappedStorageRelation((EntityAssociation)association);
				if (mappingRelation != null)
					objects.Add(mappingRelation);
			}
			return objects;
		}

		public override string GetSelectClass(Class cls, QueryType queryType)
		{
			// Text queries are built by QueryInvokerCodeGenerator. Every other query type goes to
			// the base implementation.
			if (queryType == QueryType.Text)
			{
				return QueryInvokerCodeGenerator.BuildEntitySetQuery(cls);
			}
			return base.GetSelectClass(cls, queryType);
		}

		public static List<StorageColumn> GetComplexTypePropertyMappedStorageColumns(EntityProperty property, EntityClassMapping classMapping)
		{
			List<StorageColumn> columns = new List<StorageColumn>();
			// A column is collected when the property appears anywhere in its mapping's parent
			// chain, across all of the class's table mappings.
			foreach (EntityTableMapping tm in classMapping.TableMappings)
			{
				foreach (ColumnMapping cm in tm.ColumnMappings.Where(cm => cm.ParentProperties.Contains(property)))
					columns.Add((StorageColumn)cm.Column);
			}
			return columns;
		}

		public override bool TransformAssociationsToTptInheritances(Dictionary<Inheritance, Association> convertibleAssociations)
		{
			foreach (Inheritance inheritanceBase in convertibleAssociations.Keys)
			{
				EntityInheritance inheritance = (EntityInheritance)inheritanceBase;
				EntityClass derivedClass = (EntityClass)inheritance.DerivedClass;
				EntityAssociation association = (EntityAssociation)convertibleAssociations[inheritance];
				// Base keys come from the root class, because in an inheritance the key is
				// declared there.
				List<Property> basePrimaryKeys = inheritance.BaseClass.RootClass.Properties.Where(p => p.PrimaryKey).ToList();
				List<Property> derivedPrimaryKeys = derivedClass.Properties.Where(prop => prop.PrimaryKey).ToList();
				//Move duplicated properties
				List<Property> movedBaseProperties = inheritance.DerivedClass.Properties.Where(derivedProperty => !derivedProperty.PrimaryKey &&
					inheritance.BaseClass.Properties.Any(baseProperty => baseProperty.Name == derivedProperty.Name)).ToList();
				foreach (EntityProperty derivedProperty in movedBaseProperties)
				{
					Property baseProperty = inheritance.BaseClass.Properties.First(prop => prop.Name == derivedProperty.Name);
					// A pair qualifies only if the type and nullability match and the derived
					// property can be removed from its class.
					if (derivedProperty.Type.Equals(baseProperty.Type) && derivedProperty.Nullable == baseProperty.Nullable &&
						derivedProperty.CanRemoveFromClass)
					{
						basePrimaryKeys.Add(baseProperty);
						derivedPrimaryKeys.Add(derivedProperty);
					}
				}
				// Pairing is by index: derived entry i is redirected to base entry i. For example,
				// derived [Id, Name] maps to base [Id, Name]. Passing derivedClass keeps the
				// column mappings in the derived class's tables while they point at the inherited
				// property.
				for (int i = derivedPrimaryKeys.Count - 1; i >= 0; i--)
				{
					Property currentProperty = derivedPrimaryKeys[i];
					Property propertyToMove = basePrimaryKeys[i];
					CopyColumnMapping(currentProperty, propertyToMove, derivedClass, true);
					derivedClass.Properties.Remove(currentProperty);
				}
				//rename duplicated relation properties
				foreach (RelationProperty derivedProperty in inheritance.DerivedClass.RelationProperties.Where(derivedProperty =>
					inheritance.BaseClass.RelationProperties.Any(baseProperty => baseProperty.Name == derivedProperty.Name)).ToList())
				{
					// A clashing relation property gets the derived class name as a prefix, made
					// valid by GetValidRelationPropertyName.
					derivedProperty.Name = derivedProperty.GetValidRelationPropertyName(derivedClass.Name + derivedProperty.Name);
				}
				Model.AddInheritance(inheritance);
				// The method returns false at the first association that cannot be removed. Pairs
				// processed earlier stay converted.
				if (!Model.RemoveAssociation(association))
					return false;
			}
			return true;
		}

		#endregion ModelActionProvider Members

		#region properties

		/// <summary>
		/// Hides the base Model with an EntityContextModel cast, so a model of any other type
		/// throws InvalidCastException here.
		/// </summary>
		public new EntityContextModel Model
		{
			get
			{
				return (EntityContextModel)base.Model;
			}
		}

		#endregion properties
	}
}
