/*
 * Reads database metadata over an open connection into the DbDataSource object model. Query text
 * comes from the syntax provider, and derived classes turn each reader row into schema, table,
 * column, constraint, foreign key and package objects through the abstract hooks. Loading runs
 * from FillSchema or FillAllSchemas through FillSchemasList, which for each schema fills tables
 * and views and then routines. The table map feeds FillColumns, whose column map feeds
 * ProcessColumnKeys, whose constraint map feeds FillForeignKeys. Lazy data source and schema types
 * carry loaded flags, so some repeated calls return without querying again.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Linq;
using EntityDeveloper.DbMetaData.Data;

namespace EntityDeveloper.DbMetaData
{
	public abstract class MetaDataProvider
	{
		protected const int UNDEFINED_INT = -1; 
		/// <summary>
		/// Matched case-insensitively by IsFunction.
		/// </summary>
		private const string FUNCTION_TEXT = "function";


		/// <summary>
		/// Set once by the constructor and never reassigned in this class; every query command is
		/// created from it.
		/// </summary>
		private DbConnection dbConnection = null;
		private IMetaDataSyntaxProvider sqlProvider;

		/// <summary>
		/// packages is null when FillPackages finds that the syntax provider does not support
		/// package queries.
		/// </summary>
		protected abstract void FillProceduresAndFunctions(DbSchema schema, Dictionary<string, DbPackage> packages);
		protected abstract string GetSchemaName(IDataReader reader);
		protected abstract DbTableBase FillTableInfo(IDataReader reader, DbSchema schema);
		/// <summary>
		/// Used for schema-wide column queries: a null result skips the row, so rows for tables
		/// absent from the map can be dropped.
		/// </summary>
		protected abstract DbColumn FillColumnInfo(IDataReader reader, Dictionary<string, DbTableBase> tables);
		/// <summary>
		/// Used for single-table queries; FillColumns passes the result straight to GetColumnId
		/// without a null check.
		/// </summary>
		protected abstract DbColumn FillColumnInfo(IDataReader reader, DbTableBase table);
		protected abstract ConstraintRecordData GetConstraintData(IDataReader reader);
		/// <summary>
		/// constraints is keyed by GetConstraintId and holds the primary and unique constraints
		/// gathered for the same schema.
		/// </summary>
		protected abstract void FillForeignKey(IDataReader reader, Dictionary<string, DbTableBase> tables, Dictionary<int, ConstraintInfo> constraints);
		protected abstract ConstraintType GetConstraintType(string type);
		/// <summary>
		/// Throwing NotSupportedException here makes FillPackages skip the current row.
		/// </summary>
		protected abstract DbPackage CreateAndFillPackage(IDataReader reader, DbSchema schema);

		/// <summary>
		/// A null serverInfo raises ArgumentNullException, while a null connection or syntax
		/// provider raises ArgumentException.
		/// </summary>
		public MetaDataProvider(
			ServerInfoBase serverInfo,
			DbConnection connection, 
			IMetaDataSyntaxProvider syntaxProvider)
		{
			if (serverInfo == null)
				throw new ArgumentNullException("serverInfo");

			if (connection == null)
				throw new ArgumentException("connection");

			if (syntaxProvider == null)
				throw new ArgumentException("syntaxProvider");

			dbConnection = connection;
			sqlProvider = syntaxProvider;
			ServerInfo = serverInfo;
		}

		public ServerInfoBase ServerInfo { get; private set; }

		/// <summary>
		/// Tries up to four names in turn and uses the first mapping rule found. With isUnsigned it
		/// tries "unsigned X", then "unsigned U", then X, then U, where U is
		/// ServerInfo.GetUltimateTypeName(X). Without it, only X and then U are tried. If no rule
		/// matches, the result is object.
		/// </summary>
		protected Type GetTypeFromServerType(
			string serverDataType, 
			int length, 
			int precision, 
			int scale,
			bool isUnsigned)
		{
			ServerOptions so = this.ServerInfo.GetServerOptions();
			string dataType = isUnsigned ? "unsigned " + serverDataType : serverDataType;
			ServerTypeMappingRule rule = ServerOptions.GetServerTypeMappingRule(
				dataType,
				length,
				precision,
				scale,
				so.TypeMappingRules);

			if (rule == null)
			{
				string ultimateServerType = ServerInfo.GetUltimateTypeName(serverDataType);

				dataType = isUnsigned ? "unsigned " + ultimateServerType : ultimateServerType;
				rule = ServerOptions.GetServerTypeMappingRule(
					dataType,
					length,
					precision,
					scale,
					so.TypeMappingRules);

				// Unsigned lookups fall back to the signed names, so an unsigned column still maps
				// when only the signed type has a rule.
				if (isUnsigned && rule == null)
				{
					rule = ServerOptions.GetServerTypeMappingRule(
						serverDataType,
						length,
						precision,
						scale,
						so.TypeMappingRules);

					if (rule == null)
					{
						rule = ServerOptions.GetServerTypeMappingRule(
							ultimateServerType,
							length,
							precision,
							scale,
							so.TypeMappingRules);
					}
				}
			}

			return (rule == null) ? typeof(object) : rule.Type;
		}

		/// <summary>
		/// Matching is case-insensitive, so "set null" gives SetNULL. The text must match exactly
		/// apart from case: null, empty or unrecognised text, such as two spaces inside "SET
		/// NULL", gives None.
		/// </summary>
		protected virtual DbChangeAction GetChangeAction(string actionDescription)
		{
			if (!String.IsNullOrEmpty(actionDescription))
			{
				switch (actionDescription.ToUpperInvariant())
				{
					case "CASCADE":
						return DbChangeAction.Cascade;
					case "RESTRICT":
						return DbChangeAction.Restrict;
					case "SET NULL":
						return DbChangeAction.SetNULL;
					case "SET DEFAULT":
						return DbChangeAction.SetDefault;
					case "NO ACTION":
						return DbChangeAction.NoAction;
				}
			}

			return DbChangeAction.None;
		}

		/// <summary>
		/// Calls GetCurrentCatalog on every read, so an override changes the catalog passed to
		/// every describe query.
		/// </summary>
		public string Database
		{
			get
			{
				return GetCurrentCatalog();
			}
		}

		protected DbConnection Connection 
		{
			get
			{
				return dbConnection;
			}
		}

		protected IMetaDataSyntaxProvider QueryTextProvider
		{
			get
			{
				return sqlProvider;
			}
		}

		public virtual string GetCurrentCatalog()
		{
			return dbConnection.Database;
		}

		public virtual string GetCurrentSchema()
		{
			return "";
		}

		/// <summary>
		/// Clears existing schemas, adds one schema per returned row, then fills the contents of
		/// every schema. Unlike FillSchema, it ignores lazy flags and IsSchemasSupported.
		/// </summary>
		public virtual void FillAllSchemas(DbDataSource dataSource)
		{
			dataSource.ClearSchemas();

			IDbCommand cmd = dbConnection.CreateCommand();

			cmd.CommandText = sqlProvider.GetAllSchemaDescribeSql(Database);

			using (IDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					DbSchema schema = dataSource.AddNewSchema();
					schema.Name = GetSchemaName(reader);
				}
			}

			FillSchemasList(dataSource, dataSource.Schemas);
		}

		/// <summary>
		/// When a lazy data source already has its schemas loaded, it returns without a query and
		/// does not fill inner objects, even if needToFillInnerObjects is true. Otherwise it adds
		/// new schemas without clearing existing ones. Only the schemas added by this call are
		/// filled.
		/// </summary>
		public virtual void FillSchema(
			DbDataSource dataSource,
			string nameTemplate,
			bool needToFillInnerObjects)
		{
			List<DbSchema> newSchemas = new List<DbSchema>();
			LazyDbDataSource lazyDataSource = dataSource as LazyDbDataSource;

			if (lazyDataSource != null && lazyDataSource.LoadedSchemas)
			{
				foreach (DbSchema schema in lazyDataSource.Schemas)
				{
					newSchemas.Add(schema);
				}
			}
			else
			{
				if (ServerInfo.IsSchemasSupported)
				{
					IDbCommand cmd = dbConnection.CreateCommand();

					cmd.CommandText = sqlProvider.GetSchemaDescribeSql(Database, nameTemplate);

					using (IDataReader reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							DbSchema schema = dataSource.AddNewSchema();
							schema.Name = GetSchemaName(reader);;
							newSchemas.Add(schema);
						}
					}
				}
				else
				{
					// When the server has no schemas, a single schema is added without setting a
					// name and stands for the whole database.
					DbSchema schema = dataSource.AddNewSchema();
					newSchemas.Add(schema);
				}

				if (lazyDataSource != null)
				{
					// The flag is set whether or not inner objects are filled afterwards.
					lazyDataSource.LoadedSchemas = true;
				}

				if (needToFillInnerObjects)
				{
					FillSchemasList(dataSource, newSchemas);
				}
			}
		}

		protected virtual void FillSchemasList(DbDataSource dataSource, List<DbSchema> schemas)
		{
			foreach (DbSchema schema in schemas)
			{
				FillSchema(schema);
			}
		}

		/// <summary>
		/// Tables and views are filled before routines.
		/// </summary>
		protected virtual void FillSchema(DbSchema schema)
		{
			FillDbTablesAndViews(schema);
			FillRoutines(schema);
		}

		/// <summary>
		/// Existing tables and views are cleared before reading. For rows that map to the same
		/// GetTableId value, the first row is kept in the map used for columns. The lazy flag is
		/// set before columns load, and columns are not queried when no table rows were read.
		/// </summary>
		public virtual void FillDbTablesAndViews(DbSchema schema)
		{
			LazyDbSchema lazySchema = schema as LazyDbSchema;

			if (lazySchema != null && lazySchema.LoadedTablesAndViews)
			{
				return;
			}

			Dictionary<string, DbTableBase> tables = new Dictionary<string, DbTableBase>();

			schema.ClearTables();
			schema.ClearViews();

			IDbCommand cmd = dbConnection.CreateCommand();

			cmd.CommandText = sqlProvider.GetAllTablesDescribeSql(Database, schema.Name);

			using (IDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					DbTableBase tableBase = FillTableInfo(reader, schema);
					if (tableBase != null)
					{
						string tableId = GetTableId(tableBase.Name);

						if (!tables.ContainsKey(tableId))
						{
							tables.Add(tableId, tableBase);
						}
					}
				}
			}

			if (lazySchema != null)
			{
				lazySchema.LoadedTablesAndViews = true;
			}

			if (tables.Count > 0)
			{
				FillColumnsAndForeignKeys(schema, tables);
			}
		}

		public virtual void FillRoutines(DbSchema schema)
		{
			Dictionary<string, DbPackage> packages = FillPackages(schema);
			FillProceduresAndFunctions(schema, packages);
		}

		/// <summary>
		/// Order matters: the key query resolves columns through the column map, and foreign keys
		/// use the constraint map. The null checks let an override of ProcessColumnKeys return
		/// null, in which case foreign keys are skipped.
		/// </summary>
		protected virtual void FillColumnsAndForeignKeys(DbSchema schema, Dictionary<string, DbTableBase> tables)
		{
			if (tables.Count == 0)
				return;

			Dictionary<int, DbColumn> columns = FillColumns(schema, tables);
			Dictionary<int, ConstraintInfo> constraints = ProcessColumnKeys(schema, columns);

			if (constraints != null)
			{
				FillForeignKeys(schema, tables, constraints);
			}

			columns.Clear();
			columns = null;

			if (constraints != null)
			{
				constraints.Clear();
				constraints = null;
			}
		}

		/// <summary>
		/// Columns are keyed by the hash of owner name and column name. When two rows give the same
		/// key, the first one is kept.
		/// </summary>
		protected virtual Dictionary<int, DbColumn> FillColumns(DbSchema schema, Dictionary<string, DbTableBase> tables)
		{
			Dictionary<int, DbColumn> columns = new Dictionary<int, DbColumn>();

			IDbCommand cmd = dbConnection.CreateCommand();

			cmd.CommandText = sqlProvider.GetAllTableColumnsDescribeSql(Database, schema.Name);

			using (IDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					DbColumn column = FillColumnInfo(reader, tables);

					if (column != null)
					{
						int columnId = GetColumnId(column);

						if (!columns.ContainsKey(columnId))
						{
							columns.Add(columnId, column);
						}
					}
				}
			}

			return columns;
		}

		protected virtual Dictionary<int, DbColumn> FillColumns(DbTableBase tableBase)
		{
			Dictionary<int, DbColumn> columns = new Dictionary<int, DbColumn>();
			IDbCommand cmd = dbConnection.CreateCommand();

			cmd.CommandText = sqlProvider.GetOneTableColumnsDescribeSql(
				Database,
				tableBase.Schema.Name,
				tableBase.Name);

			using (IDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					DbColumn column = FillColumnInfo(reader, tableBase);
					int columnId = GetColumnId(column);

					if (!columns.ContainsKey(columnId))
					{
						columns.Add(columnId, column);
					}
				}
			}

			return columns;
		}

		/// <summary>
		/// Each row is merged into the constraint map. Rows for columns missing from the column map
		/// are ignored. Keys are created only after all rows are read, so a multi-column constraint
		/// gets all its columns, in row order.
		/// </summary>
		protected virtual Dictionary<int, ConstraintInfo> ProcessColumnKeys(DbSchema schema, Dictionary<int, DbColumn> columns)
		{
			Dictionary<int, ConstraintInfo> constraints = new Dictionary<int, ConstraintInfo>();
			IDbCommand cmd = dbConnection.CreateCommand();

			cmd.CommandText = sqlProvider.GetColumnsKeysDescribeSql(Database, schema.Name);

			using (IDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					ConstraintRecordData constraint = GetConstraintData(reader);
					ProcessConstraint(constraint, columns, constraints);
				}

				foreach (ConstraintInfo constarint in constraints.Values)
				{
					CreateTableKey(constarint);
				}
			}

			return constraints;
		}

		/// <summary>
		/// The constraint id comes only from the constraint name. The first row seen for a name
		/// sets the name, type and table name. Later rows only append columns. Returns null when
		/// the column is unknown or constraints is null.
		/// </summary>
		protected ConstraintInfo ProcessConstraint(
			ConstraintRecordData constraint,
			Dictionary<int, DbColumn> columns,
			Dictionary<int, ConstraintInfo> constraints)
		{
			int columnId = GetColumnId(constraint.TableName, constraint.ColumnName);

			DbColumn column;

			if (columns.TryGetValue(columnId, out column) && constraints != null)
			{
				int constraintId = GetConstraintId(constraint);
				ConstraintInfo constraintInfo;

				if (!constraints.TryGetValue(constraintId, out constraintInfo))
				{
					constraintInfo = new ConstraintInfo();
					constraintInfo.Name = constraint.Name;
					constraintInfo.Type = GetConstraintType(constraint.Type);
					constraintInfo.TableName = constraint.TableName;					
					constraints.Add(constraintId, constraintInfo);
				}

				constraintInfo.Columns.Add(column);

				return constraintInfo;
			}

			return null;
		}

		/// <summary>
		/// Only primary and unique constraints create keys here; other types are left to
		/// FillForeignKeys.
		/// </summary>
		protected void CreateTableKey(ConstraintInfo constraint)
		{
			switch (constraint.Type)
			{
				case ConstraintType.PrimaryKey:
					CreatePrimaryKey(constraint);
					break;
				case ConstraintType.Unique:
					CreateUniqueKey(constraint);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// The owner comes from the first column. ProcessConstraint adds a column whenever it
		/// creates an entry, so the list is never empty. An existing primary key is reused, and its
		/// columns are appended without checking for duplicates.
		/// </summary>
		protected void CreatePrimaryKey(ConstraintInfo constraint)
		{
			DbColumn column = constraint.Columns[0];

			if (column.Owner is DbTableBase)
			{
				DbTableBase table = (DbTableBase)column.Owner;

				if (table.PrimaryKey == null)
				{
					DbPrimaryKey key = new DbPrimaryKey(table);
					key.Name = constraint.Name;
					table.PrimaryKey = key;
				}

				table.PrimaryKey.Columns.AddRange(constraint.Columns);
			}
		}

		/// <summary>
		/// The key object is added only when the owner is a DbTable, but every column of the
		/// constraint is flagged unique in all cases.
		/// </summary>
		protected void CreateUniqueKey(ConstraintInfo constraint)
		{
			DbColumn column = constraint.Columns[0];

			if (column.Owner is DbTable)
			{
				DbTable table = (DbTable)column.Owner;
				DbUniqueKey key = new DbUniqueKey(table);
				key.Name = constraint.Name;
				key.Columns.AddRange(constraint.Columns);
				table.AddUniqueKey(key);
			}

			for (int i = 0; i < constraint.Columns.Count; i++)
			{
				constraint.Columns[i].IsUnique = true;
			}
		}
		
		protected virtual void FillForeignKeys(DbSchema schema, Dictionary<string, DbTableBase> tables, Dictionary<int, ConstraintInfo> constraints)
		{
			IDbCommand cmd = dbConnection.CreateCommand();

			cmd.CommandText = sqlProvider.GetAllForeignKeysDescribeSql(
				Database,
				schema.Name);

			using (IDataReader reader = cmd.ExecuteReader())
			{
				while (reader.Read())
				{
					FillForeignKey(reader, tables, constraints);
				}
			}
		}

		/// <summary>
		/// Returns null when the syntax provider throws NotSupportedException for the package
		/// query. Rows whose package creation throws that exception are skipped. Packages are keyed
		/// by Name, and the first one with a given name is kept.
		/// </summary>
		protected virtual Dictionary<string, DbPackage> FillPackages(DbSchema schema)
		{
			string sql = null;
			try
			{
				sql = sqlProvider.GetPackagesDescribeSql(
					Database,
							 schema.Name);
			}
			catch (NotSupportedException)
			{
				return null;
			}

			Dictionary<string, DbPackage> packages = new Dictionary<string, DbPackage>();

			IDbCommand cmd = dbConnection.CreateCommand();

			cmd.CommandText = sql;

			

			using (IDataReader reader = cmd.ExecuteReader())
			{				
				while (reader.Read())
				{
					DbPackage package = null;

					try
					{
						package = CreateAndFillPackage(reader, schema);
					}
					catch (NotSupportedException)
					{
						continue;
					}

					if (!packages.ContainsKey(package.Name))
					{
						packages.Add(package.Name, package);
					}
				}
			}

			return packages;
		}

		protected int GetColumnId(DbColumn column)
		{
			return GetColumnId(column.Owner.Name, column.Name);
		}

		/// <summary>
		/// For table "orders" and column "id", the key is the hash of "orders$id". These ids are
		/// only compared with one another during a single fill pass.
		/// </summary>
		protected virtual int GetColumnId(string tableName, string columnName)
		{			
			return (tableName + "$" + columnName).GetHashCode();			
		}

		protected virtual int GetConstraintId(ConstraintRecordData constarintRecord)
		{			
			return GetConstraintId(constarintRecord.Name);
		}

		/// <summary>
		/// Returns the name unchanged; an override decides which table names count as duplicates in
		/// FillDbTablesAndViews.
		/// </summary>
		protected virtual string GetTableId(string tableName)
		{
			return tableName;
		}

		/// <summary>
		/// "FUNCTION" and "Function" both match. A null procedureType compares unequal and gives
		/// false.
		/// </summary>
		protected virtual bool IsFunction(string procedureType)
		{
			return (string.Compare(procedureType, FUNCTION_TEXT, true) == 0);				
		}

		protected int GetConstraintId(string constarintName)
		{			
			return constarintName.GetHashCode();
		}

		protected void FillCrossSchemaRelations(DbDataSource dataSource)
		{
			FillCrossSchemaRelations(dataSource.Schemas);
		}

		/// <summary>
		/// Does nothing unless GetCrossSchemaRelations is overridden, because the base version
		/// returns null.
		/// </summary>
		protected virtual void FillCrossSchemaRelations(List<DbSchema> schemas)
		{
			if (schemas == null || schemas.Count == 0)
				return;

			List<CrossSchemaRelationRecord> relations = GetCrossSchemaRelations(schemas);

			if (relations == null || relations.Count == 0)
				return;

			DbDataSource dataSource = schemas[0].DataSource;

			if (dataSource == null)
				return;

			foreach (CrossSchemaRelationRecord record in relations)
			{				
				if (record == null)
					continue;

				// Each side is looked up first in the given list and then in all of the data
				// source's schemas.
				DbSchema schema = (
									  schemas.Find(
										  s => s.Name == record.SchemaName)
									  ) ??
								  (
									  dataSource.Schemas.Find(
										  s => s.Name == record.SchemaName)
								  );

				DbSchema relationSchema = (
											  schemas.Find(
												  s => s.Name == record.RelationSchemaName)
										  ) ??
										  (
											  dataSource.Schemas.Find(
												  s => s.Name == record.RelationSchemaName)
										  );


				// A missing side is added to the data source and filled in full before the key is
				// built. A record where neither side is found is skipped.
				if (schema == null && relationSchema == null)
					continue;

				if (schema == null)
				{
					schema = schemas[0].DataSource.AddNewSchema();
					schema.Name = record.SchemaName;
					FillSchema(schema);
				}

				LazyDbSchema lazySchema = schema as LazyDbSchema;

				// Already-wired lazy schemas are skipped, so relations are not added twice across
				// calls.
				if (lazySchema != null && lazySchema.IsCrossSchemaRelationLoaded)
					continue;

				if (relationSchema == null)
				{
					relationSchema = schemas[0].DataSource.AddNewSchema();
					relationSchema.Name = record.RelationSchemaName;
					FillSchema(relationSchema);
				}

				DbTable leftSideTable = schema.Tables.FirstOrDefault(t => t.Name == record.TableName);

				if (leftSideTable == null)
					continue;

				DbTable referencingTable = relationSchema.Tables.Find(t => t.Name == record.RelationTableName);

				if (referencingTable == null)
					continue;

				DbForeignKey key = leftSideTable.AddNewForeignKey();

				key.Name = record.ConstraintName;

				key.ReferencedTable = referencingTable;

				key.DeleteAction = record.Delete_Rule;
				key.UpdateAction = record.Update_Rule;

				// Columns are paired by index across ColumnNames and RelationColumnNames. A pair
				// where either column is not found is left out, so the key can end up with fewer
				// columns than the record.
				for (int i = 0; i < record.ColumnNames.Count; i++)
				{
					DbColumn column = leftSideTable.Columns.FirstOrDefault(c => c.Name == record.ColumnNames[i]);
					DbColumn relationTableColumn = referencingTable.Columns.FirstOrDefault(c => c.Name == record.RelationColumnNames[i]);

					if (column != null && relationTableColumn != null)
					{
						key.Columns.Add(column);
						key.ReferencedColumns.Add(relationTableColumn);
					}
				}
			}

			// Only schemas in the given list are marked, not schemas added while resolving
			// relations.
			foreach (LazyDbSchema lSchema in schemas.OfType<LazyDbSchema>())
			{
				lSchema.IsCrossSchemaRelationLoaded = true;
			}
		}

		protected virtual List<CrossSchemaRelationRecord> GetCrossSchemaRelations(List<DbSchema> schemas)
		{
			return null;
		}

		/// <summary>
		/// The first call for a table sets the key name, and later names are ignored. Unlike
		/// CreatePrimaryKey, a column already in the key is not added again.
		/// </summary>
		protected virtual void CreateOrUpdatePrimayKey(string constraintName, DbColumn column)
		{
			DbTableBase table = column.Owner as DbTableBase;

			if (table != null)
			{
				if (table.PrimaryKey == null)
				{
					DbPrimaryKey key = new DbPrimaryKey(table);

					key.Name = constraintName;

					table.PrimaryKey = key;
				}

				if (!table.PrimaryKey.Columns.Contains(column))
				{
					table.PrimaryKey.Columns.Add(column);
				}
			}
		}

		/// <summary>
		/// For "[[a]]" with prefix "[" and suffix "]", one pass gives "[a]"; with recurs it
		/// continues to "a". The length check stops a single "'" from matching both a prefix "'"
		/// and a suffix "'".
		/// </summary>
		protected string EndsTrim(string str, string prefix, string suffix, bool recurs)
		{
			if (str.Length >= prefix.Length + suffix.Length && str.StartsWith(prefix) && str.EndsWith(suffix))
			{
				str = str.Substring(prefix.Length);
				str = str.Remove(str.Length - suffix.Length);

				if (recurs)
				{
					str = EndsTrim(str, prefix, suffix, recurs);
				}
			}

			return str;
		}
	}
}
