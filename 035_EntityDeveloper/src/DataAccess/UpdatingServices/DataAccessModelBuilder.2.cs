/*
 * Maps database schema changes onto a data-access model of classes, properties, associations and
 * methods. InternalBeginUpdate records a schema-and-table source key for each class in
 * classDetails, and ConvertTable refreshes that key for each table it converts. The column, key,
 * foreign-key and procedure handlers use GetMappedClasses to find every class whose key matches
 * the changed table. Column names are compared after UnquoteName, case-insensitively unless the
 * target server is case-sensitive. InternalEndUpdate clears the map, so lookups only work between
 * the begin and end calls, and it can then fold link tables into many-to-many associations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Text;

using EntityDeveloper.UpdatingServices;
using EntityDeveloper.Mapping;


namespace EntityDeveloper.DataAccess.UpdatingServices
{
	internal class DataAccessModelBuilder : ModelBuilder
	{
		/// <summary>
		/// Class-to-source-key map, built by InternalBeginUpdate and ConvertTable. Several classes
		/// can share one key, so lookups scan every value instead of indexing by key.
		/// </summary>
		Dictionary<DataAccessClass, string> classDetails;

		public DataAccessModelBuilder(ContextModel model) : base(model)
		{
			this.classDetails = new Dictionary<DataAccessClass, string>();
		}
		/// <summary>
		/// Registers every table-backed class under its resolved schema and table name so later
		/// column and key changes can be routed to it.
		/// </summary>
		protected override void InternalBeginUpdate()
		{
			base.InternalBeginUpdate();

			foreach (DataAccessClass cls in this.Model.Classes)
			{
				// Abstract classes in a TablePerClassHierarchy and derived classes in TablePerType
				// get no entry, so GetMappedClasses never returns them and no column or key update
				// reaches them.
				if (cls.IsAbstract && cls.InheritanceType == InheritanceType.TablePerClassHierarchy)
					continue;

				if (cls.BaseClass != null && cls.InheritanceType == InheritanceType.TablePerType)
					continue;
				
				// The schema is taken from the first non-empty source in this order: the class's
				// own schema, then the model default, then (if the server has schemas) the
				// model-first target schema, then the vendor's current schema.
				string schemaName = cls.Schema;
				if (String.IsNullOrEmpty(schemaName))
				{
					schemaName = this.DataAccessModel.DefaultSchema;
				}
				schemaName = this.UnquoteName(schemaName);
				
				if (String.IsNullOrEmpty(schemaName) && this.TargetServer.IsSchemasSupported)
				{
					if (!string.IsNullOrEmpty(this.Model.Settings.ModelFirstSettings.TargetSchema))
						schemaName = this.Model.Settings.ModelFirstSettings.TargetSchema;
					else
						schemaName = Services.GetVendor(this.Model).CurrentSchema;
				}

				// An empty table name falls back to the class's default table name, so every
				// registered class gets a usable key.
				string tableName = cls.Table;
				if (String.IsNullOrEmpty(tableName))
					tableName = cls.GetDefaultTableName();
				tableName = this.UnquoteName(tableName);

				// Dictionary.Add throws on a class that is already present, so each
				// InternalBeginUpdate call must be followed by InternalEndUpdate, which clears the
				// map, before the next one.
				this.classDetails.Add(cls, GetClassSource(schemaName, tableName));
			}
		}
		/// <summary>
		/// Clears the source map first. DetectManyToManyAssociations works only on the model's
		/// associations and does not use the map.
		/// </summary>
		protected override void InternalEndUpdate()
		{
			base.InternalEndUpdate();

			this.classDetails.Clear();

			if (this.Model.Settings.DetectManyToManyAssociations)
				this.DetectManyToManyAssociations();
		}

		/// <summary>
		/// Copies table-level details into the class and re-registers the class under the table's
		/// actual schema and name.
		/// </summary>
		protected override void ConvertTable(DbTableBase table, Class cls)
		{
			base.ConvertTable(table, cls);

			DataAccessClass dataAccessClass = (DataAccessClass)cls;
			// Defaults the class to Changed concurrency. ConvertColumn switches it to Backend when
			// it meets a row-version column.
			dataAccessClass.ConcurrencyMode = DataAccessConcurrencyMode.Changed;

			// With schema preservation on, the schema is written only when it differs from the
			// unquoted model default and is otherwise left as it was. Example: default "dbo",
			// table in "sales" gives Schema "sales", quoted if the server needs it.
			if (this.TargetServer.IsSchemasSupported && this.Model.Settings.PreserveSchemaName)
			{
				string defaultSchemaName = UnquoteName(this.DataAccessModel.DefaultSchema);
				string schemaName = table.Schema.Name;
				if (schemaName != defaultSchemaName)
				{
					if (this.TargetServer.NeedQuote(schemaName))
						schemaName = ServerInfoBase.UniversalQuote(schemaName);
					dataAccessClass.Schema = schemaName;
				}
			}
			else
			{
				// If the server has no schemas or preservation is off, the schema is always
				// cleared.
				dataAccessClass.Schema = "";
			}

			string tableName = table.Name;
			if (this.TargetServer.NeedQuote(tableName))
				tableName = ServerInfoBase.UniversalQuote(tableName);
			dataAccessClass.Table = tableName;

			// The indexer adds or replaces the entry, so a newly converted class is found by later
			// GetMappedClasses calls during the same update.
			classDetails[dataAccessClass] = GetClassSource(table.Schema.Name, table.Name);
		}
		/// <summary>
		/// Applies a changed column definition to every mapped property whose used column name
		/// equals the old column name, covering both direct mappings and mappings reached through
		/// complex-type paths.
		/// </summary>
		public override void UpdateColumn(DbColumn oldColumn, DbColumn newColumn)
		{
			bool caseSensitive = this.TargetServer.CaseSensitive;

			foreach (DataAccessClass cls in GetMappedClasses(oldColumn.Owner))
			{
				// Column entries are keyed by mapping path. An empty path means a property mapped
				// directly to the column.
				IList<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns = cls.GetAllColumns(false);
				
				foreach (KeyValuePair<PropertyMappingKey, DataAccessColumn> pair in columns)
				{
					string columnName = UnquoteName(pair.Value.GetUsedName(pair.Key));
					if (String.Compare(columnName, oldColumn.Name, !caseSensitive) != 0)
						continue;
					if (pair.Key.PropertyPath.Count == 0)
					{
						// mapped by single property
						DataAccessProperty property = (DataAccessProperty)((PropertyMappingValue)pair.Value.Owner).Property;

						PropertyUpdates ignoreUpdates = PropertyUpdates.None;
						// If the name derived from the old column differs from the property's
						// current name, the Name update is suppressed so the property keeps its
						// name.
						if (this.GetValidPropertyName(property.ParentClass, oldColumn.Name, property.Name) != property.Name)
							ignoreUpdates |= PropertyUpdates.Name;
						// Properties whose type is not a DataAccessType keep their type, since
						// ConvertColumn could only assign a scalar mapping type.
						if (!(property.Type is DataAccessType))
							ignoreUpdates |= PropertyUpdates.Type;

						this.ConvertColumn(newColumn, property, property.ParentClass, ignoreUpdates);
					}
					else
					{
						// Path-mapped column: with an owning mapping value, edit the editable copy
						// from GetSourceForEdit and write it back with SetSource. Without an
						// owner, the column object in the list is modified in place.
						DataAccessProperty property = null;
						DataAccessColumn editColumn; 
						if (pair.Value.Owner != null)
						{
							property = (DataAccessProperty)(((PropertyMappingValue)pair.Value.Owner).Property);
							editColumn = (DataAccessColumn)property.PropertyMapping.GetSourceForEdit(pair.Key);
						}
						else
						{
							editColumn = pair.Value;
						}

						// The key's prefix is passed so InitColumn strips it from the database
						// name and stores only the member part.
						InitColumn(editColumn, newColumn, DataAccessColumn.GetPrefix(pair.Key));

						if (property != null)
						{
							property.PropertyMapping.SetSource(pair.Key, cls, property, editColumn);
						}
					}
				}
			}
		}
		/// <summary>
		/// Removes model mappings for a dropped column. Direct mappings lose their whole property,
		/// and path mappings are marked Removed.
		/// </summary>
		public override void DropColumn(DbColumn dbColumn)
		{
			bool caseSensitive = this.TargetServer.CaseSensitive;

			foreach (DataAccessClass cls in GetMappedClasses(dbColumn.Owner))
			{
				IList<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns = cls.GetAllColumns(true);
	
				foreach (KeyValuePair<PropertyMappingKey, DataAccessColumn> pair in columns)
				{
					string columnName = UnquoteName(pair.Value.GetUsedName(pair.Key));
					// Entries without an owning mapping value are skipped, because there is no
					// property to remove or re-map.
					if (String.Compare(columnName, dbColumn.Name, !caseSensitive) != 0 || pair.Value.Owner == null)
						continue;

					DataAccessProperty property = (DataAccessProperty)(((PropertyMappingValue)pair.Value.Owner).Property);
					// A directly mapped property is deleted from its parent class.
					if (pair.Key.PropertyPath.Count == 0)
					{
						BaseClass parentClass = property.ParentClass;
						parentClass.RemoveProperty(property);
					}
					else if (pair.Key.PropertyPath[0] is DataAccessProperty)
					{
						// For paths starting with a property, the specific source for this key is
						// replaced by a value in the Removed state. Removing first keeps a single
						// entry per key. Paths starting with anything else are left untouched.
						PropertyMappingValue pm = new PropertyMappingValue(pair.Key, cls, property);
						pm.MappingState = ColumnMappingState.Removed;
						property.PropertyMapping.SpecificSource.Remove(pair.Key);
						property.PropertyMapping.SpecificSource.Add(pm);
					}
				}
			}
		}
		/// <summary>
		/// Marks properties as primary keys when their columns belong to the new key. Existing
		/// PrimaryKey flags are never cleared here.
		/// </summary>
		public override void AddPrimaryKey(DbPrimaryKey pk)
		{
			foreach (DataAccessClass cls in GetMappedClasses(pk.Table))
			{
				// Classes with a base inheritance are skipped, so only the root of a hierarchy
				// receives key flags.
				if (cls.BaseInheritance != null)
					continue;

				bool caseSensitive = this.TargetServer.CaseSensitive;

				foreach (DataAccessProperty prop in cls.Properties)
				{
					DataAccessComplexType complex = prop.Type as DataAccessComplexType;
					if (complex == null)
					{
						// Scalar property: it becomes a key when its single used column name is
						// among the key's columns.
						string columnName = UnquoteName(prop.Column.GetUsedName());
						if (pk.Columns.Exists(delegate(DbColumn c) {
							return String.Compare(c.Name, columnName, !caseSensitive) == 0;
						}))
						{
							prop.PrimaryKey = true;
						}
					}
					else
					{
						// Complex-type property: it becomes a key only if every leaf column it
						// maps is in the key. Example: columns A and B with key (A, B, C) gives
						// true, and key (A) gives false. An empty column list leaves isPrimaryKey
						// true.
						List<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns = new List<KeyValuePair<PropertyMappingKey, DataAccessColumn>>();
						prop.GetColumns(new PropertyMappingKey(null), columns);
						bool isPrimaryKey = true;
						
						foreach (KeyValuePair<PropertyMappingKey, DataAccessColumn> pair in columns)
						{
							string columnName = UnquoteName(pair.Value.GetUsedName(pair.Key));
							if (!pk.Columns.Exists(delegate(DbColumn c) {
								return String.Compare(c.Name, columnName, !caseSensitive) == 0;
							}))
							{
								isPrimaryKey = false;
								break;
							}
						}

						if (isPrimaryKey)
							prop.PrimaryKey = true;
					}
				}
			}
		}
		/// <summary>
		/// Applies a new unique constraint to mapped columns: a single-column key sets Unique, and
		/// a multi-column key gives all its columns a shared generated name.
		/// </summary>
		public override void AddUniqueKey(DbUniqueKey dbUniqueKey)
		{
			string uniqueKey;
			if (dbUniqueKey.Columns.Count > 1)
			{
				int n = 1;
				bool existsKey;
				do
				{
					// Picks the smallest "KEY" + n not already used by any column of any mapped
					// class. Example: with KEY1 and KEY2 taken, n = 1 and n = 2 match and n = 3
					// ends the loop with "KEY3".
					uniqueKey = "KEY" + n;
					existsKey = false;
					foreach (DataAccessClass cls in this.GetMappedClasses(dbUniqueKey.Table))
					{
						IList<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns = cls.GetAllColumns(false);
						foreach (KeyValuePair<PropertyMappingKey, DataAccessColumn> pair in columns)
						{
							if (pair.Value.UniqueKey == uniqueKey)
							{
								existsKey = true;
								break;
							}
						}
						if (existsKey)
							break;
					}
					n++;
				}
				while (existsKey);
			}
			else
				uniqueKey = null;

			// Second pass: every column entry whose name is in the constraint is edited through
			// the same editable-copy-then-SetSource pattern as UpdateColumn.
			bool caseSensitive = this.TargetServer.CaseSensitive;
			
			foreach (DataAccessClass cls in this.GetMappedClasses(dbUniqueKey.Table))
			{
				IList<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns = cls.GetAllColumns(false);
				foreach (KeyValuePair<PropertyMappingKey, DataAccessColumn> pair in columns)
				{
					string columnName = UnquoteName(pair.Value.GetUsedName(pair.Key));
					if (dbUniqueKey.Columns.Exists(delegate(DbColumn c) {
						return String.Compare(columnName, c.Name, !caseSensitive) == 0; 
					}))
					{
						DataAccessProperty property = null;
						DataAccessColumn editColumn;
						if (pair.Value.Owner != null)
						{
							property = (DataAccessProperty)(((PropertyMappingValue)pair.Value.Owner).Property);
							editColumn = (DataAccessColumn)property.PropertyMapping.GetSourceForEdit(pair.Key);
						}
						else
						{
							editColumn = pair.Value;
						}

						// A one-column constraint only sets Unique and leaves any UniqueKey name
						// unchanged. Multi-column constraints set the generated name instead.
						if (dbUniqueKey.Columns.Count == 1)
						{
							editColumn.Unique = true;
						}
						else
							editColumn.UniqueKey = uniqueKey;

						if (property != null)
							property.PropertyMapping.SetSource(pair.Key, cls, property, editColumn);
					}
				}
			}
		}
		/// <summary>
		/// Reverses AddUniqueKey for every mapped column named in the dropped constraint.
		/// </summary>
		public override void DropUniqueKey(DbUniqueKey dbUniqueKey)
		{
			bool caseSensitive = this.TargetServer.CaseSensitive;

			foreach (DataAccessClass cls in this.GetMappedClasses(dbUniqueKey.Table))
			{
				IList<KeyValuePair<PropertyMappingKey, DataAccessColumn>> columns = cls.GetAllColumns(false);
	
				foreach (KeyValuePair<PropertyMappingKey, DataAccessColumn> pair in columns)
				{
					string columnName = UnquoteName(pair.Value.GetUsedName(pair.Key));
					if (dbUniqueKey.Columns.Exists(delegate(DbColumn c) {
						return String.Compare(columnName, c.Name, !caseSensitive) == 0; 
					}))
					{
						DataAccessProperty property = null;
						DataAccessColumn editColumn;
						if (pair.Value.Owner != null)
						{
							property = (DataAccessProperty)(((PropertyMappingValue)pair.Value.Owner).Property);
							editColumn = (DataAccessColumn)property.PropertyMapping.GetSourceForEdit(pair.Key);
						}
						else
						{
							editColumn = pair.Value;
						}
						
						// For a one-column constraint, Unique is cleared. A UniqueKey name is also
						// cleared when exactly one entry in this class's column list carries it,
						// so a name still shared with other columns survives.
						if (dbUniqueKey.Columns.Count == 1)
						{
							editColumn.Unique = false;

							if (editColumn.UniqueKey != "" && columns.Where(c => c.Value.UniqueKey == editColumn.UniqueKey).Count() == 1)
								editColumn.UniqueKey = "";
						}
						else
							editColumn.UniqueKey = "";

						if (property != null)
							property.PropertyMapping.SetSource(pair.Key, cls, property, editColumn);
					}
				}
			}
		}
		
		/// <summary>
		/// Returns true when both lists have the same length and every relation column's unquoted
		/// used name appears among the database columns. Example: [Id, Code] against [CODE, ID] on
		/// a case-insensitive server is true.
		/// </summary>
		private bool ColumnsEquals(IList<DataAccessColumn> relationColumns, List<DbColumn> columns)
		{
			bool caseSensitive = this.TargetServer.CaseSensitive;

			if (relationColumns.Count == columns.Count)
			{
				foreach (DataAccessColumn column in relationColumns)
				{
					string columnName = this.UnquoteName(column.GetUsedName());
					if (!columns.Exists(delegate(DbColumn c) {
						return String.Compare(columnName, c.Name, !caseSensitive) == 0;
					}))
						return false;
				}

				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Converts one database column into a property: the base conversion runs first, then the
		/// column storage, type, identity generator and concurrency settings are set.
		/// </summary>
		protected override void ConvertColumn(DbColumn column, Property property, BaseClass cls, PropertyUpdates ignoreUpdates)
		{
			base.ConvertColumn(column, property, cls, ignoreUpdates);

			DataAccessProperty dataAccessProperty = (DataAccessProperty)property;

			// An empty prefix means the database name is used whole as the column name.
			InitColumn(dataAccessProperty.Column, column, "");

			// Unless the Type update is suppressed, the data type maps to a DataAccessType.
			// Unknown types fall back to Varchar, so the property always gets a scalar type.
			if ((ignoreUpdates & PropertyUpdates.Type) != PropertyUpdates.Type)
			{
				DataAccessType dataAccessType = DataAccessTypeUtils.ToDataAccessType(column.DataType, column.IsLong);
				if (dataAccessType != DataAccessType.Unknown)
					dataAccessProperty.Type = dataAccessType;
				else
					dataAccessProperty.Type = DataAccessType.Varchar;
			}
			// An identity column gives its owning class an auto-increment generator. Owners that
			// are not a Class, such as complex types, are skipped.
			if (column.IsIdentity)
			{
				Class cl = cls as Class;
				if (cl != null)
					cl.IdGenerator = new AutoIncrementGenerator();
			}
			// A row-version column makes the parent class use Backend concurrency with this
			// property as its concurrency property.
			if (column.IsRowVersion)
			{
				try
				{
					((DataAccessClass)dataAccessProperty.ParentClass).ConcurrencyMode = DataAccessConcurrencyMode.Backend;
					((DataAccessClass)dataAccessProperty.ParentClass).ConcurrencyProperty = dataAccessProperty;

					// A "timestamp" server type whose property type is not Int16, Int32, Int64 or
					// DateTime is changed to Int64. An EDApplicationException raised in this block
					// is swallowed and leaves any assignments already made.
					if ((DataAccessType)dataAccessProperty.Type != DataAccessType.Int16 && (DataAccessType)dataAccessProperty.Type != DataAccessType.Int32 && (DataAccessType)dataAccessProperty.Type != DataAccessType.Int64 && (DataAccessType)dataAccessProperty.Type != DataAccessType.DateTime && String.Equals(column.ServerDataType, "timestamp"))
						dataAccessProperty.Type = DataAccessType.Int64;
				}
				catch (EDApplicationException)
				{
				}
			}
		}
		/// <summary>
		/// After the base conversion, sets the dependency flags of the association's ends from the
		/// foreign key's delete action.
		/// </summary>
		protected override void ConvertForeignKey(DbForeignKey foreignKey, Association association)
		{
			base.ConvertForeignKey(foreignKey, association);

			SetAssociationProperties((DataAccessAssociation)association, foreignKey);
		}
		/// <summary>
		/// Associations with both ends ZeroOne are left alone, the same pairing this builder uses
		/// for join-table associations.
		/// </summary>
		private void SetAssociationProperties(DataAccessAssociation association, DbForeignKey foreignKey)
		{
			if (association.Parent.Multiplicity == Multiplicity.ZeroOne && association.Child.Multiplicity == Multiplicity.ZeroOne)
				return;

			DataAccessRelationProperty one;
			DataAccessRelationProperty many;
			// When the parent end is Many, it is held in one and the child in many. Otherwise the
			// two are swapped.
			if (association.Parent.Multiplicity == Multiplicity.Many)
			{
				one = association.Parent;
				many = association.Child;
			}
			else
			{
				one = association.Child;
				many = association.Parent;
			}

			// Cascade delete marks the end held in many as dependent, and any other action clears
			// it.
			if (foreignKey.DeleteAction == DbChangeAction.Cascade)
				many.IsDependent = true;
			else
				many.IsDependent = false;
			// By the assignment above, this holds only when both ends are Many, and then the other
			// end copies the same flag.
			if (many.Multiplicity == Multiplicity.Many)
				one.IsDependent = many.IsDependent;
		}

		/// <summary>
		/// Fills a model column from a database column: the name is stripped of the converted
		/// prefix and quoted if needed, and size, nullability and type details are copied or reset
		/// according to the model settings.
		/// </summary>
		private void InitColumn(DataAccessColumn column, DbColumn dbColumn, string prefix)
		{
			string columnName = dbColumn.Name;
			if (prefix != "")
			{
				prefix = this.TargetServer.NameToDb(prefix);
			}
			// The prefix match follows server case sensitivity. Example: converted prefix "ADDR_"
			// and column "ADDR_CITY" store "CITY". An empty prefix always matches and removes
			// nothing.
			if (columnName.StartsWith(prefix, !this.TargetServer.CaseSensitive, CultureInfo.CurrentCulture))
				columnName = columnName.Remove(0, prefix.Length);

			if (this.TargetServer.NeedQuote(columnName))
				columnName = ServerInfoBase.UniversalQuote(columnName);
			column.Name = columnName;

			DataAccessModelSettings daSettings = (DataAccessModelSettings)Model.Settings;
			// Details are kept only when PreserveColumnDetails is set. Precision, scale and length
			// use -1 for "not given" and then keep their previous values.
			if (daSettings.PreserveColumnDetails)
			{
				if (dbColumn.Precision > -1)
					column.Precision = dbColumn.Precision;
				if (dbColumn.Scale > -1)
					column.Scale = dbColumn.Scale;
				if (dbColumn.MaxLength > -1)
					column.Length = dbColumn.MaxLength;
				column.NotNull = !dbColumn.Nullable;
				column.Unicode = TargetServer.GetIsNational(dbColumn.ServerDataType) || dbColumn.Unicode;				
				column.FixedLength = TargetServer.GetIsFixedLength(dbColumn.ServerDataType);
				// Server type text and default value are kept only when PreserveColumnType is also
				// set. Otherwise both are emptied.
				if (daSettings.PreserveColumnType)
				{
					column.SqlType = dbColumn.ServerDataType;
					column.Default = ModelUtils.SanitizeXmlString(dbColumn.DefaultValue, true);
				}
				else
				{
					column.SqlType = "";
					column.Default = "";
				}
			}
			else
			{
				// Without preserved details, every detail is reset so the column uses model
				// defaults.
				column.Precision = null;
				column.Scale = null;
				column.Length = null;
				column.NotNull = null;
				column.Unicode = false;
				column.FixedLength = false;
				column.SqlType = "";
				column.Default = "";
			}
		}

		/// <summary>
		/// Copies a database procedure or function into a method: the qualified procedure name, the
		/// schema (handled as in ConvertTable), the table-valued flag and a scalar return type.
		/// </summary>
		protected override void ConvertProcedure(DbProcedureBase procedure, Method method)
		{
			base.ConvertProcedure(procedure, method);

			DataAccessMethod dataAccessMethod = (DataAccessMethod)method;
			dataAccessMethod.Procedure = GetMethodProcedure(procedure);
			if (this.TargetServer.IsSchemasSupported && this.Model.Settings.PreserveSchemaName)
			{
				string defaultSchemaName = UnquoteName(this.DataAccessModel.DefaultSchema);
				string schemaName = procedure.Schema.Name;
				if (schemaName != defaultSchemaName)
				{
					if (this.TargetServer.NeedQuote(schemaName))
						schemaName = ServerInfoBase.UniversalQuote(schemaName);
					dataAccessMethod.Schema = schemaName;
				}
			}
			else
				dataAccessMethod.Schema = "";

			// Only sets the flag to true, so a method already flagged keeps it even if the
			// function type changes.
			if (procedure.FunctionType == FunctionType.AggregateTableValued || procedure.FunctionType == FunctionType.Table)
				dataAccessMethod.TableValuedFunction = true;

			// Only scalar functions get a return type, with Varchar as the fallback for unmapped
			// types.
			DbFunction function = procedure as DbFunction;
			if (function != null && function.FunctionType == FunctionType.Scalar)
			{
				DataAccessType dataAccessType = DataAccessTypeUtils.ToDataAccessType(function.ReturnDataType, false);
				if (dataAccessType != DataAccessType.Unknown)
					dataAccessMethod.ReturnType = dataAccessType;
				else
					dataAccessMethod.ReturnType = DataAccessType.Varchar;
			}
		}
		/// <summary>
		/// Builds the stored procedure reference: "package.procedure" when the server has packages
		/// and the procedure belongs to a named package, otherwise just the procedure. Each part is
		/// quoted only if needed. Example: package PKG and procedure GET_ITEMS give
		/// "PKG.GET_ITEMS".
		/// </summary>
		private string GetMethodProcedure(DbProcedureBase procedure)
		{
			StringBuilder procedureName = new StringBuilder();

			bool autoGenListFunction = this.TargetServer.IsPackagesSupported && procedure.Package != null && !String.IsNullOrEmpty(procedure.Package.Name);

			if (autoGenListFunction)
				procedureName.Append(this.TargetServer.QuoteIfNeed(procedure.Package.Name)).Append(".");
			procedureName.Append(this.TargetServer.QuoteIfNeed(this.TargetServer.NativeProcedureName(procedure.Name), true));

			return procedureName.ToString();
		}
		
		/// <summary>
		/// Two properties count as the same complex-type member when name, column SQL type, column
		/// name and type all match. Either argument that is not a DataAccessProperty, including
		/// null, throws ArgumentNullException.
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
				Object.Equals(sourceProperty.Type, targetProperty.Type);
		}

		/// <summary>
		/// Reuses an existing non-struct complex type with the same number of properties, compared
		/// position by position. The same members in a different order do not match. Returns the
		/// first match in model order, or null.
		/// </summary>
		protected override ComplexType FindEqualComplexTypeForResultSet(ComplexType generatedComplex)
		{
			bool equals;
			foreach (ComplexType generatedType in this.Model.ComplexTypes.Where(
				delegate (ComplexType ct)
				{
					return ct.Properties.Count == generatedComplex.Properties.Count
						&& !((DataAccessComplexType)ct).IsStruct;
				}
			))
			{
				equals = true;

				for (int i = 0; i < generatedComplex.Properties.Count; i++)
				{
					if (!SameComplexTypeProperties(generatedType.Properties[i], generatedComplex.Properties[i]))
					{
						equals = false;
						break;
					}
				}

				if (equals)
					return generatedType;
			}

			return null;
		}
		protected override ComplexType CreateComplexTypeForResultSet(DbCursor cursor)
		{
			DataAccessComplexType complexType = (DataAccessComplexType)base.CreateComplexTypeForResultSet(cursor);
			// Result-set types are marked non-struct so FindEqualComplexTypeForResultSet can match
			// them on later runs.
			complexType.IsStruct = false;

			return complexType;
		}
		/// <summary>
		/// Maps a procedure parameter's type: a "REF CURSOR" server type, in any letter case,
		/// becomes Cursor and skips normal mapping, and unmapped types become Varchar.
		/// </summary>
		protected override void ConvertProcedureParameter(MethodParameter methodParam, DbProcedureParameter dbParameter)
		{
			base.ConvertProcedureParameter(methodParam, dbParameter);

			DataAccessParameter parameter = (DataAccessParameter)methodParam;

			if (String.Equals(dbParameter.ServerDataType, "REF CURSOR", StringComparison.InvariantCultureIgnoreCase))
			{
				parameter.Type = DataAccessType.Cursor;
				return;
			}

			DataAccessType type = DataAccessTypeUtils.ToDataAccessType(dbParameter.DataType, false);
			if (type == DataAccessType.Unknown)
				type = DataAccessType.Varchar;
			
			parameter.Type = type;
		}

		/// <summary>
		/// Dispatches on the database object's kind to the matching lookup. Kinds not listed throw
		/// ArgumentException carrying the type name.
		/// </summary>
		protected override List<ModelObjectBase> GetMultipleMappedModelObjects(DbObject dbObject)
		{
			if (dbObject is DbTableBase)
				return this.GetMappedClasses((DbTableBase)dbObject).OfType<ModelObjectBase>().ToList();
			if (dbObject is DbColumn)
				return this.GetMappedProperties((DbColumn)dbObject).OfType<ModelObjectBase>().ToList();
			if (dbObject is DbForeignKey)
				return this.GetMappedAssociations((DbForeignKey)dbObject).OfType<ModelObjectBase>().ToList();
			if (dbObject is DbProcedureBase)
				return this.FindMappedMethods((DbProcedureBase)dbObject).OfType<ModelObjectBase>().ToList();
			if (dbObject is DbProcedureParameter)
				return this.FindMappedParameters((DbProcedureParameter)dbObject).OfType<ModelObjectBase>().ToList();
			throw new ArgumentException(dbObject.GetType().ToString());
		}
		
		/// <summary>
		/// Builds the key the same way InternalBeginUpdate and ConvertTable do and compares it by
		/// exact string equality, so only classes registered in classDetails are returned.
		/// </summary>
		private List<DataAccessClass> GetMappedClasses(DbTableBase dbTableBase)
		{
			string cs = GetClassSource(dbTableBase.Schema.Name, dbTableBase.Name);
			return 
				(from f in this.classDetails 
				 where f.Value == cs
				 select f.Key).ToList();
		}
		/// <summary>
		/// Collects, over all classes mapped to the column's table, the leaf properties whose
		/// column name matches.
		/// </summary>
		private List<DataAccessProperty> GetMappedProperties(DbColumn column)
		{
			List<DataAccessProperty> properties = new List<DataAccessProperty>();
			foreach (DataAccessClass cls in this.GetMappedClasses(column.Owner))
			{
				properties.AddRange(this.GetMappedProperties(cls, column));
			}
			return properties;
		}
		private List<DataAccessProperty> GetMappedProperties(Class cls, DbColumn column)
		{
			List<DataAccessProperty> properties = new List<DataAccessProperty>();
			PropertyMappingKey key = new PropertyMappingKey(null);
			foreach (DataAccessProperty property in cls.Properties)
			{
				GetMappedProperties(property, column, key, properties);
			}
			return properties;
		}
		/// <summary>
		/// Recurses into complex types and extends the mapping path with each complex property, so
		/// nested leaves are matched by their path-specific column. The leaf property is returned,
		/// not the top-level property.
		/// </summary>
		private void GetMappedProperties(DataAccessProperty property, DbColumn column, PropertyMappingKey key, List<DataAccessProperty> result)
		{
			ComplexType complexType = property.Type as ComplexType;
			if (complexType == null)
			{
				string columnName = GetColumnName(property, key);
				if (String.Compare(columnName, column.Name, !TargetServer.CaseSensitive) == 0)
					result.Add(property);
			}
			else
			{
				key = new PropertyMappingKey(key.PropertyPath, property);
				foreach (DataAccessProperty prop in complexType.Properties)
				{
					GetMappedProperties(prop, column, key, result);
				}
			}
		}
		private string GetColumnName(DataAccessProperty property, PropertyMappingKey key)
		{
			DataAccessColumn column = (DataAccessColumn)property.PropertyMapping.GetSource(key);
			// Without a source for this path, an empty name is returned.
			if (column == null)
				return "";
			string columnName = column.Name;
			// A column with no explicit name uses the property's default column name, then the
			// result goes through UnquoteName like all compared names.
			if (String.IsNullOrEmpty(columnName))
				columnName = property.GetDefaultColumnName();

			return UnquoteName(columnName);
		}

		/// <summary>
		/// Finds the associations that correspond to a foreign key, by matching classes, property
		/// counts and property membership in both directions.
		/// </summary>
		private List<Association> GetMappedAssociations(DbForeignKey dbForeignKey)
		{
			List<Association> result = new List<Association>();

			foreach (DataAccessClass parentClass in this.GetMappedClasses(dbForeignKey.Table))
			{
				foreach (DataAccessClass childClass in this.GetMappedClasses(dbForeignKey.ReferencedTable))
				{
					List<DataAccessProperty> parentProperties = new List<DataAccessProperty>();
					// Foreign-key and referenced columns are resolved to their first mapped
					// property in each class. Unmatched columns are dropped, which shortens the
					// lists used in the count checks below.
					foreach (DbColumn column in dbForeignKey.Columns)
					{
						DataAccessProperty property = this.GetMappedProperties(parentClass, column).FirstOrDefault();
						if (property != null)
							parentProperties.Add(property);
					}
					List<DataAccessProperty> childProperties = new List<DataAccessProperty>();
					foreach (DbColumn column in dbForeignKey.ReferencedColumns)
					{
						DataAccessProperty property = this.GetMappedProperties(childClass, column).FirstOrDefault();
						if (property != null)
							childProperties.Add(property);
					}
					foreach (DataAccessAssociation assoc in parentClass.Model.Associations)
					{
						DataAccessRelationProperty parent = assoc.Parent;
						DataAccessRelationProperty child = assoc.Child;
						// Normalizes orientation: a Many child whose parent is ZeroOne, or which
						// is constrained, swaps ends so the comparison below sees a consistent
						// direction.
						if (child.Multiplicity == Multiplicity.Many)
						{
							if (parent.Multiplicity == Multiplicity.ZeroOne || child.Constrained)
							{
								DataAccessRelationProperty R = parent;
								parent = child;
								child = R;
							}
						}
						
						// After the swap, the association's parent must sit on the referenced
						// table's class and its child on the foreign-key table's class. Hence the
						// local parentProperties are checked against child.Properties and
						// childProperties against parent.Properties.
						if (parent.RelationClass == childClass && child.RelationClass == parentClass && child.Properties.Count == childProperties.Count && parent.Properties.Count == parentProperties.Count)
						{
							bool equals = true;

							foreach (Property p in parentProperties)
							{
								if (!child.Properties.Contains(p))
								{
									equals = false;
									break;
								}
							}

							if (equals)
							{
								foreach (Property p in childProperties)
								{
									if (!parent.Properties.Contains(p))
									{
										equals = false;
										break;
									}
								}
							}

							if (equals)
								result.Add(assoc);
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Returns methods whose stored procedure reference parses to the given procedure. Methods
		/// with an empty Procedure are never considered.
		/// </summary>
		private List<DataAccessMethod> FindMappedMethods(DbProcedureBase procedure)
		{
			bool caseSensitive = this.TargetServer.CaseSensitive;

			List<DataAccessMethod> methods = new List<DataAccessMethod>();
			foreach (DataAccessMethod method in this.Model.Methods.Where(delegate(Method m) { return !String.IsNullOrEmpty(((DataAccessMethod)m).Procedure); }))
			{
				try
				{
					string schema, package, name;
					// Parsing or comparison failures are caught below, so a method with an
					// unparseable reference is simply not matched.
					this.TargetServer.ParseProcedureName(method.Procedure, this.Model.Settings.PreserveSchemaName, out schema, out package, out name);
					
					// Schema is compared only when the server has schemas and schema names are
					// preserved, mirroring how ConvertProcedure writes them.
					if (this.TargetServer.IsSchemasSupported && this.Model.Settings.PreserveSchemaName)
					{
						if (String.Compare(schema, procedure.Schema.Name, !caseSensitive) != 0)
							continue;
					}

					if (this.TargetServer.IsPackagesSupported)
					{
						// A procedure without a package is compared against an empty package name.
						if (String.Compare(package, procedure.Package != null ? procedure.Package.Name : String.Empty, !caseSensitive) != 0)
							continue;
					}
					
					if (String.Compare(name, procedure.Name, !caseSensitive) == 0)
						methods.Add(method);
				}
				catch
				{
				}

			}

			return methods;
		}
		/// <summary>
		/// Collects, from every method mapped to the parameter's procedure, the parameters with the
		/// same name under the server's case rule.
		/// </summary>
		private List<DataAccessParameter> FindMappedParameters(DbProcedureParameter parameter)
		{
			List<DataAccessParameter> dataAccessParameters = new List<DataAccessParameter>();
			{
				bool caseSensitive = this.TargetServer.CaseSensitive;
				foreach (DataAccessMethod method in this.FindMappedMethods(parameter.Procedure))
				{
					dataAccessParameters.AddRange(method.Parameters.OfType<DataAccessParameter>().Where(p => String.Compare(p.Name, parameter.Name, !caseSensitive) == 0).ToList());
				}
			}
			return dataAccessParameters;
		}

		/// <summary>
		/// Returns the join-table associations, those with both ends ZeroOne, whose resolved join
		/// table has the same source key as the given table.
		/// </summary>
		protected override List<Association> GetManyToManyAssociations(DbTable table)
		{
			string tableSource = GetClassSource(table.Schema.Name, table.Name);

			List<Association> result = new List<Association>();
			foreach (DataAccessAssociation association in this.Model.Associations.Where(delegate(Association a) { return a.Parent.Multiplicity == Multiplicity.ZeroOne && a.Child.Multiplicity == Multiplicity.ZeroOne; }))
			{
				string schema = association.JoinTableSchema;
				if (string.IsNullOrEmpty(schema))
				{
					schema = this.DataAccessModel.DefaultSchema;
				}
				schema = this.UnquoteName(schema);
				
				// Unlike InternalBeginUpdate, an empty schema here goes straight to the vendor's
				// current schema, without the model-first target schema or the schema-support
				// check.
				if (string.IsNullOrEmpty(schema))
					schema = Services.GetVendor(this.Model).CurrentSchema;

				string tableName = association.JoinTable;
				if (string.IsNullOrEmpty(tableName))
					tableName = association.GetDefaultJoinTableName();
				tableName = this.UnquoteName(tableName);
				if (GetClassSource(schema, tableName) == tableSource)
				{
					result.Add(association);
				}
			}

			return result;
		}
		/// <summary>
		/// Replaces pure link classes with direct many-to-many associations, then removes the link
		/// class and its two associations from the model and from the journal.
		/// </summary>
		private void DetectManyToManyAssociations()
		{
			// Groups associations by child class and keeps classes that have exactly two
			// Many-to-ZeroOne associations and are the parent of none. ParentRelations holds the
			// whole group.
			var classes = this.Model.Associations.OfType<DataAccessAssociation>().GroupBy(pr => pr.Child.RelationClass)
				.Where(g => g.Count(a => a.Parent.Multiplicity == Multiplicity.Many && a.Child.Multiplicity == Multiplicity.ZeroOne) == 2)
				.Select(g => new { Class = g.Key, ParentRelations = g.ToList(), ChildRelations = this.Model.Associations.OfType<DataAccessAssociation>().Where(ca => ca.Parent.RelationClass == g.Key) })
				.Where(e => e.ChildRelations.Count() == 0);
			foreach (var item in classes)
			{
				DataAccessRelationProperty firstRole = item.ParentRelations[0].Child;
				DataAccessRelationProperty secondRole = item.ParentRelations[1].Child;
				DataAccessClass firstEntityClass = (DataAccessClass)item.ParentRelations[0].Parent.RelationClass;
				DataAccessClass secondEntityClass = (DataAccessClass)item.ParentRelations[1].Parent.RelationClass;
				DataAccessClass linkClass = (DataAccessClass)item.Class;

				// The link class qualifies only if its properties are exactly the union of both
				// roles' properties: equal count and containment both ways. Any extra column keeps
				// it as an entity.
				if (linkClass.Properties.Count == firstRole.Properties.Count + secondRole.Properties.Count &&
					linkClass.Properties.ToList().TrueForAll(delegate(Property c) { return firstRole.Properties.Contains(c) || secondRole.Properties.Contains(c); }) &&
					firstRole.Properties.ToList().TrueForAll(delegate(Property c) { return linkClass.Properties.Contains(c); }) &&
					secondRole.Properties.ToList().TrueForAll(delegate(Property c) { return linkClass.Properties.Contains(c); }))
				{
					// Looks for an existing ZeroOne/ZeroOne association between the two roles'
					// relation classes. If one exists, no new association is created.
					IEnumerable<DataAccessAssociation> existFKIt = this.Model.Associations.OfType<DataAccessAssociation>().Where(a =>
						(a.Parent.RelationClass == firstRole.RelationClass && a.Child.RelationClass == secondRole.RelationClass || a.Parent.RelationClass == secondRole.RelationClass && a.Child.RelationClass == firstRole.RelationClass) &&
						(a.Parent.Multiplicity == Multiplicity.ZeroOne && a.Child.Multiplicity == Multiplicity.ZeroOne));
					
					List<DataAccessAssociation> existFK = existFKIt.ToList();

					if (existFK.Count() == 0 && firstEntityClass != null && secondEntityClass != null)
					{
						// Each end of the new association takes the entity-side properties
						// opposite each role, mapped for that end to the link column at the same
						// index. Example: Order.Id paired with link column OrderId gets column
						// name "OrderId".
						DataAccessAssociation assoc = (DataAccessAssociation)Model.CreateNewAssociation();
						assoc.Parent.RelationClass = firstEntityClass;
						assoc.Parent.Multiplicity = Multiplicity.ZeroOne;
						for (int i = 0; i < firstRole.OppositeRelationProperty.Properties.Count; i++)
						{
							DataAccessProperty property = (DataAccessProperty)firstRole.OppositeRelationProperty.Properties[i];
							assoc.Parent.Properties.Add(property);
							property.SetColumn(
								new DataAccessColumn()
								{
									Name = ((DataAccessProperty)firstRole.Properties[i]).Column.GetUsedName()
								},
								new PropertyMappingKey(new object[] { assoc.Parent }),
								(DataAccessClass)property.ParentClass);
						}
						assoc.Child.RelationClass = secondEntityClass;
						assoc.Child.Multiplicity = Multiplicity.ZeroOne;
						for (int i = 0; i < secondRole.OppositeRelationProperty.Properties.Count; i++)
						{
							DataAccessProperty property = (DataAccessProperty)secondRole.OppositeRelationProperty.Properties[i];
							assoc.Child.Properties.Add(property);
							property.SetColumn(
								new DataAccessColumn()
								{
									Name = ((DataAccessProperty)secondRole.Properties[i]).Column.GetUsedName()
								},
								new PropertyMappingKey(new object[] { assoc.Child }),
								(DataAccessClass)property.ParentClass);
						}

						// The link table becomes the join table. Its schema is copied only when
						// schema names are preserved.
						assoc.JoinTable = linkClass.Table;
						if (this.Model.Settings.PreserveSchemaName)
							assoc.JoinTableSchema = linkClass.Schema;

						this.Model.AddAssociation(assoc);

						// Removal happens only after the new association is built from the roles.
						// The journal entries for the removed objects are deleted too, so the
						// journal lists none of them.
						Model.RemoveClass(linkClass);
						base.Journal.RemoveAll(delegate(ModelBuilderJournalItem j) { return j.Object == linkClass; });

						Model.RemoveAssociation(firstRole.Association);
						base.Journal.RemoveAll(delegate(ModelBuilderJournalItem j) { return j.Object == firstRole.Association; });

						Model.RemoveAssociation(secondRole.Association);
						base.Journal.RemoveAll(delegate(ModelBuilderJournalItem j) { return j.Object == secondRole.Association; });
					}
				}
			}
		}

		/// <summary>
		/// Builds the key shared by all lookups: "schema.table" with each part quoted only if
		/// needed, or just the table when the server has no schemas. Example: "sales" and "Orders"
		/// give "sales.Orders" when no quoting is needed.
		/// </summary>
		private string GetClassSource(string schemaName, string tableName)
		{
			if (!this.TargetServer.IsSchemasSupported)
				return TargetServer.QuoteIfNeed(tableName);
			return TargetServer.QuoteIfNeed(schemaName) + "." + TargetServer.QuoteIfNeed(tableName);
		}
		/// <summary>
		/// Null or empty names become "". Other names are passed through the server's NameToDb
		/// conversion before any comparison.
		/// </summary>
		private string UnquoteName(string name)
		{
			if (String.IsNullOrEmpty(name))
				return "";
			return this.TargetServer.NameToDb(name);
		}
	}
}
