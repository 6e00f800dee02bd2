/*
 * Keeps a storage (database) model in step with a conceptual entity model: each add, modify or
 * remove of a class, property, association or inheritance is turned into matching storage
 * entities, columns, relations and column mappings. Public overrides take the change and its
 * changed attribute name, pick the affected table mappings, and hand off to private builders such
 * as CreateOrModifyEntity, CreateOrModifyColumn and ModifyAssociationMapping. Column types come
 * from ManifestProvider, whose cached value is dropped whenever the target server or provider
 * setting changes. Names of tables, columns and constraints follow the model-first naming rules in
 * the settings, with a numeric suffix or a unique-name helper used on clashes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using EntityDeveloper.Core.UI.Dialogs;
using EntityDeveloper.EntityFramework.Mapping;
using EntityDeveloper.EntityFramework.Storage;
using EntityDeveloper.EntityFramework.UpdatingServices;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.EntityFramework
{
	/// <summary>
	/// Derives storage-model changes from conceptual-model changes; the storage model is the one
	/// owned by the EntityContextModel given to the constructor.
	/// </summary>
	public class EntityModelMapper : ModelMapper
	{
		/// <summary>
		/// Storage model taken from the context model at construction; every entity and relation
		/// this mapper creates or removes goes through it.
		/// </summary>
		private EntityStorageModel _storageModel;
		/// <summary>
		/// Provider passed to the constructor; it is set to null when the target server or provider
		/// setting changes, after which ManifestProvider falls back to the model's own provider.
		/// </summary>
		EfManifestProvider _efManifestProvider;

		public EntityModelMapper(EntityContextModel model)
			: this(model, null)
		{
		}

		/// <summary>
		/// Subscribes to two settings change events so that a later change of target server or
		/// provider drops the explicitly given provider.
		/// </summary>
		public EntityModelMapper(EntityContextModel model, EfManifestProvider manifestProvider)
			: base(model)
		{
			_storageModel = model.StorageModel;
			_efManifestProvider = manifestProvider;

			Model.Settings.ModelFirstSettings.TargetServerInfo.PropertyChanged += UpdateManifestProvider;
			Model.Settings.ModelFirstSettings.PropertyChanged += SettingsPropertyChanged;
		}

		/// <summary>
		/// Only a change to TargetProviderName clears the cached provider; other model-first
		/// settings leave it in place.
		/// </summary>
		private void SettingsPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "TargetProviderName")
				_efManifestProvider = null;
		}

		/// <summary>
		/// Fires for the target server info object; only its TargetServer property clears the
		/// cached provider.
		/// </summary>
		private void UpdateManifestProvider(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "TargetServer")
				_efManifestProvider = null;
		}

		/// <summary>
		/// Read each time a storage type name is needed (UpdateStorageTypeInfo,
		/// CreateDiscriminatorColumn), so those calls can throw EDApplicationException when no
		/// provider is available.
		/// </summary>
		public EfManifestProvider ManifestProvider
		{
			get
			{
				// Prefers the cached provider, falls back to the model's provider, and throws if
				// none is set.
				EfManifestProvider manifestProvider = _efManifestProvider ?? Model.ManifestProvider;
				if (manifestProvider == null)
					throw new EDApplicationException("Provider is not specified. Customize mapping synchronization settings in the Synchronization->Mapping node of the Model Settings dialog box or specify the connection in" + " Database Explorer.");
				return manifestProvider;
			}
		}

		/// <summary>
		/// Maps a new class and all of its properties at once.
		/// </summary>
		public override void AddClassMapping(Class cls)
		{
			MapClass(cls, true);
		}

		/// <summary>
		/// Abstract classes and classes that already have a default storage entity are skipped, so
		/// calling this twice for one class adds no second table. With addAllProperties false only
		/// the empty table is created and added to the storage model.
		/// </summary>
		internal void MapClass(Class cls, bool addAllProperties)
		{
			EntityClass entityClass = (EntityClass)cls;
			if (cls.IsAbstract)
				return;
			if (entityClass.ClassMapping.GetDefaultStorageEntity() != null)
				return;

			EntityTableMapping mapping = CreateTableMapping(entityClass);
			// CreateTableMapping returns null for classes with a query view; such classes get no
			// table.
			if (mapping != null && mapping.StorageEntity != null)
			{
				_storageModel.AddEntity(mapping.StorageEntity);
				if (addAllProperties)
				{
					foreach (Property p in cls.Properties)
						AddPropertyMapping(p);
				}
			}
		}

		/// <summary>
		/// Classes with a query view have no table and are left alone. A class that turns abstract
		/// loses its table unless its first derived inheritance is TPT; an abstract class that
		/// still keeps its table only in the TPT case goes on to have its table renamed or
		/// re-documented.
		/// </summary>
		public override void ModifyClassMapping(Class cls, string changedAttribute, object oldValue)
		{
			EntityClass entityClass = (EntityClass)cls;
			if (String.IsNullOrEmpty(entityClass.ClassMapping.QueryView))
			{
				if (changedAttribute == "InheritanceModifier" && entityClass.IsAbstract)
				{
					// Only the first derived inheritance is checked; an abstract class with no
					// derived classes always has its table removed here.
					if (entityClass.DerivedInheritances.Count == 0 || entityClass.DerivedInheritances[0].Type != InheritanceType.TPT)
						RemoveClassMapping(cls);
				}

				if (entityClass.IsAbstract)
				{
					if (entityClass.DerivedInheritances.Count == 0 ||
						entityClass.DerivedInheritances[0].Type != InheritanceType.TPT)
						return;
				}

				// The table mapping is looked up after any removal above, so it is null for a
				// class that has just lost its table and nothing more is done.
				EntityTableMapping mapping = GetDefaultTableMapping(entityClass);
				if (mapping != null)
				{
					StorageEntity StorageEntity = mapping.StorageEntity;
					CreateOrModifyEntity(entityClass, StorageEntity, changedAttribute);
				}
			}
		}

		/// <summary>
		/// A storage entity is dropped only when no mapped object other than this class still uses
		/// it, so a TPH table shared with sibling classes survives.
		/// </summary>
		public override void RemoveClassMapping(Class cls)
		{
			if (String.IsNullOrEmpty(((EntityClass)cls).ClassMapping.QueryView))
			{
				// The loop runs over a copy of TableMappings, so changes made to that collection
				// while entities are removed cannot break the enumeration.
				foreach (EntityTableMapping TableMapping in ((EntityClass)cls).ClassMapping.TableMappings.ToList())
				{
					if (Model.GetStorageEntityMappedObjects(TableMapping.StorageEntity).Where(c => c != cls).ToList().Count == 0)
						_storageModel.RemoveEntity(TableMapping.StorageEntity, false);
				}
			}
		}

		/// <summary>
		/// Finds the tables that must receive the property's column. A class with its own table
		/// gets the column there; a class without one (for example an abstract base) gets it in
		/// each derived class's table, and a complex type member goes through the complex type path
		/// instead.
		/// </summary>
		public override void AddPropertyMapping(Property property)
		{
			EntityProperty entityProperty = (EntityProperty)property;
			if (!entityProperty.IsComplexParent)
			{
				List<EntityTableMapping> tableMappings = new List<EntityTableMapping>();
				Dictionary<EntityTableMapping, List<EntityTableMapping>> changedTableMapings = new Dictionary<EntityTableMapping, List<EntityTableMapping>>();

				EntityTableMapping tableMapping = ((EntityClass)entityProperty.ParentClass).ClassMapping.GetDefaultTableMapping();
				if (tableMapping != null)
					tableMappings.Add(tableMapping);
				else
				{
					// When several derived classes share one storage entity, as in TPH, the column
					// is created only in the first mapping met for that entity; the later mappings
					// are recorded in changedTableMapings and receive copies of the column mapping
					// below.
					foreach (EntityInheritance Inheritance in ((EntityClass)entityProperty.ParentClass).DerivedInheritances)
					{
						EntityTableMapping derivedTableMapping = ((EntityClass)Inheritance.DerivedClass).ClassMapping.GetDefaultTableMapping();
						EntityTableMapping existedTableMapping = tableMappings.FirstOrDefault(t => t.StorageEntity == derivedTableMapping.StorageEntity);

						if (existedTableMapping == null)
							tableMappings.Add(derivedTableMapping);
						else
						{
							if (changedTableMapings.ContainsKey(existedTableMapping))
								changedTableMapings[existedTableMapping].Add(derivedTableMapping);
							else
								changedTableMapings.Add(existedTableMapping, new List<EntityTableMapping>() { derivedTableMapping });
						}
					}
				}

				foreach (EntityTableMapping tableM in tableMappings)
					AddPropertyMapping(entityProperty, tableM);

				// For each shared entity, the column mappings just created for this property are
				// copied, with their parent property path, into every other derived class's table
				// mapping, so all of them point at the same column instead of adding duplicates.
				foreach (KeyValuePair<EntityTableMapping, List<EntityTableMapping>> kvp in changedTableMapings)
				{
					foreach (EntityTableMapping derivedTableMapping in kvp.Value)
					{
						foreach (var columnMapping in kvp.Key.ColumnMappings.Where(c => c.Property == entityProperty))
						{
							var dColumn = new ColumnMapping(columnMapping.Column, (EntityProperty)columnMapping.Property);
							foreach (Property parentProperty in columnMapping.ParentProperties)
								dColumn.ParentProperties.Add(parentProperty);
							derivedTableMapping.ColumnMappings.Add(dColumn);
						}
					}
				}
			}
			else
				AddPropertyMapping(entityProperty, null);
		}

		/// <summary>
		/// Collects (table mapping, property path) pairs and creates one column per pair. A complex
		/// type member gets a pair for every class table that holds that complex type, directly or
		/// nested; a plain property gets only the given table with an empty path; a plain property
		/// with a null table adds nothing.
		/// </summary>
		public void AddPropertyMapping(EntityProperty entityProperty, TableMapping tableMapping)
		{
			List<KeyValuePair<TableMapping, List<EntityProperty>>> newTableMappigns = new List<KeyValuePair<TableMapping, List<EntityProperty>>>();
			if (entityProperty.IsComplexParent)
				AddComplexTypePropertyMapping(entityProperty, new List<EntityProperty>(), newTableMappigns);
			else if (tableMapping != null)
				newTableMappigns.Add(new KeyValuePair<TableMapping, List<EntityProperty>>(tableMapping, new List<EntityProperty>()));

			foreach (KeyValuePair<TableMapping, List<EntityProperty>> kvp in newTableMappigns)
				AddComplexTypePropertyMapping(entityProperty, kvp.Value, kvp.Key);
		}

		public override void ModifyPropertyMapping(Property property, string changedAttribute, object oldValue)
		{
			ModifyPropertyMapping(property, changedAttribute, oldValue, null);
		}

		/// <summary>
		/// Updates the columns behind a property after one attribute changed. parentProperties is
		/// the path of complex-typed properties leading to this property; when given, only table
		/// mappings reached through exactly that path are updated, which is how a rename recurses
		/// into nested members.
		/// </summary>
		public void ModifyPropertyMapping(Property property, string changedAttribute, object oldValue, List<EntityProperty> parentProperties)
		{
			EntityProperty entityProperty = (EntityProperty)property;

			List<KeyValuePair<TableMapping, List<EntityProperty>>> tableMappings = new List<KeyValuePair<TableMapping, List<EntityProperty>>>();
			if (entityProperty.IsComplexParent)
			{
				AddComplexTypePropertyMapping(entityProperty, new List<EntityProperty>(), tableMappings);
				if (parentProperties != null)
					tableMappings.RemoveAll(kvp => !PropertyMappingKey.PathEquals(kvp.Value, parentProperties));
			}
			else
			{
				TableMapping tableMapping = ((EntityClass)entityProperty.ParentClass).ClassMapping.GetDefaultTableMapping();
				if (tableMapping != null)
					tableMappings.Add(new KeyValuePair<TableMapping, List<EntityProperty>>(tableMapping, new List<EntityProperty>()));
				else
				{
					foreach (EntityInheritance Inheritance in ((EntityClass)entityProperty.ParentClass).DerivedInheritances)
					{
						EntityTableMapping derivedTableMapping = ((EntityClass)Inheritance.DerivedClass).ClassMapping.GetDefaultTableMapping();
						if (!tableMappings.Any(kvp => ((EntityTableMapping)kvp.Key).StorageEntity == derivedTableMapping.StorageEntity))
							tableMappings.Add(new KeyValuePair<TableMapping, List<EntityProperty>>(derivedTableMapping, new List<EntityProperty>()));
					}
				}
			}

			// A change of Type to or from a complex type removes the existing columns first, since
			// a complex-typed property maps to several columns and a scalar one to a single
			// column; the loop below then rebuilds them.
			if (changedAttribute == "Type")
			{
				if (oldValue is ComplexType)
				{
					RemovePropertyMapping(property);
				}
				else if (property.IsComplexType)
				{
					RemovePropertyMapping(property);
				}
			}

			foreach (KeyValuePair<TableMapping, List<EntityProperty>> kvp in tableMappings)
			{
				// For a complex-typed property, a Type change rebuilds all member columns and a
				// Name change recurses into every member with the path extended by this property,
				// so member column names that include the owner name are recomputed.
				if (entityProperty.IsComplexType)
				{
					if (changedAttribute == "Type")
						AddComplexTypePropertyMapping(entityProperty, kvp.Value, kvp.Key);
					else if (changedAttribute == "Name")
					{
						List<EntityProperty> clonedList = new List<EntityProperty>();
						if (parentProperties != null)
							clonedList.AddRange(parentProperties);
						clonedList.Add(entityProperty);

						foreach (EntityProperty p in ((EntityComplexType)entityProperty.Type).Properties)
							ModifyPropertyMapping(p, "Name", p.Name, clonedList);
					}
				}
				else
				{
					// The column is matched by property and by the same parent path, so two uses
					// of one complex type in one class (for example two address properties) keep
					// separate columns. If no mapped column is found, a new column is created
					// instead of modified.
					ColumnMapping columnMapping = kvp.Key.ColumnMappings.FirstOrDefault(c => c.Property == entityProperty && PropertyMappingKey.PathEquals(c.ParentProperties, kvp.Value));
					if (columnMapping != null && columnMapping.Column != null)
					{
						string ownerPropery = "";
						if (entityProperty.IsComplexParent && kvp.Value.Count > 0)
							ownerPropery = kvp.Value[0].Name;
						CreateOrModifyColumn(entityProperty, (StorageColumn)columnMapping.Column, changedAttribute, ownerPropery);
					}
					else
						AddComplexTypePropertyMapping(entityProperty, kvp.Value, kvp.Key);
				}
			}
		}

		/// <summary>
		/// Primary key and complex type member columns are named through settings rules; other
		/// columns use the property name as it is. For a member, ownerProperty is the first
		/// property on the path, which is the one declared on the class.
		/// </summary>
		private string GetColumnName(Property property, string ownerProperty)
		{
			string columnName = property.Name;
			if (property.PrimaryKey)
				columnName = Model.Settings.ModelFirstSettings.GetPrimaryKeyColumnName(property.Name, property.ParentClass.Name);
			else if (property.IsComplexParent)
				columnName = Model.Settings.ModelFirstSettings.GetComplexTypePropertyColumnName(property.Name, property.ParentClass.Name, ownerProperty);

			return columnName;
		}

		/// <summary>
		/// For a non-member property, its column is removed from the parent class's mapping and
		/// from each directly derived class's mapping, since derived tables can hold columns for
		/// inherited properties.
		/// </summary>
		public override void RemovePropertyMapping(Property property)
		{
			if (!property.IsComplexParent)
			{
				List<EntityClassMapping> classMappings = new List<EntityClassMapping>();
				EntityClassMapping classMapping = ((EntityClass)property.ParentClass).ClassMapping;
				classMappings.Add(classMapping);
				foreach (EntityInheritance inheritance in ((EntityClass)property.ParentClass).DerivedInheritances)
					classMappings.Add(((EntityClass)inheritance.DerivedClass).ClassMapping);

				foreach (EntityClassMapping cMapping in classMappings)
					RemovePropertyMapping((EntityProperty)property, cMapping);
			}
			else
				RemovePropertyMapping((EntityProperty)property, null);
		}

		/// <summary>
		/// A column still used by another mapped object is kept and only this class's column
		/// mapping to it is dropped; a column left with no users is removed from its table. For a
		/// complex type member, every class's table is searched for the member's own column and for
		/// every column whose path goes through it.
		/// </summary>
		private void RemovePropertyMapping(EntityProperty entityProperty, EntityClassMapping classMapping)
		{
			if (!entityProperty.IsComplexParent)
			{
				List<StorageColumn> removedcolumns = new List<StorageColumn>();
				StorageColumn column = entityProperty.GetStorageColumn(classMapping);
				if (column != null)
					removedcolumns.Add(column);
				removedcolumns.AddRange(EntityFrameworkActionProvider.GetComplexTypePropertyMappedStorageColumns(entityProperty, classMapping));

				foreach (StorageColumn c in removedcolumns)
				{
					List<ModelObjectBase> objs = Model.GetStorageColumnMappedObjects(c);
					if (objs.Contains(classMapping.MappingClass))
						objs.Remove(classMapping.MappingClass);

					if (objs.Count == 0)
						c.Parent.RemoveColumn(c, false);
					else
						classMapping.RemoveColumnMapping(c);
				}
			}
			else
			{
				foreach (Class mappingClass in entityProperty.ParentClass.Model.Classes)
				{
					foreach (EntityTableMapping tableMapping in ((EntityClass)mappingClass).ClassMapping.TableMappings)
					{
						ColumnMapping currentColumnMapping = tableMapping.ColumnMappings.FirstOrDefault(c => c.Property != null && c.Property == entityProperty);
						if (currentColumnMapping != null)
							((StorageColumn)currentColumnMapping.Column).Parent.RemoveColumn((StorageColumn)currentColumnMapping.Column, false);

						foreach (ColumnMapping derivedCM in tableMapping.ColumnMappings.Where(c => c.ParentProperties.Contains(entityProperty)).ToList())
						{
							((StorageColumn)derivedCM.Column).Parent.RemoveColumn((StorageColumn)derivedCM.Column, false);
						}
					}
				}
			}
		}

		/// <summary>
		/// Many-to-many associations get a link table; all other multiplicity pairs get a foreign
		/// key relation between the two tables.
		/// </summary>
		public override void AddAssociationMapping(Association association)
		{
			if (association.Parent.Multiplicity == Multiplicity.Many && association.Child.Multiplicity == Multiplicity.Many)
				AddManyToManyAssociationMapping(association);
			else
				AddSimpleAssociationMapping(association);
		}

		/// <summary>
		/// Only DeleteCascaded is applied to storage here: the matching relation's delete action
		/// becomes Cascade or None. Other association attributes change nothing in storage.
		/// </summary>
		public override void ModifyAssociationMapping(Association association, string changedAttribute, object oldValue)
		{
			if (changedAttribute == "DeleteCascaded")
			{
				StorageRelation storageRelation = GetMappedStorageRelation((EntityAssociation)association);
				if (storageRelation != null)
					storageRelation.DeleteAction = ((EntityAssociation)association).DeleteCascaded ? ChangeAction.Cascade : ChangeAction.None;
			}
		}

		public override void RemoveAssociationMapping(Association association)
		{
			if (association.Parent.Multiplicity == Multiplicity.Many && association.Child.Multiplicity == Multiplicity.Many)
				RemoveManyToManyAssociationMapping((EntityAssociation)association);
			else
				RemoveSimpleAssociationMapping((EntityAssociation)association);
		}

		/// <summary>
		/// Reacts to one end of an association changing its multiplicity, its class or its
		/// properties, reusing the association add and remove paths where the storage shape changes
		/// completely.
		/// </summary>
		public override void ModifyRelationPropertyMapping(RelationProperty relationProperty, string changedAttribute, object oldValue)
		{
			EntityAssociation association = (EntityAssociation)relationProperty.Association;

			if (changedAttribute == "Multiplicity")
			{
				Multiplicity newRelationMultiplicity = relationProperty.Multiplicity;
				Multiplicity oldRelationMultiplicity = (Multiplicity)oldValue;

				// Moving to or from Many changes the storage shape (foreign key versus link
				// table), so the old mapping is removed and the association mapped again from
				// scratch.
				if (oldRelationMultiplicity != Multiplicity.Many && newRelationMultiplicity == Multiplicity.Many ||
					oldRelationMultiplicity == Multiplicity.Many && newRelationMultiplicity != Multiplicity.Many)
				{
					// The old mapping counts as many-to-many when this end used to be Many and the
					// other end is Many now, since the other end did not change.
					if (oldRelationMultiplicity == Multiplicity.Many && relationProperty.OppositeRelationProperty.Multiplicity == Multiplicity.Many)
						RemoveManyToManyAssociationMapping(association);
					else
						RemoveSimpleAssociationMapping(association);
					AddAssociationMapping(relationProperty.Association);
					return;
				}

				StorageRelation storageRelation = GetMappedStorageRelation(association);
				if (storageRelation != null)
				{
					// Picks the storage role on the same side as the relation property that
					// changed.
					StorageRole storageRole = relationProperty.Association.Parent == relationProperty ? storageRelation.Parent : storageRelation.Child;
					storageRole.Multiplicity = newRelationMultiplicity;

					if (newRelationMultiplicity == Multiplicity.ZeroOrOne)
					{
						// Going from One to ZeroOrOne without a referential constraint replaces
						// the association's conditions with one IsNotNull condition per foreign
						// key column on the opposite role.
						if (oldRelationMultiplicity == Multiplicity.One && !association.IsReferentialConstraintExist)
						{
							association.AssociationMapping.Conditions.Clear();
							foreach (StorageColumn storageColumn in storageRole.OppositeRole.Columns)
							{
								var newCondition = new ConditionMapping();
								newCondition.Column = storageColumn;
								newCondition.ConditionType = MappingConditionType.IsNotNull;
								association.AssociationMapping.Conditions.Add(newCondition);
							}
						}
					}
					else if (newRelationMultiplicity == Multiplicity.One)
					{
						// Going back from ZeroOrOne to One drops those conditions, since the
						// foreign key columns become non-nullable below.
						if (oldRelationMultiplicity == Multiplicity.ZeroOrOne)
							association.AssociationMapping.Conditions.Clear();
					}

					// For single-valued ends, nullability of each foreign key column, and of the
					// class property mapped to it if any, follows the new multiplicity: nullable
					// only for ZeroOrOne.
					if (newRelationMultiplicity == Multiplicity.One || newRelationMultiplicity == Multiplicity.ZeroOrOne)
					{
						foreach (StorageColumn storageColumn in storageRole.OppositeRole.Columns)
						{
							storageColumn.Nullable = newRelationMultiplicity == Multiplicity.ZeroOrOne;
							Property pForeignKey = ((EntityClass)relationProperty.ParentClass).FindPropertyForColumn(storageColumn);
							if (pForeignKey != null)
								pForeignKey.Nullable = newRelationMultiplicity == Multiplicity.ZeroOrOne;
						}
					}
				}
			}
			else if (changedAttribute == "RelationClass" || changedAttribute == "RelationClassForUndo")
			{
				// For a simple association the old relation is looked up with the previous class
				// (oldValue) on the changed end and the current class on the other end, since the
				// current classes no longer match the stored relation. The mapping is then
				// rebuilt.
				if (relationProperty.Association.Parent.Multiplicity == Multiplicity.Many && relationProperty.Association.Child.Multiplicity == Multiplicity.Many)
					RemoveManyToManyAssociationMapping(association);
				else
					RemoveSimpleAssociationMapping(association, (EntityClass)(relationProperty.Association.Parent == relationProperty ? oldValue : relationProperty.Association.Parent.RelationClass), (EntityClass)(relationProperty.Association.Child == relationProperty ? oldValue : relationProperty.Association.Child.RelationClass));
				AddAssociationMapping(relationProperty.Association);
				return;
			}
			else if (changedAttribute == "Properties")
			{
				// A change of the constraint properties rebuilds the relation's columns in place
				// when a matching relation exists.
				StorageRelation relation = GetMappedStorageRelation(association);
				if (relation != null)
					ModifyAssociationMapping(association, relation);
			}
		}

		/// <summary>
		/// Rewrites storage when a class becomes derived from another, following the inheritance
		/// type: TPH moves the derived table's columns into the base table, TPT adds key columns
		/// and a relation to the base table, TPC copies base property columns into the derived
		/// table. Nothing happens when the derived class has no table.
		/// </summary>
		public override void AddInheritanceMapping(Inheritance inheritance)
		{
			EntityClass baseClass = (EntityClass)inheritance.BaseClass;
			EntityTableMapping baseTableMapping = baseClass.ClassMapping.GetDefaultTableMapping();
			EntityClass derviedClass = (EntityClass)inheritance.DerivedClass;
			EntityTableMapping derivedTableMapping = derviedClass.ClassMapping.GetDefaultTableMapping();
			if (derivedTableMapping == null)
				return;

			switch (inheritance.Type)
			{
				case InheritanceType.TPH:
					{
						// The classes already share one table, so there is nothing to merge.
						if (baseTableMapping != null && baseTableMapping.StorageEntity == derivedTableMapping.StorageEntity)
							return;

						StorageEntity baseStorageEntity = null;
						EntityTableMapping baseMapping = null;
						EntityTableMapping newDerivedBaseTable = null;
						if (baseClass.IsAbstract)
						{
							// An abstract base has no table of its own. If it has other derived
							// classes, the first sibling with a table supplies the shared storage
							// entity, and the new mapping copies that sibling's column mappings
							// except those for the sibling's own properties, leaving the inherited
							// ones.
							if (baseClass.DerivedClasses.Count > 1)
							{
								foreach (EntityClass bc in baseClass.DerivedClasses.OfType<EntityClass>())
								{
									if (bc != derviedClass)
									{
										baseMapping = bc.ClassMapping.GetDefaultTableMapping();
										if (baseMapping != null)
										{
											baseStorageEntity = baseMapping.StorageEntity;
											newDerivedBaseTable = new EntityTableMapping(derviedClass, baseStorageEntity);
											foreach (ColumnMapping columnMapping in baseMapping.ColumnMappings)
											{
												if (columnMapping.Property.ParentClass != bc)
												{
													var cMapping = new ColumnMapping(columnMapping.Column, (EntityProperty)columnMapping.Property);
													newDerivedBaseTable.ColumnMappings.Add(cMapping);
												}
											}

											break;
										}
									}
								}
							}
							else
							{
								// The only derived class of an abstract base: a table is built for
								// the base, added to the storage model, then detached from the
								// base's TableMappings so the base stays unmapped. The derived
								// class's inherited properties are mapped into it.
								newDerivedBaseTable = CreateTableMapping(baseClass);
								if (newDerivedBaseTable.StorageEntity != null)
									_storageModel.AddEntity(newDerivedBaseTable.StorageEntity);
								baseStorageEntity = newDerivedBaseTable.StorageEntity;
								baseClass.ClassMapping.TableMappings.Remove(newDerivedBaseTable);
								foreach (Property property in derviedClass.BaseProperties)
									AddPropertyMapping((EntityProperty)property, newDerivedBaseTable);
							}
						}
						else
						{
							if (baseTableMapping == null)
								return;
							baseStorageEntity = baseTableMapping.StorageEntity;
							newDerivedBaseTable = new EntityTableMapping(derviedClass, baseStorageEntity);
						}

						// Each column of the derived table moves into the shared base entity, and
						// a new mapping for the derived class points to the moved column.
						foreach (ColumnMapping columnMapping in derivedTableMapping.ColumnMappings.ToList())
						{
							StorageColumn cc = (StorageColumn)columnMapping.Target;
							derivedTableMapping.StorageEntity.RemoveColumn(cc, false);
							baseStorageEntity.AddColumn(cc);

							var cMapping = new ColumnMapping(cc, (EntityProperty)columnMapping.Property);
							newDerivedBaseTable.ColumnMappings.Add(cMapping);

						}

						// Conditions of a derived mapping already on the shared entity whose
						// columns belong to that entity are moved onto the new mapping.
						var newDerivedTableMapping = derviedClass.ClassMapping.TableMappings.Cast<EntityTableMapping>().FirstOrDefault(t => t.StorageEntity == newDerivedBaseTable.StorageEntity);
						if (newDerivedTableMapping != null)
						{
							foreach (ConditionMapping cm in newDerivedTableMapping.Conditions.ToList())
							{
								if (baseStorageEntity.Columns.Contains(cm.Column))
								{
									newDerivedBaseTable.Conditions.Add(cm);
									newDerivedTableMapping.Conditions.Remove(cm);
								}
							}
						}


						// The derived table is removed and the derived class keeps exactly one
						// table mapping, the one onto the shared entity.
						_storageModel.RemoveEntity(derivedTableMapping.StorageEntity, false);
						derviedClass.ClassMapping.TableMappings.Clear();
						derviedClass.ClassMapping.TableMappings.Add(newDerivedBaseTable);
						break;
					}
				case InheritanceType.TPT:
					{
						if (baseTableMapping == null)
							return;

						// Each base key column gets a matching key column in the derived table,
						// named by the TPT rule from the key property name or the column name.
						// Reverse order plus insert at index 0 keeps the base order: keys [A, B]
						// are inserted as B then A, giving [A, B, ...].
						foreach (StorageColumn column in baseTableMapping.StorageEntity.Columns.Where(c => c.PrimaryKey).OfType<StorageColumn>().Reverse())
						{
							Property property = baseClass.ClassMapping.FindProperty(column);
							var columnName = property != null ? property.Name : column.Name;
							StorageColumn newColumn = new StorageColumn() { Name = NamesValidator.GetValidName(Model.Settings.ModelFirstSettings.GetTPTPrimaryKeyColumnName(columnName, baseClass.Name, derviedClass.Name), Model.Settings.ModelFirstSettings.DbObjectMemberRules), PrimaryKey = column.PrimaryKey, DataType = column.DataType, Parent = derivedTableMapping.StorageEntity };
							if (property != null)
								derivedTableMapping.ColumnMappings.Add(new ColumnMapping(newColumn, (EntityProperty)property));
							derivedTableMapping.StorageEntity.Columns.Insert(0, newColumn);
						}

						// The derived table becomes the child (ZeroOrOne) and the base table the
						// parent (One) of a relation joining their key columns.
						CreateStorageRelation(derivedTableMapping.StorageEntity, baseTableMapping.StorageEntity, Multiplicity.ZeroOrOne, Multiplicity.One,
							derivedTableMapping.StorageEntity.Columns.Where(c => c.PrimaryKey).OfType<StorageColumn>().ToList(),
							baseTableMapping.StorageEntity.Columns.Where(c => c.PrimaryKey).OfType<StorageColumn>().ToList());
						break;
					}
				case InheritanceType.TPC:
					{
						// The derived table receives columns for all inherited properties.
						TableMapping newBaseTableMapping = derviedClass.ClassMapping.GetDefaultTableMapping();
						if (newBaseTableMapping == null)
							return;
						StorageEntity newStorageEntity = (StorageEntity)newBaseTableMapping.Table;
						int initialColumnsCounter = newStorageEntity.Columns.Count;
						foreach (Property property in derviedClass.BaseProperties)
							AddPropertyMapping((EntityProperty)property, newBaseTableMapping);
						// When columns were added, the first initialColumnsCounter columns are
						// moved to the end one by one. If derived [X, Y] had Id appended, giving
						// [X, Y, Id], moving X and then Y gives [Id, X, Y], putting the base
						// columns first.
						if (initialColumnsCounter < newStorageEntity.Columns.Count)
						{
							for (int i = 0; i < initialColumnsCounter; i++)
							{
								EntityDeveloper.Storage.StorageColumnBase column = newStorageEntity.Columns[0];
								newStorageEntity.Columns.RemoveAt(0);
								newStorageEntity.Columns.Add(column);
							}
						}
						break;
					}
			}
		}

		/// <summary>
		/// Builds a string discriminator column for a TPH table, with type and facets from the
		/// manifest provider and a name from the TPH discriminator rule made unique within se.
		/// Parent is set, but the column is not added to se's Columns here.
		/// </summary>
		internal StorageColumn CreateDiscriminatorColumn(StorageEntity se, string className)
		{
			ServerDataTypeInfo TypeInfo = new ServerDataTypeInfo();
			string dataType = ManifestProvider.GetSSDLTypeName(EntityDataType.String, ref TypeInfo);

			StorageColumn discriminatorColumn = new StorageColumn
			{
				PrimaryKey = false,
				EntityDataType = EntityDataType.String,
				DataType = dataType,
				Parent = se
			};
			discriminatorColumn.Name = StorageNames.CreateUniqueColumnName(se, NamesValidator.GetValidName(Model.Settings.ModelFirstSettings.GetTPHDiscriminatorColumnName(className), Model.Settings.ModelFirstSettings.DbObjectMemberRules));
			discriminatorColumn.Scale = TypeInfo.Scale;
			discriminatorColumn.Precision = TypeInfo.Precision;
			discriminatorColumn.MaxLength = TypeInfo.MaxLength;
			discriminatorColumn.Unicode = TypeInfo.IsUnicode;
			discriminatorColumn.FixedLength = TypeInfo.IsFixedLength;
			return discriminatorColumn;
		}

		/// <summary>
		/// A type change rebuilds storage for every inheritance under the same base, first removing
		/// each with the old type and then adding it again under its current type.
		/// </summary>
		public override void ModifyInheritanceMapping(Inheritance inheritance, string changedAttribue, object oldValue)
		{
			if (changedAttribue == "Type")
			{
				foreach (Inheritance previousInheritance in inheritance.BaseClass.DerivedInheritances)
					RemoveInheritanceMapping(previousInheritance.BaseClass, previousInheritance.DerivedClass, (InheritanceType)oldValue);

				foreach (Inheritance newInheritance in inheritance.BaseClass.DerivedInheritances)
					AddInheritanceMapping(newInheritance);
			}

			base.ModifyInheritanceMapping(inheritance, changedAttribue, oldValue);
		}

		/// <summary>
		/// Undoes the storage shape that AddInheritanceMapping built for the given type. Nothing
		/// happens when the derived class has no table.
		/// </summary>
		public override void RemoveInheritanceMapping(Class baseClass, Class derviedClass, InheritanceType inheritanceType)
		{
			EntityClass entityBaseClass = (EntityClass)baseClass;
			EntityTableMapping baseTableMapping = entityBaseClass.ClassMapping.GetDefaultTableMapping();
			StorageEntity baseStorageEntity = null;
			if (baseTableMapping != null)
				baseStorageEntity = baseTableMapping.StorageEntity;

			EntityClass entityDerviedClass = (EntityClass)derviedClass;
			EntityTableMapping derviedTableMapping = entityDerviedClass.ClassMapping.GetDefaultTableMapping();
			if (derviedTableMapping == null)
				return;
			StorageEntity derviedStorageEntity = derviedTableMapping.StorageEntity;

			switch (inheritanceType)
			{
				case InheritanceType.TPH:
					// TPH: the derived class gets its own new table, and it must exist before
					// columns are moved into it. This call replaces the class's table mappings
					// with the new one, though the old mapping stays in derviedTableMapping.
					EntityTableMapping newTableMapping = CreateTableMapping(entityDerviedClass);
					if (baseClass.InheritanceModifier == ClassInheritanceModifier.Abstract)
					{
						// An abstract base with no table takes over the old shared storage entity,
						// along with the column mappings for properties it declares itself.
						if (baseClass.InheritanceType != InheritanceType.TPH || Model.Inheritances.Count(b => b.BaseClass == baseClass) == 0)
						{
							if (baseTableMapping == null)
							{
								baseTableMapping = CreateTableMapping(entityBaseClass, derviedTableMapping.StorageEntity);
								foreach (var columnMapping in derviedTableMapping.ColumnMappings.ToList())
								{
									if (columnMapping.Property.ParentClass == baseClass)
									{
										var cMapping = new ColumnMapping(columnMapping.Column, (EntityProperty)columnMapping.Property);
										baseTableMapping.ColumnMappings.Add(cMapping);
										derviedTableMapping.ColumnMappings.Remove(columnMapping);
									}
								}
							}
						}
					}

					// Columns of properties declared on the derived class move from the shared
					// table into its new table; the rest stay behind.
					foreach (var columnMapping in derviedTableMapping.ColumnMappings.ToList())
					{
						if (columnMapping.Property != null && derviedClass.Properties.Contains(columnMapping.Property))
						{
							StorageColumn cc = (StorageColumn)columnMapping.Target;
							derviedTableMapping.StorageEntity.RemoveColumn(cc, false);
							newTableMapping.StorageEntity.AddColumn(cc);

							var cMapping = new ColumnMapping(cc, (EntityProperty)columnMapping.Property);
							newTableMapping.ColumnMappings.Add(cMapping);
						}
					}
					_storageModel.AddEntity(newTableMapping.StorageEntity);
					break;

				case InheritanceType.TPT:
					if (baseTableMapping == null || baseTableMapping.StorageEntity == null || derviedStorageEntity == null)
						return;
					// TPT: the relation is matched by its two tables and by key column counts
					// equal to each table's key count. Its child columns, the key columns added
					// for TPT, are read before the relation is removed and then dropped from the
					// derived table.
					StorageRelation storageRelation = _storageModel.Relations.OfType<StorageRelation>().Where(r => r.Parent.RelationTable == baseStorageEntity && r.Child.RelationTable == derviedStorageEntity &&
						r.Parent.Columns.Count(c => c.PrimaryKey) == baseStorageEntity.Columns.Count(c => c.PrimaryKey) &&
						r.Child.Columns.Count(c => c.PrimaryKey) == derviedStorageEntity.Columns.Count(c => c.PrimaryKey)).FirstOrDefault();
					if (storageRelation != null)
					{
						List<StorageColumn> childStorageColumns = storageRelation.Child.Columns.ToList();
						_storageModel.RemoveRelation(storageRelation, false);
						foreach (StorageColumn childStorageColumn in childStorageColumns)
							derviedStorageEntity.RemoveColumn(childStorageColumn, false);
					}
					break;

				case InheritanceType.TPC:
					// TPC: the inherited columns leave the derived table. A base with no table and
					// no remaining derived classes is mapped again as an ordinary class.
					foreach (EntityProperty property in baseClass.Properties)
						RemovePropertyMapping(property, entityDerviedClass.ClassMapping);

					if (entityBaseClass.ClassMapping.TableMappings.Count == 0 && entityBaseClass.DerivedClasses.Count == 0)
						AddClassMapping(entityBaseClass);
					break;
			}
		}

		#region ModelMapper  Overrides

		/// <summary>
		/// Hides the base Model with the context model type, so settings and the storage model can
		/// be reached without casts.
		/// </summary>
		public new EntityContextModel Model
		{
			get
			{
				return (EntityContextModel)base.Model;
			}
		}

		/// <summary>
		/// Relations are removed before entities, so no relation is left pointing at a removed
		/// table.
		/// </summary>
		protected override void RemoveModelMapping()
		{
			foreach (StorageRelation storageRelation in _storageModel.Relations.ToList())
				_storageModel.RemoveRelation(storageRelation, false);

			foreach (StorageEntity storageEntity in _storageModel.Entities.ToList())
				_storageModel.RemoveEntity(storageEntity, false);
		}

		#endregion

		#region Complex Type Mapping Methods

		/// <summary>
		/// Builds the list of (table mapping, path) pairs for one complex type member. Each class
		/// with a table that has properties of the member's complex type gives one pair per such
		/// property, with that property put in front of the path. Complex types that contain this
		/// complex type are followed upward by recursion, putting the containing property in front.
		/// </summary>
		private void AddComplexTypePropertyMapping(EntityProperty entityProperty, List<EntityProperty> parentProperties, List<KeyValuePair<TableMapping, List<EntityProperty>>> tableMappings)
		{
			foreach (EntityClass cls in Model.Classes.Where(c => c.Properties.FirstOrDefault(p => p.Type == entityProperty.ParentClass) != null))
			{
				TableMapping tableMapping = cls.ClassMapping.GetDefaultTableMapping();
				if (tableMapping != null)
				{
					foreach (EntityProperty property in cls.Properties.Where(p => p.Type == entityProperty.ParentClass))
					{
						List<EntityProperty> list = new List<EntityProperty>(parentProperties);
						list.Insert(0, property);
						tableMappings.Add(new KeyValuePair<TableMapping, List<EntityProperty>>(tableMapping, list));
					}
				}
			}

			foreach (ComplexType complexType in Model.ComplexTypes.Where(c => c.Properties.FirstOrDefault(p => p.Type == entityProperty.ParentClass) != null))
			{
				EntityProperty property = (EntityProperty)complexType.Properties.FirstOrDefault(p => p.Type == entityProperty.ParentClass);
				List<EntityProperty> list = new List<EntityProperty>(parentProperties);
				list.Insert(0, property);
				AddComplexTypePropertyMapping(property, list, tableMappings);
			}
		}

		/// <summary>
		/// A many-to-many association owns its link table, so dropping that table removes its
		/// storage.
		/// </summary>
		private void RemoveManyToManyAssociationMapping(EntityAssociation association)
		{
			StorageEntity mappingEntity = association.AssociationMapping.MappingEntity;
			if (mappingEntity != null)
				_storageModel.RemoveEntity(mappingEntity, false);
		}

		private void RemoveSimpleAssociationMapping(EntityAssociation association)
		{
			RemoveSimpleAssociationMapping(association, (EntityClass)association.Parent.RelationClass, (EntityClass)association.Child.RelationClass);
		}

		/// <summary>
		/// The relation is removed only if no other association still maps to it. In that case the
		/// foreign key columns no longer used elsewhere are gathered and removed after the
		/// relation.
		/// </summary>
		private void RemoveSimpleAssociationMapping(EntityAssociation association, EntityClass parentClass, EntityClass childClass)
		{
			StorageRelation storageRelation = GetStorageRelation(association, parentClass, childClass);
			if (storageRelation != null)
			{
				List<EntityAssociation> storageRelationMappignObjecst = Model.GetStorageRelationMappedObjects(storageRelation);
				if (storageRelationMappignObjecst.Contains(association))
					storageRelationMappignObjecst.Remove(association);

				if (storageRelationMappignObjecst.Count == 0)
				{
					var fkColumns = new List<StorageColumn>();
					// Without a referential constraint, the candidates are the columns in the
					// association mapping's parent column mappings that no other object maps.
					if (!association.IsReferentialConstraintExist && association.AssociationMapping.MappingEntity != null)
					{
						foreach (var columnMapping in association.AssociationMapping.Parent.ColumnMappings.Where(c => c.Column != null))
						{
							List<ModelObjectBase> columnMappignObjecst = Model.GetStorageColumnMappedObjects((StorageColumn)columnMapping.Column);
							if (columnMappignObjecst.Contains(association))
								columnMappignObjecst.Remove(association);

							if (columnMappignObjecst.Count == 0)
								fkColumns.Add((StorageColumn)columnMapping.Column);
						}
					}
					else if (Model.Settings.EntityFrameworkVersion != EntityFrameworkVersion.Version1 && Model.Settings.IncludeForeignKeysInModel)
					{
						foreach (EntityProperty property in association.Child.Properties.Where(p => !p.PrimaryKey).ToList())
						{
							StorageColumn column = property.GetStorageColumn(((EntityClass)property.ParentClass).ClassMapping);
							if (column != null)
								fkColumns.Add(column);
							property.ParentClass.RemoveProperty(property);
						}
					}

					_storageModel.RemoveRelation(storageRelation, false);
					foreach (StorageColumn column in fkColumns)
						column.Parent.RemoveColumn(column, false);
				}
			}
		}

		/// <summary>
		/// Classes with a query view get no table and null is returned; otherwise a new table is
		/// named and documented from the class and becomes the class's only table mapping.
		/// </summary>
		private EntityTableMapping CreateTableMapping(EntityClass c)
		{
			EntityTableMapping tableMapping = null;

			if (String.IsNullOrEmpty(c.ClassMapping.QueryView))
			{
				var se = new StorageEntity();
				CreateOrModifyEntity(c, se, null);
				tableMapping = CreateTableMapping(c, se);
			}

			return tableMapping;
		}

		/// <summary>
		/// Clearing TableMappings first means the class ends up with exactly this one mapping.
		/// </summary>
		private EntityTableMapping CreateTableMapping(EntityClass c, StorageEntity se)
		{
			EntityTableMapping tableMapping = null;
			tableMapping = new EntityTableMapping(c, se);
			c.ClassMapping.TableMappings.Clear();
			c.ClassMapping.TableMappings.Add(tableMapping);

			return tableMapping;
		}

		/// <summary>
		/// An empty changedAttribute means creation and sets every field; otherwise only fields
		/// tied to the changed attribute are updated.
		/// </summary>
		private void CreateOrModifyEntity(EntityClass c, StorageEntity se, string changedAttribute)
		{
			bool isCreatetion = se == null || String.IsNullOrEmpty(changedAttribute);
			if (isCreatetion)
			{
				se.Type = StorageEntityType.Table;
				se.StorageModel = _storageModel;
			}

			if (isCreatetion || changedAttribute == "Name")
			{
				// Source keeps the rule-derived name, while Name has periods removed and is made
				// unique in the storage model. Schema is set only at creation and only when
				// PreserveSchemaName is on.
				string tableName = GetDbObjectName(c.Name, Model.Settings.ModelFirstSettings.DbObjectRules);
				se.Name = StorageNames.CreateUniqueEntityName(_storageModel, tableName.Replace(".", ""));
				se.Source = tableName;
				if (isCreatetion && Model.Settings.PreserveSchemaName)
					se.Schema = CurrentSchema;

				// Renaming the table can also rename key columns whose rule uses the entity name.
				UpdateUnmappedPrimaryKeyColumn(c, se);
			}

			if (isCreatetion || changedAttribute == "LongDescription")
				se.Documentation.LongDescription = c.Documentation.LongDescription;
			if (isCreatetion || changedAttribute == "Summary")
				se.Documentation.Summary = c.Documentation.Summary;
		}

		/// <summary>
		/// Renames key columns only when the primary key rule contains the entity name token, so
		/// the column names follow the class name. On a clash a counter is appended: with base name
		/// OrderId taken, it tries OrderId1, then OrderId2.
		/// </summary>
		private void UpdateUnmappedPrimaryKeyColumn(EntityClass c, StorageEntity se)
		{
			foreach (StorageColumn pkColumn in se.Columns.Where(cl => cl.PrimaryKey).ToList())
			{
				if (Model.Settings.ModelFirstSettings.PrimaryKeyColumnRule.Contains("%entity name%"))
				{
					Property property = c.FindPropertyForColumn(pkColumn);
					if (property != null)
					{
						String baseColumnName = Model.Settings.ModelFirstSettings.GetPrimaryKeyColumnName(property.Name, property.ParentClass.Name);
						String columnName = baseColumnName;
						int i = 1;
						while (pkColumn.Parent.Columns.Any(col => col != pkColumn && col.Name == columnName))
						{
							columnName = baseColumnName + i;
							i++;
						}
						pkColumn.Name = columnName;
					}
				}
			}
		}

		private EntityTableMapping GetDefaultTableMapping(EntityClass c)
		{
			return c.ClassMapping.GetDefaultTableMapping();
		}

		/// <summary>
		/// Finds the storage relation for the association using its current parent and child
		/// classes.
		/// </summary>
		public static StorageRelation GetMappedStorageRelation(EntityAssociation association)
		{
			return GetStorageRelation(association, (EntityClass)association.Parent.RelationClass, (EntityClass)association.Child.RelationClass);
		}

		/// <summary>
		/// Returns the column directly mapped to a property plus, for a complex-typed property, the
		/// columns of its members in the parent class mapping. A complex type member returns an
		/// empty list.
		/// </summary>
		public static List<StorageColumn> GetMappedStorageColumns(EntityProperty property)
		{
			List<StorageColumn> columns = new List<StorageColumn>();
			if (!property.IsComplexParent)
			{
				StorageColumn column = property.GetStorageColumn(((EntityClass)property.ParentClass).ClassMapping);
				if (column != null)
					columns.Add(column);

				if (property.IsComplexType)
					columns.AddRange(EntityFrameworkActionProvider.GetComplexTypePropertyMappedStorageColumns(property, ((EntityClass)property.ParentClass).ClassMapping));
			}
			return columns;
		}

		/// <summary>
		/// The two tables are picked from the classes, with a TPC case where one class derives from
		/// the other using the derived class's own table. A relation matches when its tables line
		/// up and its column sets equal the constraint properties' columns, or, without a
		/// constraint, the association mapping's columns. The result is null if no match or no
		/// storage model exists.
		/// </summary>
		private static StorageRelation GetStorageRelation(EntityAssociation association, EntityClass parentClass, EntityClass childClass)
		{
			EntityStorageModel storageModel = ((EntityContextModel)association.Model).StorageModel;
			if (storageModel == null)
				return null;

			StorageEntity childStorageEntity = null;
			if (childClass.BaseInheritance != null && childClass.BaseInheritance.Type == InheritanceType.TPC && childClass.BaseInheritance.BaseClass == parentClass)
				childStorageEntity = childClass.ClassMapping.GetDefaultStorageEntity();
			else
				childStorageEntity = parentClass.ClassMapping.GetDefaultStorageEntity();

			StorageEntity parenStorageEntity = null;
			if (parentClass.BaseInheritance != null && parentClass.BaseInheritance.Type == InheritanceType.TPC && parentClass.BaseInheritance.BaseClass == childClass)
				parenStorageEntity = parentClass.ClassMapping.GetDefaultStorageEntity();
			else
				parenStorageEntity = childClass.ClassMapping.GetDefaultStorageEntity();

			if (childStorageEntity == null || parenStorageEntity == null)
				return null;

			foreach (var relation in storageModel.Relations)
			{
				var storageRelation = (StorageRelation)relation;
				if (association.IsReferentialConstraintExist)
				{
					if (storageRelation.Parent.Columns.Count == association.Parent.Properties.Count &&
						storageRelation.Child.Columns.Count == association.Child.Properties.Count &&
						childStorageEntity == storageRelation.Parent.RelationTable &&
						parenStorageEntity == storageRelation.Child.RelationTable &&
						association.Parent.Properties.All(property => storageRelation.Parent.Columns.Contains(association.Parent.FindStorageColumn((EntityProperty)property))) &&
						association.Child.Properties.All(property => storageRelation.Child.Columns.Contains(association.Child.FindStorageColumn((EntityProperty)property))))
					{
						return storageRelation;
					}
				}
				else
				{
					if (association.AssociationMapping.MappingEntity == storageRelation.Child.RelationTable &&
						childStorageEntity == storageRelation.Parent.RelationTable &&
						parenStorageEntity == storageRelation.Child.RelationTable &&
						association.AssociationMapping.Parent.ColumnMappings.Count == storageRelation.Child.Columns.Count &&
						storageRelation.Child.Columns.All(c => association.AssociationMapping.Parent.ColumnMappings.FirstOrDefault(m => m.Column == c) != null))
					{
						return storageRelation;
					}
				}
			}
			return null;
		}

		#endregion

		#region Mapping

		/// <summary>
		/// Creates one column per scalar property at the end of a path and maps it with that path.
		/// A complex-typed property is flattened by recursing into its members with itself added to
		/// the path; each member gets its own copy of the list.
		/// </summary>
		private void AddComplexTypePropertyMapping(EntityProperty entityProperty, List<EntityProperty> parentProperties, TableMapping tableMapping)
		{
			if (!entityProperty.IsComplexType)
			{
				StorageColumn column = new StorageColumn();
				column.Parent = (StorageEntity)tableMapping.Table;
				string ownerPropery = "";
				if (entityProperty.IsComplexParent && parentProperties.Count > 0)
					ownerPropery = parentProperties[0].Name;
				CreateOrModifyColumn(entityProperty, column, null, ownerPropery);

				// Works out where the column goes so table order follows property order, counting
				// complex properties as all their flattened columns. For a plain property, class
				// [Id, Address(3 members), Name] puts Name at 1+3 = 4.
				int columnId = entityProperty.ParentClass.Properties.IndexOf(entityProperty);

				// For a member, the column index is its place inside the complex type plus the
				// flattened column count of the properties before each path property in its own
				// class. Street at index 0 in Address, with Address after Id, gives 0 + 1 = 1.
				if (entityProperty.IsComplexParent)
				{
					var count = 0;
					foreach (EntityProperty parentProperty in parentProperties)
					{
						var index = parentProperty.ParentClass.Properties.IndexOf(parentProperty);
						if (index != -1)
							count = count + ComplexTypeColumnsCount(parentProperty.ParentClass.Properties.Where(p => parentProperty.ParentClass.Properties.IndexOf(p) < index).ToList());
					}
					columnId = columnId + count;
				}
				else if (tableMapping.MappingClass.Properties.Where(p => tableMapping.MappingClass.Properties.IndexOf(p) < columnId).ToList().Count > 0)
					columnId = ComplexTypeColumnsCount(tableMapping.MappingClass.Properties.Where(p => tableMapping.MappingClass.Properties.IndexOf(p) < columnId).ToList());
				else columnId = -1;

				// Out-of-range positions append at the end instead of inserting.
				if (columnId >= 0 && columnId < ((StorageEntity)tableMapping.Table).Columns.Count)
					((StorageEntity)tableMapping.Table).InsertColumn(columnId, column);
				else
					((StorageEntity)tableMapping.Table).AddColumn(column);
				ColumnMapping cMapping = new ColumnMapping(column, entityProperty);
				foreach (EntityProperty parentProperty in parentProperties)
					cMapping.ParentProperties.Add(parentProperty);

				tableMapping.ColumnMappings.Add(cMapping);
			}
			else
			{
				parentProperties.Add(entityProperty);
				foreach (EntityProperty property in ((EntityComplexType)entityProperty.Type).Properties)
					AddComplexTypePropertyMapping(property, parentProperties.ToList(), tableMapping);
			}
		}

		/// <summary>
		/// Counts columns after flattening: a scalar property counts one and a complex-typed
		/// property counts its members recursively. [Id, Address(Street, City)] gives 3.
		/// </summary>
		private int ComplexTypeColumnsCount(ICollection<Property> ctProperties)
		{
			int count = 0;
			foreach (EntityProperty cProperty in ctProperties)
			{
				if (cProperty.IsComplexType)
					count = count + ComplexTypeColumnsCount(((BaseClass)cProperty.Type).Properties);
				else count++;

			}
			return count;
		}

		/// <summary>
		/// Creates a column when changedAttribute is empty, otherwise updates only the fields tied
		/// to the changed property attribute. ownerPropery feeds the complex member naming rule.
		/// column.Parent must already be set for the name clash check.
		/// </summary>
		private void CreateOrModifyColumn(EntityProperty property, StorageColumn column, string changedAttribute, string ownerPropery)
		{
			bool IsCreatetion = column == null || String.IsNullOrEmpty(changedAttribute);
			//////////////////////////////////////////////// Column Name //////////////////////////////////////////////
			if (IsCreatetion || changedAttribute == "Name" || changedAttribute == "PrimaryKey")
			{
				// A clashing name gets a counter appended starting at 1 (Name, Name1, Name2, ...),
				// ignoring the column itself so a rename to its own name keeps it.
				String baseColumnName = GetDbObjectName(GetColumnName(property, ownerPropery), Model.Settings.ModelFirstSettings.DbObjectMemberRules);
				String columnName = baseColumnName;
				int i = 1;
				while (column.Parent.Columns.Any(col => col != column && col.Name == columnName))
				{
					columnName = baseColumnName + i;
					i++;
				}
				column.Name = columnName;
			}

			if (IsCreatetion || changedAttribute == "PrimaryKey")
				column.PrimaryKey = property.PrimaryKey;
			if (IsCreatetion || changedAttribute == "Nullable")
				column.Nullable = property.Nullable;
			if (IsCreatetion || changedAttribute == "IsUnique")
				column.IsUnique = property.IsUnique;
			// With no store-generated pattern, the storage default value is recomputed as well.
			if (IsCreatetion || changedAttribute == "StoreGeneratedPattern")
			{
				column.StoreGeneratedPattern = property.StoreGeneratedPattern;
				if (property.StoreGeneratedPattern == StoreGeneratedPattern.None)
					column.DefaultValue = ModelUtils.GetStorageDefaultValue(property, ServerInfo);
			}
			if (IsCreatetion || changedAttribute == "DefaultValue")
				column.DefaultValue = ModelUtils.GetStorageDefaultValue(property, ServerInfo);

			if (IsCreatetion || changedAttribute == "LongDescription")
				column.Documentation.LongDescription = property.Documentation.LongDescription;
			if (IsCreatetion || changedAttribute == "Summary")
				column.Documentation.Summary = property.Documentation.Summary;

			// Enum properties store their underlying data type; other properties cast their Type
			// straight to EntityDataType.
			if (IsCreatetion || changedAttribute == "Type")
			{
				if (property.IsEnumType)
					column.EntityDataType = ((EntityEnumType)property.Type).EntityUnderlyingDataType;
				else
					column.EntityDataType = (EntityDataType)property.Type;
			}

			if (IsCreatetion || changedAttribute == "Type" || changedAttribute == "MaxLength" || changedAttribute == "Scale" || changedAttribute == "Precision" || changedAttribute == "Unicode" || changedAttribute == "FixedLength" || changedAttribute == "StoreGeneratedPattern")
				UpdateStorageTypeInfo(property, column);
		}

		/// <summary>
		/// The provider maps the conceptual type and facets to a storage type name and may adjust
		/// the facets through the ref argument; the column takes the adjusted facets, not the
		/// property's raw ones.
		/// </summary>
		private void UpdateStorageTypeInfo(EntityProperty property, StorageColumn column)
		{
			ServerDataTypeInfo TypeInfo = new ServerDataTypeInfo();
			TypeInfo.Scale = property.Scale;
			TypeInfo.Precision = property.Precision;
			TypeInfo.MaxLength = property.MaxLength;
			TypeInfo.IsUnicode = property.Unicode;
			TypeInfo.IsFixedLength = property.FixedLength;
			TypeInfo.IsIdentity = (property.StoreGeneratedPattern == StoreGeneratedPattern.Identity);

			String dataType;
			if (property.IsEnumType)
				dataType = ManifestProvider.GetSSDLTypeName(((EntityEnumType)property.Type).EntityUnderlyingDataType, ref TypeInfo);
			else
				dataType = ManifestProvider.GetSSDLTypeName((EntityDataType)property.Type, ref TypeInfo);

			column.DataType = dataType;
			column.Scale = TypeInfo.Scale;
			column.Precision = TypeInfo.Precision;
			column.MaxLength = TypeInfo.MaxLength;
			column.Unicode = TypeInfo.IsUnicode;
			column.FixedLength = TypeInfo.IsFixedLength;
		}

		/// <summary>
		/// Rebuilds both sides of a relation's columns from the association, sets its
		/// multiplicities and updates the association mapping. isManyToManyRelationMapping is true
		/// when both ends are One or ZeroOrOne.
		/// </summary>
		private void ModifyAssociationMapping(EntityAssociation association, StorageRelation relation)
		{
			relation.Parent.Columns.Clear();
			relation.Child.Columns.Clear();

			EntityModelSettings ms = ((EntityContextModel)association.Model).Settings;

			bool isManyToManyRelationMapping = ((association.Parent.Multiplicity == Multiplicity.ZeroOrOne || association.Parent.Multiplicity == Multiplicity.One) && (association.Child.Multiplicity == Multiplicity.ZeroOrOne || association.Child.Multiplicity == Multiplicity.One));

			if (!association.IsReferentialConstraintExist)
			{
				if (isManyToManyRelationMapping)
				{
					// Without a constraint and with both ends single-valued, the relation joins
					// the two tables' key columns directly, and no foreign key column is created.
					foreach (StorageColumn storageColumn in relation.Parent.RelationTable.Columns.Where(c => c.PrimaryKey))
						relation.Parent.Columns.Add(storageColumn);

					foreach (StorageColumn storageColumn in relation.Child.RelationTable.Columns.Where(c => c.PrimaryKey))
						relation.Child.Columns.Add(storageColumn);
				}
				else
				{
					// Otherwise each parent key column gets a new foreign key column in the child
					// table, copying type, facets, default value and documentation. It is nullable
					// unless the parent end is One.
					for (int colIndex = 0; colIndex < relation.Parent.RelationTable.Columns.Count; colIndex++)
					{
						StorageColumn parentPkColumn = (StorageColumn)relation.Parent.RelationTable.Columns[colIndex];
						if (parentPkColumn.PrimaryKey)
						{
							relation.Parent.Columns.Add(parentPkColumn);
							StorageColumn column = new StorageColumn();
							column.PrimaryKey = false;
							column.Nullable = association.Parent.Multiplicity != Multiplicity.One;
							// The name comes from the foreign key rule; if that name exists, the
							// fallback is the singular parent table name plus the key column name.
							// Either way it is made unique.
							string fkName = Model.Settings.ModelFirstSettings.GetForeignKeyColumnName(parentPkColumn.Name, parentPkColumn.Name, parentPkColumn.Parent.Name, relation.Child.RelationTable.Name);
							if (StorageNames.ColumnNameExists(relation.Child.RelationTable, fkName))
								column.Name = StorageNames.CreateUniqueColumnName(relation.Child.RelationTable, NamingRules.Singularize(relation.Parent.RelationTable.Name) + parentPkColumn.Name);
							else
								column.Name = StorageNames.CreateUniqueColumnName(relation.Child.RelationTable, fkName);
							column.IsUnique = parentPkColumn.IsUnique;
							column.StoreGeneratedPattern = StoreGeneratedPattern.None;
							column.DefaultValue = parentPkColumn.DefaultValue;
							column.Documentation.LongDescription = parentPkColumn.Documentation.LongDescription;
							column.Documentation.Summary = parentPkColumn.Documentation.Summary;
							column.EntityDataType = parentPkColumn.EntityDataType;
							column.DataType = parentPkColumn.DataType;
							column.Scale = parentPkColumn.Scale;
							column.Precision = parentPkColumn.Precision;
							column.MaxLength = parentPkColumn.MaxLength;
							column.Unicode = parentPkColumn.Unicode;
							column.FixedLength = parentPkColumn.FixedLength;
							relation.Child.RelationTable.AddColumn(column);
							relation.Child.Columns.Add(column);


							// With foreign keys kept in the model, a matching property is also
							// added to the child class and mapped to the new column. Suspend and
							// Resume sit in try/finally, so sync resumes even if creating the
							// property throws.
							if (association.Parent.Multiplicity == Multiplicity.One || association.Parent.Multiplicity == Multiplicity.ZeroOrOne)
							{
								if (ms.EntityFrameworkVersion != EntityFrameworkVersion.Version1 && ms.IncludeForeignKeysInModel)
								{
									try
									{
										Services.GetModelMappingSyncService(Model).Suspend();
										EntityProperty fkProperty = ((EntityModelBuilder)Services.GetModelBuilder(Model)).CreateProperty(column, association.Child.RelationClass, Services.GetVendor(Model));
										association.Child.RelationClass.Properties.Add(fkProperty);

										TableMapping tableMapping = ((EntityClass)association.Child.RelationClass).ClassMapping.TableMappings.FirstOrDefault();
										if (tableMapping != null)
											tableMapping.ColumnMappings.Add(new ColumnMapping(column, fkProperty));
									}
									finally
									{
										Services.GetModelMappingSyncService(Model).Resume();
									}
								}
							}
						}
					}
				}
			}
			else
			{
				// With a referential constraint, the relation uses the columns already mapped to
				// the constraint properties. An unmapped property throws EDApplicationException
				// naming the property, association and table.
				foreach (EntityProperty property in association.Parent.Properties)
				{
					StorageColumn column = association.Parent.FindStorageColumn(property);
					if (column == null)
						throw new EDApplicationException(String.Format("An error occurred during creating constraint in storage model. Referential constraint property '{0}' association '{1}' is not mapped to any column in storage table '{2}'.", property.Name, association.Name, relation.Parent.Name));
					relation.Parent.Columns.Add(column);
				}

				foreach (EntityProperty property in association.Child.Properties)
				{
					StorageColumn column = association.Child.FindStorageColumn(property);
					if (column == null)
						throw new EDApplicationException(String.Format("An error occurred during creating constraint in storage model. Referential constraint property '{0}' association '{1}' is not mapped to any column in storage table '{2}'.", property.Name, association.Name, relation.Child.Name));
					relation.Child.Columns.Add(column);
				}
			}

			// Must run after the columns are filled, because it derives multiplicities from those
			// columns.
			CreateStorageRelation(association, relation);

			// Relation properties are mapped only for a required parent end, or an optional one
			// when foreign keys are in the model.
			if (!association.IsReferentialConstraintExist)
			{
				if (association.Parent.Multiplicity == Multiplicity.One ||
					(association.Parent.Multiplicity == Multiplicity.ZeroOrOne && ms.EntityFrameworkVersion != EntityFrameworkVersion.Version1 && ms.IncludeForeignKeysInModel))
				{
					association.MapRelationProperties(relation);
				}
			}

			// MapRelation is also called for every association under Version1.
			if ((!association.IsReferentialConstraintExist && !isManyToManyRelationMapping) || ms.EntityFrameworkVersion == EntityFrameworkVersion.Version1)
			{
				association.AssociationMapping.MapRelation(relation.Child, relation.Parent, relation);
			}
		}

		/// <summary>
		/// Multiplicities come from the columns. Both sides consisting of exactly their tables'
		/// full key gives One to ZeroOrOne (shared key). A non-empty child side with no nullable
		/// column gives One to Many. Anything else gives ZeroOrOne to Many.
		/// </summary>
		private void CreateStorageRelation(EntityAssociation association, StorageRelation relation)
		{
			relation.Parent.Multiplicity = association.Parent.Multiplicity;
			relation.Child.Multiplicity = association.Child.Multiplicity;

			if (relation.Parent.Columns.Count != 0 &&
				relation.Parent.Columns.FirstOrDefault(c => !c.PrimaryKey) == null &&
				relation.Parent.Columns.Count == relation.Parent.RelationTable.Columns.Where(c => c.PrimaryKey).ToList().Count &&
				relation.Child.Columns.FirstOrDefault(c => !c.PrimaryKey) == null &&
				relation.Child.Columns.Count == relation.Child.RelationTable.Columns.Where(c => c.PrimaryKey).ToList().Count)
			{
				relation.Parent.Multiplicity = Multiplicity.One;
				relation.Child.Multiplicity = Multiplicity.ZeroOrOne;
				return;
			}

			if (relation.Child.Columns.Count != 0 && relation.Child.Columns.FirstOrDefault(c => c.Nullable) == null)
			{
				relation.Parent.Multiplicity = Multiplicity.One;
				relation.Child.Multiplicity = Multiplicity.Many;
				return;
			}

			relation.Parent.Multiplicity = Multiplicity.ZeroOrOne;
			relation.Child.Multiplicity = Multiplicity.Many;
		}

		/// <summary>
		/// Query-view associations get no storage. Tables are chosen the same way as in
		/// GetStorageRelation, including the TPC case. Nothing is created if either class has no
		/// table.
		/// </summary>
		private void AddSimpleAssociationMapping(Association asociation)
		{
			EntityAssociation association = (EntityAssociation)asociation;
			if (String.IsNullOrEmpty(association.AssociationMapping.QueryView))
			{
				StorageEntity parenStorageEntity = null;
				if (association.Child.RelationClass.BaseInheritance != null && association.Child.RelationClass.BaseInheritance.Type == InheritanceType.TPC && association.Child.RelationClass.BaseInheritance.BaseClass == association.Parent.RelationClass)
					parenStorageEntity = ((EntityClass)association.Child.RelationClass).ClassMapping.GetDefaultStorageEntity();
				else
					parenStorageEntity = ((EntityClass)association.Parent.RelationClass).ClassMapping.GetDefaultStorageEntity();

				StorageEntity childStorageEntity = null;
				if (association.Parent.RelationClass.BaseInheritance != null && association.Parent.RelationClass.BaseInheritance.Type == InheritanceType.TPC && association.Parent.RelationClass.BaseInheritance.BaseClass == association.Child.RelationClass)
					childStorageEntity = ((EntityClass)association.Parent.RelationClass).ClassMapping.GetDefaultStorageEntity();
				else
					childStorageEntity = ((EntityClass)association.Child.RelationClass).ClassMapping.GetDefaultStorageEntity();

				if (parenStorageEntity == null || childStorageEntity == null)
					return;

				association.AssociationMapping.IntitMapping(null);
				StorageRelation storgaeRelation = new StorageRelation();
				storgaeRelation.DeleteAction = association.DeleteCascaded ? ChangeAction.Cascade : ChangeAction.None;
				// Constraint name is FK_, the child class name, an underscore and the parent class
				// name, each passed through the object naming rules and made unique in the storage
				// model.
				string referentialConstraintName = "FK_" + GetDbObjectName(association.Child.RelationClass.Name, Model.Settings.ModelFirstSettings.DbObjectRules) + "_" + GetDbObjectName(association.Parent.RelationClass.Name, Model.Settings.ModelFirstSettings.DbObjectRules);
				storgaeRelation.Name = StorageNames.CreateUniqueConstraintName(_storageModel, referentialConstraintName);
				storgaeRelation.Parent.RelationTable = parenStorageEntity;
				storgaeRelation.Child.RelationTable = childStorageEntity;

				// The relation's columns are built before it is added to the storage model.
				ModifyAssociationMapping(association, storgaeRelation);

				_storageModel.AddRelation(storgaeRelation);
			}
		}

		#endregion

		#region Many-to-Many Mapping

		/// <summary>
		/// The link table is the Many child and the given table the One parent, joined from the
		/// link columns to the given table's key columns.
		/// </summary>
		private StorageRelation CreateStorageRelation(StorageEntity entity, StorageEntity linkEntity, List<StorageColumn> linkColumns)
		{
			return CreateStorageRelation(linkEntity, entity, Multiplicity.Many, Multiplicity.One, linkColumns, entity.Columns.OfType<StorageColumn>().Where(c => c.PrimaryKey).ToList());
		}

		/// <summary>
		/// se is the child table and relSe the parent. The constraint is named FK_ plus the child
		/// name, an underscore and the parent name, made unique. The relation is added to the
		/// storage model before being returned.
		/// </summary>
		private StorageRelation CreateStorageRelation(StorageEntity se, StorageEntity relSe, Multiplicity childMultiplicity, Multiplicity parentMultiplicity, List<StorageColumn> childColumns, List<StorageColumn> parentColumns)
		{
			StorageRelation storgaeRelation = new StorageRelation();
			string referentialConstraintName = "FK_" + se.Name + "_" + relSe.Name;
			storgaeRelation.Name = StorageNames.CreateUniqueConstraintName(_storageModel, referentialConstraintName);
			storgaeRelation.Parent.RelationTable = relSe;
			storgaeRelation.Child.RelationTable = se;
			storgaeRelation.Parent.Multiplicity = parentMultiplicity;
			storgaeRelation.Child.Multiplicity = childMultiplicity;

			foreach (StorageColumn column in parentColumns)
				storgaeRelation.Parent.Columns.Add(column);
			foreach (StorageColumn column in childColumns)
				storgaeRelation.Child.Columns.Add(column);

			_storageModel.AddRelation(storgaeRelation);

			return storgaeRelation;
		}

		/// <summary>
		/// Builds a link table named parent_child (periods removed, made unique) that holds copies
		/// of both tables' key columns as its own non-nullable composite key, then joins it to each
		/// table with a relation.
		/// </summary>
		private void AddManyToManyAssociationMapping(Association ass)
		{
			EntityAssociation association = (EntityAssociation)ass;

			StorageEntity parentStorageEntity = ((EntityClass)association.Parent.RelationClass).ClassMapping.GetDefaultStorageEntity();
			StorageEntity childStorageEntity = ((EntityClass)association.Child.RelationClass).ClassMapping.GetDefaultStorageEntity();

			if (parentStorageEntity == null || childStorageEntity == null)
				return;

			StorageEntity linkEntity = new StorageEntity();
			linkEntity.Type = StorageEntityType.Table;
			linkEntity.StorageModel = _storageModel;
			string linkEntityName = parentStorageEntity.Name + "_" + childStorageEntity.Name;
			linkEntity.Name = StorageNames.CreateUniqueEntityName(_storageModel, linkEntityName.Replace(".", ""));
			linkEntity.Source = linkEntity.Name;
			if (Model.Settings.PreserveSchemaName)
				linkEntity.Schema = CurrentSchema;

			List<StorageColumn> parentColumns = new List<StorageColumn>();
			List<StorageColumn> childColumns = new List<StorageColumn>();
			foreach (StorageColumn column in parentStorageEntity.Columns.Where(c => c.PrimaryKey))
			{
				StorageColumn newColumn = new StorageColumn();
				newColumn.PrimaryKey = true;
				newColumn.Nullable = false;
				// Column names are made unique within the link table, so a self-referencing
				// association whose two key sets share names still gets distinct columns.
				newColumn.Name = StorageNames.CreateUniqueColumnName(linkEntity, column.Name);
				newColumn.EntityDataType = column.EntityDataType;
				newColumn.DataType = column.DataType;
				newColumn.Scale = column.Scale;
				newColumn.Precision = column.Precision;
				newColumn.MaxLength = column.MaxLength;
				newColumn.Unicode = column.Unicode;
				newColumn.FixedLength = column.FixedLength;
				linkEntity.AddColumn(newColumn);
				parentColumns.Add(newColumn);
			}
			foreach (StorageColumn column in childStorageEntity.Columns.Where(c => c.PrimaryKey))
			{
				StorageColumn newColumn = new StorageColumn();
				newColumn.PrimaryKey = true;
				newColumn.Nullable = false;
				newColumn.Name = StorageNames.CreateUniqueColumnName(linkEntity, column.Name);
				newColumn.EntityDataType = column.EntityDataType;
				newColumn.DataType = column.DataType;
				newColumn.Scale = column.Scale;
				newColumn.Precision = column.Precision;
				newColumn.MaxLength = column.MaxLength;
				newColumn.Unicode = column.Unicode;
				newColumn.FixedLength = column.FixedLength;
				linkEntity.AddColumn(newColumn);
				childColumns.Add(newColumn);
			}

			_storageModel.AddEntity(linkEntity);
			StorageRelation parentRelation = CreateStorageRelation(parentStorageEntity, linkEntity, parentColumns);
			StorageRelation childRelation = CreateStorageRelation(childStorageEntity, linkEntity, childColumns);
			// The third argument is passed only when both ends map to the same table, letting the
			// mapping tell the two roles of a self-reference apart.
			association.AssociationMapping.MapRoles(parentRelation.Child, childRelation.Child, parentStorageEntity == childStorageEntity ? childRelation.Parent : null);
		}

		#endregion
	}
}
