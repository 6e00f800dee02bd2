/*
 * Keeps an entity model in step with database schema changes: the base ModelBuilder drives an
 * update and calls the overrides here for tables, columns, keys, triggers, procedures and
 * parameters. InternalBeginUpdate first records every entity class under its schema-qualified
 * table name in classTables. The table, column, key and trigger callbacks find their target
 * classes through GetMappedClasses, which looks that name up, so they only find classes between
 * the begin and end calls. ConvertTable refreshes a class's entry when its table is converted, and
 * the two ConvertColumn methods copy names, types, value generation and column details onto
 * properties. InternalEndUpdate clears the map and, when the model and settings allow it, folds
 * pure join-table classes into many-to-many associations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using EntityDeveloper.Mapping;
using EntityDeveloper.Common;
using EntityDeveloper.UpdatingServices;
using Devart.Common;

namespace EntityDeveloper.EntityFrameworkCore.UpdatingServices
{
	internal class EfCoreModelBuilder : EntityDeveloper.UpdatingServices.ModelBuilder
	{
		/// <summary>
		/// Every override in this class casts through here, so the model passed to the constructor
		/// has to be an EntityContextModel or the first call throws InvalidCastException.
		/// </summary>
		public EntityContextModel GetEntityModel()
		{
			return (EntityContextModel) Model;
		}

		#region private Dictionary<EntityClass, string> classTables

		/// <summary>
		/// Maps each entity class to the string GetFullTableName builds for its table. Several
		/// classes may hold the same string, so a lookup by table can return more than one class.
		/// It is filled in InternalBeginUpdate, refreshed in ConvertTable and emptied in
		/// InternalEndUpdate.
		/// </summary>
		private Dictionary<EntityClass, string> classTables;

		#endregion

		#region public EfCoreModelBuilder(ContextModel model)

		public EfCoreModelBuilder(ContextModel model) : base(model)
		{
            classTables = new Dictionary<EntityClass, string>();
		}

		#endregion

		protected override void InternalBeginUpdate()
		{
			// The base begin runs before the map is built, so anything it does sees the map as
			// InternalEndUpdate left it, which is empty.
			base.InternalBeginUpdate();

			foreach (EntityClass entityClass in GetEntityModel().Classes)
			{
				// Every class is keyed by its table here, including an abstract TPH root and a TPT
				// derived class, so a schema object resolves to them.
				string schemaName = entityClass.Schema;

				// The schema falls back from the class's own schema to the model's default schema.
				// Both go through ToDbName, so a null value becomes "" before the next test.
				if (string.IsNullOrEmpty(schemaName))
					schemaName = GetEntityModel().DefaultSchema;
				schemaName = ToDbName(schemaName);

				// With an empty schema on a server that has schemas, the model-first target schema
				// is used, or else the vendor's current schema. For example, class schema "",
				// model default "" and target schema "" all lead to CurrentSchema.
				if (string.IsNullOrEmpty(schemaName) && TargetServer.IsSchemasSupported)
					schemaName = !string.IsNullOrEmpty(GetEntityModel().Settings.ModelFirstSettings.TargetSchema)
						? GetEntityModel().Settings.ModelFirstSettings.TargetSchema
						: Services.GetVendor(GetEntityModel()).CurrentSchema;

				string tableName = entityClass.Table;

				// An unset table name falls back to the class's default table name, and then gets
				// the same ToDbName conversion as the schema so the key matches the names the
				// database reports.
				if (string.IsNullOrEmpty(tableName))
					tableName = entityClass.GetDefaultTableName();
				tableName = ToDbName(tableName);

				// Dictionary.Add throws on a duplicate key. Each begin therefore has to be matched
				// by an end that clears the map before the next begin.
				classTables.Add(entityClass, GetFullTableName(schemaName, tableName));
			}
		}

		protected override void InternalEndUpdate()
		{
			// The base end runs first, so every per-object update is finished before the
			// many-to-many pass looks at the whole association set.
			base.InternalEndUpdate();

            // ProcessManyToManyAssociations does not use classTables, so the map can be cleared
            // before it runs.
            classTables.Clear();

			// Join-table folding runs only when the model descriptor reports many-to-many support
			// for this model and the DetectManyToManyAssociations setting is on.
			if (Services.GetModelDescriptor(GetEntityModel()).IsManyToManySupported(GetEntityModel()) &&
				GetEntityModel().Settings.DetectManyToManyAssociations)
			{
				ProcessManyToManyAssociations();
			}
		}

		protected override void ConvertTable(DbTableBase table, Class cls)
		{
			// The base conversion runs first. The class's schema, table, map entry and query-type
			// flag are then set here from the database table.
			base.ConvertTable(table, cls);
			var entityClass = (EntityClass) cls;

			// A schema is written only when the server supports schemas, PreserveSchemaName is set
			// and the table's schema differs from the converted default schema. When it equals the
			// default, the class keeps the schema it already had.
			if (TargetServer.IsSchemasSupported && GetEntityModel().Settings.PreserveSchemaName)
			{
				string defaultSchema = (ToDbName(GetEntityModel().DefaultSchema));
				string schemaName = table.Schema.Name;

				if (schemaName != defaultSchema)
				{
					// The schema name is stored quoted when the server needs quoting for it. The
					// table name below is handled the same way.
					if (TargetServer.NeedQuote(schemaName))
						schemaName = ServerInfoBase.UniversalQuote(schemaName);

					entityClass.Schema = schemaName;
				}
			}
			else
			{
				// When schemas are unsupported or not preserved, the class schema is cleared so
				// the model default applies.
				entityClass.Schema = "";
			}

			string tableName = table.Name;
			if (TargetServer.NeedQuote(tableName))
				tableName = ServerInfoBase.UniversalQuote(tableName);

			entityClass.Table = tableName;
			// The raw, unquoted database names are passed because GetFullTableName does its own
			// quoting. The indexer adds or replaces, so a class whose table changed is found under
			// the new name by later callbacks in the same update.
			this.classTables[entityClass] = GetFullTableName(table.Schema.Name, table.Name);

			// A table with no primary key becomes a query type, but only when the configured EF
			// Core version value is 2 or higher. Otherwise the flag is left unchanged.
			if (table.PrimaryKey == null && (int)GetEntityModel().Settings.EntityFrameworkCoreVersion >= 2)
			{
				entityClass.QueryType = true;
			}
		}

		public override void UpdateColumn(DbColumn oldColumn, DbColumn newColumn)
		{
			// Column names are compared with ignoreCase set to the inverse of the server's case
			// sensitivity. The same pattern is used throughout this class.
			var isCaseSensitive = TargetServer.CaseSensitive;

			foreach (EntityClass entityClass in GetMappedClasses((DbTableBase) oldColumn.Owner))
			{
				foreach (var pair in entityClass.GetAllColumns(false))
				{
					// Every mapped column of every class on the old column's table is tested, so
					// one database column can update several properties, including nested
					// complex-type columns.
					if (string.Compare(ToDbName(pair.Value.GetUsedName(pair.Key)), oldColumn.Name,
						    !isCaseSensitive) == 0)
					{
						// An empty property path means a plain property mapped directly to the
						// column. A non-empty path means a column reached through a complex-type
						// property.
						if (pair.Key.PropertyPath.Count == 0)
						{
							EntityProperty property = (EntityProperty) ((PropertyMappingValue) pair.Value.Owner).Property;

							// These flags are passed to ConvertColumn as ignoreUpdates, which
							// marks the parts of the property that are left alone.
							PropertyUpdates updates = PropertyUpdates.None;

							// If the property's name is not what GetValidPropertyName would
							// produce from the old column name, the property is treated as
							// renamed, and its name is kept.
							if (GetValidPropertyName(property.ParentClass, oldColumn.Name, property.Name) !=
							    property.Name)
							{
								updates |= PropertyUpdates.Name;
							}

							// Only properties with a plain EntityDataType get their type refreshed
							// from the column. Any other kind of type is kept.
							if (!(property.Type is EntityDataType))
							{
								updates |= PropertyUpdates.DataType;
							}


							ConvertColumn(newColumn, property, property.ParentClass, updates);
						}
						else
						{
							EntityColumn column;
							EntityProperty property;
							// A column owned by a property mapping is edited through
							// GetSourceForEdit and written back with SetSource. A column with no
							// owner is edited in place.
							if (pair.Value.Owner != null)
							{
								property = (EntityProperty) ((PropertyMappingValue) pair.Value.Owner).Property;
								column = (EntityColumn) property.PropertyMapping.GetSourceForEdit(pair.Key);
							}
							else
							{
								property = null;
								column = pair.Value;
							}

							// The complex-type prefix from the mapping key is passed so it is
							// stripped from the new column name before that name is stored.
							ConvertColumn(column, newColumn, EntityColumn.GetPrefix(pair.Key));

							if (property != null)
								property.PropertyMapping.SetSource(pair.Key, entityClass, property, column);
						}
					}
				}
			}
		}

		public override void DropColumn(DbColumn dbColumn)
		{
			var isCaseSensitive = TargetServer.CaseSensitive;

			foreach (EntityClass entityClass in GetMappedClasses((DbTableBase) dbColumn.Owner))
			{
				// Only columns with an owning property mapping are handled. Columns with no owner
				// are skipped.
				foreach (var pair in entityClass.GetAllColumns(true))
				{
					if (string.Compare(ToDbName(pair.Value.GetUsedName(pair.Key)), dbColumn.Name,
						    !isCaseSensitive) == 0 && pair.Value.Owner != null)
					{
						EntityProperty entityProperty = (EntityProperty) ((PropertyMappingValue) pair.Value.Owner).Property;

						// A direct property is removed from its class outright. For a column
						// inside a complex property whose path starts with an EntityProperty, only
						// that one column's mapping is marked for removal, and the rest of the
						// complex property stays.
						if (pair.Key.PropertyPath.Count == 0)
						{
							entityProperty.ParentClass.RemoveProperty(entityProperty);
						}
						else if (pair.Key.PropertyPath[0] is EntityProperty)
						{
							var mapping = new PropertyMappingValue(pair.Key, entityClass, entityProperty);
							mapping.MappingState = ColumnMappingState.Remove;

							// Removing before adding replaces any existing mapping for the same
							// key with the one in the Remove state.
							entityProperty.PropertyMapping.SpecificSource.Remove(pair.Key);
							entityProperty.PropertyMapping.SpecificSource.Add(mapping);
						}
					}
				}
			}
		}

		public override void AddPrimaryKey(DbPrimaryKey pk)
		{
			foreach (EntityClass entityClass in GetMappedClasses(pk.Table))
			{
				// Only classes with no BaseInheritance get their properties marked. Classes with a
				// base inheritance are skipped.
				if (entityClass.BaseInheritance == null)
				{
					MarkPrimaryKeyProperties(pk, entityClass);
				}
			}
		}

		/// <summary>
		/// Public wrapper that exposes the base AddColumn to callers outside the class hierarchy.
		/// </summary>
		public void AddColumnInternal(Class cls, DbColumn column)
		{
			AddColumn(cls, column);
		}

		/// <summary>
		/// Sets PrimaryKey on properties whose columns appear in the key. Properties that are not
		/// found are left as they were, and nothing is cleared.
		/// </summary>
		public void MarkPrimaryKeyProperties(DbPrimaryKey primaryKey, EntityClass entityClass)
		{
			bool isCaseSensitive = TargetServer.CaseSensitive;

			foreach (EntityProperty property in entityClass.Properties)
			{
				if (!(property.Type is EntityComplexType))
				{
					#region Простые типы

					// A scalar property is matched by its column's used name after ToDbName.
					string columnName = ToDbName(property.Column.GetUsedName());

					var column = primaryKey.Columns.FirstOrDefault(delegate(DbColumn c)
					{
						return string.Compare(c.Name, columnName, !isCaseSensitive) == 0;
					});

					if (column != null)
					{
						property.PrimaryKey = true;
						// The index is the column's position in the key. For example, for a key on
						// (A, B), the property on B gets index 1.
						property.PrimaryKeyIndex = primaryKey.Columns.IndexOf(column);
					}

					#endregion

				}
				else
				{
					List<KeyValuePair<PropertyMappingKey, EntityColumn>> columns =
						new List<KeyValuePair<PropertyMappingKey, EntityColumn>>();
					// A complex property counts as part of the key only when every column under
					// it, gathered from an empty path, is a key column. No key index is set for
					// it.
					property.GetColumns(new PropertyMappingKey((IEnumerable<object>) null), columns);

					bool hasPK = true;

					foreach (KeyValuePair<PropertyMappingKey, EntityColumn> pair in columns)
					{
						string columnName = ToDbName(pair.Value.GetUsedName(pair.Key));

						if (!primaryKey.Columns.Exists(delegate(DbColumn c)
						{
							return string.Compare(c.Name, columnName, !isCaseSensitive) == 0;
						}))
						{
							hasPK = false;
							break;
						}
					}

					if (hasPK)
					{
						property.PrimaryKey = true;
					}
				}
			}
		}

		/// <summary>
		/// Single-column keys set the Unique flag on that column. Multi-column keys instead write
		/// one shared group name into UniqueKey on every matching column.
		/// </summary>
		public override void AddUniqueKey(DbUniqueKey dbUniqueKey)
		{
			string keyName = null;

			if (dbUniqueKey.Columns.Count > 1)
			{
				int i = 0;

				bool exists;

				do
				{
					// The database key name is tried first when it has one. After that, or when it
					// has none, KEY1, KEY2 and so on are tried until a name is free. For example,
					// a named key whose name is taken moves i from 0 to 1 and tries KEY1. An
					// unnamed key starts with KEY1, and if KEY1 is taken, i becomes 2 and KEY2 is
					// tried.
					if (i == 0 && !string.IsNullOrEmpty(dbUniqueKey.Name))
					{
						keyName = dbUniqueKey.Name;
					}
					else
					{
						if (i == 0)
							i = 1;

						keyName = "KEY" + i;
					}

					exists = false;
					// A name is taken when any column of any class mapped to the same table
					// already uses it as its UniqueKey.
					foreach (EntityClass entityClass in GetMappedClasses(dbUniqueKey.Table))
					{
						foreach (var pair in entityClass.GetAllColumns(false))
						{
							if (pair.Value.UniqueKey == keyName)
							{
								exists = true;
								break;
							}
						}

						if (exists)
							break;
					}

					i++;

				} while (exists);
			}
			else
			{
				keyName = null;
			}


			bool isCaseSensitive = TargetServer.CaseSensitive;

			foreach (EntityClass entityClass in GetMappedClasses(dbUniqueKey.Table))
			{
				foreach (var pair in entityClass.GetAllColumns(false))
				{
					string columnName = ToDbName(pair.Value.GetUsedName(pair.Key));

					if (dbUniqueKey.Columns.Exists(delegate(DbColumn c)
					{
						return String.Compare((columnName), c.Name, !isCaseSensitive) == 0;
					}))
					{
						EntityProperty entityProperty;
						EntityColumn column;

						// Columns are edited and written back the same way as in UpdateColumn, so
						// mapped columns change through their property mapping.
						if (pair.Value.Owner != null)
						{
							entityProperty = (EntityProperty) ((PropertyMappingValue) pair.Value.Owner).Property;
							column = (EntityColumn) entityProperty.PropertyMapping.GetSourceForEdit(pair.Key);
						}
						else
						{
							entityProperty = null;
							column = pair.Value;
						}

						if (dbUniqueKey.Columns.Count == 1)
						{
							column.Unique = true;
						}
						else
						{
							column.UniqueKey = keyName;
						}

						if (entityProperty != null)
							entityProperty.PropertyMapping.SetSource(pair.Key, entityClass, entityProperty, column);
					}
				}
			}
		}

		public override void DropUniqueKey(DbUniqueKey dbUniqueKey)
		{
			bool isCaseSensitive = TargetServer.CaseSensitive;

			foreach (EntityClass entityClass in GetMappedClasses(dbUniqueKey.Table))
			{
				// The column list is kept because the single-column branch below counts how many
				// of these columns share a group name.
				IList<KeyValuePair<PropertyMappingKey, EntityColumn>> columns = entityClass.GetAllColumns(false);

				foreach (var pair in columns)
				{
					string columnName = ToDbName(pair.Value.GetUsedName(pair.Key));

					if (dbUniqueKey.Columns.Exists(delegate(DbColumn c)
					{
						return String.Compare(columnName, c.Name, !isCaseSensitive) == 0;
					}))
					{
						EntityColumn column;
						EntityProperty entityProperty;

						if (pair.Value.Owner != null)
						{
							entityProperty = (EntityProperty) ((PropertyMappingValue) pair.Value.Owner).Property;
							column = (EntityColumn) entityProperty.PropertyMapping.GetSourceForEdit(pair.Key);
						}
						else
						{
							entityProperty = null;
							column = pair.Value;
						}

						if (dbUniqueKey.Columns.Count == 1)
						{
							// Dropping a single-column key clears Unique. The group name is
							// cleared as well when this column is the only one in the list still
							// carrying it, so no group with a single column is left behind.
							column.Unique = false;

							if (column.UniqueKey != "" &&
							    columns.Count(delegate(KeyValuePair<PropertyMappingKey, EntityColumn> cl)
							    {
								    return cl.Value.UniqueKey == column.UniqueKey;
							    }) == 1)
							{
								column.UniqueKey = "";
							}
						}
						else
							column.UniqueKey = "";

						if (entityProperty != null)
							entityProperty.PropertyMapping.SetSource(pair.Key, entityClass, entityProperty, column);
					}
				}
			}
		}

		/// <summary>
		/// Returns true when both lists have the same count and each entity column's used name,
		/// after ToDbName, appears among the database column names.
		/// </summary>
		private bool HasSameColumns(IList<EntityColumn> entityColumns, List<DbColumn> dbColumns)
		{
			bool isCaseSensitive = TargetServer.CaseSensitive;
			if (entityColumns.Count == dbColumns.Count)
			{
				foreach (EntityColumn entityColumn in entityColumns)
				{
					string text = ToDbName(entityColumn.GetUsedName());
					if (!dbColumns.Exists(delegate(DbColumn dbColumn)
					{
						return string.Compare(text, dbColumn.Name, !isCaseSensitive) == 0;
					}))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}


		/// <summary>
		/// The base conversion runs first, then the database column details are copied onto the
		/// property's own column with no prefix, followed by the type and value-generation rules
		/// below.
		/// </summary>
		protected override void ConvertColumn(DbColumn column, Property property, BaseClass cls,
			PropertyUpdates ignoreUpdates)
		{
			base.ConvertColumn(column, property, cls, ignoreUpdates);

			var entityProperty = (EntityProperty) property;

			ConvertColumn(entityProperty.Column, column, "");


			// Unless DataType is in ignoreUpdates, the type is rebuilt from the column. A column
			// that would map to Object is given String instead.
			if ((ignoreUpdates & PropertyUpdates.DataType) != PropertyUpdates.DataType)
			{
				EntityDataType newType =
					column.DataType.ToEntityDataType(column.IsLong, column.Srid > 0);

				if (newType != EntityDataType.Object)
					entityProperty.Type = newType;
				else
					entityProperty.Type = EntityDataType.String;
			}

			// Identity columns become generated on add. Computed or read-only columns become
			// generated on add or update. Any other column keeps its current setting here.
			if (column.IsIdentity)
				entityProperty.ValueGenerated = EntityValueGenerated.OnAdd;
			else if (column.IsExpression || column.IsReadOnly)
				entityProperty.ValueGenerated = EntityValueGenerated.OnAddOrUpdate;
			// A row-version column is generated on add or update and becomes the class's
			// concurrency property. An EDApplicationException from that assignment is swallowed,
			// but the ValueGenerated change before it stays.
			if (column.IsRowVersion)
			{
				try
				{
					entityProperty.ValueGenerated = EntityValueGenerated.OnAddOrUpdate;
					((EntityClass) entityProperty.ParentClass).ConcurrencyProperty = entityProperty;
				}
				catch (EDApplicationException)
				{
				}
			}
			else if (GetEntityModel().Settings.DetectFunctionBasedColumnDefault &&
			         !string.IsNullOrEmpty(column.DefaultValue) &&
			         !CanConvertDefaultValue(column.DefaultValue, ((EntityDataType) entityProperty.Type).ToNetType()))
						entityProperty.ValueGenerated = EntityValueGenerated.OnAdd;

			// Any store-generated property can be given a setter modifier of Never, or made a
			// constructor parameter, according to the two settings.
			if (entityProperty.ValueGenerated != EntityValueGenerated.Never)
			{
				if (this.GetEntityModel().Settings.StoreGeneratedAsReadOnlyProperty)
					entityProperty.SetterModifier = MemberAccess.Never;
				if (this.GetEntityModel().Settings.StoreGeneratedAsContructorParameter)
					entityProperty.ConstructorParameter = true;
			}
		}
		/// <summary>
		/// Decides whether a database default is a plain literal of the given .NET type, and
		/// returns false for anything else. ConvertColumn treats a non-literal default, such as a
		/// function call, as generated on add. For example, "(getdate())" does not parse as a
		/// DateTime and gives false.
		/// </summary>
		public bool CanConvertDefaultValue(string defaultValue, Type type)
		{
			bool canConvert;
			try
			{
				if (type == typeof(DateTime))
				{
					DateTime now;
					// DateTime.TryParse uses the current culture here, unlike the invariant
					// culture in the final branch.
					canConvert = DateTime.TryParse(defaultValue, out now);
				}
				else if (type == typeof(string))
				{
					// Up to two outer layers of parentheses are stripped. For example, "((N'x'))"
					// becomes "N'x'". The test for at least 3 characters keeps "()" from being
					// stripped to nothing.
					if (defaultValue.Length >= 3 && defaultValue.StartsWith("(") && defaultValue.EndsWith(")"))
					{
						defaultValue = defaultValue.Substring(1, defaultValue.Length - 2);
						if (defaultValue.Length >= 3 && defaultValue.StartsWith("(") && defaultValue.EndsWith(")"))
						{
							defaultValue = defaultValue.Substring(1, defaultValue.Length - 2);
						}
					}
					if (defaultValue.Length >= 2)
					{
						// A quoted literal, with or without an N prefix in either case, is
						// accepted. For example, "('a')" is stripped to "'a'", which starts and
						// ends with a quote, so the result is true.
						if (defaultValue.StartsWith("'") || defaultValue.StartsWith("N'", StringComparison.InvariantCultureIgnoreCase))
						{
							if (defaultValue.EndsWith("'"))
							{
								return true;
							}
						}
					}
					if (defaultValue.IsNumeric())
					{
						return true;
					}
					canConvert = false;
				}
				else if (type == typeof(bool))
				{
					if (defaultValue.Length >= 3 && defaultValue.StartsWith("(") && defaultValue.EndsWith(")"))
					{
						defaultValue = defaultValue.Substring(1, defaultValue.Length - 2);
						if (defaultValue.Length >= 3 && defaultValue.StartsWith("(") && defaultValue.EndsWith(")"))
						{
							defaultValue = defaultValue.Substring(1, defaultValue.Length - 2);
						}
					}
					// After the same stripping, 1, 0, b'1' and b'0' are accepted in any case.
					// Anything else has to be parsed by bool.TryParse, which takes true and false.
					if (defaultValue.Equals("1", StringComparison.InvariantCultureIgnoreCase) || defaultValue.Equals("0", StringComparison.InvariantCultureIgnoreCase) || defaultValue.Equals("b'1'", StringComparison.InvariantCultureIgnoreCase) || defaultValue.Equals("b'0'", StringComparison.InvariantCultureIgnoreCase))
					{
						return true;
					}
					bool parsedValue;
					canConvert = bool.TryParse(defaultValue, out parsedValue);
				}
				else if (type == typeof(byte[]))
				{
					// Binary defaults are written as hexadecimal, for example 0x0A1B.
					canConvert = System.Text.RegularExpressions.Regex.IsMatch(defaultValue, "^0[xX][0-9a-fA-F]+$");
				}
				else if (type == typeof(Guid) || type == typeof(TimeSpan) || type == typeof(DateTimeOffset))
				{
					// Convert.ChangeType cannot make these types from a string; their type converters can.
					System.ComponentModel.TypeDescriptor.GetConverter(type).ConvertFromInvariantString(defaultValue);
					// The converter throws on text it cannot read, and the catch below turns that
					// into false, so reaching this line means the default converted.
					canConvert = true;
				}
				else
				{
					// Any other type, for example int with "42", is tried with invariant culture,
					// and any failure lands in the catch below.
					Convert.ChangeType(defaultValue, type, CultureInfo.InvariantCulture);
					canConvert = true;
				}
			}
			catch
			{
				// Every exception from any branch counts as "not a literal".
				canConvert = false;
			}
			return canConvert;
		}

		protected override void ConvertForeignKey(DbForeignKey foreignKey, Association association)
		{
			base.ConvertForeignKey(foreignKey, association);

			ApplyForeignKey((EntityAssociation) association, foreignKey);
		}

		/// <summary>
		/// Adjusts multiplicities, the delete behaviour and the shadow flags of a converted
		/// foreign-key association. Many-to-many associations are left untouched.
		/// </summary>
		private void ApplyForeignKey(EntityAssociation association, DbForeignKey foreignKey)
		{
			if (association.Parent.Multiplicity == Multiplicity.Many && association.Child.Multiplicity == Multiplicity.Many)
			{
				return;
			}

			// A one-to-many whose two ends each cover a whole unique set (see IsUniqueRelationEnd)
			// becomes One to ZeroOrOne.
			if ((association.Parent.Multiplicity == Multiplicity.Many || association.Child.Multiplicity == Multiplicity.Many) &&
			    IsUniqueRelationEnd(association.Parent) && IsUniqueRelationEnd(association.Child))
			{
				association.Parent.Multiplicity = Multiplicity.One;
				association.Child.Multiplicity = Multiplicity.ZeroOrOne;
			}

			// The dependent end is Parent when Parent is Many, and Child otherwise.
			EntityRelationProperty dependent = ((association.Parent.Multiplicity != Multiplicity.Many) ? association.Child : association.Parent);

			// Only Cascade, Restrict and SetNULL change OnDelete. Any other delete action leaves
			// the current value.
			switch (foreignKey.DeleteAction)
			{
			case DbChangeAction.Cascade:
				association.OnDelete = EntityDeleteBehavior.Cascade;
				break;
			case DbChangeAction.Restrict:
				association.OnDelete = EntityDeleteBehavior.Restrict;
				break;
			case DbChangeAction.SetNULL:
				association.OnDelete = EntityDeleteBehavior.SetNull;
				break;
			}

			// Shadow flags are set only when the chosen end is Many, so one-to-one associations
			// keep their properties visible.
			if (dependent.Multiplicity != Multiplicity.Many)
			{
				return;
			}

			foreach (Property property in dependent.Properties)
			{
				((EntityProperty) property).Shadow = GetEntityModel().Settings.ShadowForeignKeyProperties;
			}
		}

		/// <summary>
		/// True when the end's properties are exactly the class's primary key, or exactly its
		/// single-column unique columns, or exactly the columns sharing the first property's
		/// UniqueKey group. &amp;&amp; binds tighter than ||. For example, with a key on (A, B), an
		/// end on A and B gives true, and an end on A alone gives 1 against 2, so false.
		/// </summary>
		private static bool IsUniqueRelationEnd(EntityRelationProperty relationEnd)
		{
			return relationEnd.Properties.All(p => p.PrimaryKey) &&
			       relationEnd.Properties.Count == relationEnd.RelationClass.Properties.Count(p => p.PrimaryKey) ||
			       relationEnd.Properties.All(p => ((EntityProperty) p).Column.Unique) &&
			       relationEnd.Properties.Count == relationEnd.RelationClass.Properties.Count(p => ((EntityProperty) p).Column.Unique) ||
			       relationEnd.Properties.All(p => !string.IsNullOrEmpty(((EntityProperty) p).Column.UniqueKey)) &&
			       relationEnd.Properties.Count(p => ((EntityProperty) p).Column.UniqueKey == ((EntityProperty) relationEnd.Properties.First()).Column.UniqueKey) ==
			       relationEnd.RelationClass.Properties.Count(p => ((EntityProperty) p).Column.UniqueKey == ((EntityProperty) relationEnd.Properties.First()).Column.UniqueKey);
		}

		private void ConvertColumn(EntityColumn entityColumn, DbColumn dbColumn, string prefix)
		{
			string text = dbColumn.Name;
			// A non-empty prefix is converted with NameToDb so it compares like the database
			// names. An empty prefix always matches at the start, and removing zero characters
			// leaves the name as it is.
			if (prefix != "")
			{
				prefix = TargetServer.NameToDb(prefix);
			}
			// The prefix comparison follows the server's case sensitivity. For example, with a
			// prefix converted to "Home", the column "HomeCity" is stored as "City".
			if (text.StartsWith(prefix, !TargetServer.CaseSensitive, CultureInfo.CurrentCulture))
			{
				text = text.Remove(0, prefix.Length);
			}
			if (TargetServer.NeedQuote(text))
			{
				text = ServerInfoBase.UniversalQuote(text);
			}
			entityColumn.Name = text;
			EntityModelSettings settings = this.GetEntityModel().Settings;
			// With PreserveColumnDetails set, -1 in precision, scale or length means "not set" and
			// becomes null. Unicode is true when either the server calls the type national or the
			// column itself is marked Unicode.
			if (settings.PreserveColumnDetails)
			{
				if (dbColumn.Precision > -1)
				{
					entityColumn.Precision = new int?(dbColumn.Precision);
				}
				else
				{
					entityColumn.Precision = null;
				}
				if (dbColumn.Scale > -1)
				{
					entityColumn.Scale = new int?(dbColumn.Scale);
				}
				else
				{
					entityColumn.Scale = null;
				}
				if (dbColumn.MaxLength > -1)
				{
					entityColumn.Length = new int?(dbColumn.MaxLength);
				}
				else
				{
					entityColumn.Length = null;
				}
				entityColumn.NotNull = new bool?(!dbColumn.Nullable);
				entityColumn.Unicode = new bool?(TargetServer.GetIsNational(dbColumn.ServerDataType) || dbColumn.Unicode);
				entityColumn.FixedLength = TargetServer.GetIsFixedLength(dbColumn.ServerDataType);
				if (settings.PreserveColumnType)
				{
					entityColumn.SqlType = dbColumn.ServerDataType;
					// For the listed SqlClient and SqlServerCe providers, a variable or fixed
					// character or binary type with no positive length gets "(max)" unless it
					// already has parentheses. For example, nvarchar with MaxLength -1 has Length
					// null and becomes "nvarchar(max)".
					if ((base.Vendor.InvariantName == "System.Data.SqlClient" ||
					     base.Vendor.InvariantName == "System.Data.SqlServerCe.3.5" ||
					     base.Vendor.InvariantName == "System.Data.SqlServerCe.4.0") &&
					    (string.Equals(entityColumn.SqlType, "nvarchar", StringComparison.OrdinalIgnoreCase) ||
					     string.Equals(entityColumn.SqlType, "nchar", StringComparison.OrdinalIgnoreCase) ||
					     string.Equals(entityColumn.SqlType, "varchar", StringComparison.OrdinalIgnoreCase) ||
					     string.Equals(entityColumn.SqlType, "char", StringComparison.OrdinalIgnoreCase) ||
					     string.Equals(entityColumn.SqlType, "varbinary", StringComparison.OrdinalIgnoreCase) ||
					     string.Equals(entityColumn.SqlType, "binary", StringComparison.OrdinalIgnoreCase)) &&
					    (entityColumn.Length == null || entityColumn.Length.Value <= 0))
					{
						if (!entityColumn.SqlType.Contains("("))
							entityColumn.SqlType += "(max)";
					}

					entityColumn.Default = ModelUtils.SanitizeXmlString(dbColumn.DefaultValue, true);
				}
				else
				{
					// Without PreserveColumnType, the stored SQL type and default are cleared so
					// no server-specific type text stays on the column.
					entityColumn.SqlType = "";
					entityColumn.Default = "";
				}
			}
			else
			{
				// Without PreserveColumnDetails, every detail is reset. Unicode becomes false
				// rather than null.
				entityColumn.Precision = null;
				entityColumn.Scale = null;
				entityColumn.Length = null;
				entityColumn.NotNull = null;
				entityColumn.Unicode = new bool?(false);
				entityColumn.FixedLength = false;
				entityColumn.SqlType = "";
				entityColumn.Default = "";
			}
		}

		public override void AddTrigger(DbTrigger dbTrigger)
		{
			foreach (EntityClass entityClass in GetMappedClasses(dbTrigger.Table))
			{
				// One trigger entry holding only the name is added to each class mapped to the
				// trigger's table, and no check for an existing entry with that name is made.
				EntityTrigger entityTrigger = new EntityTrigger();
				entityTrigger.Name = dbTrigger.Name;

				entityClass.Triggers.Add(entityTrigger);
			}
		}

		public override void DropTrigger(DbTrigger dbTrigger)
		{
			foreach (EntityClass entityClass in GetMappedClasses(dbTrigger.Table))
			{
				// The name match is an exact, case-sensitive string comparison, and only the first
				// matching trigger in each class is removed.
				EntityTrigger entityTrigger = entityClass.Triggers.FirstOrDefault(delegate(EntityTrigger t)
				{
					return t.Name == dbTrigger.Name;
				});

				if (entityTrigger != null)
					entityClass.Triggers.Remove(entityTrigger);
			}
		}

		protected override void ConvertProcedure(DbProcedureBase procedure, Method method)
		{
			base.ConvertProcedure(procedure, method);

			var entityMethod = (EntityMethod) method;
			// Procedure gets the qualified name built by GetProcedureName, and GetMappedMethods
			// parses that form back to match methods to procedures.
			entityMethod.Procedure = GetProcedureName(procedure);

			// Table-valued and inline table-valued functions set the flag. Other kinds leave it as
			// it was.
			if (procedure.FunctionType == FunctionType.TableValuedFunction ||
			    procedure.FunctionType == FunctionType.InlineTableValuedFunction)
				entityMethod.TableValuedFunction = true;


			var function = procedure as DbFunction;

			// Only scalar functions get a return type here. As with columns, Object becomes
			// String.
			if (function != null && function.FunctionType == FunctionType.ScalarFunction)
			{
				EntityDataType newType = function.ReturnDataType.ToEntityDataType(false);

				if (newType != EntityDataType.Object)
					entityMethod.ReturnType = newType;
				else
					entityMethod.ReturnType = EntityDataType.String;
			}
		}

		private string GetProcedureName(DbProcedureBase procedure)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// The name is built as schema.package.procedure, and each part is quoted when the
			// server needs it. The schema is included only when the server has schemas, the name
			// is non-empty and PreserveSchemaName is set. The package is included only when the
			// server supports packages and the package has a name.
			bool hasPackage = this.TargetServer.IsPackagesSupported && procedure.Package != null &&
			            !string.IsNullOrEmpty(procedure.Package.Name);
			if (this.TargetServer.IsSchemasSupported && !string.IsNullOrEmpty(procedure.Schema.Name) &&
			    this.GetEntityModel().Settings.PreserveSchemaName)
			{
				stringBuilder.Append(this.TargetServer.QuoteIfNeed(procedure.Schema.Name) + ".");
			}
			if (hasPackage)
			{
				stringBuilder.Append(this.TargetServer.QuoteIfNeed(procedure.Package.Name) + ".");
			}
			stringBuilder.Append(this.TargetServer.QuoteIfNeed(base.TargetServer.NativeProcedureName(procedure.Name), true));
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Two properties are treated as the same complex-type member when the name, column SQL
		/// type, column name and type all match. The type is compared with object.Equals.
		/// </summary>
		protected override bool SameComplexTypeProperties(Property source, Property target)
		{
			EntityProperty sourceProperty = source as EntityProperty;

			if (sourceProperty == null)
				throw new ArgumentNullException("sourceProperty");

			EntityProperty targetProperty = target as EntityProperty;

			if (targetProperty == null)
				throw new ArgumentNullException("targetProperty");


			return sourceProperty.Name == targetProperty.Name && sourceProperty.Column.SqlType == targetProperty.Column.SqlType &&
			       sourceProperty.Column.Name == targetProperty.Column.Name &&
			       Equals(sourceProperty.Type, targetProperty.Type);
		}

        protected override void AddProcedureParameter(Method method, DbProcedureParameter parameter)
        {
            // Parameters whose server type is REF CURSOR, in any case, never reach the base, so no
            // method parameter is created for them.
            if (!String.Equals(parameter.ServerDataType, "REF CURSOR", StringComparison.InvariantCultureIgnoreCase))
            {
                base.AddProcedureParameter(method, parameter);
            }
        }

		protected override void ConvertProcedureParameter(MethodParameter methodParam, DbProcedureParameter dbParameter)
		{
			base.ConvertProcedureParameter(methodParam, dbParameter);

			EntityParameter entityParameter = (EntityParameter) methodParam;

			EntityDataType type = dbParameter.DataType.ToEntityDataType(false);
			entityParameter.Type = type;

			entityParameter.ServerType = dbParameter.ServerDataType;

			// National string or binary parameters on servers other than ServerType.Oracle have a
			// positive MaxLength doubled. Values of 1073741823 or more are set to Int32.MaxValue
			// instead, so the result cannot overflow. For example, 4000 becomes 8000, and
			// 2000000000 becomes Int32.MaxValue.
			if (type.ToNetType() == typeof(string) || type.ToNetType() == typeof(byte[]))
			{
				if (entityParameter.MaxLength > 0 && TargetServer.GetIsNational(entityParameter.ServerType) &&
				    TargetServer.ServerType != ServerType.Oracle)
				{
					if (entityParameter.MaxLength < 1073741823)
						entityParameter.MaxLength = entityParameter.MaxLength*2;
					else
						entityParameter.MaxLength = Int32.MaxValue;
				}
			}
		}

		/// <summary>
		/// Routes each kind of database object to its lookup. DbTableBase is tested first. Any
		/// other type throws ArgumentException carrying the type name.
		/// </summary>
		protected override List<ModelObjectBase> GetMultipleMappedModelObjects(DbObject dbObject)
		{
			if (dbObject is DbTableBase)
				return new List<ModelObjectBase>(GetMappedClasses((DbTableBase) dbObject).OfType<ModelObjectBase>());
			else if (dbObject is DbColumn)
				return new List<ModelObjectBase>(GetMappedProperties((DbColumn) dbObject).OfType<ModelObjectBase>());
			else if (dbObject is DbForeignKey)
				return new List<ModelObjectBase>(GetMappedAssociations((DbForeignKey) dbObject).OfType<ModelObjectBase>());
			else if (dbObject is DbProcedureBase)
				return new List<ModelObjectBase>(GetMappedMethods((DbProcedureBase) dbObject).OfType<ModelObjectBase>());
			else if (dbObject is DbProcedureParameter)
				return new List<ModelObjectBase>(GetMappedParameters((DbProcedureParameter) dbObject).OfType<ModelObjectBase>());
			else
				throw new ArgumentException(dbObject.GetType().ToString());
		}

		private List<EntityClass> GetMappedClasses(DbTableBase table)
		{
			// The key is built the same way as in InternalBeginUpdate and ConvertTable, so a table
			// matches only when its schema and name give the same string. The scan is linear and
			// returns an empty list when nothing matches or the map is empty.
			string tableKey = GetFullTableName(table.Schema.Name, table.Name);

			return classTables.Where(delegate(KeyValuePair<EntityClass, string> pair)
				{
					return pair.Value == tableKey;
				}).Select(delegate(KeyValuePair<EntityClass, string> pair)
				{
					return pair.Key;
				}).ToList();
		}

		private List<EntityProperty> GetMappedProperties(DbColumn column)
		{
			List<EntityProperty> list = new List<EntityProperty>();

			// A column may be mapped in every class that shares its table, so results from all of
			// them are combined.
			foreach (EntityClass entityClass in GetMappedClasses((DbTableBase) column.Owner))
			{
				list.AddRange(GetMappedProperties(entityClass, column));
			}

			return list;
		}

		private List<EntityProperty> GetMappedProperties(Class cls, DbColumn column)
		{
			List<EntityProperty> list = new List<EntityProperty>();

			// The walk starts from an empty path, and each complex property it enters extends the
			// path.
			PropertyMappingKey key = new PropertyMappingKey((IEnumerable<object>) null);
			foreach (EntityProperty property in cls.Properties)
			{
				CollectMappedProperties(property, column, key, list);
			}

			return list;
		}

		private void CollectMappedProperties(EntityProperty property, DbColumn column, PropertyMappingKey key, List<EntityProperty> result)
		{
			ComplexType complexType = property.Type as ComplexType;

			// A scalar property is a match when its column name for the current path equals the
			// database column name. A complex property adds itself to the path and recurses, so
			// nested columns are looked up under their full path and the leaf property is
			// returned.
			if (complexType == null)
			{
				if (String.Compare(GetColumnName(property, key), column.Name, !TargetServer.CaseSensitive) == 0)
				{
					result.Add(property);
				}
			}
			else
			{
				key = new PropertyMappingKey(key.PropertyPath, property);

				foreach (Property complexProperty in complexType.Properties)
				{
					CollectMappedProperties((EntityProperty) complexProperty, column, key, result);
				}
			}
		}

		private string GetColumnName(EntityProperty property, PropertyMappingKey key)
		{
			EntityColumn entityColumn = (EntityColumn) property.PropertyMapping.GetSource(key);

			// No mapping source for the key yields an empty string, which a named database column
			// does not match.
			if (entityColumn == null)
				return String.Empty;

			string columnName = entityColumn.Name;

			// An unnamed column falls back to the property's default column name before ToDbName.
			if (String.IsNullOrEmpty(columnName))
				columnName = property.GetDefaultColumnName();

			return ToDbName(columnName);
		}

		private List<Association> GetMappedAssociations(DbForeignKey foreignKey)
		{
			List<Association> list = new List<Association>();

			foreach (EntityClass entityClass in GetMappedClasses(foreignKey.Table))
			{
				foreach (EntityClass entityClass2 in GetMappedClasses(foreignKey.ReferencedTable))
				{
					List<EntityProperty> foreignKeyProperties = new List<EntityProperty>();
					// Only the first mapped property per column is used, and unmapped columns are
					// skipped, so these lists can be shorter than the key's column list.
					foreach (DbColumn column in foreignKey.Columns)
					{
						EntityProperty entityProperty = GetMappedProperties(entityClass, column).FirstOrDefault<EntityProperty>();
						if (entityProperty != null)
						{
							foreignKeyProperties.Add(entityProperty);
						}
					}

					List<EntityProperty> referencedProperties = new List<EntityProperty>();
					foreach (DbColumn referencedColumn in foreignKey.ReferencedColumns)
					{
						EntityProperty entityProperty2 = GetMappedProperties(entityClass2, referencedColumn).FirstOrDefault<EntityProperty>();
						if (entityProperty2 != null)
						{
							referencedProperties.Add(entityProperty2);
						}
					}

					foreach (Association association in entityClass.Model.Associations)
					{
						EntityRelationProperty entityRelationProperty = (EntityRelationProperty) association.Parent;
						EntityRelationProperty entityRelationProperty2 =
							(EntityRelationProperty) association.Child;

						// The ends are swapped when the child is One and either the parent is Many
						// or the child is constrained, so the first variable ends up being the end
						// on the referenced class in the test below.
						if (entityRelationProperty2.Multiplicity == Multiplicity.One &&
						    (entityRelationProperty.Multiplicity == Multiplicity.Many ||
						     entityRelationProperty2.Constrained))
						{
							EntityRelationProperty entityRelationProperty3 = entityRelationProperty;
							entityRelationProperty = entityRelationProperty2;
							entityRelationProperty2 = entityRelationProperty3;
						}

						// An association matches only when its ends sit on the referenced class
						// and the foreign-key table's class, the property counts line up, and
						// every collected property belongs to the end on its own class.
						if (entityRelationProperty.RelationClass == entityClass2 &&
						    entityRelationProperty2.RelationClass == entityClass &&
						    entityRelationProperty2.Properties.Count == referencedProperties.Count &&
						    entityRelationProperty.Properties.Count == foreignKeyProperties.Count)
						{
							bool containsAll = true;
							foreach (Property property in foreignKeyProperties)
							{
								if (! entityRelationProperty2.Properties.Contains(property))
								{
									containsAll = false;
									break;
								}
							}

							if (containsAll)
							{
								foreach (Property property in referencedProperties)
								{
									if (!entityRelationProperty.Properties.Contains(property))
									{
										containsAll = false;
										break;
									}
								}
							}

							if (containsAll)
							{
								list.Add(association);
							}
						}
					}
				}
			}

			return list;
		}

        private List<EntityMethod> GetMappedMethods(DbProcedureBase procedure)
		{
			bool isCaseSensitive = TargetServer.CaseSensitive;

			List<EntityMethod> list = new List<EntityMethod>();

			// Only methods with a stored procedure name are checked.
			foreach (EntityMethod entityMethod in GetEntityModel().Methods.Where(m => !string.IsNullOrEmpty(((EntityMethod) m).Procedure)))
			{
				try
				{
					string schemaName;
					string packageName;
					string procName;

					// The stored name is split with the same PreserveSchemaName setting
					// GetProcedureName used to build it. If the name cannot be parsed, the method
					// is skipped by the empty catch.
					TargetServer.ParseProcedureName(entityMethod.Procedure, this.GetEntityModel().Settings.PreserveSchemaName,
						out schemaName, out packageName, out procName);

					// The schema is compared only when schemas are supported and preserved, and
					// the package only when packages are supported. A procedure with no package
					// compares as an empty package name. The procedure name is always compared.
					if ((!TargetServer.IsSchemasSupported || !this.GetEntityModel().Settings.PreserveSchemaName ||
					     string.Compare(schemaName, procedure.Schema.Name, !isCaseSensitive) == 0) &&
					    (!TargetServer.IsPackagesSupported ||
					     string.Compare(packageName, procedure.Package != null ? procedure.Package.Name : String.Empty, !isCaseSensitive) == 0) &&
					    string.Compare(procName, procedure.Name, !isCaseSensitive) == 0)
					{
						list.Add(entityMethod);
					}
				}
				catch
				{
				}
			}
			return list;
		}

		private List<EntityParameter> GetMappedParameters(DbProcedureParameter procedureParameter)
		{
            List<EntityParameter> list = new List<EntityParameter>();

			bool isCaseSensitive = TargetServer.CaseSensitive;

			// Parameters with the same name, matched by the server's case rule, are collected from
			// every method mapped to the parameter's procedure.
			foreach (EntityMethod entityMethod in GetMappedMethods(procedureParameter.Procedure))
			{
				list.AddRange(entityMethod.Parameters.OfType<EntityParameter>().Where(
                    delegate(EntityParameter parameter) { return string.Compare(parameter.Name, procedureParameter.Name, !isCaseSensitive) == 0; }).ToList());
			}

			return list;
		}

		protected override List<Association> GetManyToManyAssociations(DbTable table)
		{
			string fromTableName = GetFullTableName(table.Schema.Name, table.Name);

			List<Association> list = new List<Association>();

			// Only many-to-many associations are checked. Each one is compared by its join table's
			// full name.
			foreach (EntityAssociation association in GetEntityModel().Associations.Where(a => a.Parent.Multiplicity == Multiplicity.Many && a.Child.Multiplicity == Multiplicity.Many))
			{
				string schemaName = association.JoinTableSchema;

				if (string.IsNullOrEmpty(schemaName))
					schemaName = GetEntityModel().DefaultSchema;
				schemaName = ToDbName(schemaName);

				// Schema falls back to the model default, then the model-first target schema and then
				// the vendor's current schema, as in InternalBeginUpdate.
				if (string.IsNullOrEmpty(schemaName))
					schemaName = !string.IsNullOrEmpty(GetEntityModel().Settings.ModelFirstSettings.TargetSchema)
						? GetEntityModel().Settings.ModelFirstSettings.TargetSchema
						: Services.GetVendor(GetEntityModel()).CurrentSchema;

				string tableName = association.JoinTable;

				// An unset join table name falls back to the association's default join table
				// name.
				if (string.IsNullOrEmpty(tableName))
					tableName = association.GetDefaultJoinTableName();
				tableName = ToDbName(tableName);

				// When the server has no schemas, GetFullTableName drops the schema, so the
				// fallback above, which runs regardless of schema support, does not change the
				// comparison.
				string toTableName = GetFullTableName(schemaName, tableName);

				if (toTableName == fromTableName)
				{
					list.Add(association);
				}
			}

			return list;
		}

		private void ProcessManyToManyAssociations()
		{
			// Candidate join classes are child classes of exactly two One-to-Many associations
			// that are the parent class of no association.
			foreach (var relations in GetEntityModel().Associations.OfType<EntityAssociation>()
				.GroupBy(a => a.Child.RelationClass)
				.Where(g => g.Count(a => a.Parent.Multiplicity == Multiplicity.One && a.Child.Multiplicity == Multiplicity.Many) == 2)
				.Select(g => new ClassRelations<Class, List<EntityAssociation>, IEnumerable<EntityAssociation>>(g.Key, g.ToList(), 
						GetEntityModel().Associations.OfType<EntityAssociation>().Where(a => a.Parent.RelationClass == g.Key))
					)
				.Where(t => t.ChildRelations.Count() == 0))
			{
				EntityRelationProperty firstRelation = relations.ParentRelations[0].Child;
				EntityRelationProperty secondRelation = relations.ParentRelations[1].Child;
				EntityClass firstClass = (EntityClass) relations.ParentRelations[0].Parent.RelationClass;
				EntityClass secondClass = (EntityClass) relations.ParentRelations[1].Parent.RelationClass;
				EntityClass joinTable = (EntityClass)relations.Class;
				 
				// A candidate is folded only when its properties are exactly the union of the two
				// relation ends' properties, no many-to-many already links the two classes, and
				// both parent classes are present. For example, OrderTag with only OrderId and
				// TagId, under Order 1-* OrderTag and Tag 1-* OrderTag, becomes Order *-* Tag.
				if (joinTable.Properties.Count == firstRelation.Properties.Count + secondRelation.Properties.Count &&
					 joinTable.Properties.ToList().TrueForAll(p => firstRelation.Properties.Contains(p) || secondRelation.Properties.Contains(p)) &&
					 firstRelation.Properties.ToList().TrueForAll(p => joinTable.Properties.Contains(p)) &&
					 secondRelation.Properties.ToList().TrueForAll(p => joinTable.Properties.Contains(p)) &&
					 GetEntityModel().Associations.OfType<EntityAssociation>().Where(a =>
						 (a.Parent.RelationClass == firstRelation.RelationClass && a.Child.RelationClass == secondRelation.RelationClass ||
						  a.Parent.RelationClass == secondRelation.RelationClass && a.Child.RelationClass == firstRelation.RelationClass) &&
						 a.Parent.Multiplicity == Multiplicity.Many && a.Child.Multiplicity == Multiplicity.Many).ToList().Count == 0 &&
					 firstClass != null && secondClass != null)
				{
					var newAssociation = (EntityAssociation) GetEntityModel().CreateNewAssociation();

					newAssociation.Parent.RelationClass = firstClass;
					newAssociation.Parent.Multiplicity = Multiplicity.Many;

					// Position i of the opposite end is paired with position i of the join-class
					// end, so the two lists must line up in length and order. Each principal
					// property gets a join column, keyed by the new association end, named after
					// the join class's matching column.
					for (int i = 0; i < firstRelation.OppositeRelationProperty.Properties.Count; i++)
					{
						var mappingProperty = (EntityProperty) firstRelation.OppositeRelationProperty.Properties[i];
						newAssociation.Parent.Properties.Add(mappingProperty);
						mappingProperty.SetColumn(new EntityColumn()
							{Name = ((EntityProperty) firstRelation.Properties[i]).Column.GetUsedName()},
							new PropertyMappingKey(new object[] {newAssociation.Parent}),
							(Class) mappingProperty.ParentClass);
					}

					newAssociation.Child.RelationClass = secondClass;
					newAssociation.Child.Multiplicity = Multiplicity.Many;

					for (int i = 0; i < secondRelation.OppositeRelationProperty.Properties.Count; i++)
					{
						var mappingProperty = (EntityProperty) secondRelation.OppositeRelationProperty.Properties[i];
						newAssociation.Child.Properties.Add(mappingProperty);
						mappingProperty.SetColumn(new EntityColumn()
							{Name = ((EntityProperty) secondRelation.Properties[i]).Column.GetUsedName()},
							new PropertyMappingKey(new object[] {newAssociation.Child}),
							(Class) mappingProperty.ParentClass);
					}

					// The join class's table becomes the association's join table. Its schema is
					// copied only when PreserveSchemaName is set.
					newAssociation.JoinTable = joinTable.Table;
						
					if (GetEntityModel().Settings.PreserveSchemaName)
						newAssociation.JoinTableSchema = joinTable.Schema;

					GetEntityModel().AddAssociation(newAssociation);
						
					GetEntityModel().RemoveClass(joinTable);
					// Journal entries for each removed object are dropped along with it, so the
					// journal no longer lists changes to objects that are gone.
					Journal.RemoveAll(e => e.Object == joinTable);

					GetEntityModel().RemoveAssociation(firstRelation.Association);
					Journal.RemoveAll(e => e.Object == firstRelation.Association);

					GetEntityModel().RemoveAssociation(secondRelation.Association);
					Journal.RemoveAll(e => e.Object == secondRelation.Association);
				}
			}
		}

		#region private string GetFullTableName(string schemaName, string tableName)

		/// <summary>
		/// Gives schema.table with each part quoted when needed, or just the table when the server
		/// has no schemas. This string is the only key used to match classes to tables. For
		/// example, schema "sales" and table "orders" give "sales.orders" when neither part needs
		/// quoting.
		/// </summary>
		private string GetFullTableName(string schemaName, string tableName)
		{
			if (!TargetServer.IsSchemasSupported)
			{
                return TargetServer.QuoteIfNeed(tableName);
			}
            return TargetServer.QuoteIfNeed(schemaName) + "." + TargetServer.QuoteIfNeed(tableName);
		}

		#endregion

		#region private string ToDbName(string name)

		private string ToDbName(string name)
		{
			// Null and empty names come back as "" and are not passed to NameToDb, so callers can
			// test the result with IsNullOrEmpty and fall back.
			if (string.IsNullOrEmpty(name))
			{
				return "";
			}
			return TargetServer.NameToDb(name);
		}

		#endregion
	}
}
