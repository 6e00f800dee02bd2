using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using EntityDeveloper.DbMetaData.Data;
using EntityDeveloper.DbMetaData.MetadataSyntaxProvider;
using DbColumn = EntityDeveloper.DbColumn;
using Syntax = EntityDeveloper.DbMetaData.MetadataSyntaxProvider.MsSqlMetaDataSyntax;

namespace EntityDeveloper.DbMetaData.Specific
{
	// Reads SQL Server schemas through the INFORMATION_SCHEMA queries of MsSqlMetaDataSyntax;
	// fields are read by the syntax' index constants.
	internal class SqlServerMetaDataProvider : MetaDataProvider
	{
		public SqlServerMetaDataProvider(ServerInfoBase serverInfo, Version serverVersion, DbConnection connection)
			: base(serverInfo, connection, new MsSqlMetaDataSyntax(serverVersion, true))
		{
		}

		public override string GetCurrentSchema()
		{
			IDbCommand command = Connection.CreateCommand();
			command.CommandText = "SELECT SCHEMA_NAME()";
			// Convert.ToString turns a null or DBNull result into an empty string.
			return Convert.ToString(command.ExecuteScalar());
		}

		protected override string GetSchemaName(IDataReader reader)
		{
			return reader.GetString(Syntax.SCHEMA_NAME_INDEX);
		}

		protected override DbTableBase FillTableInfo(IDataReader reader, DbSchema schema)
		{
			// The type is compared ignoring case, and any value other than the view selector makes
			// a table.
			bool isView = string.Equals(reader.GetString(Syntax.TABLE_TYPE_INDEX), Syntax.VIEW_SELECTOR, StringComparison.OrdinalIgnoreCase);
			DbTableBase table = isView ? (DbTableBase)schema.AddNewView() : schema.AddNewTable();
			table.Name = reader.GetString(Syntax.TABLE_NAME_TABLEINFO_INDEX);
			table.Comment = GetString(reader, Syntax.TABLE_TYPE_MS_DESCRIPTION);
			return table;
		}

		protected override DbColumn FillColumnInfo(IDataReader reader, Dictionary<string, DbTableBase> tables)
		{
			DbTableBase table;
			// A column of a table that was not loaded gives null, so callers must accept null.
			if (!tables.TryGetValue(GetTableId(reader.GetString(Syntax.TABLE_NAME_COLUMNSINFO_INDEX)), out table))
				return null;
			return FillColumnInfo(reader, table);
		}

		protected override DbColumn FillColumnInfo(IDataReader reader, DbTableBase table)
		{
			DbColumn column = table.AddNewColumn();
			column.Name = reader.GetString(Syntax.COLUMN_NAME_COLUMNINFO_INDEX);
			column.ServerDataType = reader.GetString(Syntax.COLUMN_DATA_TYPE_INDEX);
			column.MaxLength = GetInt(reader, Syntax.COLUMN_LENGTH_INDEX);
			column.Precision = GetInt(reader, Syntax.COLUMN_PRECISION_INDEX);
			column.Scale = GetInt(reader, Syntax.COLUMN_SCALE_INDEX);
			// Only "YES" in any case counts as nullable.
			column.Nullable = string.Equals(reader.GetString(Syntax.COLUMN_IS_NULLABLE_INDEX), "YES", StringComparison.OrdinalIgnoreCase);
			column.DefaultValue = NormalizeDefault(GetString(reader, Syntax.COLUMN_DEFAULT_INDEX));
			// GetInt returns -1 for NULL, so a NULL flag reads as false.
			column.IsIdentity = GetInt(reader, Syntax.COLUMN_IDENTITY_INDEX) == 1;
			column.IsExpression = GetInt(reader, Syntax.COLUMN_EXPRESSION_INDEX) == 1;
			column.Collation = GetString(reader, Syntax.COLUMN_COLLATION_INDEX);
			column.Unicode = string.Equals(GetString(reader, Syntax.COLUMN_CHARACTER_SET_INDEX), Syntax.UNICODE, StringComparison.OrdinalIgnoreCase);
			column.Comment = GetString(reader, Syntax.COLUMN_MS_DESCRIPTION__INDEX);
			// A length of -1 marks a (max) type such as varchar(max). GetInt also maps a NULL
			// length to -1, so a var type with no length counts as long too.
			column.IsLong = ServerInfo.GetIsLong(column.ServerDataType) || column.MaxLength == -1 && column.ServerDataType.StartsWith("var", StringComparison.OrdinalIgnoreCase);
			// SQL Server's timestamp is the row version type, not a date. Like a computed column,
			// it is read-only.
			column.IsRowVersion = string.Equals(column.ServerDataType, "timestamp", StringComparison.OrdinalIgnoreCase) || string.Equals(column.ServerDataType, "rowversion", StringComparison.OrdinalIgnoreCase);
			column.IsReadOnly = column.IsRowVersion || column.IsExpression;
			column.DataType = GetTypeFromServerType(column.ServerDataType, column.MaxLength, column.Precision, column.Scale, false);
			return column;
		}

		protected override ConstraintRecordData GetConstraintData(IDataReader reader)
		{
			return new ConstraintRecordData
			{
				Name = reader.GetString(Syntax.CONSTRAINT_NAME_INDEX),
				TableName = reader.GetString(Syntax.TABLE_NAME_KEYINFO_INDEX),
				ColumnName = reader.GetString(Syntax.COLUMN_NAME_KEYINFO_INDEX),
				Type = reader.GetString(Syntax.CONSTRAINT_TYPE_INDEX)
			};
		}

		protected override ConstraintType GetConstraintType(string type)
		{
			// Matching is exact, case and spacing included, and any other text maps to Unknown.
			switch (type)
			{
				case Syntax.PRIMARY_KEY_TEXT: return ConstraintType.PrimaryKey;
				case Syntax.UNIQUE: return ConstraintType.Unique;
				case "FOREIGN KEY": return ConstraintType.ForeignKey;
				default: return ConstraintType.Unknown;
			}
		}

		// The key row names the referencing constraint and the unique constraint it points at; both
		// were gathered with their columns from the key query.
		protected override void FillForeignKey(IDataReader reader, Dictionary<string, DbTableBase> tables, Dictionary<int, ConstraintInfo> constraints)
		{
			ConstraintInfo constraint, referenced;
			// Both the referencing and the referenced constraint must have been gathered,
			// otherwise the key is skipped.
			if (!constraints.TryGetValue(GetConstraintId(reader.GetString(Syntax.CONSTRAINT_NAME_FK_INDEX)), out constraint) ||
				!constraints.TryGetValue(GetConstraintId(reader.GetString(Syntax.RELATION_CONSTRAIN_NAME_FK_INDEX)), out referenced))
				return;

			DbTableBase table, referencedTable;
			tables.TryGetValue(GetTableId(constraint.TableName), out table);
			tables.TryGetValue(GetTableId(referenced.TableName), out referencedTable);
			// Keys touching views or unloaded tables are skipped. Keys whose column counts differ
			// are skipped too, because columns are paired by position.
			if (!(table is DbTable) || !(referencedTable is DbTable) || constraint.Columns.Count != referenced.Columns.Count)
				return;

			DbForeignKey key = ((DbTable)table).AddNewForeignKey();
			key.Name = constraint.Name;
			key.ReferencedTable = (DbTable)referencedTable;
			key.UpdateAction = GetChangeAction(GetString(reader, Syntax.UPDATE_RULE_FK_INDEX));
			key.DeleteAction = GetChangeAction(GetString(reader, Syntax.DELETE_RULE_FK_INDEX));
			// The nth column refers to the nth referenced column.
			key.Columns.AddRange(constraint.Columns);
			key.ReferencedColumns.AddRange(referenced.Columns);
		}

		protected override DbPackage CreateAndFillPackage(IDataReader reader, DbSchema schema)
		{
			throw new NotSupportedException();
		}

		protected override void FillProceduresAndFunctions(DbSchema schema, Dictionary<string, DbPackage> packages)
		{
			// Clearing first makes a repeated call replace the routines instead of duplicating
			// them.
			schema.ClearProcedures();
			schema.ClearFunctions();
			Dictionary<string, DbProcedureBase> routines = new Dictionary<string, DbProcedureBase>();

			// The same command runs both queries. Routines are read first so that each parameter
			// row can find its routine by name.
			IDbCommand command = Connection.CreateCommand();
			command.CommandText = QueryTextProvider.GetRoutinesDescribeSql(Database, schema.Name);
			using (IDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					string name = reader.GetString(Syntax.ROUTINE_NAME_ROUTINES_INDEX);
					DbProcedureBase routine;
					if (IsFunction(reader.GetString(Syntax.ROUTINE_TYPE_ROUTINES_INDEX)))
					{
						routine = schema.AddNewFunction();
						routine.FunctionType = string.Equals(GetString(reader, Syntax.DATA_TYPE_ROUTINES_INDEX), "TABLE", StringComparison.OrdinalIgnoreCase)
							? FunctionType.TableValuedFunction : FunctionType.ScalarValuedFunction;
					}
					else
					{
						routine = schema.AddNewProcedure();
						routine.FunctionType = FunctionType.StoredProcedure;
					}
					routine.Name = name;
					// If two routines share a name, both stay in the schema, but parameters attach
					// only to the one read last.
					routines[name] = routine;
				}
			}

			command.CommandText = QueryTextProvider.GetParametersDescribeSql(Database, schema.Name);
			using (IDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					DbProcedureBase routine;
					// The return value of a scalar function is a row of its own with no name.
					if (!routines.TryGetValue(reader.GetString(Syntax.ROUTINE_NAME_PARAMETERS_INDEX), out routine) ||
						string.Equals(GetString(reader, Syntax.IS_RESULT_PARAMETERS_INDEX), "YES", StringComparison.OrdinalIgnoreCase))
						continue;

					DbProcedureParameter parameter = routine.AddNewParameter();
					parameter.Name = GetString(reader, Syntax.PARAMETER_NAME_PARAMETERS_INDEX);
					// Position is -1 when the server gives NULL.
					parameter.Position = GetInt(reader, Syntax.POSITION_PARAMETERS_INDEX);
					parameter.ServerDataType = reader.GetString(Syntax.DATA_TYPE_PARAMETERS_INDEX);
					parameter.Length = GetInt(reader, Syntax.LENGTH_PARAMETERS_INDEX);
					parameter.Precision = GetInt(reader, Syntax.PRECISION_PARAMETERS_INDEX);
					parameter.Scale = GetInt(reader, Syntax.SCALE_PARAMETERS_INDEX);
					parameter.DataType = GetTypeFromServerType(parameter.ServerDataType, parameter.Length, parameter.Precision, parameter.Scale, false);
					// Matching is exact, and any other value, including null, makes an input
					// parameter.
					switch (GetString(reader, Syntax.DIRECTION_PARAMETERS_INDEX))
					{
						case "OUT": parameter.ParameterDirection = ParameterDirection.Output; break;
						case "INOUT": parameter.ParameterDirection = ParameterDirection.InputOutput; break;
						default: parameter.ParameterDirection = ParameterDirection.Input; break;
					}
				}
			}
		}

		// One record per constraint, its rows carry the column pairs in key order. The schema names
		// go to the command as parameters; the syntax gets the list of their placeholders.
		protected override List<CrossSchemaRelationRecord> GetCrossSchemaRelations(List<DbSchema> schemas)
		{
			List<CrossSchemaRelationRecord> records = new List<CrossSchemaRelationRecord>();
			IDbCommand command = Connection.CreateCommand();
			List<string> names = new List<string>();
			foreach (DbSchema schema in schemas)
			{
				IDbDataParameter parameter = command.CreateParameter();
				// Placeholders are numbered from zero, so two schemas give "(@schema0, @schema1)"
				// and no schemas give "()".
				parameter.ParameterName = "@schema" + names.Count;
				parameter.Value = schema.Name;
				command.Parameters.Add(parameter);
				names.Add(parameter.ParameterName);
			}
			command.CommandText = QueryTextProvider.GetCrossSchemaRelationDescribeSql(Database, "(" + string.Join(", ", names) + ")");
			using (IDataReader reader = command.ExecuteReader())
			{
				CrossSchemaRelationRecord record = null;
				while (reader.Read())
				{
					string schema = reader.GetString(Syntax.CONSTRAINT_SCHEMA_CROSS_SCHEMA_INDEX);
					string constraint = reader.GetString(Syntax.CONSTRAINT_NAME_CROSS_SCHEMA_INDEX);
					// The query must return the rows of one constraint together. If a constraint's
					// rows come back split, it yields a second record.
					if (record == null || record.SchemaName != schema || record.ConstraintName != constraint)
					{
						record = new CrossSchemaRelationRecord();
						record.SchemaName = schema;
						record.ConstraintName = constraint;
						record.RelationSchemaName = reader.GetString(Syntax.RELATION_CONSTRAINT_SCHEMA_CROSS_SCHEMA_INDEX);
						record.RelationConstraintName = reader.GetString(Syntax.RELATION_CONSTRAINT_NAME_CROSS_SCHEMA_INDEX);
						record.TableName = reader.GetString(Syntax.TABLE_NAME_CROSS_SCHEMA_INDEX);
						record.RelationTableName = reader.GetString(Syntax.RELATION_TABLE_NAME_CROSS_SCHEMA_INDEX);
						record.Update_Rule = GetChangeAction(GetString(reader, Syntax.UPDATE_RULE_CROSS_SCHEMA_INDEX));
						record.Delete_Rule = GetChangeAction(GetString(reader, Syntax.DELETE_RULE_CROSS_SCHEMA_INDEX));
						records.Add(record);
					}
					record.ColumnNames.Add(reader.GetString(Syntax.COLUMN_NAME_CROSS_SCHEMA_INDEX));
					record.RelationColumnNames.Add(reader.GetString(Syntax.RELATION_COLUMN_NAME_CROSS_SCHEMA_INDEX));
				}
			}
			return records;
		}

		// The server wraps defaults in brackets, e.g. ((0)) or ('abc').
		private static string NormalizeDefault(string value)
		{
			if (value == null)
				return null;
			// Strips every enclosing pair, so "((0))" becomes "0" and "('abc')" becomes "'abc'".
			while (value.Length >= 2 && value[0] == '(' && value[value.Length - 1] == ')')
				value = value.Substring(1, value.Length - 2);
			return value;
		}

		private static string GetString(IDataReader reader, int index)
		{
			return reader.IsDBNull(index) ? null : Convert.ToString(reader.GetValue(index));
		}

		private static int GetInt(IDataReader reader, int index)
		{
			// NULL becomes -1, the same value a (max) length carries.
			return reader.IsDBNull(index) ? -1 : Convert.ToInt32(reader.GetValue(index));
		}
	}
}
