// Own code: the INFORMATION_SCHEMA views of the cloud providers (TABLES, COLUMNS, TABLE_CONSTRAINTS,
// KEY_COLUMN_USAGE, REFERENTIAL_CONSTRAINTS), made from the provider's metadata. As the cloud providers do, a query
// of these views runs locally: the views are tables of an in-memory SQLite database attached as INFORMATION_SCHEMA,
// and the query's text runs there; it can't join the service's own tables.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text.RegularExpressions;

namespace Devart.Data
{
	internal sealed class InformationSchemaQuery : QueryCommand
	{
		/// <summary>
		/// The word boundary requires the schema name to start a word. "MY_INFORMATION_SCHEMA.X"
		/// does not match, because '_' is a word character. Whitespace before the dot is allowed.
		/// </summary>
		private static readonly Regex View = new Regex(@"\bINFORMATION_SCHEMA\s*\.", RegexOptions.IgnoreCase);

		/// <summary>
		/// Every table is qualified with INFORMATION_SCHEMA, so this text runs only after the
		/// ATTACH creates that database.
		/// </summary>
		private const string Views = @"
CREATE TABLE INFORMATION_SCHEMA.TABLES (TABLE_NAME TEXT, TABLE_TYPE TEXT);
CREATE TABLE INFORMATION_SCHEMA.COLUMNS (TABLE_NAME TEXT, COLUMN_NAME TEXT, ORDINAL_POSITION INTEGER, IS_NULLABLE TEXT,
  DATA_TYPE TEXT, CHARACTER_MAXIMUM_LENGTH INTEGER, NUMERIC_PRECISION INTEGER, NUMERIC_SCALE INTEGER, CHARACTER_SET_NAME TEXT,
  COLLATION_NAME TEXT, COLUMN_DEFAULT TEXT, IS_IDENTITY TEXT, IS_COMPUTED TEXT, IS_READONLY TEXT);
CREATE TABLE INFORMATION_SCHEMA.TABLE_CONSTRAINTS (CONSTRAINT_NAME TEXT, TABLE_NAME TEXT, CONSTRAINT_TYPE TEXT);
CREATE TABLE INFORMATION_SCHEMA.KEY_COLUMN_USAGE (CONSTRAINT_NAME TEXT, TABLE_NAME TEXT, COLUMN_NAME TEXT, ORDINAL_POSITION INTEGER);
CREATE TABLE INFORMATION_SCHEMA.REFERENTIAL_CONSTRAINTS (CONSTRAINT_NAME TEXT, TABLE_NAME TEXT, UNIQUE_CONSTRAINT_NAME TEXT,
  UPDATE_RULE TEXT, DELETE_RULE TEXT);";

		private readonly SchemaProvider schema;
		private readonly string text;

		internal InformationSchemaQuery(SchemaProvider schema, string text)
		{
			this.schema = schema;
			this.text = text;
		}

		// Whether the SQL reads the views.
		internal static bool Reads(string text)
		{
			return text != null && View.IsMatch(text);
		}

		public override ShimDataReader Execute(ParameterValues values, ReaderBehavior behavior)
		{
			// A fresh in-memory database is built from the schema on every call, so nothing
			// carries over between queries. It is closed when Execute returns, which is why the
			// rows are copied out first.
			using (SQLiteConnection connection = new SQLiteConnection("Data Source=:memory:"))
			{
				connection.Open();
				Run(connection, "ATTACH DATABASE ':memory:' AS INFORMATION_SCHEMA");
				Run(connection, Views);
				Fill(connection);
				using (SQLiteCommand command = new SQLiteCommand(text, connection))
				{
					for (int i = 0; i < values.Count; i++)
					{
						ParameterValue value = values.GetParameter(i);
						// A null parameter value is bound as DBNull.
						command.Parameters.AddWithValue(value.Name, value.Value ?? DBNull.Value);
					}
					using (SQLiteDataReader reader = command.ExecuteReader())
					{
						ColumnCollection columns = new ColumnCollection();
						for (int i = 0; i < reader.FieldCount; i++)
						{
							FieldBase field = new FieldBase { Name = reader.GetName(i) };
							// Only columns SQLite reports as INTEGER become Int32; everything else
							// is read as a string.
							field.SetDbType(reader.GetDataTypeName(i) == "INTEGER" ? DbType.Int32 : DbType.String);
							columns.Add(new SelectItem(field));
						}
						// The column list is closed before any row is read.
						columns.Commit();
						List<object[]> rows = new List<object[]>();
						while (reader.Read())
						{
							object[] row = new object[reader.FieldCount];
							for (int i = 0; i < row.Length; i++)
								row[i] = reader.IsDBNull(i) ? DBNull.Value : columns[i].FieldType == typeof(int) ? (object)Convert.ToInt32(reader.GetValue(i)) : reader.GetValue(i);
							rows.Add(row);
						}
						return new RowListReader(columns, rows);
					}
				}
			}
		}

		private static void Run(SQLiteConnection connection, string sql)
		{
			using (SQLiteCommand command = new SQLiteCommand(sql, connection))
				command.ExecuteNonQuery();
		}

		private static void Insert(SQLiteConnection connection, string view, params object[] values)
		{
			using (SQLiteCommand command = new SQLiteCommand(connection))
			{
				// The number of values must match the view's column count. Example: TABLES with 2
				// values gives "VALUES (@p0, @p1)".
				command.CommandText = "INSERT INTO INFORMATION_SCHEMA." + view + " VALUES (" + string.Join(", ", values.Select((v, i) => "@p" + i)) + ")";
				for (int i = 0; i < values.Length; i++)
					command.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
				command.ExecuteNonQuery();
			}
		}

		// The type names of the cloud sources (STRING, INT, DECIMAL, ...).
		private static string TypeName(DbType type)
		{
			// Types not listed, such as String, AnsiString and Xml, fall to STRING.
			switch (type)
			{
				case DbType.Boolean: return "BOOLEAN";
				case DbType.Byte: return "BYTE";
				case DbType.SByte: return "SBYTE";
				case DbType.Int16: return "SHORT";
				case DbType.Int32: return "INT";
				case DbType.Int64: return "LONG";
				case DbType.UInt16: return "USHORT";
				case DbType.UInt32: return "UINT";
				case DbType.UInt64: return "ULONG";
				case DbType.Single: return "SINGLE";
				case DbType.Double: return "DOUBLE";
				case DbType.Currency: return "CURRENCY";
				case DbType.Decimal: case DbType.VarNumeric: return "DECIMAL";
				case DbType.Guid: return "GUID";
				case DbType.Time: return "TIME";
				case DbType.Date: return "DATE";
				case DbType.DateTime: return "DATETIME";
				case DbType.DateTime2: return "DATETIME2";
				case DbType.DateTimeOffset: return "DATETIMEOFFSET";
				case DbType.Binary: return "BINARY";
				default: return "STRING";
			}
		}

		private static string YesNo(bool value)
		{
			return value ? "YES" : "NO";
		}

		private void Fill(SQLiteConnection connection)
		{
			// All inserts share one transaction and one commit.
			using (SQLiteTransaction transaction = connection.BeginTransaction())
			{
				HashSet<string> foreignKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				foreach (EntityDefinition table in schema.Tables)
				{
					Insert(connection, "TABLES", table.Name, "BASE TABLE");
					// Positions are 1-based and count only columns that are not deleted.
					int position = 0;
					foreach (FieldBase column in table.Columns.Where(c => !c.Deleted))
					{
						string type = TypeName(column.DbType);
						// A column is nullable only if it is neither a key nor required. Precision
						// > 0 decides whether both precision and scale are written, and
						// IS_IDENTITY means a read-only key.
						Insert(connection, "COLUMNS", table.Name, column.Name, ++position, YesNo(!column.IsKey && !column.IsRequired), type,
							column.Size > 0 ? (object)column.Size : null, column.Precision > 0 ? (object)column.Precision : null,
							column.Precision > 0 ? (object)column.Scale : null, type == "STRING" ? "UNICODE" : null, null, column.DefaultValue,
							YesNo(column.IsKey && column.ReadOnly), "NO", YesNo(column.ReadOnly));
					}
					// Deleted key columns are left out of the primary key.
					List<FieldBase> key = table.Columns.Where(c => c.IsKey && !c.Deleted).ToList();
					if (key.Count > 0)
					{
						// Named "PK_" plus the table name, with key ordinals running 1..n in
						// schema order.
						Insert(connection, "TABLE_CONSTRAINTS", "PK_" + table.Name, table.Name, "PRIMARY KEY");
						for (int i = 0; i < key.Count; i++)
							Insert(connection, "KEY_COLUMN_USAGE", "PK_" + table.Name, table.Name, key[i].Name, i + 1);
					}
					// A link from a key names the referencing table and column as its target; any other link goes from its
					// column to the target table's key.
					foreach (ReferenceLink link in table.References.Where(l => l.Column != null))
					{
						string from = link.Column.IsKey ? link.TargetTable : link.Column.Table.Name;
						string column = link.Column.IsKey ? link.TargetColumn : link.Column.Name;
						string to = link.Column.IsKey ? link.Column.Table.Name : link.TargetTable;
						// For example, a link from Contact.AccountId gives "FK_Contact_AccountId".
						string name = "FK_" + from + "_" + column;
						// The set spans all tables and ignores case, so a link seen from both of
						// its ends is written once. Links whose tables are missing from the schema
						// are skipped.
						if (!schema.Tables.Contains(from) || !schema.Tables.Contains(to) || !foreignKeys.Add(name))
							continue;
						Insert(connection, "TABLE_CONSTRAINTS", name, from, "FOREIGN KEY");
						Insert(connection, "KEY_COLUMN_USAGE", name, from, column, 1);
						// The referenced constraint name uses the target table's name as the
						// schema stores it, matching the PK_ row written for that table.
						Insert(connection, "REFERENTIAL_CONSTRAINTS", name, from, "PK_" + schema.Tables.Get(to).Name, "NO ACTION", "NO ACTION");
					}
				}
				transaction.Commit();
			}
		}

		private sealed class RowListReader : ShimDataReader
		{
			private readonly List<object[]> rows;
			private int position = -1;

			internal RowListReader(ColumnCollection columns, List<object[]> rows)
				: base(columns)
			{
				this.rows = rows;
			}

			public override bool HasRows { get { return rows.Count > 0; } }

			public override bool Read()
			{
				// Position starts at -1, so the first Read moves to row 0.
				if (position + 1 >= rows.Count)
					return false;
				position++;
				return true;
			}

			public override object GetValue(int i)
			{
				return rows[position][i];
			}
		}
	}
}
