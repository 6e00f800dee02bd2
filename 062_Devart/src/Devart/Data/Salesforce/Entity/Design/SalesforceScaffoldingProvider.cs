/*
 * Supplies the Salesforce-specific SQL and row handling that the shared scaffolding schema base
 * class calls to read tables and columns. Tables come from SYS_TABLES and columns from
 * SYS_COLUMNS, joined to the key tables. PopulateColumn turns each column row into a
 * DatabaseColumn. Across successive rows of one table it also builds that table's primary key, so
 * key positions depend on the order in which rows arrive. Schemas are reported as unsupported, and
 * the view, sequence, index and connection-check hooks throw NotSupportedException.
 */
#pragma warning disable EF1001
namespace Devart.Data.Salesforce.Entity.Design
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.Common;
	using System.Linq;

	using Microsoft.EntityFrameworkCore;
	using Microsoft.EntityFrameworkCore.Diagnostics;
	using Microsoft.EntityFrameworkCore.Metadata;
	using Microsoft.EntityFrameworkCore.Scaffolding;
	using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;
	using Microsoft.EntityFrameworkCore.Update;
	using Microsoft.Extensions.Logging;

	using Devart.Common.Entity;
	using Devart.Common.Entity.Design;

	internal class SalesforceScaffoldingProvider : Devart.Common.Entity.Design.ScaffoldingSchemaBase
	{
		public SalesforceScaffoldingProvider(ILoggerFactory loggerFactory) : base(loggerFactory)
		{
		}

		#region System Data

		protected override string BuildTableListQuery(System.Data.Common.DbConnection connection, SchemaFilters.TableFilter tableFilter)
		{
			// The first selected column is a constant NULL, which fits SupportsSchemas returning
			// false.
			string text = "SELECT NULL, TABLE_NAME\r\n  FROM SYS_TABLES";
			bool hasTables = tableFilter.GetItems().Any<SchemaFilters.TableFilter.TableFilterItem>();
			// With no filter items, every table is listed. With items Account and O'Hara, the
			// query ends in WHERE TABLE_NAME IN ('Account','O''Hara'). Each single quote is
			// doubled, and a null item text becomes ''.
			if (hasTables)
			{
				return string.Concat(new string[]
				{
					text,
					" WHERE TABLE_NAME IN (",
					string.Join(",", from table in tableFilter.GetItems()
					select "'" + (table.Text ?? string.Empty).Replace("'", "''") + "'"),
					")"
				});
			}
			return text;
		}

		protected override bool SupportsSchemas()
		{
			return false;
		}

		protected override string BuildViewListQuery(System.Data.Common.DbConnection connection, SchemaFilters.TableFilter tableFilter)
		{
			throw new NotSupportedException();
		}

		protected override string BuildSequenceListQuery(System.Data.Common.DbConnection connection, SchemaFilterBase schemaFilter)
		{
			throw new NotSupportedException();
		}

		protected override string BuildColumnQuery(System.Data.Common.DbConnection connection, SchemaFilterBase schemaFilter)
		{
			// ORDINAL_POSITION - 1 makes ordinals zero-based. The filter clause is appended right
			// after the trailing AND, with an empty schema column because tables are unqualified.
			return string.Concat(new string[]
			{
				"SELECT c.TABLE_NAME, c.COLUMN_NAME, c.ORDINAL_POSITION - 1 AS ORDINAL_POSITION, c.IS_NULLABLE, c.DATA_TYPE, c.CHARACTER_MAXIMUM_LENGTH, c.NUMERIC_PRECISION, c.NUMERIC_SCALE, c.COLUMN_DEFAULT, c.ALLOWED_OPERATIONS, c.IS_COMPUTED, usage.ORDINAL_POSITION AS PK_ORDINAL\r\n  FROM SYS_COLUMNS c\r\n  LEFT OUTER JOIN SYS_TABLE_CONSTRAINTS pk ON (c.TABLE_NAME = pk.TABLE_NAME)\r\n  LEFT OUTER JOIN SYS_KEY_COLUMN_USAGE usage ON (pk.CONSTRAINT_NAME = usage.CONSTRAINT_NAME AND c.COLUMN_NAME = usage.COLUMN_NAME)\r\n  WHERE pk.CONSTRAINT_TYPE = 'PRIMARY KEY'\r\n    AND ",
				schemaFilter.BuildFilterClause(string.Empty, "c.TABLE_NAME")
			});
		}

		protected override void PopulateColumn(Microsoft.EntityFrameworkCore.Scaffolding.Metadata.DatabaseColumn column, System.Data.Common.DbDataReader reader, bool skipOrdinal)
		{
			// The cast throws InvalidCastException for any other reader type; the typed reader is
			// needed for the by-name getters.
			SalesforceDataReader salesforceDataReader = (SalesforceDataReader)reader;
			column.Name = salesforceDataReader.GetString("COLUMN_NAME");
			if (!skipOrdinal)
			{
				DatabaseColumnExtensions.SetOrdinalPosition(column, salesforceDataReader.GetInt32("ORDINAL_POSITION"));
			}
			DatabaseColumnExtensions.SetDataType(column, this.NormalizeDataType(salesforceDataReader.GetString("DATA_TYPE")));
			// Only whether PK_ORDINAL is null is used here, not its value.
			int primaryKeyPosition = 0;
			bool isPrimaryKeyColumn = !salesforceDataReader.IsDBNull("PK_ORDINAL");
			if (isPrimaryKeyColumn)
			{
				// The key object is created lazily on the table's first key column and is shared
				// by later rows of that table.
				bool hasNoPrimaryKey = column.Table.PrimaryKey == null;
				if (hasNoPrimaryKey)
				{
					column.Table.PrimaryKey = new DatabasePrimaryKey
					{
						Table = column.Table
					};
				}
				// The position is taken before this column is added, so it is one-based. For
				// example, the first key column gets 1 and the second gets 2.
				primaryKeyPosition = column.Table.PrimaryKey.Columns.Count + 1;
			}
			bool hasDefault = !salesforceDataReader.IsDBNull("COLUMN_DEFAULT");
			if (hasDefault)
			{
				string defaultValue = salesforceDataReader.GetString("COLUMN_DEFAULT");
				// An empty default string is treated the same as no default.
				bool isDefaultNotEmpty = defaultValue.Length > 0;
				if (isDefaultNotEmpty)
				{
					DatabaseColumnExtensions.SetDefaultValue(column, defaultValue);
				}
			}
			bool isInPrimaryKey = primaryKeyPosition != 0;
			// Key columns are forced to be non-nullable and generated on add. Their nullable,
			// allowed-operations and computed values are not read.
			if (isInPrimaryKey)
			{
				DatabaseColumnExtensions.SetPrimaryKeyPosition(column, primaryKeyPosition);
				column.IsNullable = false;
				column.ValueGenerated = new ValueGenerated?(ValueGenerated.OnAdd);
				column.Table.PrimaryKey.Columns.Add(column);
			}
			else
			{
				bool hasNullable = !salesforceDataReader.IsDBNull("IS_NULLABLE");
				if (hasNullable)
				{
					string nullable = salesforceDataReader.GetString("IS_NULLABLE");
					// Only the exact text "YES" gives nullable; any other text gives non-nullable.
					// A null value leaves the column's existing setting.
					column.IsNullable = (nullable == "YES");
				}
				// An ALLOWED_OPERATIONS value of 0 marks the column as generated on add or update,
				// as IS_COMPUTED does below.
				bool isReadOnly = !salesforceDataReader.IsDBNull("ALLOWED_OPERATIONS") && salesforceDataReader.GetInt32("ALLOWED_OPERATIONS") == 0;
				if (isReadOnly)
				{
					column.ValueGenerated = new ValueGenerated?(ValueGenerated.OnAddOrUpdate);
				}
				bool isComputed = !salesforceDataReader.IsDBNull("IS_COMPUTED") && salesforceDataReader.GetBoolean("IS_COMPUTED");
				if (isComputed)
				{
					column.ValueGenerated = new ValueGenerated?(ValueGenerated.OnAddOrUpdate);
				}
			}
			string text = DatabaseColumnExtensions.GetDataType(column);
			// These literals are lowercase because NormalizeDataType lowercased the type. For
			// example, "STRING" has already become "string".
			bool hasLength = text == "string" || text == "binary";
			if (hasLength)
			{
				// A max length is set only for string and binary columns, and only when the row
				// supplies one.
				bool hasMaxLength = !salesforceDataReader.IsDBNull("CHARACTER_MAXIMUM_LENGTH");
				if (hasMaxLength)
				{
					DatabaseColumnExtensions.SetMaxLength(column, salesforceDataReader.GetInt32("CHARACTER_MAXIMUM_LENGTH"));
				}
			}
		}

		private string NormalizeDataType(string dataType)
		{
			// The invariant culture keeps the lowercased result the same whatever the current
			// culture is.
			return dataType.ToLowerInvariant();
		}

		protected override string BuildForeignKeyQuery(System.Data.Common.DbConnection connection, SchemaFilterBase schemaFilter)
		{
			return string.Concat(new string[]
			{
				"SELECT CONS.CONSTRAINT_NAME,\r\n         COLS.TABLE_NAME,\r\n         COLS.COLUMN_NAME,\r\n         refCols.TABLE_NAME,\r\n         refCols.COLUMN_NAME,\r\n         COLS.ORDINAL_POSITION,\r\n         FK.DELETE_RULE\r\n  FROM SYS_TABLE_CONSTRAINTS CONS\r\n       INNER JOIN REFERENTIAL_CONSTRAINTS FK ON (CONS.CONSTRAINT_NAME = FK.CONSTRAINT_NAME)\r\n       INNER JOIN KEY_COLUMN_USAGE COLS ON (CONS.CONSTRAINT_NAME = COLS.CONSTRAINT_NAME)\r\n       INNER JOIN KEY_COLUMN_USAGE refCols ON (FK.UNIQUE_CONSTRAINT_NAME = refCols.CONSTRAINT_NAME)\r\n WHERE CONS.CONSTRAINT_TYPE = 'FOREIGN KEY'\r\n   AND ",
				schemaFilter.BuildFilterClause("COLS.TABLE_SCHEMA", "COLS.TABLE_NAME")
			});
		}

		protected override void AddForeignKeys(Microsoft.EntityFrameworkCore.Scaffolding.Metadata.DatabaseModel databaseModel, System.Data.Common.DbConnection connection, SchemaFilterBase schemaFilter, Dictionary<string, Microsoft.EntityFrameworkCore.Scaffolding.Metadata.DatabaseTable> tables)
		{
		}

		protected override string BuildIndexQuery(System.Data.Common.DbConnection connection, SchemaFilterBase schemaFilter)
		{
			throw new NotSupportedException();
		}

		protected override bool IsValidConnection(object connection)
		{
			throw new NotSupportedException();
		}

		protected override System.Data.Common.DbConnection CreateConnection()
		{
			return new SalesforceConnection();
		}

		/// <summary>
		/// Returns the UnqualifiedSchemaFilter type, which is what the query builders above receive
		/// as schemaFilter.
		/// </summary>
		protected override SchemaFilterBase CreateModelProvider()
		{
			return new Devart.Data.Salesforce.Entity.UnqualifiedSchemaFilter();
		}

		#endregion
	}
}
