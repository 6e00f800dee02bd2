/*
 * Reads PostgreSQL catalog metadata through the shared MetaDataProvider pipeline. The base class
 * runs the queries and calls the overridden Fill and Get methods once per reader row, and every
 * column position comes from a Syntax constant. Routines are loaded in three passes: the routine
 * query builds a dictionary keyed by name plus oid and renames overloads, the parameter query
 * attaches arguments and return types by that same key, and a final pass sets each routine's
 * FunctionType. The server version decides whether array flags and foreign key position arrays are
 * read, which happens from 8.4 on. Constraints are identified by a hash of name, table and type,
 * shared by the GetConstraintId override and FillForeignKey.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.Common;
using EntityDeveloper.DbMetaData.Data;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;
using Syntax = EntityDeveloper.DbMetaData.MetadataSyntaxProvider.PgSqlMetaDataSyntax;


namespace EntityDeveloper.DbMetaData.Specific
{
	/// <summary>
	/// Pairs a DbFunction with two PostgreSQL-only facts that UpdateRoutines needs to classify it:
	/// whether it returns a set, and its implementation language. Both are filled from the routine
	/// query in FillAndGetRoutinesList.
	/// </summary>
	internal class DbFunctionPostgreSQL 
	{
		public DbFunctionPostgreSQL(DbFunction dbFunction)
		{
			DbFunction = dbFunction;
		}

		public DbFunction DbFunction { get; private set; }	
		public bool IsReturnSet { get; set; }
		public string Language { get; set; }
	}

	internal class PgSqlMetaDataProvider : MetaDataProvider
	{
		/// <summary>
		/// Used by the 8.4 checks in FillColumnInfo and FillForeignKey to decide whether array
		/// flags and key position arrays can be read.
		/// </summary>
		private Version serverVersion;
		
		public PgSqlMetaDataProvider(ServerInfoBase serverInfo, DbConnection connection, Version serverVersion)
			: base(serverInfo, connection, new PgSqlMetaDataSyntax(serverVersion))
		{
			this.serverVersion = serverVersion;
		}

		public override string GetCurrentSchema()
		{			
			DbCommand command = Connection.CreateCommand();
			command.CommandText = "select current_schema()";
			
			// Convert.ToString turns a NULL result (DBNull) into an empty string rather than null.
			return Convert.ToString(command.ExecuteScalar());
		}

		public override void FillDbTablesAndViews(DbSchema schema)
		{
			base.FillDbTablesAndViews(schema);

			// Lazy schemas that have not yet loaded cross-schema relations load them here for this
			// one schema only. Non-lazy data sources already loaded them for all schemas in
			// FillSchemasList.
			LazyDbSchema lazySchema = schema as LazyDbSchema;
			if(lazySchema != null && !lazySchema.IsCrossSchemaRelationLoaded)
			{
				FillCrossSchemaRelations(new List<DbSchema> { schema } );
			}
		}

		protected override void FillSchemasList(DbDataSource dataSource, List<DbSchema> schemas)
		{
			base.FillSchemasList(dataSource, schemas);

			// Don't call this request in 'LazyMode'
			if(!(dataSource is LazyDbDataSource))
			{
				// A failing cross-schema query is swallowed so that schema listing still succeeds
				// without those relations.
				try
				{
					FillCrossSchemaRelations(dataSource);
				}
				catch {}
			}
		}

		protected override string GetSchemaName(IDataReader reader)
		{
			return reader.GetString(Syntax.SCHEMA_NAME_INDEX);
		}

		protected override DbTableBase FillTableInfo(IDataReader reader, DbSchema schema)
		{
			// The type code is compared case-insensitively: "v" and "m" both become views, so
			// materialized views are modelled as ordinary views, and any other code becomes a
			// table.
			bool isView = (String.Compare(reader.GetValue(Syntax.TABLE_TYPE_TABLES_INDEX).ToString(), "v", true) == 0);
			bool isMaterializedView = (String.Compare(reader.GetValue(Syntax.TABLE_TYPE_TABLES_INDEX).ToString(), "m", true) == 0);
			
			DbTableBase table;
			if (isView || isMaterializedView)
			{
				table = schema.AddNewView();
			}
			else
			{	
				table = schema.AddNewTable();
			}

			table.Name = reader.GetString(Syntax.TABLE_NAME_TABLES_INDEX);
			// The "as string" cast yields null when the comment is DBNull.
			table.Comment = reader.GetValue(Syntax.TABLE_COMMENT_TABLES_INDEX) as string;
			
			return table;
		}

		protected override DbColumn FillColumnInfo(IDataReader reader, Dictionary<string, DbTableBase> tables)
		{
			string tableFullName = reader.GetString(Syntax.TABLE_NAME_COLUMNSINFO_INDEX);
			// Column rows carry the full table name, and GetTableId maps it to the dictionary key;
			// a table missing from the dictionary throws KeyNotFoundException.
			DbTableBase table = tables[GetTableId(tableFullName)];

			return FillColumnInfo(reader, table);
		}

		protected override DbColumn FillColumnInfo(System.Data.IDataReader reader, DbTableBase table)
		{
			DbColumn column = table.AddNewColumn();
			column.Name = reader.GetString(Syntax.COLUMN_NAME_COLUMNINFO_INDEX);

			string serverDataType = reader.GetValue(Syntax.COLUMN_DATA_TYPE_INDEX).ToString();

			column.IsEnumType = ConvertToBool(reader[Syntax.COLUMN_IS_ENUM_TYPE_COLUMNINFO_INDEX].ToString());

			// Arrays
			if (serverVersion.Major > 8 || serverVersion.Major == 8 && serverVersion.Minor >= 4)
			{
				bool isArray = ConvertToBool(reader[Syntax.COLUMN_IS_ARRAY_TYPE_COLUMNINFO_INDEX].ToString());
				if (isArray)
				{
					serverDataType = serverDataType.TrimStart(new char[] {'_'});
				}
			}

			// Missing precision or scale is stored as -1, which means unspecified for every size
			// field in this method.
			if (serverDataType.ToLower() == "numeric" || serverDataType.ToLower() == "decimal")
			{
				column.Precision = reader.IsDBNull(Syntax.COLUMN_PRECISION_INDEX) ? -1 : reader.GetInt32(Syntax.COLUMN_PRECISION_INDEX);
				column.Scale = reader.IsDBNull(Syntax.COLUMN_SCALE_INDEX) ? -1 : reader.GetInt32(Syntax.COLUMN_SCALE_INDEX);
			}
			else 
				if (serverDataType.ToLower() == "interval" || serverDataType.ToLower().StartsWith("time") ||
						serverDataType.ToLower().StartsWith("timestamp"))
				{
					column.Precision = reader.IsDBNull(Syntax.COLUMN_DATATIME_PRECISION_INDEX) ? -1 : reader.GetInt32(Syntax.COLUMN_DATATIME_PRECISION_INDEX);

					//by default timestamp has precision scale 6, but it is not specified in database, so it's a trick
					if (serverDataType.ToLower().StartsWith("timestamp") && column.Precision == 6)
					{
						column.Precision = -1;
					}
				}
				else
				{
					// Every type that is not numeric, decimal, interval or time-like gets its size
					// only through MaxLength.
					column.MaxLength = reader.IsDBNull(Syntax.COLUMN_LENGTH_INDEX) ? -1 : reader.GetInt32(Syntax.COLUMN_LENGTH_INDEX);
				}

			// For arrays the element size moves into the type name, and the size field is reset to
			// -1. For example, varchar with MaxLength 50 becomes "varchar(50)[]", numeric with
			// precision 10 and scale 2 becomes "numeric(10, 2)[]", and an unsized int4 becomes
			// "int4[]". Scale is appended only when precision is positive.
			if (serverVersion.Major > 8 || serverVersion.Major == 8 && serverVersion.Minor >= 4)
			{
				bool isArray = ConvertToBool(reader[Syntax.COLUMN_IS_ARRAY_TYPE_COLUMNINFO_INDEX].ToString());
				if (isArray)
				{
					if (column.MaxLength > 0)
					{						
						serverDataType = String.Format("{0}({1})", serverDataType, column.MaxLength);
						column.MaxLength = -1;
					}
					else if (column.Precision > 0)
					{
						serverDataType += "(" + column.Precision;
						column.Precision = -1;

						if (column.Scale > 0)
						{
							serverDataType += ", " + column.Scale;
							column.Scale = -1;
						}

						serverDataType += ")";
					}

					serverDataType += "[]";					
				}
			}

			column.ServerDataType = serverDataType;
			// The mapping receives the final type string, including any size and "[]" suffix built
			// above.
			column.DataType = GetTypeFromServerType(column.ServerDataType, column.MaxLength, column.Precision, column.Scale, false);
			column.IsUnique = ConvertToBool(reader[Syntax.COLUMN_IS_UNIQUE_INDEX].ToString());
			column.IsIdentity = ConvertToBool(reader[Syntax.COLUMN_IS_IDENTITY_INDEX].ToString());
			// Identity columns never get a DefaultValue, and a NULL default also gives null.
			column.DefaultValue = column.IsIdentity || reader.IsDBNull(Syntax.COLUMN_DEFAULT_INDEX) ? null : reader.GetValue(Syntax.COLUMN_DEFAULT_INDEX).ToString();

			// Patch: PostgreSQL returns the default value in the format 'default_value'::type
			if (!string.IsNullOrEmpty(column.DefaultValue) && column.DefaultValue.LastIndexOf("'::", StringComparison.InvariantCultureIgnoreCase) > 0 && column.DefaultValue[0] == '\'')
			{
				// Cuts the cast but keeps the closing quote. For "'abc'::character varying",
				// LastIndexOf returns 4, and Remove(5) leaves "'abc'". This applies only when the
				// value starts with a quote and the match is past position 0.
				column.DefaultValue = column.DefaultValue.Remove(column.DefaultValue.LastIndexOf("'::", StringComparison.InvariantCultureIgnoreCase) + 1);
			}

			column.Nullable = ConvertToBool(reader[Syntax.COLUMN_IS_NULLABLE_INDEX].ToString());
			column.Comment = reader.IsDBNull(Syntax.COLUMN_COMMENT_INDEX) ? null : reader.GetValue(Syntax.COLUMN_COMMENT_INDEX).ToString();
			column.IsUnsigned = false;
			column.IsLong = ServerInfo.GetIsLong(column.ServerDataType);
			// Only oid columns count as row versions, and such columns are also marked as
			// expression and read-only.
			column.IsRowVersion = IsRowVersion(column.ServerDataType);
			column.IsExpression = column.IsRowVersion;	
			column.IsReadOnly = column.IsRowVersion;

			// Unicode is true only for columns mapped to string whose encoding reads "UTF8"
			// (case-insensitive); every other column gets false.
			if (column.DataType == typeof(string) && !reader.IsDBNull(Syntax.COLUMN_ENCODING_COLUMNINFO_INDEX))
			{
				column.Unicode = String.Compare(reader.GetValue(Syntax.COLUMN_ENCODING_COLUMNINFO_INDEX).ToString(), "UTF8", true) == 0;
			}
			else
			{
				column.Unicode = false;
			}
			
			return column;
		}

		/// <summary>
		/// Type holds the textual constraint type, such as "PRIMARY KEY". It must match both
		/// GetConstraintType's cases and the type part of GetConstraintId's hash, or constraint
		/// lookups fail.
		/// </summary>
		protected override ConstraintRecordData GetConstraintData(System.Data.IDataReader reader)
		{
			return new ConstraintRecordData
			       	{
						TableName = reader.GetString(Syntax.TABLE_NAME_KEYINFO_INDEX),
						ColumnName = reader.GetString(Syntax.COLUMN_NAME_KEYINFO_INDEX),
						Type = reader.GetValue(Syntax.CONSTRAINT_TYPE_INDEX).ToString(),
						Name = reader.GetString(Syntax.CONSTRAINT_NAME_INDEX)
					};
		}

		/// <summary>
		/// Resolves both ends of a foreign key through the constraints dictionary, using the same
		/// hash as GetConstraintId. If either constraint is absent, the row is dropped without
		/// error.
		/// </summary>
		protected override void FillForeignKey(IDataReader reader, Dictionary<string, DbTableBase> tables, Dictionary<int, ConstraintInfo> constraints)
		{
			string foreignKeyName = reader.GetString(Syntax.CONSTRAINT_NAME_FK_INDEX);
			string tableName = reader.GetString(Syntax.TABLE_NAME_FK_INDEX);
			string referenceConstraintName = reader.GetString(Syntax.RELATION_CONSTRAIN_NAME_FK_INDEX);
			string referenceTableName = reader.GetString(Syntax.RELATION_TABLE_NAME_FK_INDEX);

			// The referenced side is a one-letter code mapped to "UNIQUE" or "PRIMARY KEY". Any
			// other code maps to "", whose id matches nothing, so the lookup below throws and the
			// row is skipped.
			string referenceConstraintType = GetReferenceConstraintType(reader.GetValue(Syntax.RELATION_CONSTRAINT_TYPE_FK_INDEX).ToString());
			string deleteRule = reader.IsDBNull(Syntax.DELETE_RULE_FK_INDEX) ? string.Empty : reader.GetValue(Syntax.DELETE_RULE_FK_INDEX).ToString();
			string updateRule = reader.IsDBNull(Syntax.UPDATE_RULE_FK_INDEX) ? string.Empty : reader.GetValue(Syntax.UPDATE_RULE_FK_INDEX).ToString();

			ConstraintInfo constrInfo;
			ConstraintInfo refConstrInfo;
			int constraintId;
			int refConstraintId;

			try
			{
				constraintId = GetConstraintId(foreignKeyName, tableName, "FOREIGN KEY");
				refConstraintId = GetConstraintId(referenceConstraintName, referenceTableName, referenceConstraintType);

                constrInfo = constraints[constraintId];
                refConstrInfo = constraints[refConstraintId];
			}
			catch
			{
				// Key isn't present in dictionary
				return;
			}
			
			// A view found under this key casts to null, and the foreign key is skipped. A missing
			// key still throws here.
			DbTable table = tables[GetTableId(constrInfo.TableName)] as DbTable;
			if (table == null)
			{
				// Table not found.
				return;
			}
			
			DbForeignKey foreignKey = table.AddNewForeignKey();
			foreignKey.Name = foreignKeyName;
			// ReferencedTable becomes null if the referenced entry is a view.
			foreignKey.ReferencedTable = tables[GetTableId(refConstrInfo.TableName)] as DbTable;
			foreignKey.DeleteAction = GetChangeAction(deleteRule);
			foreignKey.UpdateAction = GetChangeAction(updateRule);

			try
			{
				// From 8.4 on, the row carries two PostgreSQL array texts of 1-based positions
				// into each constraint's Columns list. For example, "{2,1}" and "{1,2}" pair
				// foreign Columns[1] with referenced Columns[0], then Columns[0] with Columns[1].
				// Empty or unequal-length arrays fall through to positional pairing.
				if (serverVersion.Major > 8 || serverVersion.Major == 8 && serverVersion.Minor >= 4)
				{
					List<int> foreignColumns = ParseIntArray(reader.IsDBNull(Syntax.CONSTRAINT_KEY_INDEXES) ? string.Empty : reader.GetValue(Syntax.CONSTRAINT_KEY_INDEXES).ToString());
					List<int> referenceColumns = ParseIntArray(reader.IsDBNull(Syntax.REFERENCED_CONSTRAINT_KEY_INDEXES) ? string.Empty : reader.GetValue(Syntax.REFERENCED_CONSTRAINT_KEY_INDEXES).ToString());
					if (foreignColumns.Count > 0 && foreignColumns.Count == referenceColumns.Count)
					{
						for (int i = 0; i < foreignColumns.Count; i++)
						{
							foreignKey.Columns.Add(constrInfo.Columns[foreignColumns[i] - 1]);
							foreignKey.ReferencedColumns.Add(refConstrInfo.Columns[referenceColumns[i] - 1]);
						}
						return;
					}
				}
			}
			catch
			{
				// A bad number or an out-of-range position discards any pairs added so far, and
				// the loop below rebuilds the columns.
				foreignKey.Columns.Clear();
				foreignKey.ReferencedColumns.Clear();
			}

			// if not supported or can't parse, we consider as all columns are participated
			for (int i = 0; i < constrInfo.Columns.Count; i++)
			{
				foreignKey.Columns.Add(constrInfo.Columns[i]);
				foreignKey.ReferencedColumns.Add(refConstrInfo.Columns[i]);
			}
		}

		/// <summary>
		/// Any string other than these three maps to Unknown; the comparison is case-sensitive.
		/// </summary>
		protected override ConstraintType GetConstraintType(string type)
		{
			switch (type)
			{
				case "PRIMARY KEY":
					return ConstraintType.PrimaryKey;
				case "UNIQUE":
					return ConstraintType.Unique;
				case "FOREIGN KEY":
					return ConstraintType.ForeignKey;
			}

			return ConstraintType.Unknown;
		}
		
		protected override DbPackage CreateAndFillPackage(IDataReader reader, DbSchema schema)
		{
			// Every call throws; the routine loading below never reads the packages argument.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Non-lazy schemas reload routines on every call, and lazy schemas load them once.
		/// Clearing first keeps a reload from duplicating entries. The order is required: routines
		/// must exist before ProcessArguments can find them by key, and classification needs both
		/// the parameters and the final return types.
		/// </summary>
		protected override void FillProceduresAndFunctions(DbSchema schema, Dictionary<string, DbPackage> packages)
		{
			LazyDbSchema lazySchema = schema as LazyDbSchema;
			if (lazySchema == null || !lazySchema.LoadedProceduresAndFunctions)
			{
				schema.ClearFunctions();
				schema.ClearProcedures();
					
				Dictionary<string, DbFunctionPostgreSQL> routinesList = FillAndGetRoutinesList(schema);
				ProcessArguments(schema, routinesList);
				UpdateRoutines(routinesList);
			}

			if (lazySchema != null)
			{
				lazySchema.LoadedProceduresAndFunctions = true;
			}
		}

		/// <summary>
		/// Each routine row adds a DbFunction to the schema at once. It starts as scalar-valued,
		/// with sizes of -1 and a return type from the routine row; ProcessArgument may overwrite
		/// the return data later.
		/// </summary>
		private Dictionary<string, DbFunctionPostgreSQL> FillAndGetRoutinesList(DbSchema schema)
		{
			Dictionary<string, DbFunctionPostgreSQL> routinesData = new Dictionary<string, DbFunctionPostgreSQL>();

			IDbCommand routinesCommand = Connection.CreateCommand();
			routinesCommand.CommandText = QueryTextProvider.GetRoutinesDescribeSql(Database, schema.Name);
			using (IDataReader routinesReader = routinesCommand.ExecuteReader())
			{
				while (routinesReader.Read())
				{
					string routinName = routinesReader.GetString(Syntax.ROUTINE_NAME_ROUTINES_INDEX);
					// The key is name, "_" and oid, for example "calc_1234". The parameter query
					// must produce exactly this string for ProcessArguments to attach arguments.
					string routineKey = routinName + "_" + Convert.ToString(routinesReader.GetValue(Syntax.ROUTINE_OID_ROUTINES_INDEX));

					DbFunctionPostgreSQL dbFunction = new DbFunctionPostgreSQL(schema.AddNewFunction());
					dbFunction.DbFunction.ReturnType = routinesReader.GetValue(Syntax.ROUTINE_RETURN_TYPE_ROUTINES_INDEX).ToString();
					dbFunction.DbFunction.ReturnTypeLength = dbFunction.DbFunction.ReturnTypePrecision = dbFunction.DbFunction.ReturnTypeScale = -1;
					dbFunction.DbFunction.ReturnDataType = GetTypeFromServerType(dbFunction.DbFunction.ReturnType,
					    dbFunction.DbFunction.ReturnTypeLength,
					    dbFunction.DbFunction.ReturnTypePrecision,
					    dbFunction.DbFunction.ReturnTypeScale, false);
					dbFunction.DbFunction.FunctionType = FunctionType.ScalarValuedFunction;
					dbFunction.DbFunction.Name = routinName;
					dbFunction.DbFunction.Comment = routinesReader.GetValue(Syntax.ROUTINE_COMMENT_ROUTINES_INDEX) as string;
					dbFunction.Language = routinesReader.GetValue(Syntax.ROUTINE_LANGUAGE_ROUTINES_INDEX) as string;
					dbFunction.IsReturnSet = routinesReader.GetBoolean(Syntax.ROUTINE_ISRETURNSET_ROUTINES_INDEX);

					routinesData.Add(routineKey, dbFunction);
				}
			}

			// Overload renaming changes DbFunction names only; the dictionary keys stay as built
			// above.
			DetectOverloadRoutines(routinesData);
			return routinesData;
		}

		/// <summary>
		/// Sorts by name (case-insensitive) and then by the oid suffix of the key, and numbers
		/// routines that share a schema-qualified name. For example, three "calc" functions in
		/// "public" become "calc:1", "calc:2" and "calc:3". The first keeps its plain name until a
		/// second one arrives. OverloadVersion starts at "1" and is set to the suffix for later
		/// ones.
		/// </summary>
		private void DetectOverloadRoutines(Dictionary<string, DbFunctionPostgreSQL> routinesData)
		{
			List<KeyValuePair<string, DbFunctionPostgreSQL>> sortedRoutines = new List<KeyValuePair<string, DbFunctionPostgreSQL>>();
			foreach (KeyValuePair<string, DbFunctionPostgreSQL> rd in routinesData) {
				sortedRoutines.Add(rd);
			}
			sortedRoutines.Sort(delegate(KeyValuePair<string, DbFunctionPostgreSQL> p1, KeyValuePair<string, DbFunctionPostgreSQL> p2)
			{
				int result = string.Compare(p1.Value.DbFunction.Name, p2.Value.DbFunction.Name, StringComparison.InvariantCultureIgnoreCase);
				if (result != 0)
				{
					return result;
				}
				int id1 = int.Parse(p1.Key.Substring(p1.Key.LastIndexOf("_") + 1));
				int id2 = int.Parse(p2.Key.Substring(p1.Key.LastIndexOf("_") + 1));

				return id1 - id2;
			});

			List<string> routinesNameList = new List<string>();
			foreach (KeyValuePair<string, DbFunctionPostgreSQL> routinesDataPair in sortedRoutines)
			{
				DbProcedureBase proc = routinesDataPair.Value.DbFunction;
				proc.OverloadVersion = "1";
				string baseKey = proc.Name;
				string schemaName = proc.Schema.Name;

				// A name that already contains ':' is quoted in the key so it cannot collide with
				// generated ":n" keys.
				if (baseKey.IndexOf(":") != -1)
				{
					baseKey = '\"' + baseKey + '\"';
				}
				baseKey = schemaName + "." + baseKey;

				if (routinesNameList.Contains(baseKey) || routinesNameList.Contains(baseKey + ":1"))
				{
					if (routinesNameList.Contains(baseKey))
					{
						routinesNameList.Remove(baseKey);
						
						// At this point proc still has its plain name, so this finds the earliest
						// sorted routine with that name, and that routine is renamed ":1".
						DbProcedureBase foundRoutine = sortedRoutines.First(pr => (pr.Value.DbFunction.Name == proc.Name) && (pr.Value.DbFunction.Schema == proc.Schema)).Value.DbFunction;
						if (foundRoutine.Name.IndexOf(":") != -1)
						{
							foundRoutine.Name = '\"' + foundRoutine.Name + '\"';
						}
						foundRoutine.Name = proc.Name + ":1";
						routinesNameList.Add(baseKey + ":1");
					}

					// Takes the lowest free suffix from 2 upward.
					int id = 2;
					while (routinesNameList.Contains(baseKey + ":" + id))
					{ id++; }

					if (proc.Name.IndexOf(":") != -1)
					{
						proc.Name = '\"' + proc.Name + '\"';
					}
					string overloadVersion = id.ToString();
					proc.Name = proc.Name + ":" + overloadVersion;
					proc.OverloadVersion = overloadVersion;
					routinesNameList.Add(baseKey + ":" + id.ToString());
				}
				else
				{
					routinesNameList.Add(baseKey);
				}
			}
		}

		/// <summary>
		/// The first matching rule wins. A routine with any non-input parameter, or returning
		/// "void", is a stored procedure. If it also returns a set of "record", it becomes
		/// pipelined, its OUT parameters are dropped and its INOUT parameters become IN; otherwise
		/// only OUT refcursor parameters are dropped. After that, set-returning non-refcursor
		/// routines are pipelined, SQL-language routines mapped to object are pipelined, refcursor
		/// or record routines are table-valued, and the rest are scalar.
		/// </summary>
		private void UpdateRoutines(Dictionary<string, DbFunctionPostgreSQL> routinesData)
		{
			foreach (DbFunctionPostgreSQL pr in routinesData.Values)
			{
				if (pr.DbFunction.Parameters.Exists(delegate(DbProcedureParameter p)
					{ return p.ParameterDirection != ParameterDirection.Input; }) || pr.DbFunction.ReturnType == "void")
				{
					pr.DbFunction.FunctionType = FunctionType.StoredProcedure;

					if (pr.IsReturnSet && pr.DbFunction.ReturnType == "record")
					{
						pr.DbFunction.Parameters.RemoveAll(delegate(DbProcedureParameter p)
						{ return p.ParameterDirection == ParameterDirection.Output; });

						foreach (DbProcedureParameter p in pr.DbFunction.Parameters)
						{
							if (p.ParameterDirection == ParameterDirection.InputOutput)
							{
								p.ParameterDirection = ParameterDirection.Input;
							}
						}

						pr.DbFunction.FunctionType = FunctionType.PipelinedFunction;
					}
					else
					{
						pr.DbFunction.Parameters.RemoveAll(delegate(DbProcedureParameter p)
						{ return (p.ParameterDirection == ParameterDirection.Output && p.ServerDataType == "refcursor"); });
					}
				}
				else if (pr.IsReturnSet && (pr.DbFunction.ReturnType.ToLower() != "refcursor"))
				{
					pr.DbFunction.FunctionType = FunctionType.PipelinedFunction;
				}
				else if (pr.Language.ToLower() == "sql" && pr.DbFunction.ReturnDataType == typeof(object))
				{
					pr.DbFunction.FunctionType = FunctionType.PipelinedFunction;
				}
				else if (pr.DbFunction.ReturnType.ToLower() == "refcursor" || pr.DbFunction.ReturnType.ToLower() == "record")
				{
					pr.DbFunction.FunctionType = FunctionType.TableValuedFunction;
				}
				else
				{
					pr.DbFunction.FunctionType = FunctionType.ScalarValuedFunction;
				}
			}
		}

		/// <summary>
		/// Parameter rows whose key matches no loaded routine are ignored.
		/// </summary>
		private void ProcessArguments(DbSchema schema, Dictionary<string, DbFunctionPostgreSQL> routinesList)
		{
			IDbCommand dbCommandArgs = Connection.CreateCommand();
			dbCommandArgs.CommandText = QueryTextProvider.GetParametersDescribeSql(Database, schema.Name);
			using (IDataReader argsReader = dbCommandArgs.ExecuteReader())
			{
				while (argsReader.Read())
				{
					string routineKey = argsReader.GetString(Syntax.ROUTINE_NAME_PARAMETERS_INDEX);
					if (routinesList.ContainsKey(routineKey))
					{
						DbProcedureBase routine = routinesList[routineKey].DbFunction;
						ProcessArgument(argsReader, routine);
					}
				}
			}
		}

		/// <summary>
		/// A result row overwrites the return type taken from the routine row. It throws
		/// ArgumentException if the routine is not a DbFunction, although every routine built in
		/// FillAndGetRoutinesList is one. Any other row adds a parameter, in reader order.
		/// </summary>
		private void ProcessArgument(System.Data.IDataReader reader, DbProcedureBase routine)
		{
			bool isFunctionResult = ConvertToBool(reader[Syntax.IS_RESULT_PARAMETERS_INDEX].ToString());
			if (isFunctionResult)
			{
				DbFunction function = routine as DbFunction;
				if (function == null)
					throw new ArgumentException("routine");

				function.ReturnType = reader.GetValue(Syntax.DATA_TYPE_PARAMETERS_INDEX).ToString();
				function.ReturnTypeLength = reader.IsDBNull(Syntax.LENGTH_PARAMETERS_INDEX) ? -1 : reader.GetInt32(Syntax.LENGTH_PARAMETERS_INDEX);
				function.ReturnTypePrecision = reader.IsDBNull(Syntax.PRECISION_PARAMETERS_INDEX) ? -1 : reader.GetByte(Syntax.PRECISION_PARAMETERS_INDEX);
				function.ReturnTypeScale = reader.IsDBNull(Syntax.SCALE_PARAMETERS_INDEX) ? -1 : reader.GetInt32(Syntax.SCALE_PARAMETERS_INDEX);
				function.ReturnDataType = GetTypeFromServerType(function.ReturnType, function.ReturnTypeLength, function.ReturnTypePrecision, function.ReturnTypeScale, false);
			}
			else
			{
				DbProcedureParameter parameter = routine.AddNewParameter();
				parameter.ServerDataType = reader.GetString(Syntax.DATA_TYPE_PARAMETERS_INDEX);
				parameter.ParameterDirection = GetDirection(reader.GetValue(Syntax.DIRECTION_PARAMETERS_INDEX).ToString());
				parameter.IsUnsigned = false;
				parameter.Length = reader.IsDBNull(Syntax.LENGTH_PARAMETERS_INDEX) ? -1 : reader.GetInt32(Syntax.LENGTH_PARAMETERS_INDEX);
				// Surrounding double quotes are stripped, so "\"MyArg\"" becomes MyArg. A NULL or
				// empty name later becomes "$" plus the position, for example "$2", or "$-1" when
				// the position is NULL.
				parameter.Name = !reader.IsDBNull(Syntax.PARAMETER_NAME_PARAMETERS_INDEX) ? reader.GetString(Syntax.PARAMETER_NAME_PARAMETERS_INDEX).TrimEnd(new char[] { '"' }).TrimStart(new char[] { '"' }) : string.Empty;
				parameter.Position = reader.IsDBNull(Syntax.POSITION_PARAMETERS_INDEX) ? -1 : reader.GetInt32(Syntax.POSITION_PARAMETERS_INDEX);
				parameter.Precision = reader.IsDBNull(Syntax.PRECISION_PARAMETERS_INDEX) ? -1 : reader.GetByte(Syntax.PRECISION_PARAMETERS_INDEX);
				parameter.Scale = reader.IsDBNull(Syntax.SCALE_PARAMETERS_INDEX) ? -1 : reader.GetInt32(Syntax.SCALE_PARAMETERS_INDEX);
				if (string.IsNullOrEmpty(parameter.Name))
				{
					parameter.Name = "$" + parameter.Position;
				}
				parameter.DataType = GetTypeFromServerType(parameter.ServerDataType, parameter.Length, parameter.Precision, parameter.Scale, false);
			}
		}

		/// <summary>
		/// Accepts "yes", "1" and "true" in any case; everything else, including the empty text
		/// that DBNull.ToString gives, is false. A null string throws.
		/// </summary>
		private bool ConvertToBool(string val)
		{
			switch (val.ToLower())
			{
				case "yes":
				case "1":
				case "true":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Accepts the one-letter action codes and the word "CASCADE", case-insensitively. An
		/// empty, null or unrecognized value gives None.
		/// </summary>
		protected override DbChangeAction GetChangeAction(string actionDescription)
		{
			if (!string.IsNullOrEmpty(actionDescription))
			{
				switch (actionDescription.ToUpperInvariant())
				{
					case "C":
					case "CASCADE":
						return DbChangeAction.Cascade;
					case "R":
						return DbChangeAction.Restrict;
					case "A":
						return DbChangeAction.NoAction;
					case "N":
						return DbChangeAction.SetNULL;
					case "D":
						return DbChangeAction.SetDefault;
				}
			}
			return DbChangeAction.None;
		}

		/// <summary>
		/// The match is case-sensitive, and any other value becomes InputOutput.
		/// </summary>
		private ParameterDirection GetDirection(string direction)
		{
			switch (direction)
			{
				case "IN": return ParameterDirection.Input;
				case "OUT": return ParameterDirection.Output;
				case "INOUT": return ParameterDirection.InputOutput;
			}

			return ParameterDirection.InputOutput;
		}

		private bool IsRowVersion(string serverDataType)
		{
			switch (serverDataType.ToLower())
			{
				case "oid":
					return true;
			}
			return false;
		}

		#region Cross schema relations

		/// <summary>
		/// Returns null for a null or empty list. Schema names are embedded as a SQL list with
		/// single quotes doubled, so "a" and "o'b" give "('a','o''b')". All schemas are queried
		/// against the first schema's data source.
		/// </summary>
		protected override List<CrossSchemaRelationRecord> GetCrossSchemaRelations(List<DbSchema> schemas)
		{
			if (schemas == null || schemas.Count == 0)
			{
				return null;
			}

			// Retrive shemas names
			DbDataSource dataSource = schemas[0].DataSource;
			List<string> schemaNames = schemas.Select(schema => "'" + (schema.Name ?? string.Empty).Replace("'", "''") + "'").ToList();
			string schemaNamesStr = "(" + String.Join(",", schemaNames.ToArray()) + ")";

			// Fill the relation records collection
			List<CrossSchemaRelationRecord> records = new List<CrossSchemaRelationRecord>();
			int id = String.Empty.GetHashCode();			// Current relation id
			CrossSchemaRelationRecord record = null;		// Current relation record

			// Prepare the request
			IDbCommand schemaRelRequest = Connection.CreateCommand();
			schemaRelRequest.CommandText = QueryTextProvider.GetCrossSchemaRelationDescribeSql(dataSource.Name, schemaNamesStr);

			// Execute and process the query
			using (IDataReader reader = schemaRelRequest.ExecuteReader())
			{
				while (reader.Read())
				{
					string schema = reader.GetString(Syntax.CONSTRAINT_SCHEMA_CROSS_SCHEMA_INDEX);
					string table = reader.GetString(Syntax.TABLE_NAME_CROSS_SCHEMA_INDEX);
					string constraint = reader.GetString(Syntax.CONSTRAINT_NAME_CROSS_SCHEMA_INDEX);
					// A new record starts whenever the schema/table/constraint hash differs from
					// the previous row. A constraint's rows must therefore arrive together, and
					// each row adds one column pair.
					int nameHash = (schema + "$" + table + "$" + constraint).GetHashCode();

					if (nameHash != id)
					{
						id = nameHash;
						record = new CrossSchemaRelationRecord();
						record.ConstraintName = constraint;
						record.RelationConstraintName = reader.GetString(Syntax.RELATION_CONSTRAINT_NAME_CROSS_SCHEMA_INDEX);
						record.SchemaName = schema;
						record.RelationSchemaName = reader.GetString(Syntax.RELATION_CONSTRAINT_SCHEMA_CROSS_SCHEMA_INDEX);
						record.TableName = table;
						record.RelationTableName = reader.GetString(Syntax.RELATION_TABLE_NAME_CROSS_SCHEMA_INDEX);
						record.Update_Rule = GetChangeAction(reader.GetValue(Syntax.UPDATE_RULE_CROSS_SCHEMA_INDEX).ToString());
						record.Delete_Rule = GetChangeAction(reader.GetValue(Syntax.DELETE_RULE_CROSS_SCHEMA_INDEX).ToString());

						records.Add(record);
					}

					if (record != null)
					{
						record.ColumnNames.Add(reader.GetString(Syntax.COLUMN_NAME_CROSS_SCHEMA_INDEX));
						record.RelationColumnNames.Add(reader.GetString(Syntax.RELATION_COLUMN_NAME_CROSS_SCHEMA_INDEX));
					}
				}
			}

			return records;
		}

		/// <summary>
		/// The base class calls this override to key the constraints dictionary that FillForeignKey
		/// reads, so both sides must use the same type strings.
		/// </summary>
		protected override int GetConstraintId(ConstraintRecordData constarintRecord)
		{
			return GetConstraintId(constarintRecord.Name, constarintRecord.TableName, constarintRecord.Type);
		}

		private int GetConstraintId(string constraintName, string tableName, string constraintType)
		{
			// Hashes "name$table$type", for example "fk_a$orders$FOREIGN KEY".
			return (constraintName + '$' + tableName + '$' + constraintType).GetHashCode();
		}

		private string GetReferenceConstraintType(string type)
		{
			// Only "u" and "p" are recognized; any other code gives "".
			switch (type)
			{
				case ("u"): return "UNIQUE";
				case ("p"): return "PRIMARY KEY";
				default: return "";
			}
		}

		#endregion

		#region Util

		/// <summary>
		/// Turns PostgreSQL array text such as "{1, 3}" into [1, 3], since int.Parse accepts
		/// surrounding spaces. Null, empty, "{}" (spaces ignored) and text not wrapped in braces
		/// all give an empty list. A non-integer element throws FormatException, which
		/// FillForeignKey catches.
		/// </summary>
		private List<int> ParseIntArray(string val)
		{
			List<int> result = new List<int>();
			if (string.IsNullOrEmpty(val))
			{
				return result;
			}
			if (val.Replace(" ", "") == "{}")
			{
				return result;
			}
			if (val.Length < 2 || val[0] != '{' || val[val.Length - 1] != '}')
			{
				return result;
			}
			char splitToken = ',';
			string value = val.Substring(1, val.Length - 2);
			if (!string.IsNullOrEmpty(value))
			{
				foreach (string iStr in value.Split(splitToken))
				{
					result.Add(int.Parse(iStr));
				}
			}

			return result;
		}

		#endregion
	}
}
