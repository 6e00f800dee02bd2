/*
 * Reads SQL Server schema metadata through the inherited connection and reshapes it for the rest
 * of the program. Tables, views, routines and keys come from GetSchema, VendorHelper calls or
 * sp_statistics, and their provider column names are renamed to shared names such as Name, Schema
 * and Position. The property dictionaries at the end refer to those shared names.
 * GetServerDataType turns column facts into SQL type text, and GetTypeFromServerType maps a server
 * type to a CLR type, which GetColumnsMetaData uses. Only GetCurrentSchema checks that the
 * connection is open; the other queries use it directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace EntityDeveloper
{
	public class SQLClientVendor : Vendor
	{
		/// <summary>
		/// A new frame is created on every call; no instance is cached.
		/// </summary>
		public override UserControl GetConnectionFrame()
		{
			return new SQLConnectionFrame();
		}

		/// <summary>
		/// Passes the SqlClient invariant name declared below to the base, together with the
		/// caller's connection string.
		/// </summary>
		public SQLClientVendor(string connectionString)
			: base(ProviderInvariantName, connectionString)
		{
		}

		/// <summary>
		/// This builds a column type string such as decimal(18,2) NOT NULL IDENTITY from a row of
		/// column metadata. Note that char is given a length here, as the overload below
		/// also does.
		/// </summary>
		public override string GetServerDataType(DataRow columnMetadata)
		{
			string constraintNotNull = " NOT NULL";
			string constraintIdentity = " IDENTITY";
			string startParameters = "(";
			string endParameters = ")";
			string maxConstraint = "(MAX)";

			string dataType = columnMetadata["DataTypeName"].ToString();
			// The type is lowercased only to pick the case, so DECIMAL still matches. The appended
			// text keeps the original casing, as in DECIMAL(10,2).
			switch (dataType.ToLower())
			{
				case "decimal":
					string numPrecision = columnMetadata["NumericPrecision"].ToString();
					string numScale = columnMetadata["NumericScale"].ToString();
					// With NumericPrecision 18 and NumericScale 2 the result is decimal(18,2).
					dataType = dataType + startParameters + numPrecision + "," + numScale + endParameters;
					break;
				case "char":
				case "nchar":
					string length1 = columnMetadata["ColumnSize"].ToString();
					dataType = dataType + startParameters + length1 + endParameters;
					break;
				case "nvarchar":
				case "varchar":
				case "varbinary":
					string length = columnMetadata["ColumnSize"].ToString();
					// A ColumnSize of int.MaxValue (2147483647) is how the size of a MAX column
					// reaches this code, so varchar of that size becomes varchar(MAX) and varchar
					// of size 50 becomes varchar(50). char and nchar never take the MAX form.
					if (length == int.MaxValue.ToString())
						dataType = dataType + maxConstraint;
					else
						dataType = dataType + startParameters + length + endParameters;
					break;
				default:
					break;
			}
			// bool.Parse needs the text "True" or "False", so a DBNull value (text "") throws
			// FormatException. NOT NULL is appended before IDENTITY, giving for example int NOT
			// NULL IDENTITY.
			if (!bool.Parse(columnMetadata["Nullable"].ToString()))
				dataType = dataType + constraintNotNull;
			if (bool.Parse(columnMetadata["IsIdentity"].ToString()))
				dataType = dataType + constraintIdentity;

			return dataType;
		}

		/// <summary>
		/// Builds type text from separate strings and never appends NOT NULL or IDENTITY. Only
		/// decimal is handled here, not numeric, so numeric comes back unchanged.
		/// </summary>
		public override string GetServerDataType(string typeName, string length, string precision, string scale)
		{
			string startParameters = "(";
			string endParameters = ")";
			string maxConstraint = "(MAX)";
			switch (typeName.ToLower())
			{
				case "decimal":
					typeName = typeName + startParameters + precision + "," + scale + endParameters;
					break;
				case "char":
				case "nchar":
				case "varchar":
				case "varbinary":
				case "nvarchar":
					// For the five character and binary types, int.MaxValue gives (MAX), "-1"
					// gives the bare name, and any other length is put in parentheses. For
					// example, nvarchar with "-1" returns nvarchar and char with "10" returns
					// char(10).
					if (length == int.MaxValue.ToString())
						typeName = typeName + maxConstraint;
					else if (length != "-1")
						typeName = typeName + startParameters + length + endParameters;
					break;
				default:
					break;
			}
			return typeName;
		}

		public override Type GetTypeFromServerType(string serverType, string length)
		{
			// The lookup is case-insensitive. Any server type not listed here, for example xml or
			// date, falls to the default and maps to object.
			switch (serverType.ToLower())
			{
				case "int":
					return typeof(System.Int32);
				case "tinyint":
					return typeof(System.Byte);
				case "smallint":
					return typeof(System.Int16);
				case "bigint":
					return typeof(System.Int64);
				case "bit":
					return typeof(System.Boolean);
				case "float":
					return typeof(System.Double);
				case "real":
					return typeof(System.Single);
				case "decimal":
				case "numeric":
				case "money":
				case "smallmoney":
					return typeof(System.Decimal);
				case "nvarchar":
				case "ntext":
				case "varchar":
				case "text":
				case "nchar":
				case "char":
					// length is compared as text, so only exactly "1" gives Char. For example,
					// nchar(1) maps to Char, while nchar(2) and a null-valued length map to
					// String.
					if (length == "1")
						return typeof(System.Char);
					else
						return typeof(System.String);
				case "datetime":
				case "smalldatetime":
					return typeof(System.DateTime);
				case "image":
				case "binary":
				case "varbinary":
				case "timestamp":
					// Binary-like types, timestamp included, map to the LINQ to SQL Binary wrapper
					// rather than to byte[].
					return typeof(System.Data.Linq.Binary);
				case "uniqueidentifier":
					return typeof(System.Guid);
				default:
					return typeof(object);
			}
		}

		public override DataTable GetSchemas()
		{
			// The schema list comes entirely from VendorHelper and is not renamed here.
			return VendorHelper.ListSchemas(connection);
		}

		public override DataTable GetForeignKeys(string schemaName, string tablename)
		{
			// The restrictions are database, schema and table, in that order. The renames below
			// rely on the helper's table having each listed column, because the indexer returns
			// null for a missing name and the rename then throws.
			DataTable tbl = VendorHelper.ListForeignKeys((SqlConnection)this.connection, new string[] { this.connection.Database, schemaName, tablename });

			tbl.Columns["CONSTRAINT_NAME"].ColumnName = "Name";
			tbl.Columns["TABLE_SCHEMA"].ColumnName = "TableSchema";
			tbl.Columns["TABLE_NAME"].ColumnName = "Table";
			tbl.Columns["PKTABLE_OWNER"].ColumnName = "ReferencedTableSchema";
			tbl.Columns["PKTABLE_NAME"].ColumnName = "ReferencedTable";
			tbl.Columns["PK_NAME"].ColumnName = "ReferencedKey";
			return tbl;
		}

		public override DataTable GetForeignKeyColumns(string schemaName, string tablename, string сonstraint)
		{
			// The constraint name is a fourth restriction, so only that key's columns are
			// returned; KEY_SEQ becomes the column's position within the key.
			DataTable tbl = VendorHelper.ListForeignKeyColumns((SqlConnection)this.connection, new string[] { this.connection.Database, schemaName, tablename, сonstraint });
			tbl.Columns["KEY_SEQ"].ColumnName = "Position";
			return tbl;
		}

		public override DataTable GetIndexColumns(string schemaName, string tablename, string сonstraint)
		{
			// The sp_statistics system procedure reports index columns.
			SqlCommand command = new SqlCommand("sp_statistics", (SqlConnection)this.connection);
			command.CommandType = CommandType.StoredProcedure;
			// DeriveParameters asks the server for the procedure's parameter list, which is why
			// the parameters can then be set by their @ names. This is an extra round trip and
			// needs the connection open.
			SqlCommandBuilder.DeriveParameters(command);
			command.Parameters["@table_name"].Value = tablename;
			command.Parameters["@table_owner"].Value = schemaName;
			command.Parameters["@table_qualifier"].Value = this.connection.Database;
			// The constraint name fills @index_name, so the rows are limited to that one index.
			command.Parameters["@index_name"].Value = сonstraint;

			DataTable tbl = new DataTable();
			using (SqlDataReader reader = command.ExecuteReader())
				tbl.Load(reader);

			tbl.Columns["COLUMN_NAME"].ColumnName = "Name";
			tbl.Columns["INDEX_NAME"].ColumnName = "Index";
			tbl.Columns["SEQ_IN_INDEX"].ColumnName = "Position";
			return tbl;
		}

		public override DataTable GetTables(string schemaName)
		{
			// The null third restriction matches any table name, and "BASE TABLE" keeps views out
			// of the result.
			DataTable tbl = this.connection.GetSchema("Tables", new string[] { this.connection.Database, schemaName, null, "BASE TABLE" });

			tbl.Columns["TABLE_NAME"].ColumnName = "Name";
			tbl.Columns["TABLE_SCHEMA"].ColumnName = "Schema";
			return tbl;
		}

		public override DataTable GetViews(string schemaName)
		{
			DataTable tbl = this.connection.GetSchema("Views", new string[] { this.connection.Database, schemaName });
			// On servers older than 2005, this removes the rows whose TABLE_SCHEMA is
			// INFORMATION_SCHEMA.
			if (!VendorHelper.IsSqlServer2005Plus(this.connection.ServerVersion))
			{
				VendorHelper.RemoveRows(ref tbl, "TABLE_SCHEMA = 'INFORMATION_SCHEMA'");
			}
			tbl.Columns["TABLE_NAME"].ColumnName = "Name";
			tbl.Columns["TABLE_SCHEMA"].ColumnName = "Schema";
			return tbl;
		}

		public override DataTable GetColumns(string schemaName, string tablename)
		{
			// Unlike the other getters, this returns the provider's column names unrenamed.
			DataTable tbl = this.connection.GetSchema("Columns", new string[] { this.connection.Database, schemaName, tablename });

			return tbl;
		}

		public override DataTable GetColumnsMetaData(string schemaName, string tablename)
		{
			// The column rows from GetSchema are read only to supply precision and scale in the
			// second loop below.
			DataTable tblSchema = this.connection.GetSchema("Columns", new string[] { this.connection.Database, schemaName, tablename });

			// The base table supplies one row per column; renaming AllowDBNull to Nullable gives
			// the name that GetServerDataType(DataRow) and GetColumnProperties read.
			DataTable tblEmpty = base.GetColumnsMetaData(schemaName, tablename);
			tblEmpty.Columns["ColumnName"].ColumnName = "Name";
			tblEmpty.Columns["AllowDBNull"].ColumnName = "Nullable";
			// The three columns are made writable because the loops below overwrite them.
			tblEmpty.Columns["DataType"].ReadOnly = false;
			tblEmpty.Columns["NUMERICPRECISION"].ReadOnly = false;
			tblEmpty.Columns["NUMERICSCALE"].ReadOnly = false;
			for (int i = 0; i < tblEmpty.Rows.Count; i++)
			{
				if (Convert.ToBoolean(tblEmpty.Rows[i]["IsHidden"]))
				{
					tblEmpty.Rows.RemoveAt(i);
					// After RemoveAt the next row moves into slot i, so i is stepped back to avoid
					// skipping it. For example, if rows 2 and 3 are both hidden, row 3 becomes row
					// 2 and is still checked.
					i--;
				}
				else
				{
					// DataType is replaced by the CLR type from GetTypeFromServerType; for
					// example, nchar with ColumnSize 1 becomes Char.
					tblEmpty.Rows[i]["DataType"] = GetTypeFromServerType(tblEmpty.Rows[i]["DataTypeName"].ToString(), tblEmpty.Rows[i]["ColumnSize"].ToString());
				}
			}

			foreach (DataRow row in tblEmpty.Rows)
			{
				// Rows are matched by exact column name, and the search stops at the first match.
				// A row with no match keeps its earlier precision and scale.
				foreach (DataRow schemaRow in tblSchema.Rows)
				{
					if (row["Name"].ToString() == schemaRow["Column_Name"].ToString())
					{
						// DBNull becomes 0, so a varchar column, whose NUMERIC_PRECISION is null,
						// gets precision 0 and scale 0.
						row["NUMERICPRECISION"] = schemaRow["NUMERIC_PRECISION"] == DBNull.Value ? 0 : schemaRow["NUMERIC_PRECISION"];
						row["NUMERICSCALE"] = schemaRow["NUMERIC_SCALE"] == DBNull.Value ? 0 : schemaRow["NUMERIC_SCALE"];
						break;
					}
				}
			}
			return tblEmpty;
		}

		public override DataTable GetStoredProcedures(string schemaName)
		{
			// The fourth restriction "PROCEDURE" leaves out functions, which GetFunctions reads
			// with "FUNCTION".
			DataTable tbl = this.connection.GetSchema("Procedures", new string[] { this.connection.Database, schemaName, null, "PROCEDURE" });

			tbl.Columns["SPECIFIC_NAME"].ColumnName = "Name";
			tbl.Columns["SPECIFIC_SCHEMA"].ColumnName = "Schema";
			tbl.Columns["ROUTINE_TYPE"].ColumnName = "Type";
			// The same step-back after RemoveAt keeps consecutive SP_ names from being skipped.
			for (int i = 0; i < tbl.Rows.Count; i++)
			{
				// The check is case-insensitive and matches SP_ only at the start of the name.
				// So a procedure named usp_Get is kept.
				if (tbl.Rows[i]["Name"].ToString().ToUpper().StartsWith("SP_"))
				{
					tbl.Rows.RemoveAt(i);
					i--;
				}
			}
			return tbl;
		}

		public override DataTable GetStoredProcedureParameters(string schemaName, string functionName)
		{
			// These renames produce the column names that GetParameterProperties refers to.
			DataTable tbl = this.connection.GetSchema("ProcedureParameters", new string[] { this.connection.Database, schemaName, functionName });

			tbl.Columns["PARAMETER_NAME"].ColumnName = "Name";
			tbl.Columns["SPECIFIC_SCHEMA"].ColumnName = "Schema";
			tbl.Columns["DATA_TYPE"].ColumnName = "DataType";
			tbl.Columns["PARAMETER_MODE"].ColumnName = "Direction";
			tbl.Columns["NUMERIC_PRECISION"].ColumnName = "Precision";
			tbl.Columns["NUMERIC_SCALE"].ColumnName = "Scale";
			tbl.Columns["CHARACTER_MAXIMUM_LENGTH"].ColumnName = "Length";
			tbl.Columns["ORDINAL_POSITION"].ColumnName = "Position";
			return tbl;
		}

		public override DataTable GetFunctions(string schemaName)
		{
			DataTable tbl = this.connection.GetSchema("Procedures", new string[] { this.connection.Database, schemaName, null, "FUNCTION" });

			tbl.Columns["SPECIFIC_NAME"].ColumnName = "Name";
			tbl.Columns["SPECIFIC_SCHEMA"].ColumnName = "Schema";
			tbl.Columns["ROUTINE_TYPE"].ColumnName = "Type";
			for (int i = 0; i < tbl.Rows.Count; i++)
			{
				// This matches FN_ only at the start of the name in the same way, so a function like
				// calc_fn_total is kept.
				if (tbl.Rows[i]["Name"].ToString().ToUpper().StartsWith("FN_"))
				{
					tbl.Rows.RemoveAt(i);
					i--;
				}
			}
			return tbl;
		}

		public override DataTable GetFunctionColumns(string schemaName, string functionName)
		{
			// The vendor itself is passed to the helper along with the database, schema and
			// function restrictions.
			DataTable tbl = VendorHelper.ListFunctionColumns((SqlConnection)this.connection, new string[] { this.connection.Database, schemaName, functionName }, this);
			return tbl;
		}

		public override string Quote(string name)
		{
			// Only closing brackets are doubled, which is how a ] is escaped inside a bracketed
			// name; for example, a]b becomes [a]]b]. Opening brackets are left as they are.
			string str = name.Replace("]", "]]");
			return '[' + str + ']';
		}

		public override string GetCurrentSchema()
		{
			// Returns null rather than querying when there is no open connection.
			if (this.connection != null && this.connection.State == ConnectionState.Open)
			{
				DbCommand command = connection.CreateCommand();
				// SCHEMA_NAME() is used on 2005 and later; older servers are asked for USER
				// instead.
				if (VendorHelper.IsSqlServer2005Plus(connection.ServerVersion))
					command.CommandText = "SELECT SCHEMA_NAME()";
				else
					command.CommandText = "SELECT USER";
				// The cast requires the scalar to be a string; a DBNull result would throw
				// InvalidCastException.
				return (string)command.ExecuteScalar();
			}
			return null;
		}

		public const string ProviderInvariantName = "System.Data.SqlClient";

		/// <summary>
		/// StartQuote and EndQuote are the same brackets that Quote adds.
		/// </summary>
		public override string StartQuote
		{
			get { return "["; }
		}

		public override string EndQuote
		{
			get { return "]"; }
		}

		/// <summary>
		/// BaseClass and ClassName return the same DataContext type name.
		/// </summary>
		public override string BaseClass
		{
			get { return "System.Data.Linq.DataContext"; }
		}

		public override string ClassName
		{
			get { return "System.Data.Linq.DataContext"; }
		}

		/// <summary>
		/// These capability flags are constants for this vendor and do not depend on the server.
		/// </summary>
		public override bool IsEmptyInitialSchema
		{
			get { return true; }
		}

		public override bool CanBuildRelationsCrossSchemas
		{
			get { return true; }
		}

		public override bool IsInitialSchemaCanBeEmpty
		{
			get { return true; }
		}

		public override bool IsFunctionsSupport
		{
			get { return true; }
		}

		public override bool IsProceduresSupport
		{
			get { return true; }
		}

		public override string RootObjectName
		{
			get { return "schema"; }
		}

		/// <summary>
		/// Each dictionary maps a display label to a column name in the matching metadata table.
		/// </summary>
		public override Dictionary<string, string> GetDatabaseProperties()
		{
			Dictionary<string, string> ReadOnlyProperties = new Dictionary<string, string>();
			ReadOnlyProperties.Add("(Name)", "name");
			return ReadOnlyProperties;
		}

		public override Dictionary<string, string> GetTableProperties()
		{
			Dictionary<string, string> ReadOnlyProperties = new Dictionary<string, string>();
			ReadOnlyProperties.Add("(Name)", "name");
			ReadOnlyProperties.Add("Database", "Table_catalog");
			// "Schema" is the name GetTables and GetViews give to TABLE_SCHEMA.
			ReadOnlyProperties.Add("Schema", "Schema");
			return ReadOnlyProperties;
		}

		public override Dictionary<string, string> GetColumnProperties()
		{
			Dictionary<string, string> ReadOnlyProperties = new Dictionary<string, string>();
			ReadOnlyProperties.Add("(Name)", "name");
			ReadOnlyProperties.Add("Ordinal", "ColumnOrdinal");
			ReadOnlyProperties.Add("Length", "ColumnSize");
			ReadOnlyProperties.Add("Numeric Precision", "NumericPrecision");
			ReadOnlyProperties.Add("Numeric Scale", "NumericScale");
			ReadOnlyProperties.Add("Unique", "IsUnique");
			ReadOnlyProperties.Add("Primary Key", "IsKey");
			ReadOnlyProperties.Add("Nullable", "Nullable");
			// "Data Type" reads DataTypeName, the server's type text, not the CLR type written to
			// DataType by GetColumnsMetaData.
			ReadOnlyProperties.Add("Data Type", "DataTypeName");
			ReadOnlyProperties.Add("Is Aliased", "IsAliased");
			ReadOnlyProperties.Add("Is Expression", "IsExpression");
			ReadOnlyProperties.Add("Identity", "IsIdentity");
			ReadOnlyProperties.Add("Auto Increment", "IsAutoIncrement");
			ReadOnlyProperties.Add("Is Long", "isLong");
			ReadOnlyProperties.Add("Read Only", "IsReadOnly");
			return ReadOnlyProperties;
		}

		public override Dictionary<string, string> GetViewProperties()
		{
			Dictionary<string, string> ReadOnlyProperties = new Dictionary<string, string>();
			ReadOnlyProperties.Add("(Name)", "name");
			ReadOnlyProperties.Add("Database", "Table_catalog");
			ReadOnlyProperties.Add("Schema", "Schema");
			ReadOnlyProperties.Add("Is Updatable", "is_updatable");
			ReadOnlyProperties.Add("Check Option", "check_option");
			return ReadOnlyProperties;
		}

		public override Dictionary<string, string> GetProcedureProperties()
		{
			Dictionary<string, string> ReadOnlyProperties = new Dictionary<string, string>();
			// "Name" here is the SPECIFIC_NAME column renamed in GetStoredProcedures;
			// GetFunctionProperties relies on the matching rename in GetFunctions.
			ReadOnlyProperties.Add("(Name)", "Name");
			ReadOnlyProperties.Add("Database", "specific_catalog");
			ReadOnlyProperties.Add("Schema", "Schema");
			ReadOnlyProperties.Add("Created", "Created");
			ReadOnlyProperties.Add("Last Altered", "last_altered");
			return ReadOnlyProperties;
		}

		public override Dictionary<string, string> GetFunctionProperties()
		{
			Dictionary<string, string> ReadOnlyProperties = new Dictionary<string, string>();
			ReadOnlyProperties.Add("(Name)", "Name");
			ReadOnlyProperties.Add("Database", "specific_catalog");
			ReadOnlyProperties.Add("Schema", "Schema");
			ReadOnlyProperties.Add("Created", "Created");
			ReadOnlyProperties.Add("Last Altered", "last_altered");
			return ReadOnlyProperties;
		}

		public override Dictionary<string, string> GetParameterProperties()
		{
			// Every value matches a column produced by the renames in
			// GetStoredProcedureParameters.
			Dictionary<string, string> ReadOnlyProperties = new Dictionary<string, string>();
			ReadOnlyProperties.Add("(Name)", "Name");
			ReadOnlyProperties.Add("Position", "Position");
			ReadOnlyProperties.Add("Direction", "Direction");
			ReadOnlyProperties.Add("Data Type", "DataType");
			ReadOnlyProperties.Add("Length", "Length");
			ReadOnlyProperties.Add("Precision", "Precision");
			ReadOnlyProperties.Add("Scale", "Scale");
			return ReadOnlyProperties;
		}

		public override Dictionary<string, string> GetProcedureColumnProperties()
		{
			Dictionary<string, string> ReadOnlyProperties = new Dictionary<string, string>();
			ReadOnlyProperties.Add("(Name)", "name");
			ReadOnlyProperties.Add("Ordinal", "Ordinal");
			ReadOnlyProperties.Add("Length", "Length");
			ReadOnlyProperties.Add("Precision", "Precision");
			ReadOnlyProperties.Add("Scale", "Scale");
			ReadOnlyProperties.Add("Data Type", "DataType");
			ReadOnlyProperties.Add("Nullable", "Nullable");
			return ReadOnlyProperties;
		}
	}
}
