/*
 * Keeps an NHibernate model in step with changes read from a database, by finding the model
 * objects that each table, column, key, foreign key, procedure or parameter backs and rewriting
 * their mapping details. InternalBeginUpdate fills a map from each table-owning class to its
 * normalized table name. ConvertTable refreshes entries in that map, GetClasses reads it, and most
 * update methods find their classes through GetClasses. InternalEndUpdate clears the map and, when
 * the setting is on, folds pure link-table classes into many-to-many associations. Columns are
 * matched by comparing normalized names, ignoring case unless the target server is case sensitive.
 * Lookups only find classes between begin and end, while the map is filled.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using Wintellect.PowerCollections;

namespace EntityDeveloper.NHibernate.UpdatingServices
{
	/// <summary>
	/// Each override runs the base behaviour first where it calls it, then adds the NHibernate
	/// mapping details (schema, table, column attributes, cascades, property-refs) on top.
	/// </summary>
	class NHibernateModelBuilder : EntityDeveloper.UpdatingServices.ModelBuilder
	{
		/// <summary>
		/// Maps each class that owns a table to "schema.table", or only the table when the server
		/// has no schemas. Lookups compare these strings with ordinal equality, so every writer and
		/// reader must build them through the same NormalizeDbName chain.
		/// </summary>
		private Dictionary<HibernateClass, string> classesSchemaTable;

		public NHibernateModelBuilder(ContextModel model)
			: base(model)
		{
			classesSchemaTable = new Dictionary<HibernateClass, string>();
		}
		#region IModelBuilder Members

		protected override void InternalBeginUpdate()
		{
			base.InternalBeginUpdate();
			// A subclass in table-per-hierarchy shares its root's table, and an abstract
			// table-per-concrete-class class has no table of its own, so neither gets an entry;
			// root classes always get one.
			foreach (HibernateClass cls in Model.Classes)
			{
				if (cls.IsAbstract && cls.InheritanceType == InheritanceType.TablePerConcreteClass)
					continue;
				if (cls.BaseClass == null || cls.InheritanceType != InheritanceType.TablePerHierarchy)
				{
					string schemaName = cls.Schema;
					if (String.IsNullOrEmpty(schemaName))
						schemaName = ((HibernateContextModel)Model).DefaultSchema;
					schemaName = NormalizeDbName(schemaName);

					// An empty schema on a schema-aware server falls back to the model-first
					// target schema, or else to the vendor's current schema, so the key has a
					// schema part that can equal the one built from a database table.
					if (String.IsNullOrEmpty(schemaName) && TargetServer.IsSchemasSupported)
						schemaName = !String.IsNullOrEmpty(Model.Settings.ModelFirstSettings.TargetSchema)
										 ? Model.Settings.ModelFirstSettings.TargetSchema
										 : Services.GetVendor(Model).CurrentSchema;

					string tableName = cls.Table;
					if (String.IsNullOrEmpty(tableName))
						tableName = cls.GetDefaultTableName();
					tableName = NormalizeDbName(tableName);

					// Dictionary.Add throws for a class already present, so the map must be
					// emptied by InternalEndUpdate before another begin.
					classesSchemaTable.Add(cls, NormalizeDbName(schemaName, tableName));
				}
			}
		}

		protected override void InternalEndUpdate()
		{
			base.InternalEndUpdate();
			// The map is only valid for one update session; the helper-class folding below does
			// not use it.
			classesSchemaTable.Clear();

			if (Model.Settings.DetectManyToManyAssociations)
				RemoveManyToManyHelperClasses();
		}

		#endregion

		/// <summary>
		/// Returns the key column names of one end of an association. parentProperties gets names
		/// mapped under the key path [parentProperty], and childProperties gets the same
		/// properties' names with that first path element removed. In the shared-key branch,
		/// parentProperties holds the child class's primary key names and childProperties the
		/// parent class's.
		/// </summary>
		protected override List<string> GetRelationFKPropertiesNames(RelationProperty relationProperty)
		{
			HibernateRelationProperty parentProperty = (HibernateRelationProperty)relationProperty.Association.Parent;
			HibernateRelationProperty childProperty = (HibernateRelationProperty)relationProperty.Association.Child;
			// The ends are swapped when the child end is single and the parent end is a collection
			// or the child is constrained. For example, a child One with a parent Many becomes
			// parent One with child Many, which then takes the first branch below.
			if (childProperty.Multiplicity == Multiplicity.One)
				if (parentProperty.Multiplicity == Multiplicity.Many || childProperty.Constrained)
				{
					HibernateRelationProperty tmp = parentProperty;
					parentProperty = childProperty;
					childProperty = tmp;
				}
			List<string> parentProperties, childProperties;
			// The first branch covers one-to-many and one-to-one through a separate foreign key;
			// the else branch is one-to-one over shared primary keys.
			if (childProperty.Multiplicity == Multiplicity.Many || parentProperty.SeparateFK)
			{
				HibernateProperty parentPropertyRef = null;
				// A property-ref is only taken for one-to-many; null makes GetRelationKeys use the
				// primary key properties.
				if (childProperty.Multiplicity == Multiplicity.Many)
					parentPropertyRef = parentProperty.PropertyRef;
				GetRelationKeys(parentProperty.RelationClass, null, parentPropertyRef, new object[] { parentProperty },
								out parentProperties, out childProperties);
			}
			else
				GetRelationKeys(parentProperty.RelationClass, childProperty.RelationClass, null, null, out parentProperties, out childProperties);
			// This compares with the unswapped Association.Parent: asking for the Parent end
			// yields childProperties, and any other end yields parentProperties.
			return relationProperty.Association.Parent == relationProperty ? childProperties : parentProperties;
		}

		protected override void ConvertTable(DbTableBase table, Class cls)
		{
			base.ConvertTable(table, cls);
			HibernateClass hClass = (HibernateClass)cls;
			// The table's schema is kept only on schema-aware servers with PreserveSchemaName set,
			// and only when it differs from the model default. A schema equal to the default
			// leaves hClass.Schema as it was, and in every other case it is set to "".
			if (TargetServer.IsSchemasSupported && Model.Settings.PreserveSchemaName)
			{
				string defaultSchema = NormalizeDbName(((HibernateContextModel)Model).DefaultSchema);
				string tableSchema = table.Schema.Name;
				if (tableSchema != defaultSchema)
				{
					if (TargetServer.NeedQuote(tableSchema))
						tableSchema = ServerInfoBase.UniversalQuote(tableSchema);
					hClass.Schema = tableSchema;
				}
			}
			else
				hClass.Schema = "";
			string tableName = table.Name;
			if (TargetServer.NeedQuote(tableName))
				tableName = ServerInfoBase.UniversalQuote(tableName);
			hClass.Table = tableName;

			// The indexer adds or overwrites the entry, so a class converted during this session
			// can be found by GetClasses in later calls. It uses the same normalization that
			// GetClasses applies.
			classesSchemaTable[hClass] = NormalizeDbName(NormalizeDbName(table.Schema.Name), NormalizeDbName(table.Name));
		}

		/// <summary>
		/// Re-applies a changed column to every model column mapped to the old column's name, in
		/// every class on that table.
		/// </summary>
		public override void UpdateColumn(DbColumn oldColumn, DbColumn newColumn)
		{
			bool caseSensitive = TargetServer.CaseSensitive;
			foreach (HibernateClass cls in GetClasses((DbTableBase)oldColumn.Owner))
			{
				foreach (KeyValuePair<EntityDeveloper.Mapping.PropertyMappingKey, HibernateColumn> columnPair in cls.GetAllColumns(false))
				{
					if (string.Compare(NormalizeDbName(columnPair.Value.GetUsedName(columnPair.Key)), oldColumn.Name, !caseSensitive) == 0)
					{
						// An empty path means the column maps straight to a property, so the full
						// property conversion runs. A non-empty path means a column reached
						// through a component or relation, so only the column details are copied.
						if (columnPair.Key.PropertyPath.Count == 0)
						{
							HibernateProperty property = (HibernateProperty)((EntityDeveloper.Mapping.PropertyMappingValue)columnPair.Value.Owner).Property;
							PropertyUpdates ignoreUpdates = PropertyUpdates.None;
							// If the name the builder would derive from the old column differs
							// from the property's current name, the name is kept as it is; a
							// property whose type is not a plain HibernateType keeps its type.
							if (GetValidPropertyName(property.ParentClass, oldColumn.Name, property.Name) != property.Name)
								ignoreUpdates |= PropertyUpdates.Name;
							if (!(property.Type is HibernateType))
								ignoreUpdates |= PropertyUpdates.Type;
							ConvertColumn(newColumn, property, property.ParentClass, ignoreUpdates);
						}
						else
						{
							HibernateColumn source;
							HibernateProperty oldProperty;
							// For an owned mapping, an editable copy is taken from
							// GetSourceForEdit and written back through SetSource after the edit;
							// an unowned column object is edited in place.
							if (columnPair.Value.Owner != null)
							{
								oldProperty = (HibernateProperty)((EntityDeveloper.Mapping.PropertyMappingValue)columnPair.Value.Owner).Property;
								source = (HibernateColumn)oldProperty.PropertyMapping.GetSourceForEdit(columnPair.Key);
							}
							else
							{
								oldProperty = null;
								source = columnPair.Value;
							}
							// The key's prefix is stripped from the new column name, so a
							// component column keeps its unprefixed name.
							ConvertColumn(source, newColumn, HibernateColumn.GetPrefix(columnPair.Key));
							if (oldProperty != null)
								oldProperty.PropertyMapping.SetSource(columnPair.Key, cls, oldProperty, source);
						}
					}
				}
			}
		}

		public override void DropColumn(DbColumn dbColumn)
		{
			bool caseSensitive = TargetServer.CaseSensitive;
			foreach (HibernateClass cls in GetClasses((DbTableBase)dbColumn.Owner))
			{
				foreach (KeyValuePair<EntityDeveloper.Mapping.PropertyMappingKey, HibernateColumn> columnPair in cls.GetAllColumns(true))
				{
					// Only mapped columns that have an owning property are handled.
					if (string.Compare(NormalizeDbName(columnPair.Value.GetUsedName(columnPair.Key)), dbColumn.Name, !caseSensitive) == 0 && columnPair.Value.Owner != null)
					{
						HibernateProperty property = (HibernateProperty)((EntityDeveloper.Mapping.PropertyMappingValue)columnPair.Value.Owner).Property;
						// A direct column removes its property outright. For a path that starts at
						// a HibernateProperty, the property stays and only that path's mapping is
						// replaced by a value in Deleted state; Remove before Add drops any
						// earlier entry for the same key. Paths that start with anything else are
						// left alone.
						if (columnPair.Key.PropertyPath.Count == 0)
							property.ParentClass.RemoveProperty(property);
						else if (columnPair.Key.PropertyPath[0] is HibernateProperty)
						{
							EntityDeveloper.Mapping.PropertyMappingValue mappingValue = new EntityDeveloper.Mapping.PropertyMappingValue(columnPair.Key, cls, property);
							mappingValue.MappingState = EntityDeveloper.Mapping.ColumnMappingState.Deleted;
							property.PropertyMapping.SpecificSource.Remove(columnPair.Key);
							property.PropertyMapping.SpecificSource.Add(mappingValue);
						}
					}
				}
			}
		}

		public override void AddPrimaryKey(DbPrimaryKey pk)
		{
			foreach (HibernateClass cls in GetClasses(pk.Table))
			{
				// Only classes without a base inheritance get primary key flags. Flags are only
				// ever set here, never cleared.
				if (cls.BaseInheritance != null)
					continue;
				bool caseSensitive = TargetServer.CaseSensitive;
				foreach (HibernateProperty property in cls.Properties)
				{
					if (!(property.Type is HibernateComplexType))
					{
						string clmName = NormalizeDbName(property.Column.GetUsedName());
						if (pk.Columns.Exists(delegate(DbColumn col) { return string.Compare(col.Name, clmName, !caseSensitive) == 0; }))
							property.PrimaryKey = true;
					}
					else
					{
						// A component property counts as a key only when every one of its columns
						// is in the key. The flag starts true, so an empty column list also marks
						// it.
						List<KeyValuePair<EntityDeveloper.Mapping.PropertyMappingKey, HibernateColumn>> columnsPair = new List<KeyValuePair<EntityDeveloper.Mapping.PropertyMappingKey, HibernateColumn>>();
						property.GetColumns(new EntityDeveloper.Mapping.PropertyMappingKey(null), columnsPair, true);
						bool primaryKey = true;
						foreach (KeyValuePair<EntityDeveloper.Mapping.PropertyMappingKey, HibernateColumn> pair in columnsPair)
						{
							string columnName = NormalizeDbName(pair.Value.GetUsedName(pair.Key));
							if (!pk.Columns.Exists(delegate(DbColumn col) { return string.Compare(col.Name, columnName, !caseSensitive) == 0; }))
							{
								primaryKey = false;
								break;
							}
						}
						if (primaryKey)
							property.PrimaryKey = true;
					}
				}
			}
		}

		public override void AddUniqueKey(DbUniqueKey dbUniqueKey)
		{
			string uniqueKeyName;
			// A single-column key is written as the column's Unique flag, while a multi-column key
			// needs a name that its columns share through UniqueKey.
			if (dbUniqueKey.Columns.Count > 1)
			{
				// Generate name if more than one column.
				for (int number = 0; ; number++)
				{
					// The database key name is tried first when it has one; after that the loop
					// tries KEY1, KEY2 and so on. Example: unnamed key, KEY1 already used on the
					// table → number 0 becomes 1 and KEY1 is taken, then number 2 gives KEY2,
					// which is free, and the loop stops.
					if (number == 0 && !String.IsNullOrEmpty(dbUniqueKey.Name))
						uniqueKeyName = dbUniqueKey.Name;
					else
					{
						if (number == 0)
							number = 1;
						uniqueKeyName = String.Concat("KEY", number);
					}

					bool isExist = false;
					// A name counts as taken if any column of any class on this table already uses
					// it.
					foreach (HibernateClass cls in GetClasses(dbUniqueKey.Table))
					{
						foreach (KeyValuePair<EntityDeveloper.Mapping.PropertyMappingKey, HibernateColumn> column in cls.GetAllColumns(false))
							if (column.Value.UniqueKey == uniqueKeyName)
							{
								isExist = true;
								break;
							}
						if (isExist)
							break;
					}
					if (!isExist)
						break;
				}
			}
			else
				uniqueKeyName = null;

			bool caseSensitive = TargetServer.CaseSensitive;
			foreach (HibernateClass cls in GetClasses(dbUniqueKey.Table))
			{
				IList<KeyValuePair<EntityDeveloper.Mapping.PropertyMappingKey, HibernateColumn>> clmList = cls.GetAllColumns(false);
				// lastProperty and accessible track a run of columns that belong to one relation
				// property. A relation is recognized only by comparing a column with the previous
				// one, so its columns are grouped only when they are adjacent in the list.
				HibernateRelationProperty lastProperty = null;
				bool accessible = false;
				foreach (KeyValuePair<EntityDeveloper.Mapping.PropertyMappingKey, HibernateColumn> column1 in clmList)
				{
					if (column1.Key.PropertyPath.Count > 0)
					{
						HibernateRelationProperty property = column1.Key.PropertyPath.Last() as HibernateRelationProperty;
						if (property != null)
						{
							if (property != lastProperty)
							{
								lastProperty = property;
								accessible = false;
								// On the first column of a relation that is not yet unique, the
								// relation's full column set is compared with the key. On a match
								// the relation itself becomes unique, and the rest of its columns
								// skip the column-level marking.
								if (!property.Unique && TheSameColumns(property.GetColumns(column1.Key), dbUniqueKey.Columns))
								{
									property.Unique = true;
									accessible = true;
									continue;
								}
							}
							else if (accessible)
								continue;
						}
					}
					if (dbUniqueKey.Columns.Exists(delegate(DbColumn col) { return string.Compare(NormalizeDbName(column1.Value.GetUsedName(column1.Key)), col.Name, !caseSensitive) == 0; }))
					{
						HibernateProperty oldProperty;
						HibernateColumn source;
						if (column1.Value.Owner != null)
						{
							oldProperty = (HibernateProperty)((EntityDeveloper.Mapping.PropertyMappingValue)column1.Value.Owner).Property;
							source = (HibernateColumn)oldProperty.PropertyMapping.GetSourceForEdit(column1.Key);
						}
						else
						{
							oldProperty = null;
							source = column1.Value;
						}

						// A single-column key sets Unique on the column; a multi-column key gives
						// each member column the name chosen above.
						if (dbUniqueKey.Columns.Count == 1)
							source.Unique = true;
						else
							source.UniqueKey = uniqueKeyName;
						if (oldProperty != null)
							oldProperty.PropertyMapping.SetSource(column1.Key, cls, oldProperty, source);
					}
				}
			}
		}

		public override void DropUniqueKey(DbUniqueKey dbUniqueKey)
		{
			bool caseSensitive = TargetServer.CaseSensitive;
			foreach (HibernateClass cls in GetClasses(dbUniqueKey.Table))
			{
				IList<KeyValuePair<EntityDeveloper.Mapping.PropertyMappingKey, HibernateColumn>> clmList = cls.GetAllColumns(false);
				HibernateRelationProperty lastProperty = null;
				bool accessible = false;
				foreach (KeyValuePair<EntityDeveloper.Mapping.PropertyMappingKey, HibernateColumn> column1 in clmList)
				{
					if (column1.Key.PropertyPath.Count > 0)
					{
						HibernateRelationProperty property = column1.Key.PropertyPath.Last() as HibernateRelationProperty;
						if (property != null)
						{
							if (property != lastProperty)
							{
								lastProperty = property;
								accessible = false;
								// A relation loses its unique flag when its columns match the key
								// and it is either a unique many-to-one (opposite end Many) or a
								// one-to-one through a separate foreign key (opposite end One).
								RelationProperty oppositeProperty = property.OppositeRelationProperty;
								if (((oppositeProperty.Multiplicity == Multiplicity.Many && property.Unique) ||
									(oppositeProperty.Multiplicity == Multiplicity.One && property.SeparateFK)) &&
									TheSameColumns(property.GetColumns(column1.Key), dbUniqueKey.Columns))
								{
									property.Unique = false;
									accessible = true;
									continue;
								}
							}
							else if (accessible)
								continue;
						}
					}
					if (dbUniqueKey.Columns.Exists(delegate(DbColumn col) { return string.Compare(NormalizeDbName(column1.Value.GetUsedName(column1.Key)), col.Name, !caseSensitive) == 0; }))
					{
						HibernateProperty oldProperty;
						HibernateColumn source;
						if (column1.Value.Owner != null)
						{
							oldProperty = (HibernateProperty)((EntityDeveloper.Mapping.PropertyMappingValue)column1.Value.Owner).Property;
							source = (HibernateColumn)oldProperty.PropertyMapping.GetSourceForEdit(column1.Key);
						}
						else
						{
							oldProperty = null;
							source = column1.Value;
						}

						if (dbUniqueKey.Columns.Count == 1)
						{
							// Besides clearing Unique, the UniqueKey name is cleared only when
							// exactly one column of the class carries it. A multi-column key
							// clears the name on every matching column.
							source.Unique = false;
							if (source.UniqueKey != "" && clmList.Count(delegate(KeyValuePair<EntityDeveloper.Mapping.PropertyMappingKey, HibernateColumn> col) { return source.UniqueKey == col.Value.UniqueKey; }) == 1)
								source.UniqueKey = "";
						}
						else
							source.UniqueKey = "";
						if (oldProperty != null)
							oldProperty.PropertyMapping.SetSource(column1.Key, cls, oldProperty, source);
					}
				}
			}
		}

		private bool TheSameColumns(IList<HibernateColumn> columns1, List<DbColumn> columns2)
		{
			bool caseSensitive = TargetServer.CaseSensitive;
			// Lists are equal when their counts match and every name from the first list is found
			// in the second; order is ignored.
			if (columns1.Count == columns2.Count)
			{
				foreach (HibernateColumn column in columns1)
				{
					string columnName = NormalizeDbName(column.GetUsedName());
					if (!columns2.Exists(delegate(DbColumn col) { return string.Compare(columnName, col.Name, !caseSensitive) == 0; }))
						return false;
				}
				return true;
			}
			return false;
		}

		protected override void ConvertColumn(DbColumn column, Property property, BaseClass cls, PropertyUpdates ignoreUpdates)
		{
			base.ConvertColumn(column, property, cls, ignoreUpdates);

			HibernateProperty hence = (HibernateProperty)property;

			// The property's own column is rewritten with an empty prefix, so the column name is
			// only quoted and never shortened.
			ConvertColumn(hence.Column, column, "");

			if ((ignoreUpdates & PropertyUpdates.Type) != PropertyUpdates.Type)
			{
				HibernateType type = HibernateTypes.ToHibernateType(column.DataType, column.IsLong);
				// A database type that maps to Serializable is stored as String instead.
				if (type != HibernateType.Serializable)
					hence.Type = type;
				else
					hence.Type = HibernateType.String;
			}
			if (column.IsIdentity)
			{
				// The identity generator is only set when the owner is a Class; a complex type has
				// no id generator.
				Class cls2 = cls as Class;
				if (cls2 != null)
					cls2.IdGenerator = new IdentityGenerator();
			}
			if (column.IsExpression)
				hence.Generated = HibernatePropertyGenerated.Always;
			if (column.IsRowVersion)
			{
				try
				{
					((HibernateClass)hence.ParentClass).VersionProperty = hence;
				}
				catch (EntityDeveloper.EDApplicationException) { } // more than one version
			}
		}

		protected override void ConvertForeignKey(DbForeignKey foreignKey, Association association)
		{
			base.ConvertForeignKey(foreignKey, association);
			HibernateAssociation hibernateAssociation = (HibernateAssociation)association;
			HibernateClass childClass = (HibernateClass)hibernateAssociation.Child.ParentClass;
			HibernateClass parentClass = (HibernateClass)hibernateAssociation.Parent.ParentClass;
			// primaryFK is true when the referenced table has a primary key that contains every
			// referenced column. It then decides below whether the association gets a
			// property-ref.
			bool primaryFK = foreignKey.ReferencedTable.PrimaryKey != null && foreignKey.ReferencedColumns.TrueForAll(delegate(DbColumn column) { return foreignKey.ReferencedTable.PrimaryKey.Columns.Contains(column); });
			if (primaryFK ||
				foreignKey.ReferencedColumns.TrueForAll(delegate(DbColumn column) { return foreignKey.ReferencedTable.UniqueKeys.Any(delegate(DbUniqueKey key) { return key.Columns.Contains(column); }); }))
			{
				// A foreign key whose columns are exactly the referencing table's primary key
				// means one-to-one over shared keys. Such a foreign key gets only the cascade
				// settings and returns before any columns are mapped.
				if (foreignKey.Table.PrimaryKey != null && foreignKey.Columns.Count == foreignKey.Table.PrimaryKey.Columns.Count &&
					foreignKey.Columns.TrueForAll(delegate(DbColumn column) { return foreignKey.Table.PrimaryKey.Columns.Contains(column); }))
				{
					association.Child.Multiplicity = Multiplicity.One;
					ConvertForeignKey(hibernateAssociation, foreignKey);
					return;
				}
				else if (foreignKey.Columns.Count == 1 && foreignKey.Columns[0].IsUnique && !foreignKey.Columns[0].IsPrimaryKey)
				{
					association.Child.Multiplicity = Multiplicity.One;
					((HibernateRelationProperty)association.Child).SeparateFK = true;
				}
			}
			ConvertForeignKey(hibernateAssociation, foreignKey);

			List<Property> properties = new List<Property>();
			int idx = 0;
			// Foreign key columns and referenced columns are paired by position: Columns[idx] goes
			// with ReferencedColumns[idx].
			foreach (DbColumn column in foreignKey.ReferencedColumns)
			{
				HibernateProperty property = GetHibernateProperties(childClass, column).FirstOrDefault();

				HibernateProperty oldProperty = GetHibernateProperties(parentClass, foreignKey.Columns[idx]).FirstOrDefault();
				// The property for the foreign key column is removed unless the settings keep
				// foreign keys in the model, or it is a primary key, or the column is unique.
				if (!((HibernateModelSettings)Model.Settings).IncludeForeignKeysInModel && oldProperty != null && !oldProperty.PrimaryKey && !foreignKey.Columns[idx].IsUnique)
					parentClass.RemoveProperty(oldProperty);

				if (property != null)
				{
					// Under the key [association.Parent], the referenced property maps to the
					// foreign key column's name; that is the name read back through the relation.
					EntityDeveloper.Mapping.PropertyMappingKey key = new EntityDeveloper.Mapping.PropertyMappingKey(new object[] { association.Parent });
					HibernateColumn clm = new HibernateColumn();
					ConvertColumn(clm, foreignKey.Columns[idx], "");
					property.SetColumn(clm, key, childClass);
					if (!primaryFK)
						properties.Add(property);
				}
				idx++;
			}
			// A foreign key to non-primary columns needs a property-ref. One property is used
			// directly, and several must first be gathered into one complex type.
			if (!primaryFK && properties.Count > 0)
			{
				HibernateProperty propertyRef = null;
				if (properties.Count == 1)
					propertyRef = (HibernateProperty)properties[0];
				else
				{
					ComplexType complexType;
					// properties holds at least one entry here, as checked above.
					BaseClass oldCls = properties[0].ParentClass;
					complexType = oldCls as ComplexType;
					// Properties that already sit in a complex type must all share that type,
					// otherwise an EDApplicationException is raised.
					if (complexType != null)
					{
						// Verify that all foreign keys have been in one complex type.
						for (int indx = 1; indx < properties.Count; indx++)
						{
							oldCls = properties[indx].ParentClass;
							if (oldCls != complexType)
								throw new EntityDeveloper.EDApplicationException("Not all key properties in type");
						}
					}
					else
					{
						// Otherwise a new complex type is created, named after the first property
						// plus "Type" (made valid by NamesValidator), and the properties are moved
						// into it. Example: referenced columns Code and Region → properties moved
						// into a type CodeType.
						complexType = Model.CreateNewComplexType();

						complexType.Name = NamesValidator.GetValidClassName(Model, properties[0].Name + "Type");
						complexType.IntitializeModel(Model);
						Services.GetActionProvider(Model).MoveProperties(properties.Cast<ModelObjectBase>().ToList(), complexType, -1);
						Model.AddComplexType(complexType);
					}
					// First throws if no property of childClass has the complex type.
					propertyRef = (HibernateProperty)childClass.Properties.First(delegate(Property property) { return property.Type == complexType; });
				}
				((HibernateRelationProperty)association.Parent).PropertyRef = propertyRef;
			}
		}

		/// <summary>
		/// Set the cascade options of an association according to the foreign key actions.
		/// </summary>
		/// <param name="assoc"><see cref="HibernateAssociation"/> object.</param>
		/// <param name="foreignKey">Database foreign key.</param>
		private void ConvertForeignKey(HibernateAssociation assoc, DbForeignKey foreignKey)
		{
			// Many-to-many associations get no cascade. backProperty is the end opposite the
			// Parent when the Parent is single, otherwise the Parent itself.
			if (assoc.Parent.Multiplicity == Multiplicity.Many && assoc.Child.Multiplicity == Multiplicity.Many)
				return;

			HibernateRelationProperty forProperty;
			HibernateRelationProperty backProperty;
			if (assoc.Parent.Multiplicity == Multiplicity.One)
			{
				forProperty = (HibernateRelationProperty)assoc.Parent;
				backProperty = (HibernateRelationProperty)assoc.Child;
			}
			else
			{
				forProperty = (HibernateRelationProperty)assoc.Child;
				backProperty = (HibernateRelationProperty)assoc.Parent;
			}
			// Example: ON DELETE CASCADE without an update cascade gives Delete; both give All,
			// and neither gives null.
			if (foreignKey.DeleteAction == DbChangeAction.Cascade && foreignKey.UpdateAction == DbChangeAction.Cascade)
				backProperty.Cascade = HibernateRelationCascade.All;
			else if (foreignKey.DeleteAction == DbChangeAction.Cascade)
				backProperty.Cascade = HibernateRelationCascade.Delete;
			else if (foreignKey.UpdateAction == DbChangeAction.Cascade)
				backProperty.Cascade = HibernateRelationCascade.SaveUpdate;
			else
				backProperty.Cascade = null;
			// For one-to-one the forward end mirrors the same cascade.
			if (backProperty.Multiplicity == Multiplicity.One)
				forProperty.Cascade = backProperty.Cascade;
		}

		private void ConvertColumn(HibernateColumn clm, DbColumn dbColumn, string prefix)
		{
			string name = dbColumn.Name;
			// The prefix is converted with NameToDb first. An empty prefix matches every name at
			// offset zero and removes nothing. Example: if the prefix becomes ADDR_, column
			// ADDR_CITY is stored as CITY.
			if (prefix != "")
				prefix = TargetServer.NameToDb(prefix);
			if (name.StartsWith(prefix, !TargetServer.CaseSensitive, System.Globalization.CultureInfo.CurrentCulture))
				name = name.Remove(0, prefix.Length);
			if (TargetServer.NeedQuote(name))
				name = ServerInfoBase.UniversalQuote(name);
			clm.Name = name;

			HibernateModelSettings settings = (HibernateModelSettings)Model.Settings;
			if (settings.PreserveColumnDetails)
			{
				// A value of -1 means unknown. Precision and scale then keep their previous
				// values, while length is set to null.
				if (dbColumn.Precision > -1)
					clm.Precision = dbColumn.Precision;
				if (dbColumn.Scale > -1)
					clm.Scale = dbColumn.Scale;
				if (dbColumn.MaxLength > -1)
					clm.Length = dbColumn.MaxLength;
				else
					clm.Length = null;
				clm.NotNull = !dbColumn.Nullable;
				clm.Unicode = TargetServer.GetIsNational(dbColumn.ServerDataType) || dbColumn.Unicode;
				clm.FixedLength = TargetServer.GetIsFixedLength(dbColumn.ServerDataType);
				// The SQL type and the default value are only copied when PreserveColumnType is
				// also set; the default is passed through SanitizeXmlString.
				if (settings.PreserveColumnType)
				{
					clm.SqlType = dbColumn.ServerDataType;
					clm.Default = ModelUtils.SanitizeXmlString(dbColumn.DefaultValue, true);
				}
				else
				{
					clm.SqlType = "";
					clm.Default = "";
				}
			}
			else
			{
				// Without PreserveColumnDetails every detail is reset, so no stale attribute
				// survives from an earlier import.
				clm.Precision = null;
				clm.Scale = null;
				clm.Length = null;
				clm.NotNull = null;
				clm.Unicode = false;
				clm.FixedLength = false;
				clm.SqlType = "";
				clm.Default = "";
			}
		}

		protected override bool IsAutoCreateMethodReturnTypeComplexType
		{
			get { return false; }
		}

		protected override void ConvertProcedure(DbProcedureBase procedure, Method method)
		{
			base.ConvertProcedure(procedure, method);
			HibernateMethod hm = (HibernateMethod)method;
			// The stored name comes from GetFullName; GetHibernateMethods parses it back with the
			// same PreserveSchemaName flag to match methods to procedures.
			hm.Procedure = GetFullName(procedure);
			if (procedure.FunctionType == FunctionType.TableValued || procedure.FunctionType == FunctionType.DataTable)
				hm.TableValuedFunction = true;

			DbFunction dbFunction = procedure as DbFunction;
			// Only scalar functions get a return type here, with Serializable stored as String.
			if (dbFunction != null && dbFunction.FunctionType == FunctionType.Scalar)
			{
				HibernateType type = HibernateTypes.ToHibernateType(dbFunction.ReturnDataType, false);
				if (type != HibernateType.Serializable)
					hm.ReturnType = type;
				else
					hm.ReturnType = HibernateType.String;
			}
		}

		protected override void AddResultSets(Method method, List<DbCursor> resultSets)
		{
			// Convert multiple resultsets to several methods.
			if (resultSets.Count > 1)
				resultSets = new List<DbCursor>() { resultSets.First() };
			base.AddResultSets(method, resultSets);
		}

		private string GetFullName(DbProcedureBase procedure)
		{
			StringBuilder name = new StringBuilder();
			// Example: schema S, package P, procedure X gives "S.P.X", with each part quoted when
			// needed. The schema part appears only when schemas are supported, the name is
			// non-empty and PreserveSchemaName is set.
			bool isPackage = TargetServer.IsPackagesSupported && procedure.Package != null && !String.IsNullOrEmpty(procedure.Package.Name);
			if (TargetServer.IsSchemasSupported && !String.IsNullOrEmpty(procedure.Schema.Name) && Model.Settings.PreserveSchemaName)
				name.Append(TargetServer.QuoteIfNeed(procedure.Schema.Name) + ".");
			if (isPackage)
				name.Append(TargetServer.QuoteIfNeed(procedure.Package.Name) + ".");
			name.Append(TargetServer.QuoteIfNeed(TargetServer.NativeProcedureName(procedure.Name), true));
			return name.ToString();
		}

		protected override bool SameComplexTypeProperties(Property source, Property target)
		{
			// A null argument or one that is not a HibernateProperty both raise
			// ArgumentNullException.
			HibernateProperty sourceProperty = source as HibernateProperty;
			if (sourceProperty == null)
				throw new ArgumentNullException("sourceProperty");
			HibernateProperty targetProperty = target as HibernateProperty;
			if (targetProperty == null)
				throw new ArgumentNullException("targetProperty");
			// Complex type properties count as the same when name, column name, SQL type and
			// mapped type all agree.
			return sourceProperty.Name == targetProperty.Name &&
				sourceProperty.Column.SqlType == targetProperty.Column.SqlType &&
				sourceProperty.Column.Name == targetProperty.Column.Name &&
				object.Equals(sourceProperty.Type, targetProperty.Type);
		}

		protected override void AddProcedureParameter(Method method, DbProcedureParameter parameter)
		{
			// Parameters of server type REF CURSOR, in any case, are not added as method
			// parameters.
			if (!String.Equals(parameter.ServerDataType, "REF CURSOR", StringComparison.InvariantCultureIgnoreCase))
				base.AddProcedureParameter(method, parameter);
		}

		protected override void ConvertProcedureParameter(MethodParameter methodParam, DbProcedureParameter dbParameter)
		{
			base.ConvertProcedureParameter(methodParam, dbParameter);
			HibernateParameter hp = (HibernateParameter)methodParam;
			hp.Source = dbParameter.Name;
			hp.DbType = dbParameter.ServerDataType;
			// The parameter type follows the same mapping as columns, with Serializable stored as
			// String.
			HibernateType type = HibernateTypes.ToHibernateType(dbParameter.DataType, false);
			if (type != HibernateType.Serializable)
				hp.Type = type;
			else
				hp.Type = HibernateType.String;
		}

		protected override List<ModelObjectBase> GetMultipleMappedModelObjects(DbObject dbObject)
		{
			// Dispatches on the runtime type. Any other type throws ArgumentException with the
			// type name, and a null object reaches GetType and throws NullReferenceException.
			if (dbObject is DbTableBase)
				return GetClasses((DbTableBase)dbObject).OfType<ModelObjectBase>().ToList();
			else if (dbObject is DbColumn)
				return GetHibernateProperties((DbColumn)dbObject).OfType<ModelObjectBase>().ToList();
			else if (dbObject is DbForeignKey)
				return GetAssociations((DbForeignKey)dbObject).OfType<ModelObjectBase>().ToList();
			else if (dbObject is DbProcedureBase)
				return GetHibernateMethods((DbProcedureBase)dbObject).OfType<ModelObjectBase>().ToList();
			else if (dbObject is DbProcedureParameter)
				return GetHibernateParameters((DbProcedureParameter)dbObject).OfType<ModelObjectBase>().ToList();
			else
				throw new ArgumentException(dbObject.GetType().ToString());
		}

		/// <summary>
		/// Get <see cref="HibernateClass"/> object by <see cref="DbTable"/>.
		/// </summary>
		/// <param name="table"><see cref="DbTable"/> object.</param>
		/// <returns> Returns a <see cref="HibernateClass"/> list.</returns>
		private List<HibernateClass> GetClasses(DbTableBase table)
		{
			// Builds the name the same way as ConvertTable, then scans the map, so a table shared
			// by several classes returns all of them.
			string tableName = NormalizeDbName(NormalizeDbName(table.Schema.Name), NormalizeDbName(table.Name));
			return classesSchemaTable.Where(delegate(KeyValuePair<HibernateClass, string> pair) { return pair.Value == tableName; }).Select(delegate(KeyValuePair<HibernateClass, string> pair) { return pair.Key; }).ToList();
		}

		/// <summary>
		/// Get <see cref="HibernateProperty"/> objects by <see cref="DbColumn"/>.
		/// </summary>
		/// <param name="dbColumn"><see cref="DbColumn"/> object.</param>
		/// <returns> Returns a <see cref="HibernateProperty"/> list.</returns>
		private List<HibernateProperty> GetHibernateProperties(DbColumn dbColumn)
		{
			List<HibernateProperty> list = new List<HibernateProperty>();
			// Collects matching properties from every class mapped to the column's table.
			foreach (Class cls in GetClasses((DbTableBase)dbColumn.Owner))
				list.AddRange(GetHibernateProperties(cls, dbColumn));
			return list;
		}

		/// <summary>
		/// Get <see cref="HibernateProperty"/> object by <see cref="DbColumn"/>.
		/// </summary>
		/// <param name="cls"><see cref="HibernateClass"/> object.</param>
		/// <param name="column"><see cref="DbColumn"/> object.</param>
		/// <returns> Returns a <see cref="HibernateProperty"/> object.</returns>
		private List<HibernateProperty> GetHibernateProperties(Class cls, DbColumn column)
		{
			List<HibernateProperty> properties = new List<HibernateProperty>();
			// The search starts from an empty mapping key for the class's top-level properties.
			EntityDeveloper.Mapping.PropertyMappingKey key = new EntityDeveloper.Mapping.PropertyMappingKey(null);
			foreach (HibernateProperty property in cls.Properties)
				GetHibernateProperties(property, column, key, properties);
			return properties;
		}

		/// <summary>
		/// Get <see cref="HibernateProperty"/> object by <see cref="DbColumn"/>. Help method.
		/// </summary>
		/// <param name="property"><see cref="HibernateProperty"/> object.</param>
		/// <param name="column"><see cref="DbColumn"/> object.</param>
		private void GetHibernateProperties(HibernateProperty property, DbColumn column, EntityDeveloper.Mapping.PropertyMappingKey parentKey, List<HibernateProperty> properties)
		{
			ComplexType complexType;
			// Leaf properties are compared by their mapped column name under the current key.
			// Complex type properties are descended into with the key extended by that property,
			// so nested columns are looked up by their full path.
			if ((complexType = property.Type as ComplexType) == null)
			{
				if (String.Compare(GetColumnName(property, parentKey), column.Name, !TargetServer.CaseSensitive) == 0)
					properties.Add(property);
			}
			else
			{
				parentKey = new EntityDeveloper.Mapping.PropertyMappingKey(parentKey.PropertyPath, property);
				foreach (HibernateProperty childProperty in complexType.Properties)
					GetHibernateProperties(childProperty, column, parentKey, properties);
			}
		}

		/// <summary>
		/// Get the name of the column that corresponds to the specified property.
		/// </summary>
		/// <param name="prop">Property to get the column name for.</param>
		/// <param name="key">Column key.</param>
		/// <returns>Returns the column name that corresponds to the specified property.</returns>
		private string GetColumnName(HibernateProperty prop, EntityDeveloper.Mapping.PropertyMappingKey key)
		{
			HibernateColumn column = (HibernateColumn)prop.PropertyMapping.GetSource(key);
			// A property with no mapping for the key yields "", which does not match a real column
			// name.
			if (column == null)
				return "";
			string columnName = column.Name;
			// An unnamed column falls back to the property's default column name before
			// normalization.
			if (String.IsNullOrEmpty(columnName))
				columnName = prop.GetDefaultColumnName();
			return NormalizeDbName(columnName);
		}

		public override void DropForeignKey(DbForeignKey foreignKey)
		{
			base.DropForeignKey(foreignKey);
			// This only acts when Tag holds a map from foreign keys to relation mapping values.
			// That mapping entry is then marked Deleted, and a Deleted entry is created when the
			// indexer returns null.
			if (Tag is Dictionary<DbForeignKey, HibernateRelationPropertyMappingValue>)
			{
				Dictionary<DbForeignKey, HibernateRelationPropertyMappingValue> ht = Tag as Dictionary<DbForeignKey, HibernateRelationPropertyMappingValue>;
				if (ht.ContainsKey(foreignKey))
				{
					HibernateRelationProperty property = ht[foreignKey].RelationProperty;
					HibernateRelationPropertyMappingValue mappingSourceValue = property.RelationPropertyMapping.SpecificSource[ht[foreignKey].MappingKey];
					if (mappingSourceValue == null)
					{
						mappingSourceValue = new HibernateRelationPropertyMappingValue(ht[foreignKey].MappingKey, ht[foreignKey].Owner, property);
						mappingSourceValue.MappingState = EntityDeveloper.Mapping.ColumnMappingState.Deleted;
						property.RelationPropertyMapping.SpecificSource.Add(mappingSourceValue);
					}
					else
						mappingSourceValue.MappingState = EntityDeveloper.Mapping.ColumnMappingState.Deleted;
				}
			}
		}

		private List<Association> GetAssociations(DbForeignKey foreignKey)
		{
			List<Association> list = new List<Association>();
			// Checks every pair of classes mapped to the referencing and referenced tables against
			// every association in the model.
			foreach (Class table in GetClasses(foreignKey.Table))
				foreach (Class refTable in GetClasses(foreignKey.ReferencedTable))
					foreach (Association association in table.Model.Associations)
					{
						HibernateRelationProperty forProperty = (HibernateRelationProperty)association.Parent;
						HibernateRelationProperty childProperty = (HibernateRelationProperty)association.Child;
						// The same swap as in GetRelationFKPropertiesNames, so that forProperty is
						// the referenced end.
						if (childProperty.Multiplicity == Multiplicity.One)
							if (forProperty.Multiplicity == Multiplicity.Many || childProperty.Constrained)
							{
								HibernateRelationProperty tmp = forProperty;
								forProperty = childProperty;
								childProperty = tmp;
							}
						if (forProperty.RelationClass == refTable && childProperty.RelationClass == table)
						{
							List<string> parentProperties;
							List<string> childProperties;
							if (childProperty.Multiplicity == Multiplicity.Many || forProperty.SeparateFK)
							{
								HibernateProperty parentPropertyRef = null;
								if (childProperty.Multiplicity == Multiplicity.Many)
									parentPropertyRef = forProperty.PropertyRef;
								GetRelationKeys(forProperty.RelationClass, null, parentPropertyRef, new object[] { forProperty },
												out parentProperties, out childProperties);
							}
							else
								GetRelationKeys(forProperty.RelationClass, childProperty.RelationClass, null, null, out parentProperties, out childProperties);
							// An association matches only when both key lists have the foreign
							// key's column count and each parent name is a foreign key column
							// whose positional partner in ReferencedColumns has the child name.
							// Names are compared ordinally, with exact case.
							if (parentProperties.Count == childProperties.Count && parentProperties.Count == foreignKey.Columns.Count)
							{
								bool append = true;
								for (int idx = 0; idx < parentProperties.Count; idx++)
								{
									string clmName = parentProperties[idx];
									int clmIdx = foreignKey.Columns.FindIndex(delegate(DbColumn col) { return col.Name == clmName; });
									if (clmIdx < 0 || foreignKey.ReferencedColumns[clmIdx].Name != childProperties[idx])
									{
										append = false;
										break;
									}
								}
								if (append)
									list.Add(association);
							}
						}
					}
			return list;
		}

		/// <summary>
		/// Get relations and relations between keys.
		/// </summary>
		/// <param name="parentPropertyKeys">Parent key column names.</param>
		/// <param name="childPropertyKeys">Child key column names.</param>
		private void GetRelationKeys(BaseClass class1, BaseClass class2, HibernateProperty parentPropertyRef, object[] parentKey, out List<string> parentPropertyKeys, out List<string> childPropertyKeys)
		{
			// Two modes. With class2 null, each primary key property of class1 is read twice: once
			// under the given path for the parent list, and once with the path's first element
			// removed for the child list. With class2 set, class1's key names go to the child list
			// and class2's go to the parent list. A non-null parentPropertyRef limits the reading
			// to that property.
			parentPropertyKeys = new List<string>();
			childPropertyKeys = new List<string>();
			EntityDeveloper.Mapping.PropertyMappingKey key = new EntityDeveloper.Mapping.PropertyMappingKey(parentKey);
			if (parentPropertyRef == null)
			{
				foreach (HibernateProperty hibprop1 in class1.Properties)
					if (hibprop1.PrimaryKey)
					{
						if (class2 == null)
							addKeys(hibprop1, key, parentPropertyKeys, childPropertyKeys);
						else
							addKeys(hibprop1, key, childPropertyKeys, null);
					}
				if (class2 != null)
					foreach (HibernateProperty hibprop2 in class2.Properties)
					{
						if (hibprop2.PrimaryKey)
							addKeys(hibprop2, key, parentPropertyKeys, null);
					}
			}
			else
				addKeys(parentPropertyRef, key, parentPropertyKeys, childPropertyKeys);
		}

		/// <summary>
		/// Add properties and their keys in the lists.
		/// </summary>
		private void addKeys(HibernateProperty refprop, EntityDeveloper.Mapping.PropertyMappingKey parentKey, List<string> parentList, List<string> childList)
		{
			ComplexType complexType;
			if ((complexType = refprop.Type as ComplexType) == null)
			{
				string colName = GetColumnName(refprop, parentKey);
				parentList.Add(colName);
				if (childList != null)
				{
					// Removing the first path element needs a non-empty path, which holds for
					// every call that passes a child list. The result is the referenced column's
					// own name as seen without the relation.
					var cls = new List<object>(parentKey.PropertyPath);
					cls.RemoveAt(0);
					var keysNew = new EntityDeveloper.Mapping.PropertyMappingKey(cls);
					string colName2 = GetColumnName(refprop, keysNew);
					childList.Add(colName2);
				}
			}
			else
			{
				// Complex types recurse with the property appended to the path, so each leaf
				// column is read under its full path.
				parentKey = new EntityDeveloper.Mapping.PropertyMappingKey(parentKey.PropertyPath, refprop);
				foreach (HibernateProperty childProperty in complexType.Properties)
					addKeys(childProperty, parentKey, parentList, childList);
			}
		}

		/// <summary>
		/// Get <see cref="HibernateMethod"/> object by <see cref="DbProcedureBase"/>.
		/// </summary>
		/// <param name="procedure"><see cref="DbProcedureBase"/> object.</param>
		/// <returns> Returns a <see cref="HibernateMethod"/> list.</returns>
		private List<HibernateMethod> GetHibernateMethods(DbProcedureBase procedure)
		{
			bool caseSensitive = TargetServer.CaseSensitive;
			List<HibernateMethod> list = new List<HibernateMethod>();
			// Methods without a procedure name are skipped.
			foreach (HibernateMethod method in Model.Methods.Where(delegate(Method method2) { return !String.IsNullOrEmpty(((HibernateMethod)method2).Procedure); }))
			{
				try
				{
					string schemaName;
					string packageName;
					string proceduteName;
					TargetServer.ParseProcedureName(method.Procedure, Model.Settings.PreserveSchemaName, out schemaName, out packageName, out proceduteName);
					// The schema is compared only when schemas are supported and preserved, the
					// package only when packages are supported (a missing package counts as
					// empty), and the name always.
					if (!TargetServer.IsSchemasSupported || !Model.Settings.PreserveSchemaName || String.Compare(schemaName, procedure.Schema.Name, !caseSensitive) == 0)
						if (!TargetServer.IsPackagesSupported || String.Compare(packageName, (procedure.Package != null) ? procedure.Package.Name : String.Empty, !caseSensitive) == 0)
							if (String.Compare(proceduteName, procedure.Name, !caseSensitive) == 0)
								list.Add(method);
				}
				catch
				{
					// Wrong procedure name in hbm.xml - ignoring.
				}
			}
			return list;
		}

		/// <summary>
		/// Get a list of <see cref="HibernateParameter"/> objects from the specified <see cref="DbProcedureParameter"/>.
		/// </summary>
		/// <param name="procedureParameter"><see cref="DbProcedureParameter"/> object.</param>
		/// <returns> Returns a list of <see cref="HibernateParameter"/> objects.</returns>
		private List<HibernateParameter> GetHibernateParameters(DbProcedureParameter procedureParameter)
		{
			List<HibernateParameter> list = new List<HibernateParameter>();
			bool caseSensitive = TargetServer.CaseSensitive;
			foreach (HibernateMethod method in GetHibernateMethods(procedureParameter.Procedure))
				list.AddRange(method.Parameters.OfType<HibernateParameter>().Where(delegate(HibernateParameter methodParameter)
					{
						// The stored source name is unquoted before it is compared.
						return string.Compare(TargetServer.UnQuoteName(methodParameter.Source), procedureParameter.Name, !caseSensitive) == 0;
					}).ToList());
			return list;
		}

		protected override List<Association> GetManyToManyAssociations(DbTable table)
		{
			// Finds many-to-many associations whose link table is this table, rebuilding each
			// association's table name with the same schema fallbacks as InternalBeginUpdate. Here
			// the empty-schema fallback goes straight to the vendor's current schema.
			string tableName = NormalizeDbName(table.Schema.Name, table.Name);
			List<Association> list = new List<Association>();
			foreach (HibernateAssociation association in Model.Associations.Where(delegate(Association association2) { return association2.Parent.Multiplicity == Multiplicity.Many && association2.Child.Multiplicity == Multiplicity.Many; }))
			{
				string schemaName = association.Schema;
				if (String.IsNullOrEmpty(schemaName))
					schemaName = ((HibernateContextModel)Model).DefaultSchema;
				schemaName = NormalizeDbName(schemaName);
				if (String.IsNullOrEmpty(schemaName))
					schemaName = Services.GetVendor(Model).CurrentSchema;

				string tnbleName = association.Table;
				if (String.IsNullOrEmpty(tnbleName))
					tnbleName = association.GetDefaultTableName();
				tnbleName = NormalizeDbName(tnbleName);
				if (NormalizeDbName(schemaName, tnbleName) == tableName)
					list.Add(association);
			}
			return list;
		}

		private void RemoveManyToManyHelperClasses()
		{
			// Pairs each association with its child-side class and keeps classes that have only
			// primary key properties and are the Parent side of no association. These are grouped
			// per class, and only groups with exactly two one-to-many associations are kept.
			// Example: a link class holding only two key properties, referenced by one-to-many
			// associations from A and B.
			foreach (IGrouping<BaseClass, Association> associations in Model.Associations.Select(delegate(Association association) { return new Pair<Association, BaseClass>(association, association.Child.RelationClass); }).Where(CheckManyToManyAssociation).GroupBy(delegate(Pair<Association, BaseClass> association) { return association.Second; }, delegate(Pair<Association, BaseClass> association) { return association.First; }).Where(delegate(IGrouping<BaseClass, Association> associations1) { return associations1.Count(delegate(Association association) { return association.Parent.Multiplicity == Multiplicity.One && association.Child.Multiplicity == Multiplicity.Many; }) == 2; }))
			{
				// The group's first and last associations are taken as the two links.
				Association assoc1 = associations.First();
				Association assoc2 = associations.Last();

				HibernateClass cls1 = (HibernateClass)assoc1.Parent.RelationClass;
				HibernateClass cls2 = (HibernateClass)assoc2.Parent.RelationClass;
				HibernateClass helpCls = (HibernateClass)assoc1.Child.RelationClass;

				// A new many-to-many is only created when none already links these two classes, in
				// either direction, over the helper's table.
				if (Model.Associations.Count(delegate(Association association) { return
					(association.Parent.RelationClass == cls1 && association.Child.RelationClass == cls2 ||
					association.Parent.RelationClass == cls2 && association.Child.RelationClass == cls1) &&
					association.Parent.Multiplicity == Multiplicity.Many && association.Child.Multiplicity == Multiplicity.Many &&
					((HibernateAssociation)association).Table == helpCls.Table; }) == 0)
				{
					// Create new association.
					HibernateAssociation assoc = (HibernateAssociation)Model.CreateNewAssociation();
					assoc.Parent.RelationClass = cls1;
					assoc.Child.RelationClass = cls2;
					assoc.Child.Multiplicity = Multiplicity.Many;
					assoc.Parent.Multiplicity = Multiplicity.Many;
					assoc.Table = helpCls.Table;
					if (Model.Settings.PreserveSchemaName)
						assoc.Schema = helpCls.Schema;

					// The key mappings that were keyed by the old parent ends move to the new
					// association's ends before it is added.
					ReplaceRelationPropertyMapping((HibernateRelationProperty)assoc1.Parent, (HibernateRelationProperty)assoc.Parent);
					ReplaceRelationPropertyMapping((HibernateRelationProperty)assoc2.Parent, (HibernateRelationProperty)assoc.Child);
					SetDefaultRelationNames(assoc);

					Model.AddAssociation(assoc);
				}
				// The helper class and both links are removed whether or not a new association was
				// created.
				Model.RemoveClass(helpCls);
				// The helper class goes with its two one-to-many associations; journal entries for
				// them are dropped so later processing does not refer to what is no longer in the model.
				Model.RemoveAssociation(assoc1);
				Model.RemoveAssociation(assoc2);
				Journal.RemoveAll(delegate(EntityDeveloper.UpdatingServices.ModelBuilder.JournalItem journalItem) { return journalItem.Object == helpCls || journalItem.Object == assoc1 || journalItem.Object == assoc2; });
			}
		}

		private void ReplaceRelationPropertyMapping(HibernateRelationProperty fromProperty, HibernateRelationProperty toProperty)
		{
			// The property-ref is carried over. Without one, every primary key property of the
			// related root class has its mapping re-keyed from the old end to the new one.
			HibernateProperty property = fromProperty.PropertyRef;
			toProperty.PropertyRef = property;
			if (property == null)
			{
				foreach (HibernateProperty keyProperties in ((HibernateClass)toProperty.RelationClass).RootClass.Properties)
				{
					if (keyProperties.PrimaryKey)
					{
						keyProperties.PropertyMapping.ReplacePropertyMapping(fromProperty, toProperty);
					}
				}
			}
			else
				property.PropertyMapping.ReplacePropertyMapping(fromProperty, toProperty);
		}

		private string NormalizeDbName(string schema, string table)
		{
			// Example: schema "dbo" and table "T" give "dbo.T" on a schema-aware server, each part
			// quoted when needed, and just "T" otherwise.
			if (!TargetServer.IsSchemasSupported)
				return TargetServer.QuoteIfNeed(table);
			return TargetServer.QuoteIfNeed(schema) + "." + TargetServer.QuoteIfNeed(table);
		}

		private string NormalizeDbName(string name)
		{
			// Null or empty maps to "", so an empty schema or name never reaches NameToDb.
			if (String.IsNullOrEmpty(name))
				return "";
			return TargetServer.NameToDb(name);
		}

		private bool CheckManyToManyAssociation(Pair<Association, BaseClass> assoc)
		{
			// True when the class has no property outside the primary key (a class with no
			// properties also passes) and no association uses it as its Parent side class.
			return assoc.Second.Properties.FirstOrDefault(delegate(Property prop) { return !prop.PrimaryKey; }) == null &&
				Model.Associations.FirstOrDefault(delegate(Association a) { return a.Parent.RelationClass == assoc.Second; }) == null;
		}
	}
}
