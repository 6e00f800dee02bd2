/*
 * Reads DB2 catalog metadata over an open connection and turns each reader row into model objects:
 * schemas, tables and views, columns, key constraints, foreign keys, cross-schema relations, and
 * procedures and functions with their parameters. Column positions in every row come from index
 * constants on the DB2LUWMetaDataSyntax class, and catalog codes are translated by virtual methods
 * that subclasses replace. Constraints are identified by a hash of name, table and type, so
 * GetConstraintData, GetConstraintId and FillForeignKey must agree on those three values. Routines
 * take two queries: the routine list comes first, keyed by specific name and renamed for
 * overloads, and the parameter query then attaches rows to it by that key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;

using EntityDeveloper.DbMetaData.Data;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;
using Syntax = EntityDeveloper.DbMetaData.MetadataSyntaxProvider.DB2LUWMetaDataSyntax;

namespace EntityDeveloper.DbMetaData.Specific
{
	/////////////////////////////////////MetaDataProvider implementation for the DB2 LUW Server//////////////////////////////////
	internal class DB2LUWMetaDataProvider : MetaDataProvider
	{
		#region Fields

		private Version serverVersion;

		#endregion

		#region Constructors

		/// <summary>
		/// Builds the LUW syntax provider for the given version; the DB2 subclasses call the
		/// four-argument constructor with their own syntax provider instead.
		/// </summary>
		public DB2LUWMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, Version serverVersion) : this(serverInfo, connection, serverVersion, new DB2LUWMetaDataSyntax(serverVersion)) { }

		public DB2LUWMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, Version serverVersion, IMetaDataSyntaxProvider syntaxProvider) : base(serverInfo, connection, syntaxProvider) {
			this.serverVersion = serverVersion;
		}
		#endregion

		/// <summary>
		/// SYSIBM.SYSDUMMY1 is DB2's one-row table, so the scalar is the session's current schema;
		/// TrimEnd drops trailing blanks, and a DBNull result becomes an empty string through
		/// Convert.ToString.
		/// </summary>
		public override string GetCurrentSchema() {
			DbCommand command = Connection.CreateCommand();
			command.CommandText = @"SELECT CURRENT SCHEMA FROM SYSIBM.SYSDUMMY1";
			return Convert.ToString(command.ExecuteScalar()).TrimEnd();
		}

		/// <summary>
		/// After the base fills the schema's tables and views, a lazily loaded schema whose
		/// cross-schema relations are not yet loaded gets them for that single schema.
		/// </summary>
		public override void FillDbTablesAndViews(DbSchema schema) {
			base.FillDbTablesAndViews(schema);
			LazyDbSchema lazySchema = schema as LazyDbSchema;
			if (lazySchema != null && !lazySchema.IsCrossSchemaRelationLoaded) {
				FillCrossSchemaRelations(new List<DbSchema>() { schema});
			}
		}

		/// <summary>
		/// Non-lazy data sources load cross-schema relations once for the whole data source after
		/// the schema list is built; lazy ones skip this and load them per schema in
		/// FillDbTablesAndViews.
		/// </summary>
		protected override void FillSchemasList(DbDataSource dataSource, List<DbSchema> schemas) {
			base.FillSchemasList(dataSource, schemas);
			if (!(dataSource is LazyDbDataSource))
				FillCrossSchemaRelations(dataSource);
		}

		protected override string GetSchemaName(IDataReader reader)
		{
			// Trailing blanks are trimmed from the schema name, as in GetCurrentSchema.
			return reader.GetString(Syntax.SCHEMA_NAME_INDEX).TrimEnd();
		}

		protected override DbTableBase FillTableInfo(IDataReader reader, DbSchema schema)
		{
			// Any table type other than "T", compared ignoring case, is taken as a view, so "V" or
			// any other code yields a view.
			bool IsView = !String.Equals(reader.GetString(Syntax.TABLE_TYPE_TABLES_INDEX), "T", StringComparison.InvariantCultureIgnoreCase);
			DbTableBase dbTableBase = IsView
				? schema.AddNewView()
				: (DbTableBase)schema.AddNewTable();
			dbTableBase.Name = reader.GetString(Syntax.TABLE_NAME_TABLES_INDEX);
			// The "as string" cast leaves Comment null when the catalog value is DBNull.
			dbTableBase.Comment = reader.GetValue(Syntax.TABLE_COMMENT_TABLES_INDEX) as string;
			return dbTableBase;
		}

		/// <summary>
		/// Rows for tables missing from the dictionary, keyed through GetTableId, are skipped by
		/// returning null.
		/// </summary>
		protected override DbColumn FillColumnInfo(IDataReader reader, Dictionary<string, DbTableBase> tables)
		{
			string tableName = reader.GetString(Syntax.TABLE_NAME_COLUMNSINFO_INDEX);
			string keyTable = GetTableId(tableName);
			if (tables.ContainsKey(keyTable))
			{
				DbTableBase dbTable = tables[GetTableId(tableName)];
				return FillColumnInfo(reader, dbTable);
			}
			return null;
		}

		/// <summary>
		/// Adds a column and fills it from one catalog row. The raw type name is replaced by the
		/// canonical name of the first predefined server type that accepts it, then sizes are read
		/// by kind: float, decfloat and timestamp take only precision, numeric and decimal take
		/// precision and scale, and any other type takes a length when it is unknown or supports
		/// length. A NULL size becomes -1; for DECIMAL(10,2) Precision is 10 and Scale 2, and
		/// MaxLength stays as the column was created.
		/// </summary>
		protected override DbColumn FillColumnInfo(IDataReader reader, DbTableBase table)
		{
			DbColumn dbColumn = table.AddNewColumn();
			dbColumn.Name = reader.GetString(Syntax.COLUMN_NAME_COLUMNINFO_INDEX);
			dbColumn.ServerDataType = reader.GetString(Syntax.COLUMN_DATA_TYPE_INDEX);

			PredefineServerDataType typeInfo = ServerInfo.ServerDataTypes.FirstOrDefault(t => t.CheckTypeName(dbColumn.ServerDataType));
			if (typeInfo != null)
				dbColumn.ServerDataType = typeInfo.Name;
			if (dbColumn.ServerDataType.ToLowerInvariant() == "float" || dbColumn.ServerDataType.ToLowerInvariant() == "decfloat" || dbColumn.ServerDataType.ToLowerInvariant() == "timestamp")
			{
				dbColumn.Precision = reader.IsDBNull(Syntax.COLUMN_PRECISION_INDEX) ? -1 : Convert.ToInt32(reader.GetValue(Syntax.COLUMN_PRECISION_INDEX));
			}
			else if (dbColumn.ServerDataType.ToLowerInvariant() == "numeric" || dbColumn.ServerDataType.ToLowerInvariant() == "decimal")
			{
				dbColumn.Precision = reader.IsDBNull(Syntax.COLUMN_PRECISION_INDEX) ? -1 : Convert.ToInt32(reader.GetValue(Syntax.COLUMN_PRECISION_INDEX));
				dbColumn.Scale = reader.IsDBNull(Syntax.COLUMN_SCALE_INDEX) ? -1 : Convert.ToInt32(reader.GetValue(Syntax.COLUMN_SCALE_INDEX));
			}
			else if (typeInfo == null || typeInfo.IsLengthSupport)
			{
				dbColumn.MaxLength = reader.IsDBNull(Syntax.COLUMN_LENGTH_INDEX) ? -1 : Convert.ToInt32(reader.GetValue(Syntax.COLUMN_LENGTH_INDEX));
			}
			// Maps to a .NET type using the size fields just set; fields the branch above did not
			// read keep their initial values.
			dbColumn.DataType = GetTypeFromServerType(dbColumn.ServerDataType, dbColumn.MaxLength, dbColumn.Precision, dbColumn.Scale, false);
			// reader[...].ToString() turns DBNull into an empty string, which ConvertToBool treats
			// as false.
			dbColumn.IsIdentity = ConvertToBool(reader[Syntax.COLUMN_IS_IDENTITY_INDEX].ToString());
			// Identity columns never get a default value, even when the catalog holds one.
			dbColumn.DefaultValue = dbColumn.IsIdentity || reader.IsDBNull(Syntax.COLUMN_DEFAULT_INDEX)
				? null
				: reader.GetString(Syntax.COLUMN_DEFAULT_INDEX);
			dbColumn.Nullable = ConvertToBool(reader[Syntax.COLUMN_IS_NULLABLE_INDEX].ToString());
			dbColumn.Comment = reader.IsDBNull(Syntax.COLUMN_COMMENT_INDEX) ? null : reader.GetString(Syntax.COLUMN_COMMENT_INDEX);
			dbColumn.IsUnsigned = false;
			dbColumn.IsLong = ServerInfo.GetIsLong(dbColumn.ServerDataType);
			// Only a column whose type and name are both ROWID, ignoring case, counts as a row
			// version.
			dbColumn.IsRowVersion = (String.Compare(dbColumn.ServerDataType, "ROWID", true) == 0 && String.Compare(dbColumn.Name, "ROWID", true) == 0);
			// A NULL computed flag counts as not computed; row-version and computed columns are
			// then marked read-only.
			dbColumn.IsExpression = !reader.IsDBNull(Syntax.COLUMN_COMPUTED_INDEX) && ConvertToBool(reader[Syntax.COLUMN_COMPUTED_INDEX].ToString());
			dbColumn.IsReadOnly = dbColumn.IsRowVersion || dbColumn.IsExpression;
			dbColumn.Unicode = false;   
			return dbColumn;
		}

		/// <summary>
		/// Maps one key-column row to the record that GetConstraintId(ConstraintRecordData) hashes
		/// from its Name, TableName and Type.
		/// </summary>
		protected override ConstraintRecordData GetConstraintData(IDataReader reader)
		{
			return new ConstraintRecordData { TableName = reader.GetString(Syntax.TABLE_NAME_KEYINFO_INDEX), ColumnName = reader.GetString(Syntax.COLUMN_NAME_KEYINFO_INDEX), Type = reader.GetString(Syntax.CONSTRAINT_TYPE_INDEX), Name = reader.GetString(Syntax.CONSTRAINT_NAME_INDEX) };
		}

		/// <summary>
		/// Builds one foreign key from a catalog row. Both the foreign key (type "F") and the key
		/// it references are looked up in the constraint dictionary by the same hash used when it
		/// was filled; if either lookup throws, the exception is swallowed and the row is skipped.
		/// The key is added only when the owning table is a DbTable, so views get none.
		/// </summary>
		protected override void FillForeignKey(IDataReader reader, Dictionary<string, DbTableBase> tables, Dictionary<int, ConstraintInfo> constraints)
		{
			string name = reader.GetString(Syntax.CONSTRAINT_NAME_FK_INDEX);
			string tableName = reader.GetString(Syntax.TABLE_NAME_FK_INDEX);
			string refConstraintName = reader.GetString(Syntax.RELATION_CONSTRAIN_NAME_FK_INDEX);
			string refTableName = reader.GetString(Syntax.RELATION_TABLE_NAME_FK_INDEX);
			string refConstraintType = reader.GetString(Syntax.RELATION_CONSTRAINT_TYPE_FK_INDEX);
			// A NULL rule becomes an empty string, which GetChangeAction maps to
			// DbChangeAction.None.
			string deleteRule = reader.IsDBNull(Syntax.DELETE_RULE_FK_INDEX) ? String.Empty : reader.GetString(Syntax.DELETE_RULE_FK_INDEX);
			string updateRule = reader.IsDBNull(Syntax.UPDATE_RULE_FK_INDEX) ? String.Empty : reader.GetString(Syntax.UPDATE_RULE_FK_INDEX);
			
			ConstraintInfo constraint;
			ConstraintInfo pkConstraint;
			int key, keyPk;

			try
			{
				key = GetConstraintId(name, tableName, "F");
				// The referenced key is looked up by its name, table and type in that argument order,
				// the same three-part hash that built the dictionary entry.
				keyPk = GetConstraintId(refConstraintName, refTableName, refConstraintType);
				constraint = constraints[key];
				pkConstraint = constraints[keyPk];
			}
			catch
			{
				return;
			}
			DbTable dbTable = tables[GetTableId(constraint.TableName)] as DbTable;
			if (dbTable == null)
				return;
			
			DbForeignKey foreignKey = dbTable.AddNewForeignKey();
			foreignKey.Name = name;
			foreignKey.ReferencedTable = tables[GetTableId(pkConstraint.TableName)] as DbTable;
			foreignKey.DeleteAction = GetChangeAction(deleteRule);
			foreignKey.UpdateAction = GetChangeAction(updateRule);
			// Column i of the foreign key is paired with column i of the referenced key, so both
			// lists must be in the same order.
			for (int i = 0; i < constraint.Columns.Count; i++)
			{	
				foreignKey.Columns.Add(constraint.Columns[i]);
				foreignKey.ReferencedColumns.Add(pkConstraint.Columns[i]);
			}
		}

		/// <summary>
		/// Catalog codes P, U and F, in any case; any other code gives Unknown.
		/// </summary>
		protected override ConstraintType GetConstraintType(string type)
		{
			switch (type.ToUpperInvariant())
			{
				case "P":
					return ConstraintType.PrimaryKey;
				case "U":
					return ConstraintType.Unique;
				case "F":
					return ConstraintType.ForeignKey;
			}
			return ConstraintType.Unknown;
		}

		/// <summary>
		/// Single-letter rule codes; null, empty or any unlisted code gives None.
		/// </summary>
		protected override DbChangeAction GetChangeAction(string actionDescription)
		{
			if (!string.IsNullOrEmpty(actionDescription))
				switch (actionDescription.ToUpperInvariant())
				{
					case "R":
						return DbChangeAction.Restrict;
					case "C":
						return DbChangeAction.Cascade;
					case "A":
						return DbChangeAction.NoAction;
					case "N":
						return DbChangeAction.SetNULL;
					case "D":
						return DbChangeAction.SetDefault;
				}
			return DbChangeAction.None;
		}

		/// <summary>
		/// Reads the foreign keys linking the given schemas to other schemas in one query. A null
		/// or empty list returns null rather than an empty list. Schema names go into a SQL IN list
		/// with single quotes doubled, so schemas A and O'B give ('A','O''B'), and a null name
		/// becomes ''. The first schema's data source names the database for the query.
		/// </summary>
		protected override List<CrossSchemaRelationRecord> GetCrossSchemaRelations(List<DbSchema> schemas)
		{
			if (schemas == null || schemas.Count == 0)
				return null;
			DbDataSource dataSource = schemas[0].DataSource;
			IEnumerable<string> list = schemas.Select(schema => "'" + (schema.Name ?? String.Empty).Replace("'", "''") + "'");
			string schemasText = "(" + String.Join(",", list.ToArray()) + ")";

			List<CrossSchemaRelationRecord> relations = new List<CrossSchemaRelationRecord>();
			int currentKey = String.Empty.GetHashCode();
			CrossSchemaRelationRecord record = null;
			IDbCommand command = Connection.CreateCommand();
			command.CommandText = QueryTextProvider.GetCrossSchemaRelationDescribeSql(dataSource.Name, schemasText);
			using (IDataReader reader = command.ExecuteReader())
				while (reader.Read())
				{
					string schemaName = reader.GetString(Syntax.CONSTRAINT_SCHEMA_CROSS_SCHEMA_INDEX);
					string tableName = reader.GetString(Syntax.TABLE_NAME_CROSS_SCHEMA_INDEX);
					string constraintName = reader.GetString(Syntax.CONSTRAINT_NAME_CROSS_SCHEMA_INDEX);
					// Rows are grouped in consecutive runs of schema$table$constraint: a row whose
					// hash differs from the previous row's starts a new record. This relies on the
					// query returning one constraint's rows next to each other; rows split by
					// another constraint would give two records.
					int key = (schemaName + "$" + tableName + "$" + constraintName).GetHashCode();
					if (key != currentKey)
					{
						currentKey = key;
						record = new CrossSchemaRelationRecord();
						record.ConstraintName = constraintName;
						// Column 5 holds the referenced constraint name, mirroring column 1 on the
						// referencing side.
						record.RelationConstraintName = reader.GetString(Syntax.RELATION_CONSTRAINT_NAME_CROSS_SCHEMA_INDEX);
						record.SchemaName = schemaName;
						record.RelationSchemaName = reader.GetString(Syntax.RELATION_CONSTRAINT_SCHEMA_CROSS_SCHEMA_INDEX);
						record.TableName = tableName;
						record.RelationTableName = reader.GetString(Syntax.RELATION_TABLE_NAME_CROSS_SCHEMA_INDEX);
						record.Update_Rule = GetChangeAction(reader.GetString(Syntax.UPDATE_RULE_CROSS_SCHEMA_INDEX));
						record.Delete_Rule = GetChangeAction(reader.GetString(Syntax.DELETE_RULE_CROSS_SCHEMA_INDEX));
						relations.Add(record);
					}
					// Every row, including the one that opened the record, appends its local and
					// referenced column names, so their positions pair up.
					if (record != null)
					{
						record.ColumnNames.Add(reader.GetString(Syntax.COLUMN_NAME_CROSS_SCHEMA_INDEX));
						record.RelationColumnNames.Add(reader.GetString(Syntax.RELATION_COLUMN_NAME_CROSS_SCHEMA_INDEX));
					}
				}
			return relations;
		}

		/// <summary>
		/// Packages are not supported here; calling this throws.
		/// </summary>
		protected override DbPackage CreateAndFillPackage(IDataReader reader, DbSchema schema)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Loads a schema's procedures and functions. A non-lazy schema is cleared and reloaded on
		/// every call, while a lazy schema loads once and is then flagged. The routine list must
		/// exist before ProcessArguments, which attaches parameter rows to it by specific name.
		/// </summary>
		protected override void FillProceduresAndFunctions(DbSchema schema, Dictionary<string, DbPackage> packages)
		{
			LazyDbSchema lazySchema = schema as LazyDbSchema;
			if (lazySchema == null || !lazySchema.LoadedProceduresAndFunctions)
			{
				schema.ClearFunctions();
				schema.ClearProcedures();
				Dictionary<string, Db2Rountine> routines = FillAndGetRoutinesList(schema);
				ProcessArguments(schema, routines);
			}
			if(lazySchema != null)
				lazySchema.LoadedProceduresAndFunctions = true;
		}

		/// <summary>
		/// Runs the routine query and creates a procedure or function per row, wrapped with catalog
		/// data needed later. The dictionary is keyed by specific name, so a repeated specific name
		/// makes Add throw. A blank or whitespace function type means a stored procedure, "T" a
		/// table-valued function and any other value a scalar function.
		/// </summary>
		private Dictionary<string, Db2Rountine> FillAndGetRoutinesList(DbSchema schema)
		{
			Dictionary<string, Db2Rountine> list = new Dictionary<string, Db2Rountine>();
			IDbCommand command = Connection.CreateCommand();
			command.CommandText = QueryTextProvider.GetRoutinesDescribeSql(Database, schema.Name);
			using (IDataReader reader = command.ExecuteReader())
				while (reader.Read())
				{
					string name = reader.GetString(Syntax.ROUTINE_NAME_ROUTINES_INDEX);
					string specificName = Convert.ToString(reader.GetValue(Syntax.ROUTINE_SPECIFICNAME_ROUTINES_INDEX));
					string type = Convert.ToString(reader.GetValue(Syntax.ROUTINE_FUNCTIONTYPE_ROUTINES_INDEX));
					DbProcedureBase rountine;
					if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(type.Trim()))
					{
						rountine = schema.AddNewProcedure();
						rountine.FunctionType = FunctionType.StoredProcedure;
					}
					else
					{
						rountine = schema.AddNewFunction();
						rountine.FunctionType = type == "T" ? FunctionType.TableValuedFunction : FunctionType.ScalarValuedFunction;
					}
					Db2Rountine dr = new Db2Rountine(rountine);
					dr.Rountine.Name = name;
					dr.Rountine.Comment = reader.GetValue(Syntax.ROUTINE_COMMENT_ROUTINES_INDEX) as string;
					// A NULL result set count becomes 0.
					dr.ResultSets = !reader.IsDBNull(Syntax.ROUTINE_RESULTSETS_ROUTINES_INDEX) ? Convert.ToInt32(reader.GetValue(Syntax.ROUTINE_RESULTSETS_ROUTINES_INDEX)) : 0;
					dr.ID = Convert.ToInt32(reader.GetValue(Syntax.ROUTINE_ROUTINEID_ROUTINES_INDEX));
					dr.SpecificName = specificName;
					// This return type, with no length, is a first value; ProcessArgument
					// overwrites it when a parameter row describes the result.
					if (dr.Rountine.FunctionType == FunctionType.ScalarValuedFunction)
					{
						((DbFunction)dr.Rountine).ReturnType = reader.GetString(Syntax.ROUTINE_RETURN_TYPE_ROUTINES_INDEX);
						((DbFunction)dr.Rountine).ReturnTypeLength = -1;
						((DbFunction)dr.Rountine).ReturnDataType = GetTypeFromServerType(((DbFunction)dr.Rountine).ReturnType, ((DbFunction)dr.Rountine).ReturnTypeLength, ((DbFunction)dr.Rountine).ReturnTypePrecision, ((DbFunction)dr.Rountine).ReturnTypeScale, false);
					}
					list.Add(specificName, dr);
				}

			// Overloads are renamed before the dictionary is returned, so ProcessArguments sees
			// the final names.
			DetectOverloadRoutines(list);
			return list;
		}

		/// <summary>
		/// Gives routines sharing a schema-qualified name unique names. They are sorted by name,
		/// ignoring case, then by ID, so numbering follows ID. The first keeps its plain name until
		/// a second arrives; then the first becomes name:1, the second name:2, and later ones take
		/// the next free number. FOO at IDs 5, 9 and 12 becomes FOO:1, FOO:2 and FOO:3, with
		/// OverloadVersion 1, 2 and 3.
		/// </summary>
		private void DetectOverloadRoutines(Dictionary<string, Db2Rountine> routinesData)
		{
			List<KeyValuePair<string, Db2Rountine>> sorted = new List<KeyValuePair<string, Db2Rountine>>();
			foreach (var pair in routinesData)
				sorted.Add(pair);
			sorted.Sort((p1, p2) =>
			{
				int res = String.Compare(p1.Value.Rountine.Name, p2.Value.Rountine.Name, StringComparison.InvariantCultureIgnoreCase);
				if (res != 0)
					return res;
				return p1.Value.ID - p2.Value.ID;
			});
			// Tracks qualified names already handed out, either plain or with a ":n" suffix.
			List<string> generatedNames = new List<string>();

			foreach (KeyValuePair<string, Db2Rountine> pair in sorted)
			{
				DbProcedureBase proc = pair.Value.Rountine;
				proc.OverloadVersion = "1";
				string foundedName = proc.Name;
				string schemaName = proc.Schema.Name;
				// A name that itself contains a colon is quoted in the tracked key, so it is not
				// mistaken for a generated ":n" suffix.
				if (foundedName.IndexOf(":") != -1)
					foundedName = "\"" + foundedName + "\"";
				foundedName = schemaName + "." + foundedName;
				if (generatedNames.Contains(foundedName) || generatedNames.Contains(foundedName + ":1"))
				{
					if (generatedNames.Contains(foundedName))
					{
						generatedNames.Remove(foundedName);
						// The earlier routine is the first sorted entry with the same name and
						// schema; it still has its plain name because it has not been renamed yet.
						DbProcedureBase old = sorted.First(pr => pr.Value.Rountine.Name == proc.Name && pr.Value.Rountine.Schema == proc.Schema).Value.Rountine;
						if (old.Name.IndexOf(":") != -1)
							old.Name = "\"" + old.Name + "\"";
						old.Name = proc.Name + ":1";
						generatedNames.Add(foundedName + ":1");
					}

					int overloadNumber = 2;
					// Starts at 2 and skips numbers already taken, so with FOO:1 and FOO:2
					// recorded the next routine gets 3.
					while (generatedNames.Contains(foundedName + ":" + overloadNumber.ToString()))
						overloadNumber ++;

					// Update generated unique name
					if (proc.Name.IndexOf(":") != -1)
						proc.Name = "\"" + proc.Name + "\"";
					string strNum = overloadNumber.ToString();
					proc.Name = proc.Name + ":" + strNum;
					proc.OverloadVersion = strNum;
					generatedNames.Add(foundedName + ":" + overloadNumber.ToString());
				}
				else
					generatedNames.Add(foundedName);
			}
		}

		/// <summary>
		/// Reads the parameters of every routine in the schema in one query; rows whose specific
		/// name is not in the dictionary are ignored.
		/// </summary>
		private void ProcessArguments(DbSchema schema, Dictionary<string, Db2Rountine> routinesList)
		{
			IDbCommand command = Connection.CreateCommand();
			command.CommandText = QueryTextProvider.GetParametersDescribeSql(Database, schema.Name);
			using (IDataReader reader = command.ExecuteReader())
				while (reader.Read())
				{
					string specificName = reader.GetString(Syntax.PARAMETERS_ROUTINE_SPECIFICNAME_INDEX);
					if (routinesList.ContainsKey(specificName))
						ProcessArgument(reader, routinesList[specificName].Rountine);
				}
		}

		/// <summary>
		/// Applies one parameter row to its routine. The type name is normalized as for columns,
		/// length is read only for types that are unknown or support it, and NULL sizes become -1.
		/// For a function, a row of type "R" or "C" describes the result: a scalar function gets
		/// its return type replaced, a table-valued function gets a nullable result column. Other
		/// rows become parameters.
		/// </summary>
		private void ProcessArgument(IDataReader reader, DbProcedureBase routine)
		{
			string type = reader.GetString(Syntax.PARAMETERS_PARAMETER_ROWTYPE_INDEX);
			string serverType = reader.GetString(Syntax.PARAMETERS_PARAMETER_TYPE_INDEX);
			int length = -1;

			PredefineServerDataType typeInfo = ServerInfo.ServerDataTypes.FirstOrDefault(t => t.CheckTypeName(serverType));
			if (typeInfo != null)
				serverType = typeInfo.Name;
			if (typeInfo == null || typeInfo.IsLengthSupport)
				length = reader.IsDBNull(Syntax.PARAMETERS_PARAMETER_LENGTH_INDEX) ? -1 : Convert.ToInt32(reader.GetValue(Syntax.PARAMETERS_PARAMETER_LENGTH_INDEX));
			int precision = reader.IsDBNull(Syntax.PARAMETERS_PARAMETER_PRECISION_INDEX) ? -1 : Convert.ToInt32(reader.GetValue(Syntax.PARAMETERS_PARAMETER_PRECISION_INDEX));
			int scale = reader.IsDBNull(Syntax.PARAMETERS_PARAMETER_SCALE_INDEX) ? -1 : Convert.ToInt32(reader.GetValue(Syntax.PARAMETERS_PARAMETER_SCALE_INDEX));


			Type dataType = GetTypeFromServerType(serverType, length, precision, scale, false);
			if (type == "R" || type == "C" && routine is DbFunction)
			{
				DbFunction func = routine as DbFunction;
				if (func.FunctionType == FunctionType.ScalarValuedFunction)
				{
					func.ReturnType = serverType;
					func.ReturnTypeLength = length;
					func.ReturnTypePrecision = precision;
					func.ReturnTypeScale = scale;
					func.ReturnDataType = dataType;
				}
				else if (func.FunctionType == FunctionType.TableValuedFunction)
				{
					DbColumn column = new DbColumn(func);
					func.ResultColumns.Add(column);
					column.Name = reader.IsDBNull(Syntax.PARAMETERS_PARAMETER_NAME_INDEX) ? string.Empty : reader.GetString(Syntax.PARAMETERS_PARAMETER_NAME_INDEX);
					column.ServerDataType = serverType;
					column.MaxLength = length;
					column.Precision = precision;
					column.Scale = scale;
					column.DataType = dataType;
					column.Nullable = true;
				}
				return;
			}
			DbProcedureParameter parameter = routine.AddNewParameter();
			parameter.Name = reader.IsDBNull(Syntax.PARAMETERS_PARAMETER_NAME_INDEX) ? String.Empty : reader.GetString(Syntax.PARAMETERS_PARAMETER_NAME_INDEX);
			parameter.ParameterDirection = GetDirection(reader.GetString(Syntax.PARAMETERS_PARAMETER_DIRECTION_INDEX));
			parameter.Position = reader.IsDBNull(Syntax.PARAMETERS_PARAMETER_ORDINAL_INDEX) ? -1 : Convert.ToInt32(reader.GetValue(Syntax.PARAMETERS_PARAMETER_ORDINAL_INDEX));
			parameter.ServerDataType = serverType;
			parameter.Length = length;
			parameter.Precision = precision;
			parameter.Scale = scale;
			parameter.DataType = dataType;
			// An unnamed parameter is named after its position, so position 2 gives "$2" and a
			// NULL position gives "$-1".
			if (string.IsNullOrEmpty(parameter.Name))
				parameter.Name = "$" + parameter.Position;
		}

		/// <summary>
		/// YES, 1, TRUE and Y in any case are true; every other value, including an empty string,
		/// is false.
		/// </summary>
		private bool ConvertToBool(string val)
		{
			switch (val.ToUpperInvariant())
			{
				case "YES":
				case "1":
				case "TRUE":
				case "Y":
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// Letter codes P, O and B; any other code falls back to Input. Virtual so the iSeries
		/// provider can read word codes.
		/// </summary>
		protected virtual ParameterDirection GetDirection(string direction)
		{
			switch (direction.ToUpperInvariant())
			{
				case "P":
					return ParameterDirection.Input;
				case "O":
					return ParameterDirection.Output;
				case "B":
					return ParameterDirection.InputOutput;
			}
			return ParameterDirection.Input;
		}

		#region InternalMethods

		protected override int GetConstraintId(ConstraintRecordData constarintRecord)
		{
			return GetConstraintId(constarintRecord.Name, constarintRecord.TableName, constarintRecord.Type);
		}
	
		/// <summary>
		/// Hashes name, table and type joined with "$"; ("FK1", "ORDERS", "F") hashes the string
		/// "FK1$ORDERS$F".
		/// </summary>
		private int GetConstraintId(string constraintName, string tableName, string constraintType)
		{
			return (constraintName + "$" + tableName + "$" + constraintType).GetHashCode();
		}
		#endregion

		/// <summary>
		/// Pairs a model routine with catalog data the model does not hold: the specific name that
		/// parameter rows refer to, the result set count, and the ID that orders overloads.
		/// </summary>
		internal class Db2Rountine
		{
			public Db2Rountine(DbProcedureBase dbRountine)
			{
				Rountine = dbRountine;
			}

			public DbProcedureBase Rountine
			{
				get;
				private set;
			}

			public string SpecificName
			{
				get;
				set;
			}

			public int ResultSets
			{
				get;
				set;
			}

			public int ID
			{
				get;
				set;
			}
		}

	}
}
