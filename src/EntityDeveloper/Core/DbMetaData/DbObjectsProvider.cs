using System;
using System.Collections.Generic;
using System.Data;

namespace EntityDeveloper
{
	// Loads database objects through the vendor's metadata provider. While ShowExceptions is on
	// a failed load throws, so that the caller can show why; otherwise the objects stay empty.
	public static class DbObjectsProvider
	{
		public static bool ShowExceptions { get; set; }

		// A lazy load reads the schema names only; their objects load when first asked for.
		public static void FillDbSchemas(DbDataSource dataSource, Vendor vendor, bool lazy)
		{
			Run("schemas", () => vendor.DbMetaDataProvider.FillSchema(dataSource, "%", !lazy));
		}

		public static void FillDbTablesAndViews(Vendor vendor, DbSchema schema)
		{
			Run("tables and views of schema '" + schema.Name + "'", () => vendor.DbMetaDataProvider.FillDbTablesAndViews(schema));
		}

		public static void FillDbProceduresAndFunctions(Vendor vendor, DbSchema schema)
		{
			Run("routines of schema '" + schema.Name + "'", () => vendor.DbMetaDataProvider.FillRoutines(schema));
		}

		// Each result set the routine returns becomes a cursor of the routine.
		public static void FillProcedureResultSets(Vendor vendor, DbProcedureBase procedure, bool prompt)
		{
			Run("result sets of '" + procedure.Name + "'", () =>
			{
				List<DataTable> results = vendor.GetProcedureResults(procedure, prompt);
				procedure.ClearResultSets();
				foreach (DataTable result in results)
					FillColumns(procedure.AddNewResultSet(), result);
			});
		}

		// Reads the columns and key of a query's result without running it.
		public static DbTableBase GetQueryResultSet(Vendor vendor, string commandText)
		{
			DbSchema schema = new DbDataSource().AddNewSchema();
			DbTableBase table = new DbTableBase(schema);
			DataTable schemaTable = vendor.GetSQLCommandColumns(commandText);
			if (schemaTable == null)
				return table;

			FillColumns(table, schemaTable);
			for (int i = 0; i < schemaTable.Rows.Count; i++)
			{
				if (GetBool(schemaTable.Rows[i], "IsKey"))
				{
					if (table.PrimaryKey == null)
						table.PrimaryKey = new DbPrimaryKey(table);
					table.PrimaryKey.Columns.Add(table.Columns[i]);
				}
			}
			return table;
		}

		private static void FillColumns(DbCursor cursor, DataTable schemaTable)
		{
			foreach (DataRow row in schemaTable.Rows)
			{
				DbColumn column = cursor.AddNewColumn();
				column.Name = Convert.ToString(row["ColumnName"]);
				column.DataType = GetValue(row, "DataType") as Type;
				column.ServerDataType = GetValue(row, "DataTypeName") as string ?? (column.DataType != null ? column.DataType.Name : null);
				column.MaxLength = GetInt(row, "ColumnSize");
				column.Precision = GetInt(row, "NumericPrecision");
				column.Scale = GetInt(row, "NumericScale");
				column.Nullable = GetBool(row, "AllowDBNull");
				column.IsIdentity = GetBool(row, "IsAutoIncrement");
				column.IsReadOnly = GetBool(row, "IsReadOnly");
				column.IsLong = GetBool(row, "IsLong");
				column.IsExpression = GetBool(row, "IsExpression");
			}
		}

		private static object GetValue(DataRow row, string name)
		{
			if (!row.Table.Columns.Contains(name) || row.IsNull(name))
				return null;
			return row[name];
		}

		private static int GetInt(DataRow row, string name)
		{
			object value = GetValue(row, name);
			return value != null ? Convert.ToInt32(value) : -1;
		}

		private static bool GetBool(DataRow row, string name)
		{
			object value = GetValue(row, name);
			return value != null && Convert.ToBoolean(value);
		}

		private static void Run(string what, Action load)
		{
			try
			{
				load();
			}
			catch (Exception ex)
			{
				if (ShowExceptions)
					throw new InvalidOperationException("Cannot load " + what + ".", ex);
			}
		}
	}
}
