/*
 * Builds MySQL SHOW statements for metadata discovery: matching databases by a LIKE pattern, the
 * tables of one database, and the columns of one table. Every other metadata request throws
 * NotSupportedException. The public constants name the result-set columns or positions that
 * callers read from each statement's rows. Names placed in backtick quoting are escaped by
 * doubling backticks, and text placed in quoted literals by doubling backslashes and single
 * quotes.
 */
using System;
using System.Data.Common;



namespace EntityDeveloper.DbMetaData.MetadataSyntaxProvider
{
	class MySql3x_41MetaDataSyntax : IMetaDataSyntaxProvider 
	{
		/// <summary>
		/// Each returned row holds the database name at index SCHEMA_NAME_INDEX.
		/// </summary>
		const string SHOW_DATABASES = "SHOW DATABASES LIKE '{0}'";

		public const int SCHEMA_NAME_INDEX = 0;

		/// <summary>
		/// Format String for TableDescribe SQL statement.
		/// </summary>
		private const string TABLES_VIEWS_SQL_FORMAT =
						"SHOW TABLES FROM `{0}`";

		public const int TABLE_NAME_TABLEINFO_INDEX = 0;

		/// <summary>
		/// The leading line break is only whitespace to the server.
		/// </summary>
		private const string COLUMNS_SQL_FORMAT =
			"\r\nSHOW COLUMNS FROM `{0}` FROM `{1}`";	// table name, db name

		/// <summary>
		/// SHOW COLUMNS rows are read by these column names rather than by position.
		/// </summary>
		public const string COLUMN_NAME_COLUMNINFO_INDEX = "Field";
		public const string COLUMN_TYPE_COLUMNINFO_INDEX = "Type";
		public const string COLUMN_NULLABLE_COLUMNINFO_INDEX = "Null";
		public const string COLUMN_KEY_COLUMNINFO_INDEX = "Key";
		public const string COLUMN_DEFAULT_COLUMNINFO_INDEX = "Default";
		public const string COLUMN_EXTRA_COLUMNINFO_INDEX = "Extra";

		/// <summary>
		/// PRIMARY_KEY_TYPE and UNIQUE_TYPE are compared with the Key column, AUTO_INCREMENT_TEXT
		/// with Extra, and UNSIGNED_TEXT with Type.
		/// </summary>
		public const string PRIMARY_KEY_TYPE = "PRI";
		public const string UNIQUE_TYPE = "UNI";

		public const string AUTO_INCREMENT_TEXT = "auto_increment";
		public const string UNSIGNED_TEXT = "unsigned";

		private static string EscapeIdentifier(string name)
		{
			// Doubling keeps the name inside its quoting, e.g. a`b becomes `a``b`.
			return name == null ? null : name.Replace("`", "``");
		}

		private static string EscapeLiteral(string value)
		{
			// For example, it's\a becomes it''s\\a.
			return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
		}

		public string GetAllSchemaDescribeSql(string catalogName)
		{
			// A null or empty name is replaced by "%" unescaped. Otherwise the name is used as a
			// LIKE pattern, so % and _ in it still act as wildcards.
			return string.Format(SHOW_DATABASES, !string.IsNullOrEmpty(catalogName) ? EscapeLiteral(catalogName) : "%");
		}

		public string GetSchemaDescribeSql(string catalogName, string schemaNameTemplate)
		{
			// catalogName is ignored, and the template is matched against database names.
			return GetAllSchemaDescribeSql(schemaNameTemplate);
		}

		public string GetAllTablesDescribeSql(string catalogName, string schemaName)
		{
			// A null schemaName escapes to null, which string.Format writes as empty text.
			return string.Format(TABLES_VIEWS_SQL_FORMAT, EscapeIdentifier(schemaName));
		}


		public string GetViewDescribeSql(string catalogName, string schemaName)
		{
			throw new NotSupportedException();
		}
			
		public string GetAllTableColumnsDescribeSql(string catalogName, string schemaName)
		{
			throw new NotSupportedException();
		}

		public string GetOneTableColumnsDescribeSql(string catalogName, string schemaName, string tableName)
		{
			// The table fills {0} and the database {1}, e.g. SHOW COLUMNS FROM `a``b` FROM `shop`.
			return string.Format(COLUMNS_SQL_FORMAT, EscapeIdentifier(tableName), EscapeIdentifier(schemaName));
		}

		public string GetColumnsKeysDescribeSql(string catalogName, string schemaName)
		{
			throw new NotSupportedException();
		}

		public string GetTableColumnsKeysDescribeSql(string catalogName, string schemaName, string tableName)
		{
			throw new NotSupportedException();			
		}

		public string GetAllForeignKeysDescribeSql(string catalogName, string schemaName)
		{
			throw new NotSupportedException();
		}

		public string GetTableForeignKeysDescribeSql(string catalogName, string schemaName, string tableName)
		{
			throw new NotSupportedException();
		}

		public string GetPackagesDescribeSql(string catalogName, string schemaName)
		{
			throw new NotSupportedException();
		}

		public string GetRoutinesDescribeSql(string catalogName, string schemaName)
		{
			throw new NotSupportedException();
		}

		public string GetParametersDescribeSql(string catalogName, string schemaName)
		{
			throw new NotSupportedException();
		}

		public string GetCrossSchemaRelationDescribeSql(string catalogName, string names)
		{
			throw new NotSupportedException();
		}
	}
}
