/*
 * Adapts the generic model builder to a data-access model by keeping a map from model classes to
 * normalized "schema.table" keys, which lets database change handlers find the classes,
 * properties, associations, methods and parameters a changed database object maps to. The map is
 * built when an update begins, refreshed as each table is converted and cleared when the update
 * ends, so lookups only work between those two calls. Column and key handlers match model columns
 * to database columns by name after normalizing them with FixServerString and honoring the
 * server's case sensitivity. Converted tables, columns, foreign keys and procedures receive
 * data-access details such as quoted schema and table names, concurrency settings, column facets
 * and mapped types. At the end of an update, pairs of one-to-many associations through a pure join
 * class can be collapsed into one many-to-many association.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;

using EntityDeveloper.UpdatingServices;

using DbVendor = EntityDeveloper.Vendor;
using EntityDeveloper.Mapping;

namespace EntityDeveloper.DataAccess.UpdatingServices
{
	/// <summary>
	/// Model builder for data-access models; relies on the base class for generic conversion and
	/// adds server-specific naming, column facets, key flags and class lookup by table.
	/// </summary>
	internal class DataAccessModelBuilder : EntityDeveloper.UpdatingServices.ModelBuilder
	{
		/// <summary>
		/// Maps each class to the key FormTableName builds for its table; several classes may share
		/// one key, which is why lookups return lists. Filled in InternalBeginUpdate, overwritten
		/// per class in ConvertTable and emptied in InternalEndUpdate.
		/// </summary>
		private Dictionary<DataAccessClass, string> tableDictionary;

        public DataAccessModelBuilder(ContextModel model)
            : base(model)
        {
            this.tableDictionary = new Dictionary<DataAccessClass, string>();
        }

		/// <summary>
		/// Records the table key of every class that owns a table before database changes are
		/// applied, so the change handlers can locate affected classes through FindClasses.
		/// </summary>
		protected override void InternalBeginUpdate()
		{
			// Base setup runs first; the loop below only reads the model.
			base.InternalBeginUpdate();

			// Classes skipped here get no entry, so FindClasses never returns them for any table.
			foreach (DataAccessClass cls in Model.Classes)
			{
				// Abstract classes in table-per-concrete-type hierarchies have no table of their
				// own.
				if (cls.IsAbstract && cls.InheritanceType == InheritanceType.TablePerConcreteType)
					continue;

				// In table-per-hierarchy, derived classes share the root's table, so only the root
				// is registered for it.
				if (cls.BaseClass != null && cls.InheritanceType == InheritanceType.TablePerHierarchy)
					continue;

				// Schema resolution order: the class's own schema, then the model default schema,
				// then (only if the server supports schemas) the model-first target schema or,
				// failing that, the vendor's current schema.
				string schemaToMatch = cls.Schema;
				if (string.IsNullOrEmpty(schemaToMatch))
					schemaToMatch = ((DataAccessContextModel)Model).DefaultSchema;
				// Normalizes to the server's native name form so the key matches names read from
				// the database.
				schemaToMatch = FixServerString(schemaToMatch);

				if (string.IsNullOrEmpty(schemaToMatch) && TargetServer.IsSchemasSupported)
				{
					schemaToMatch = !string.IsNullOrEmpty(Model.Settings.ModelFirstSettings.TargetSchema) ? Model.Settings.ModelFirstSettings.TargetSchema : Services.GetVendor(Model).CurrentSchema;
				}

				// An empty table name falls back to the class's default table name, the same name
				// the model would generate.
				string tableToMatch = cls.Table;
				if (string.IsNullOrEmpty(tableToMatch))
					tableToMatch = cls.GetDefaultTableName();
				tableToMatch = FixServerString(tableToMatch);

				// Dictionary.Add throws if the class is already present, so a second begin without
				// an intervening end fails here.
				this.tableDictionary.Add(cls, FormTableName(schemaToMatch, tableToMatch));
			}
		}

		/// <summary>
		/// Clears the table map after the base finishes; AddManyToManyAssociations works from model
		/// associations only, so it runs after the clear.
		/// </summary>
		protected override void InternalEndUpdate()
		{
			base.InternalEndUpdate();

			this.tableDictionary.Clear();

			if (Model.Settings.DetectManyToManyAssociations)
				AddManyToManyAssociations();
		}

		/// <summary>
		/// Applies data-access specifics to a class created or updated from a table and
		/// re-registers the class under the table's actual key.
		/// </summary>
		protected override void ConvertTable(DbTableBase table, Class cls)
		{
			base.ConvertTable(table, cls);

			DataAccessClass targetClass = (DataAccessClass)cls;
			// Imported classes use Changed concurrency unless a row-version column later switches
			// them to Backend in ConvertColumn.
			targetClass.ConcurrencyMode = DataAccessConcurrencyMode.Changed;
			// The schema is stored only when it differs from the model default schema; otherwise
			// it is left unchanged. When schemas are unsupported or not preserved it is cleared.
			if (TargetServer.IsSchemasSupported && Model.Settings.PreserveSchemaName)
			{
				string defaultSchema = FixServerString(((DataAccessContextModel)Model).DefaultSchema);
				string schemaName = table.Schema.Name;
				if (schemaName != defaultSchema)
				{
					if (TargetServer.NeedQuote(schemaName))
						schemaName = ServerInfoBase.UniversalQuote(schemaName);
					targetClass.Schema = schemaName;
				}
			}
			else
				targetClass.Schema = "";

			// The stored table name is quoted only when the server requires it.
			string tableName = table.Name;
			if (TargetServer.NeedQuote(tableName))
				tableName = ServerInfoBase.UniversalQuote(tableName);
			targetClass.Table = tableName;

			// The indexer (unlike Add in InternalBeginUpdate) adds or replaces, so a newly created
			// class gets an entry and an existing class is re-keyed to the real table.
			this.tableDictionary[targetClass] = FormTableName(table.Schema.Name, table.Name);
		}

		/// <summary>
		/// Reapplies a changed database column to every matching mapped column of every class for
		/// its table, matching by the old column name.
		/// </summary>
		public override void UpdateColumn(DbColumn oldColumn, DbColumn newColumn)
		{
			bool caseSensitive = TargetServer.CaseSensitive;

			// Cast assumes the column belongs to a table-like owner; classes not registered for
			// that table are untouched.
			IList<DataAccessClass> dataAccessClasses = this.FindClasses((DbTableBase)oldColumn.Owner);

			foreach (DataAccessClass cls in dataAccessClasses)
		{
				foreach(KeyValuePair<PropertyMappingKey, DataAccessColumn> keyValuePair in cls.GetAllColumns(false))
				{
                    // Compares the normalized used name with the old name; the third argument
                    // makes the comparison case-insensitive when the server is not case sensitive.
                    if (string.Compare(FixServerString(keyValuePair.Value.GetUsedName(keyValuePair.Key)), oldColumn.Name, !caseSensitive) == 0)
					{
                        // An empty property path means a direct scalar property, which gets a full
                        // column conversion; a non-empty path means a member inside a complex-type
                        // property.
                        if (keyValuePair.Key.PropertyPath.Count == 0)
						{
                            DataAccessProperty prop = (DataAccessProperty)((PropertyMappingValue)keyValuePair.Value.Owner).Property;
							// These flags are passed as ignoreUpdates, so each set flag stops
							// ConvertColumn from overwriting that aspect.
							PropertyUpdates propUpdates = PropertyUpdates.None;

							// If the name derived from the old column differs from the current
							// property name, the property was renamed in the model, so the rename
							// is kept.
							if (GetValidPropertyName(prop.ParentClass, oldColumn.Name, prop.Name) != prop.Name)
								propUpdates |= PropertyUpdates.Name;

							// Properties whose type is not a plain DataAccessType keep their type
							// instead of being reset from the column's data type.
							if (!(prop.Type is DataAccessType))
								propUpdates |= PropertyUpdates.Type;

							ConvertColumn(newColumn, prop, prop.ParentClass, propUpdates);
						}
						else
						{
                            // For complex-type members the editable column source is updated with
                            // the key's prefix stripped, then written back through SetSource when
                            // a property owns it.
                            DataAccessColumn sourceForEdit;
                            DataAccessProperty prop;
                            if (keyValuePair.Value.Owner != null)
                            {
                                prop = (DataAccessProperty)((PropertyMappingValue)keyValuePair.Value.Owner).Property;
                                sourceForEdit = (DataAccessColumn)prop.PropertyMapping.GetSourceForEdit(keyValuePair.Key);
                            }
                            else
                            {
                                prop = null;
                                sourceForEdit = keyValuePair.Value;
                            }
                            this.ConvertDbColumnToDataAccessColumn(newColumn, sourceForEdit, DataAccessColumn.GetPrefix(keyValuePair.Key));

                            if (prop != null)
                                prop.PropertyMapping.SetSource(keyValuePair.Key, cls, prop, sourceForEdit);
						}
					}
				}
			}

			return;
		}

		/// <summary>
		/// Removes the model side of a dropped database column for each class mapped to its table.
		/// </summary>
		public override void DropColumn(DbColumn dbColumn)
		{
            bool caseSensitive = TargetServer.CaseSensitive;

			IList<DataAccessClass> dataAccessClasses = this.FindClasses((DbTableBase)dbColumn.Owner);

			foreach (DataAccessClass cls in dataAccessClasses)
			{
                foreach (KeyValuePair<PropertyMappingKey, DataAccessColumn> keyValuePair in cls.GetAllColumns(true))
				{
                    // Only mapped columns that have an owning property value are handled;
                    // ownerless entries are skipped.
                    if (string.Compare(FixServerString(keyValuePair.Value.GetUsedName(keyValuePair.Key)), dbColumn.Name, !caseSensitive) == 0 &&
                        keyValuePair.Value.Owner != null)
					{
                        DataAccessProperty prop = (DataAccessProperty)((PropertyMappingValue)keyValuePair.Value.Owner).Property;

                        // A direct property is removed from its class outright.
                        if (keyValuePair.Key.PropertyPath.Count == 0)
							prop.ParentClass.RemoveProperty(prop);
                        else if (keyValuePair.Key.PropertyPath[0] is DataAccessProperty)
                        {
                            // For a complex-type member reached through a data-access property,
                            // the member's specific mapping is replaced with a value marked Remove
                            // instead of deleting the whole complex property.
                            PropertyMappingValue value = new PropertyMappingValue(keyValuePair.Key, cls, prop);
                            value.MappingState = ColumnMappingState.Remove;

                            prop.PropertyMapping.SpecificSource.Remove(keyValuePair.Key);
                            prop.PropertyMapping.SpecificSource.Add(value);
                        }
					}
				}
			}

			return;
		}

		/// <summary>
		/// Marks as primary key every property whose columns belong to the new primary key, for
		/// each class mapped to the key's table.
		/// </summary>
		public override void AddPrimaryKey(DbPrimaryKey pk)
		{
			IList<DataAccessClass> dataAccessClasses = this.FindClasses(pk.Table);
			foreach (DataAccessClass cls in dataAccessClasses)
			{
				// Classes with a base inheritance are skipped; key flags are set only on hierarchy
				// roots.
				if (cls.BaseInheritance != null)
					continue;

                bool caseSensitive = TargetServer.CaseSensitive;

				foreach (DataAccessProperty prop in cls.Properties)
				{
					// A complex property becomes a key only if every one of its columns is in the
					// key; one missing column is enough to reject it, and a complex property with
					// no columns passes.
					if (prop.Type is DataAccessComplexType)
					{
						var columns = new List<KeyValuePair<PropertyMappingKey, DataAccessColumn>>();
						prop.GetColumns(new PropertyMappingKey(null), columns);

						bool allIsPK = true;

						foreach (var pair in columns)
						{
							if (!pk.Columns.Exists(delegate(DbColumn param) {
								return String.Compare(param.Name, FixServerString(pair.Value.GetUsedName(pair.Key)), !caseSensitive) == 0;
							}))
							{
								allIsPK = false;
								break;
							}
						}

						if (allIsPK)
							prop.PrimaryKey = true;
					}
					else
					{
						// A scalar property matches when its normalized used column name equals
						// any key column name.
						string columnName = FixServerString(prop.Column.GetUsedName());
						if (pk.Columns.Exists(delegate(DbColumn param) {
							return String.Compare(param.Name, columnName, !caseSensitive) == 0;
						}))
						{
							prop.PrimaryKey = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Flags the model columns of a new unique key: a single-column key sets Unique, a
		/// multi-column key assigns a shared group name.
		/// </summary>
		public override void AddUniqueKey(DbUniqueKey dbUniqueKey)
		{
			string uniqueKeyName;
			// Multi-column keys get the first name "KEY1", "KEY2", ... not already used by any
			// column of the table's classes. Example: with KEY1 and KEY2 taken, i=1 and i=2 find a
			// match and i=3 does not, so the name is KEY3.
			if (dbUniqueKey.Columns.Count > 1)
			{
				int i = 1;
				bool find;

				do
				{
					uniqueKeyName = "KEY" + i;
					find = false;

					foreach (DataAccessClass cls in this.FindClasses(dbUniqueKey.Table))
					{
                        foreach (KeyValuePair<PropertyMappingKey, DataAccessColumn> keyValuePair in cls.GetAllColumns(false))
						{					
                            if (keyValuePair.Value.UniqueKey == uniqueKeyName)
							{
								find = true;
								break;
							}								
						}

						if (find) 
							break;
					}

					++i;
				}
				while (find);
				
			}
			else
				uniqueKeyName = null;
			DataAccessClass dataAccessClass;
			bool caseSensitive = TargetServer.CaseSensitive;
			foreach(DataAccessClass cls in this.FindClasses(dbUniqueKey.Table))
			{
                dataAccessClass = cls;
                foreach (KeyValuePair<PropertyMappingKey, DataAccessColumn> propertyMappingKey in dataAccessClass.GetAllColumns(false))
				{
                    // A model column is affected if its normalized used name matches any column of
                    // the key.
                    if (dbUniqueKey.Columns.Exists(match => string.Compare(FixServerString(propertyMappingKey.Value.GetUsedName(propertyMappingKey.Key)), match.Name, !caseSensitive) == 0))
					{
                        DataAccessProperty prop;
                        DataAccessColumn sourceForEdit;
                        // Edits go to the property's editable source and are written back with
                        // SetSource; a column without an owning value is edited in place.
                        if (propertyMappingKey.Value.Owner != null)
                        {
                            prop = (DataAccessProperty)((PropertyMappingValue)propertyMappingKey.Value.Owner).Property;
                            sourceForEdit = (DataAccessColumn)prop.PropertyMapping.GetSourceForEdit(propertyMappingKey.Key);
                        }
                        else
                        {
                            prop = null;
                            sourceForEdit = propertyMappingKey.Value;
                        }
                        
						if (dbUniqueKey.Columns.Count == 1)
                            sourceForEdit.Unique = true;
						else
                            sourceForEdit.UniqueKey = uniqueKeyName;

                        if (prop != null)
                            prop.PropertyMapping.SetSource(propertyMappingKey.Key, cls, prop, sourceForEdit);					
					}
				}
			}
		}

		/// <summary>
		/// Reverses AddUniqueKey for each class mapped to the key's table: clears Unique for
		/// single-column keys and clears the group name for multi-column keys.
		/// </summary>
		public override void DropUniqueKey(DbUniqueKey dbUniqueKey)
		{
			bool caseSensitive = TargetServer.CaseSensitive;
			foreach (DataAccessClass dataAccessClass in this.FindClasses(dbUniqueKey.Table))
			{
                // Snapshot of all columns is taken once so the group-name count below is computed
                // over the same set being iterated.
                IList<KeyValuePair<PropertyMappingKey, DataAccessColumn>> allColumns = dataAccessClass.GetAllColumns(false);
                foreach (KeyValuePair<PropertyMappingKey, DataAccessColumn> keyValuePair in allColumns)
                {
                    if (dbUniqueKey.Columns.Exists(match => string.Compare(FixServerString(keyValuePair.Value.GetUsedName(keyValuePair.Key)), match.Name, !caseSensitive) == 0))
                    {
                        DataAccessColumn sourceForEdit;
                        DataAccessProperty prop;
                        if (keyValuePair.Value.Owner != null)
                        {
                            prop = (DataAccessProperty)((PropertyMappingValue)keyValuePair.Value.Owner).Property;
                            sourceForEdit = 
                                (DataAccessColumn) prop.PropertyMapping.GetSourceForEdit(keyValuePair.Key);
                        }
                        else
                        {
                            prop = null;
                            sourceForEdit = keyValuePair.Value;
                        }
                        if (dbUniqueKey.Columns.Count == 1)
                        {
                            sourceForEdit.Unique = false;


                            // Also clears a group name left on the column if it is the only column
                            // carrying that name, since a one-member group is no longer a
                            // multi-column key.
                            if (sourceForEdit.UniqueKey != "" && (from element in allColumns
                                                      where element.Value.UniqueKey == sourceForEdit.UniqueKey
                                                      select element).Count() == 1)
                                sourceForEdit.UniqueKey = "";
                        }
                        else
                            sourceForEdit.UniqueKey = "";

                        if (prop != null)
                            prop.PropertyMapping.SetSource(keyValuePair.Key, dataAccessClass, prop, sourceForEdit);
                    }
                }
			}
		}

		/// <summary>
		/// True when both lists have the same count and every property's normalized used name
		/// matches some column name under the server's case rule.
		/// </summary>
		private bool CompareProperties(IList<DataAccessColumn> properties, List<DbColumn> columns)
		{
			bool caseSensitive = TargetServer.CaseSensitive;

			if (properties.Count != columns.Count)
				return false;

			foreach (DataAccessColumn prop in properties)
			{
				if (!columns.Exists(column => string.Compare(column.Name, FixServerString(prop.GetUsedName()), !caseSensitive) == 0))
					return false;
			}

			return true;
		}

		/// <summary>
		/// Converts a database column onto a scalar property: base conversion, column facets, type,
		/// identity generator and row-version concurrency.
		/// </summary>
		protected override void ConvertColumn(DbColumn column, Property property, BaseClass cls, PropertyUpdates ignoreUpdates)
		{
			base.ConvertColumn(column, property, cls, ignoreUpdates);
			DataAccessProperty prop = (DataAccessProperty)property;
			// Empty prefix: direct properties carry the column name unchanged apart from quoting.
			this.ConvertDbColumnToDataAccessColumn(column, prop.Column, "");

			// The type is updated unless the caller set the Type flag in ignoreUpdates.
			if ((ignoreUpdates & PropertyUpdates.Type) != PropertyUpdates.Type)
			{
				DataAccessType dataAccessType = DataAccessTypeUtils.ToDataAccessType(column.DataType, column.IsLong);

				// Database types with no data-access equivalent fall back to Varchar.
				if (dataAccessType != DataAccessType.Undefined)
					prop.Type = dataAccessType;
				else
					prop.Type = DataAccessType.Varchar;
			}

			// Identity columns give the owning class an auto-increment id generator; the generator
			// is not set when cls is not a Class.
			if (column.IsIdentity)
			{
				Class c = cls as Class;
				if (c != null)
					c.IdGenerator = new AutoIncrementGenerator();
			}

			// Row-version columns make this property the class's backend concurrency property; an
			// EDApplicationException raised in the block is ignored so the column still converts.
			if (column.IsRowVersion)
			{
				try
				{
					((DataAccessClass)prop.ParentClass).ConcurrencyMode = DataAccessConcurrencyMode.Backend;
					((DataAccessClass)prop.ParentClass).ConcurrencyProperty = prop;

					// A column whose server type is exactly "timestamp" (case-sensitive
					// comparison) is forced to Int64 unless its type is already Int16, Int32,
					// Int64 or DateTime; the type set above is what is checked here.
					if ((DataAccessType)prop.Type != DataAccessType.Int16 && (DataAccessType)prop.Type != DataAccessType.Int32
					    && (DataAccessType)prop.Type != DataAccessType.Int64 && (DataAccessType)prop.Type != DataAccessType.DateTime 
					    && string.Equals(column.ServerDataType, "timestamp"))
					{
						prop.Type = DataAccessType.Int64;
					}
				}
				catch (EDApplicationException)
				{
				}
			}
		}

		protected override void ConvertForeignKey(DbForeignKey foreignKey, Association association)
		{
			base.ConvertForeignKey(foreignKey, association);

			DataAccessAssociation dataAccessAssociation = (DataAccessAssociation)association;
			ConvertDbForeignKeyToDataAccessAssociation(dataAccessAssociation, foreignKey);
		}

		/// <summary>
		/// Derives dependency flags from the foreign key's delete rule; many-to-many associations
		/// are left unchanged.
		/// </summary>
		private void ConvertDbForeignKeyToDataAccessAssociation(DataAccessAssociation association, DbForeignKey foreignKey)
		{
			if (association.Parent.Multiplicity == Multiplicity.Many && association.Child.Multiplicity == Multiplicity.Many)
				return;

			DataAccessRelationProperty parentRelation, childRelation;

			// The end with multiplicity One is treated as the parent side; if Parent is not One,
			// the roles are swapped.
			if (association.Parent.Multiplicity == Multiplicity.One)
			{
				parentRelation = association.Parent;
				childRelation = association.Child;
			}
			else
			{
				parentRelation = association.Child;
				childRelation = association.Parent;
			}

			// A cascading delete makes the child end dependent; any other delete rule clears the
			// flag.
			if (foreignKey.DeleteAction == DbChangeAction.Cascade)
				childRelation.IsDependent = true;
			else
				childRelation.IsDependent = false;

			// For one-to-one associations the parent end takes the same dependency flag as the
			// child end.
			if (childRelation.Multiplicity == Multiplicity.One)
				parentRelation.IsDependent = childRelation.IsDependent;

			return;
		}

        /// <summary>
        /// Copies a database column's name and facets onto a data-access column, stripping the
        /// given prefix used for complex-type members.
        /// </summary>
        private void ConvertDbColumnToDataAccessColumn(DbColumn column, DataAccessColumn dataAccessColumn, string prefix)
		{
			var name = column.Name;

			// The prefix is converted to the server's name form so it can match the database
			// column name.
			if (prefix != "")
				prefix = TargetServer.NameToDb(prefix);

			// An empty prefix always matches and removes nothing. Example: if the converted prefix
			// is "ADDR_" and the column is "ADDR_CITY", the stored name is "CITY".
			if (name.StartsWith(prefix, !TargetServer.CaseSensitive, System.Globalization.CultureInfo.CurrentCulture))
				name = name.Remove(0, prefix.Length);

			if (TargetServer.NeedQuote(name))
				name = ServerInfoBase.UniversalQuote(name);

			dataAccessColumn.Name = name;

			DataAccessModelSettings modelSettings = (DataAccessModelSettings)Model.Settings;

			// With details preserved, a value of -1 for precision, scale or length means none was
			// reported, so those fields keep their previous values.
			if (modelSettings.PreserveColumnDetails)
			{
				if (column.Precision > -1)
					dataAccessColumn.Precision = column.Precision;
				if (column.Scale > -1)
					dataAccessColumn.Scale = column.Scale;
				if (column.MaxLength > -1)
					dataAccessColumn.Length = column.MaxLength;
				dataAccessColumn.NotNull = !column.Nullable;
				// Unicode is set if either the server type is national or the column reports
				// Unicode.
				dataAccessColumn.Unicode = TargetServer.GetIsNational(column.ServerDataType) || column.Unicode;
				dataAccessColumn.FixedLength = TargetServer.GetIsFixedLength(column.ServerDataType);

				// SqlType and Default are stored only when the column type is also preserved; the
				// default value is sanitized for XML.
				if (modelSettings.PreserveColumnType)
				{
					dataAccessColumn.SqlType = column.ServerDataType;
					dataAccessColumn.Default = ModelUtils.SanitizeXmlString(column.DefaultValue, true);
				}
				else
				{
					dataAccessColumn.SqlType = "";
					dataAccessColumn.Default = "";
				}
			}
			else
			{
				// Without preserved details every facet is reset, so switching the setting off
				// clears values from earlier imports.
				dataAccessColumn.Precision = null;
				dataAccessColumn.Scale = null;
				dataAccessColumn.Length = null;
				dataAccessColumn.NotNull = null;
				dataAccessColumn.Unicode = false;
				dataAccessColumn.FixedLength = false;
				dataAccessColumn.SqlType = "";
				dataAccessColumn.Default = "";
			}
		}

		/// <summary>
		/// Applies the procedure's name, schema, function kind and scalar return type to a
		/// data-access method.
		/// </summary>
		protected override void ConvertProcedure(DbProcedureBase procedure, Method method)
		{
			base.ConvertProcedure(procedure, method);
			
			DataAccessMethod dataAccessMethod = (DataAccessMethod) method;

			dataAccessMethod.Procedure = this.GetName(procedure);

			// Same schema rule as ConvertTable: stored only when it differs from the normalized
			// default schema, cleared when schemas are unsupported or not preserved.
			if (this.TargetServer.IsSchemasSupported && this.Model.Settings.PreserveSchemaName)
			{
				string defaultSchema = this.FixServerString(((DataAccessContextModel) this.Model).DefaultSchema);
				string schemaName = procedure.Schema.Name;
				if (schemaName != defaultSchema)
				{
					if (this.TargetServer.NeedQuote(schemaName))
						schemaName = ServerInfoBase.UniversalQuote(schemaName);
					dataAccessMethod.Schema = schemaName;
				}
			}
			else
				dataAccessMethod.Schema = "";

			// The flag is only ever set here, never reset to false.
			if (procedure.FunctionType == FunctionType.TableValuedFunction || procedure.FunctionType == FunctionType.PipelinedFunction)
				dataAccessMethod.TableValuedFunction = true;

			DbFunction dbFunction = procedure as DbFunction;

			// Only scalar functions get a return type; an unmapped return type falls back to
			// Varchar.
			if (dbFunction != null && dbFunction.FunctionType == FunctionType.ScalarValuedFunction)
			{
				DataAccessType dataAccessType = DataAccessTypeUtils.ToDataAccessType(dbFunction.ReturnDataType, false);

				if (dataAccessType != DataAccessType.Undefined)
					dataAccessMethod.ReturnType = dataAccessType;
				else
					dataAccessMethod.ReturnType = DataAccessType.Varchar;
			}
		}

		/// <summary>
		/// Builds "package.procedure" when the server supports packages and the procedure has a
		/// named package, otherwise just the procedure name, quoting parts as the server requires.
		/// </summary>
		private string GetName(DbProcedureBase procedure)
		{
			StringBuilder builder = new StringBuilder();
            if (TargetServer.IsPackagesSupported && procedure.Package != null && !string.IsNullOrEmpty(procedure.Package.Name))
                builder.Append(TargetServer.QuoteIfNeed(procedure.Package.Name) + ".");
			builder.Append(TargetServer.QuoteIfNeed(TargetServer.NativeProcedureName(procedure.Name), true));
			return builder.ToString();
		}

		/// <summary>
		/// Throws ArgumentNullException when either property is not a DataAccessProperty, not just
		/// when it is null. Two properties match when name, column SQL type, column name and type
		/// are all equal.
		/// </summary>
		protected override bool SameComplexTypeProperties(Property source, Property target)
		{
			DataAccessProperty sourceProperty = source as DataAccessProperty;

			if (sourceProperty == null)
				throw new ArgumentNullException("sourceProperty");

			DataAccessProperty targetProperty = target as DataAccessProperty;

			if (targetProperty == null)
				throw new ArgumentNullException("targetProperty");

			return sourceProperty.Name == targetProperty.Name &&
					sourceProperty.Column.SqlType == targetProperty.Column.SqlType &&
					sourceProperty.Column.Name == targetProperty.Column.Name &&
					object.Equals(sourceProperty.Type, targetProperty.Type);
		}


		/// <summary>
		/// Looks for an existing non-struct complex type that matches the generated one property by
		/// property, in order; the first match is returned, or null if none.
		/// </summary>
		protected override ComplexType FindEqualComplexTypeForResultSet(ComplexType generatedComplex)
		{
            // Candidates must have the same property count, so the index loop below never runs
            // past either list.
            var compatiblecomplexTypes = from element in this.Model.ComplexTypes.Where(element => element.Properties.Count == generatedComplex.Properties.Count)
										 where !((DataAccessComplexType) element).IsStruct
                                         select element;

			foreach (ComplexType complexType in compatiblecomplexTypes)
			{
				bool propertiesMatch = true;

				// Comparison is positional, so the same properties in a different order do not
				// match.
				for (int i = 0; i < generatedComplex.Properties.Count; i++)
				{
					if (!SameComplexTypeProperties(complexType.Properties[i], generatedComplex.Properties[i]))
					{
						propertiesMatch = false;
						break;
					}
				}

				if (propertiesMatch)
					return complexType;
			}

			return null;
		}

		/// <summary>
		/// Generated result-set types are marked non-struct, which makes them candidates for reuse
		/// in FindEqualComplexTypeForResultSet.
		/// </summary>
		protected override ComplexType CreateComplexTypeForResultSet(DbCursor cursor)
		{
			DataAccessComplexType generatedComplex = (DataAccessComplexType) base.CreateComplexTypeForResultSet(cursor);
			generatedComplex.IsStruct = false;

			return generatedComplex;
		}

		protected override void ConvertProcedureParameter(MethodParameter methodParam, DbProcedureParameter dbParameter)
		{
			base.ConvertProcedureParameter(methodParam, dbParameter);
			DataAccessParameter dataAccessParameter = (DataAccessParameter) methodParam;

			// "REF CURSOR" parameters (any letter case) become Cursor and skip normal type
			// mapping.
			if (String.Equals(dbParameter.ServerDataType, "REF CURSOR", StringComparison.InvariantCultureIgnoreCase))
			{
				dataAccessParameter.Type = DataAccessType.Cursor;
				return;
			}

			DataAccessType dataAccessType = DataAccessTypeUtils.ToDataAccessType(dbParameter.DataType, false);
			// Unmapped parameter types fall back to Varchar.
			if (dataAccessType == DataAccessType.Undefined)
				dataAccessType = DataAccessType.Varchar;
			dataAccessParameter.Type = dataAccessType;
		}

		/// <summary>
		/// Dispatches to the matching lookup by database object kind and returns all model objects
		/// mapped to it.
		/// </summary>
		protected override List<ModelObjectBase> GetMultipleMappedModelObjects(DbObject dbObject)
		{
			if (dbObject is DbTableBase)
				return FindClasses((DbTableBase)dbObject).OfType<ModelObjectBase>().ToList();
			else if (dbObject is DbColumn)
				return FindProperties((DbColumn)dbObject).OfType<ModelObjectBase>().ToList();
			else if (dbObject is DbForeignKey)
				return FindAssociations((DbForeignKey)dbObject).OfType<ModelObjectBase>().ToList();
			else if (dbObject is DbProcedureBase)
				return FindMethods((DbProcedureBase)dbObject).OfType<ModelObjectBase>().ToList();
			else if (dbObject is DbProcedureParameter)
				return FindParameters((DbProcedureParameter)dbObject).OfType<ModelObjectBase>().ToList();
			else
				throw new ArgumentException(dbObject.GetType().ToString());
		}

		/// <summary>
		/// Linear scan for classes whose stored key equals the key built the same way for this
		/// table; returns an empty list outside a begin/end update.
		/// </summary>
		private List<DataAccessClass> FindClasses(DbTableBase dbTable)
		{
			string searchName = this.FormTableName(dbTable.Schema.Name, dbTable.Name);

            return (from element in tableDictionary.Where(element => element.Value == searchName) select element.Key).ToList();
		}

		/// <summary>
		/// Collects matching properties from every class mapped to the column's table.
		/// </summary>
		private List<DataAccessProperty> FindProperties(DbColumn dbColumn)
		{
			List<DataAccessProperty> matches = new List<DataAccessProperty>();
			foreach (DataAccessClass cls in this.FindClasses((DbTableBase)dbColumn.Owner))
				matches.AddRange(FindProperties(cls, dbColumn));

			return matches;
		}

		/// <summary>
		/// Starts the recursive search with an empty property path for each top-level property of
		/// the class.
		/// </summary>
		private List<DataAccessProperty> FindProperties(Class cls, DbColumn col)
		{
			List<DataAccessProperty> res = new List<DataAccessProperty>();

			PropertyMappingKey key = new PropertyMappingKey(null);

			foreach (DataAccessProperty prop in cls.Properties)
				FindProperties(prop, col, key, res);

			return res;
		}

		/// <summary>
		/// Recurses into complex-type properties, extending the path with each complex property,
		/// and adds scalar leaves whose mapped column name matches; complex properties themselves
		/// are never added.
		/// </summary>
		private void FindProperties(DataAccessProperty prop, DbColumn col, PropertyMappingKey key, List<DataAccessProperty> res)
		{
			ComplexType t = prop.Type as ComplexType;

			if (t == null)
			{
				if (String.Compare(FindColumnName(prop, key), col.Name, !TargetServer.CaseSensitive) == 0)
					res.Add(prop);
			}
			else
			{
				// Reassigning the parameter affects only this call, so sibling properties at the
				// outer level still use the caller's path.
				key = new PropertyMappingKey(key.PropertyPath, prop);

				foreach (DataAccessProperty childProp in t.Properties)
					FindProperties(childProp, col, key, res);
			}
		}

		/// <summary>
		/// Returns the normalized column name mapped for the property at this path, or an empty
		/// string when no source is mapped.
		/// </summary>
		private string FindColumnName(DataAccessProperty prop, PropertyMappingKey key)
		{
			DataAccessColumn idNameInfo = (DataAccessColumn) prop.PropertyMapping.GetSource(key);

			if (idNameInfo == null)
				return "";

			string name = idNameInfo.Name;

			// An unnamed mapping uses the property's default column name.
			if (string.IsNullOrEmpty(name))
				name = prop.GetDefaultColumnName();

			return FixServerString(name);
		}

		/// <summary>
		/// Finds model associations that represent the foreign key by checking the properties on
		/// both ends against the key's columns, for every pair of classes mapped to the two tables.
		/// </summary>
		private List<Association> FindAssociations(DbForeignKey dbFK)
		{
			List<Association> matchingAssociations = new List<Association>();
			foreach (Class table in this.FindClasses(dbFK.Table))
			{
				foreach (Class refTable in this.FindClasses(dbFK.ReferencedTable))
				{
					List<DataAccessProperty> properties = new List<DataAccessProperty>();
					foreach (DbColumn dbColumn in dbFK.Columns)
					{
						// Only the first property matching each column is used; columns with no
						// matching property are skipped, leaving the list shorter.
						DataAccessProperty prop = this.FindProperties(table, dbColumn).FirstOrDefault();

						if (prop != null)
							properties.Add(prop);
					}

					List<DataAccessProperty> refProperties = new List<DataAccessProperty>();
					foreach (DbColumn dbColumn in dbFK.ReferencedColumns)
					{
						DataAccessProperty prop = this.FindProperties(refTable, dbColumn).FirstOrDefault();

						if (prop != null)
							refProperties.Add(prop);
					}

					foreach (DataAccessAssociation assoc in table.Model.Associations)
					{
						DataAccessRelationProperty p = assoc.Parent;
						DataAccessRelationProperty c = assoc.Child;
						// Orients each association so p is the principal end: a One child end is
						// swapped with the parent when the parent is Many or the child is
						// constrained.
						if (c.Multiplicity == Multiplicity.One)
						{
							if (p.Multiplicity == Multiplicity.Many || c.Constrained)
							{
								var tmp = p;
								p = c;
								c = tmp;
							}
						}

						// The principal end must be on the referenced class and the dependent end
						// on the foreign-key class, with end property counts equal to the numbers
						// of properties found.
						if (p.RelationClass == refTable && c.RelationClass == table &&
								c.Properties.Count == refProperties.Count && p.Properties.Count == properties.Count)
						{
							bool suitable = true;

							// Every property found for the foreign-key columns must be on the
							// dependent end, and every referenced property on the principal end.
							foreach (DataAccessProperty prop in properties)
							{
								if (!c.Properties.Contains(prop))
								{
									suitable = false;
									break;
								}
							}

							if (suitable)
							{
								foreach (DataAccessProperty prop in refProperties)
								{
									if (!p.Properties.Contains(prop))
									{
										suitable = false;
										break;
									}
								}
							}

							if (suitable)
							{
								matchingAssociations.Add(assoc);
							}
						}
					}
				}
			}

			return matchingAssociations;
		}

		/// <summary>
		/// Finds methods whose stored procedure name parses to this procedure's schema, package and
		/// name under the server's case rule.
		/// </summary>
		private List<DataAccessMethod> FindMethods(DbProcedureBase procedureBase)
		{
			bool caseSensitive = TargetServer.CaseSensitive;

			List<DataAccessMethod> matches = new List<DataAccessMethod>();

			foreach (DataAccessMethod method in Model.Methods.Where(m => !string.IsNullOrEmpty(((DataAccessMethod) m).Procedure)))
			{
				try
				{
					string schemaName, packageName, procedureName;
					// Schema is compared only when the server supports schemas and schema names
					// are preserved; package only when packages are supported, with a missing
					// package compared as an empty string.
					TargetServer.ParseProcedureName(method.Procedure, Model.Settings.PreserveSchemaName, out schemaName, out packageName, out procedureName);
					if (TargetServer.IsSchemasSupported && Model.Settings.PreserveSchemaName && String.Compare(schemaName, procedureBase.Schema.Name, !caseSensitive) != 0)
						continue;
                    if (TargetServer.IsPackagesSupported && String.Compare(packageName, procedureBase.Package != null ? procedureBase.Package.Name : string.Empty, !caseSensitive) != 0)
						continue;
					if (String.Compare(procedureName, procedureBase.Name, !caseSensitive) != 0)
						continue;
					matches.Add(method);
				}
				catch
				{ }
			}
			return matches;
		}

		/// <summary>
		/// Returns parameters with this name from every method matched to the parameter's
		/// procedure.
		/// </summary>
		private List<DataAccessParameter> FindParameters(DbProcedureParameter dbProcedureParameter)
		{
			List<DataAccessParameter> matches = new List<DataAccessParameter>();

			bool caseSensitive = TargetServer.CaseSensitive;

			foreach (DataAccessMethod dataAccessMethod in FindMethods(dbProcedureParameter.Procedure))
			{
				matches.AddRange(dataAccessMethod.Parameters.OfType<DataAccessParameter>().Where(parameter => string.Compare(parameter.Name, dbProcedureParameter.Name, !caseSensitive) == 0).ToList());
			}

			return matches;
		}

        /// <summary>
        /// Returns the many-to-many associations whose join table key equals this table's key.
        /// </summary>
        protected override List<Association> GetManyToManyAssociations(DbTable table)
        {
            string tableName = FormTableName(table.Schema.Name, table.Name);
            var manyToManyClasses = new List<Association>();
            foreach (DataAccessAssociation association in Model.Associations.Where(a => a.Parent.Multiplicity == Multiplicity.Many && a.Child.Multiplicity == Multiplicity.Many))
            {
                // Join schema falls back to the association's schema, then the model default, then
                // the vendor's current schema; FormTableName drops the schema anyway when the
                // server has no schemas.
                string joinTableSchemaName = association.JoinTableSchema;

                if (string.IsNullOrEmpty(joinTableSchemaName))
                    joinTableSchemaName = ((DataAccessContextModel)Model).DefaultSchema;
                joinTableSchemaName = FixServerString(joinTableSchemaName);

                if (string.IsNullOrEmpty(joinTableSchemaName))
                    joinTableSchemaName = Services.GetVendor(Model).CurrentSchema;

                string joinTableName = association.JoinTable;

                if (string.IsNullOrEmpty(joinTableName))
                    joinTableName = association.GetDefaultJoinTableName();

                joinTableName = FixServerString(joinTableName);
                if (FormTableName(joinTableSchemaName, joinTableName) == tableName)
                    manyToManyClasses.Add(association);
            }
            return manyToManyClasses;
        }

		/// <summary>
		/// Replaces join classes with direct many-to-many associations. A candidate is a class that
		/// is the child end of exactly two one-to-many associations and the parent end of none.
		/// </summary>
		private void AddManyToManyAssociations()
		{	
			foreach (var g in (from assoc in Model.Associations.OfType<DataAccessAssociation>()
						 group assoc by assoc.Child.RelationClass into g
						 where (g.Where(assoc => assoc.Parent.Multiplicity == Multiplicity.One && assoc.Child.Multiplicity == Multiplicity.Many)).Count() == 2
						 select new { Key = g.Key, GeneratedRelations = g.ToList(), ChildRelations = Model.Associations.OfType<DataAccessAssociation>().Where(relation => relation.Parent.RelationClass == g.Key) })
							 .Where(g => g.ChildRelations.Count() == 0))
			{
				var childrenProperty1 = g.GeneratedRelations[0].Child;
				var childrenProperty2 = g.GeneratedRelations[1].Child;

				DataAccessClass parentClass1 = (DataAccessClass)g.GeneratedRelations[0].Parent.RelationClass;
				DataAccessClass parentClass2 = (DataAccessClass)g.GeneratedRelations[1].Parent.RelationClass;
				DataAccessClass joinClass = (DataAccessClass)g.Key;

				// The join class must consist exactly of the two sets of foreign-key properties,
				// both parent classes must be set, and no matching many-to-many association may
				// already exist. Example: an OrderProduct class holding only OrderId and ProductId
				// becomes Order many-to-many Product.
				if (joinClass.Properties.Count == childrenProperty1.Properties.Count + childrenProperty2.Properties.Count &&
					joinClass.Properties.ToList().TrueForAll(delegate(Property element) { return childrenProperty1.Properties.Contains(element) || childrenProperty2.Properties.Contains(element); }) &&
					childrenProperty1.Properties.ToList().TrueForAll(delegate(Property element) { return joinClass.Properties.Contains(element); }) &&
					childrenProperty2.Properties.ToList().TrueForAll(delegate(Property element) { return joinClass.Properties.Contains(element); }) &&
					Model.Associations.OfType<DataAccessAssociation>().Where(a => 
						(a.Parent.RelationClass == childrenProperty1.RelationClass && a.Child.RelationClass == childrenProperty2.RelationClass ||
						a.Parent.RelationClass == childrenProperty2.RelationClass && a.Child.RelationClass == childrenProperty1.RelationClass) && 
						a.Parent.Multiplicity == Multiplicity.Many && a.Child.Multiplicity == Multiplicity.Many).ToList().Count == 0 &&
						parentClass1 != null && parentClass2 != null)
				{
					DataAccessAssociation manyToMany = (DataAccessAssociation)Model.CreateNewAssociation();

					manyToMany.Parent.RelationClass = parentClass1;
					manyToMany.Parent.Multiplicity = Multiplicity.Many;

					// Each parent-side key property is mapped, under a key for the new end, to the
					// name of the join-class column at the same index, so both property lists must
					// be in the same order.
					for (int i = 0; i < childrenProperty1.OppositeRelationProperty.Properties.Count; i++)
					{
						DataAccessProperty prop = (DataAccessProperty)childrenProperty1.OppositeRelationProperty.Properties[i];
						manyToMany.Parent.Properties.Add(prop);
						prop.SetColumn(new DataAccessColumn { Name = ((DataAccessProperty)childrenProperty1.Properties[i]).Column.GetUsedName() }, new PropertyMappingKey(new object[] { manyToMany.Parent }), (Class)prop.ParentClass);
					}

					manyToMany.Child.RelationClass = parentClass2;
					manyToMany.Child.Multiplicity = Multiplicity.Many;

					for (int i = 0; i < childrenProperty2.OppositeRelationProperty.Properties.Count; i++)
					{
						DataAccessProperty prop = (DataAccessProperty)childrenProperty2.OppositeRelationProperty.Properties[i];
						manyToMany.Child.Properties.Add(prop);
						prop.SetColumn(new DataAccessColumn { Name = ((DataAccessProperty)childrenProperty2.Properties[i]).Column.GetUsedName() }, new PropertyMappingKey(new object[] { manyToMany.Child }), (Class)prop.ParentClass);
					}

					manyToMany.JoinTable = joinClass.Table;
					// The join table schema is copied only when schema names are preserved.
					if (Model.Settings.PreserveSchemaName)
						manyToMany.JoinTableSchema = joinClass.Schema;

					Model.AddAssociation(manyToMany);

					// The join class and both old associations are removed, along with their
					// journal entries, so the journal no longer refers to removed objects.
					Model.RemoveClass(joinClass);
                    Journal.RemoveAll(o => (object)o.Object == (object)joinClass);

					Model.RemoveAssociation(childrenProperty1.Association);
                    Journal.RemoveAll(o => (object)o.Object == (object)childrenProperty1.Association);

                    Model.RemoveAssociation(childrenProperty2.Association);
                    Journal.RemoveAll(o => (object)o.Object == (object)childrenProperty2.Association);
				}
			}
		}

		/// <summary>
		/// Builds the lookup key used by the table map; servers without schemas get only the quoted
		/// table name, so the schema is ignored.
		/// </summary>
		private string FormTableName(string schema, string table)
		{
			if (!TargetServer.IsSchemasSupported)
				return TargetServer.QuoteIfNeed(table);

			return TargetServer.QuoteIfNeed(schema) + "." + TargetServer.QuoteIfNeed(table);
		}

		/// <summary>
		/// Null or empty input becomes an empty string; anything else is converted to the server's
		/// native name form so model names compare with names read from the database.
		/// </summary>
		private string FixServerString(string data)
		{
			if (string.IsNullOrEmpty(data))
				return "";
			return TargetServer.NameToDb(data);
		}
	}
}
