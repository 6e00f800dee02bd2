/*
 * Generates SQL Server DDL from mapping metadata on top of SqlSchemaBuilder: table creation with
 * an IDENTITY column, grouped foreign-key add and drop statements, and a T-SQL cursor script that
 * drops every foreign key of a table. GetCreateTableText picks the identity column and keeps it in
 * _identity. It then runs the base builder, which calls back into GetColumnDefinition for each
 * column and appends IDENTITY to the matching member. Names are quoted, split and unquoted through
 * SqlUtils.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Devart.Data.Linq.Engine;
using Devart.Data.Linq.Mapping;

namespace Devart.Data.SqlServer.Linq.Engine
{
	internal sealed class SqlServerSchemaBuilder : SqlSchemaBuilder
	{
		/// <summary>
		/// Identity column of the table being built; it is set only while GetCreateTableText runs.
		/// </summary>
		MetaDataMember _identity;

		internal SqlServerSchemaBuilder(SqlFactory sqlFactory) : base(sqlFactory) { }

		protected override string GetCreateTableText(Devart.Data.Linq.Mapping.MetaTable table, List<MetaDataMember> columns, List<MetaDataMember> primaryKeyColumns, List<ForeignKey> foreignKeys)
		{
			_identity = null;

			foreach (MetaDataMember mm in primaryKeyColumns)
			{
				// A key qualifies when it is database-generated, of integer type and has no key
				// generator. If a second qualifying key turns up, the field is reset to null and
				// the loop stops, so a composite key of two generated int columns gets no
				// IDENTITY.
				if (mm.IsPrimaryKey && mm.IsDbGenerated && TypeHelpers.IsIntegerType(mm.Type) && !mm.HasKeyGenerator)
				{
					if (_identity == null)
						_identity = mm;
					else
					{
						_identity = null;
						break;
					}
				}
			}

			string createTable;
			try
			{
				createTable = base.GetCreateTableText(table, columns, primaryKeyColumns, foreignKeys);
			}
			finally
			{
				// Cleared in finally so a failed build leaves no stale identity for later
				// GetColumnDefinition calls.
				_identity = null;
			}
			return createTable;
		}

		protected override string GetColumnDefinition(MetaDataMember member)
		{
			StringBuilder sb = new StringBuilder(base.GetColumnDefinition(member));
			// Compared by reference, so only the exact member instance picked in
			// GetCreateTableText is marked.
			if (_identity != null && ReferenceEquals(member, _identity))
				sb.Append(" IDENTITY");
			return sb.ToString();
		}

		protected override string[] GetAddForeignKeysText(MetaTable table, List<ForeignKey> foreignKeys)
		{ 
			StringBuilder sb = new StringBuilder();
			sb.Append("ALTER TABLE ");
			sb.AppendLine(SqlSchemaBuilder.GetTableName(table));
			sb.Append("   ");
			sb.AppendLine("ADD");
			// All constraints go into one ALTER TABLE ... ADD statement separated by commas. Each
			// key's position i is passed to GetForeignKeyDefinition, and a single script is
			// returned.
			for (int i = 0; i < foreignKeys.Count; i++)
			{
				if (i > 0)
				{
					sb.AppendLine(",");
				}
				sb.Append("      ");
				sb.Append(GetForeignKeyDefinition(foreignKeys[i], i));
			}

			return new string[] { sb.ToString() };
		}

		protected override string[] GetDropForeignKeysText(MetaTable table, List<ForeignKey> foreignKeys)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("ALTER TABLE ");
			sb.AppendLine(SqlSchemaBuilder.GetTableName(table));
			sb.Append("   ");
			sb.AppendLine("DROP");
			// Builds one ALTER TABLE ... DROP statement, naming each constraint through
			// GetForeignKeyName with the key's position.
			for (int i = 0; i < foreignKeys.Count; i++)
			{
				if (i > 0)
				{
					sb.AppendLine(",");
				}
				sb.Append("      ");
				sb.Append("CONSTRAINT ");
				sb.Append(GetForeignKeyName(foreignKeys[i], i));
			}

			return new string[] { sb.ToString() };
		}

		protected override void DropForeignKeys(List<string> scripts, List<MetaDataMember> ignoredMembers)
		{
			// With no ignored members nothing is added. Otherwise associations are grouped by
			// table and a script is built for each table.
			if (ignoredMembers.Count <= 0)
				return;

			Dictionary<MetaTable, List<MetaAssociation>> associationsByTable = ExtractAssociations(ignoredMembers);

			foreach (MetaTable table in associationsByTable.Keys)
			{
				string tableName = SqlSchemaBuilder.GetTableName(table);
				string[] splitTableName = SplitName(tableName);

				// One to three name parts are accepted; any other count throws
				// InvalidOperationException.
				if (splitTableName == null || splitTableName.Length < 1 || splitTableName.Length > 3)
					throw new System.InvalidOperationException(string.Format("A table name '{0}' is invalid.", tableName));

				string schemaName = null;
				string objectName = null;

				if (splitTableName.Length == 1)
				{
					// An unqualified table name is taken to be in the dbo schema.
					schemaName = "dbo";
					objectName = UnquoteIfRequired(splitTableName[0]);
				}
				else
				{
					// With two or three parts the last two are schema and table, and a leading
					// third part is dropped, so db.sales.orders gives schema sales and table
					// orders.
					schemaName = UnquoteIfRequired(splitTableName[splitTableName.Length - 2]);
					objectName = UnquoteIfRequired(splitTableName[splitTableName.Length - 1]);
				}

				// Schema and table are embedded as string literals with quotes doubled. The cursor
				// then lists each foreign key on that table from sys.foreign_keys and drops it
				// with dynamic ALTER TABLE.
				string scriptToFindFK = string.Format("\r\nDECLARE @schemaName SYSNAME = '{0}';\r\nDECLARE @tableName SYSNAME = '{1}';\r\n", EscapeSqlLiteral(schemaName), EscapeSqlLiteral(objectName)) +
    @"
DECLARE fk_cursor CURSOR FOR
SELECT DISTINCT fk.name
FROM
  sys.foreign_keys fk
  JOIN sys.tables tables
    ON tables.OBJECT_ID = fk.parent_object_id
WHERE
  tables.name = @tableName
  AND schema_name(tables.schema_id) = @schemaName;

DECLARE @fk_name SYSNAME;
OPEN fk_cursor;

FETCH NEXT FROM fk_cursor INTO @fk_name
WHILE @@FETCH_STATUS = 0
BEGIN
  DECLARE @cmd NVARCHAR(1000) = 'ALTER TABLE [' + @schemaName + '].[' + @tableName + ']  DROP CONSTRAINT [' + @fk_name + ']';
  EXEC (@cmd);
  FETCH NEXT FROM fk_cursor INTO @fk_name;
END;

CLOSE fk_cursor;
DEALLOCATE fk_cursor;
";
				scripts.Add(scriptToFindFK);
				scripts.Add(scriptToFindFK);
			}
		}

		private static string EscapeSqlLiteral(string value)
		{
			// Doubles single quotes so the value stays inside a T-SQL string literal, so it's
			// becomes it''s; null passes through.
			return value == null ? null : value.Replace("'", "''");
		}

		protected override string QuoteIfRequired(string name)
		{
			return SqlUtils.Quote(name);
		}

		protected override string[] SplitName(string name)
		{
			return SqlUtils.SplitName(name);
		}

		protected override string UnquoteIfRequired(string name)
		{
			return SqlUtils.Unquote(name);
		}
	}
}
