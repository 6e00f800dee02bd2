// Own code: the cache store under SalesforceCache2 (CacheStoreBase), one cached table's entry (CacheEntry) and
// the statement connection of the operations (CacheTransaction), written from their callers. The store is a
// SQLite database (a file in the cache folder, or a memory database) opened through the internal SQLite classes:
// the table CacheTables keeps one row per cached object (its settings, state and the subclass's own columns),
// and each cached object has a table of its rows named after it.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using Devart.Data.SQLite;

namespace Devart.Data.Salesforce
{
	internal sealed class CacheEntry
	{
		public string Name { get; set; }
		public string Filter { get; set; }
		public int RefreshInterval { get; set; }
		public RefreshIntervalUnit RefreshIntervalUnit { get; set; }
		public bool Enabled { get; set; }
		public bool FullRefresh { get; set; }
		public CacheItemStatus Status { get; set; }
		public DateTime LastUpdateTime { get; set; }
		public DateTime NextRefreshTime { get; set; }
		// The subclass's own values: the filter in the service's query language and the service time of the
		// last refresh.
		public object WhereClause { get; set; }
		public object LastRefreshTime { get; set; }
	}

	internal abstract class CacheStoreBase : IDisposable
	{
		/// <summary>
		/// EntryColumnCount must equal the number of names here (9). The subclass's columns follow
		/// at index 9 (WhereClause) and 10 (LastRefreshTime).
		/// </summary>
		private const string EntryColumns = "Name, Filter, RefreshInterval, RefreshIntervalUnit, Enabled, FullRefresh, Status, LastUpdateTime, NextRefreshTime";
		private const int EntryColumnCount = 9;

		private readonly SQLiteConnection connection;
		private int transactionDepth;
		private SQLiteTransaction transaction;

		protected CacheStoreBase(string cacheId, string directory, bool memoryFilenames, ConnectionOptions2 options)
		{
			// A memory database is used when memoryFilenames is set or there is no directory.
			// Otherwise cacheId "x" in directory d gives the file d/x.db.
			string dataSource = memoryFilenames || string.IsNullOrEmpty(directory)
				? ":memory:"
				: Path.Combine(directory, cacheId + ".db");
			if (dataSource != ":memory:")
			{
				// The connection opens only an existing file (FailIfMissing is on by default).
				Directory.CreateDirectory(directory);
				SQLiteConnection.CreateDatabaseFile(dataSource);
			}
			// A memory database lasts only as long as this connection, so Dispose discards its
			// contents.
			connection = new SQLiteConnection("Data Source=" + dataSource);
			connection.Open();
			// IF NOT EXISTS keeps the entries of a file that is opened again.
			SqliteTableHelper.ExecuteCommand(connection,
				"CREATE TABLE IF NOT EXISTS CacheTables (Name TEXT PRIMARY KEY, Filter TEXT, RefreshInterval INTEGER, RefreshIntervalUnit TEXT, " +
				"Enabled INTEGER, FullRefresh INTEGER, Status TEXT, LastUpdateTime DATETIME, NextRefreshTime DATETIME, WhereClause TEXT, LastRefreshTime DATETIME)");
		}

		protected abstract void ReadTableDataFromReader(IDataRecord reader, int indexBase, CacheEntry table);

		protected SQLiteConnection Connection { get { return connection; } }

		// Transactions nest: the outermost one commits.
		public void BeginTransaction()
		{
			// The postfix increment means only the first call begins a transaction. Nested calls
			// just count.
			if (transactionDepth++ == 0)
				transaction = connection.BeginTransaction();
		}

		public void EndTransaction()
		{
			// An EndTransaction without a matching BeginTransaction is ignored.
			if (transactionDepth == 0)
				return;
			if (--transactionDepth == 0)
			{
				transaction.Commit();
				transaction = null;
			}
		}

		public CacheTransaction CreateTransaction()
		{
			return new StoreTransaction(connection);
		}

		protected void ExecAddTableCommand(Action command)
		{
			command();
		}

		// Adds a cached object with its columns, or replaces its settings; extra holds the subclass's values.
		public void AddTable(string name, string filter, FieldInfoCollection fields, int refreshInterval, RefreshIntervalUnit unit,
			bool fullRefresh, bool enabled, object[] extra)
		{
			CacheEntry existing;
			// The data table is created only for a new entry. An existing entry keeps its table
			// even if the fields differ, and its settings are rewritten either way.
			if (!TryGetTableData(name, out existing))
			{
				FieldInfoCollection columns = new FieldInfoCollection();
				foreach (FieldInfo field in fields)
					columns.Add(field);
				SqliteTableHelper.ExecuteCommand(connection, SqliteTableHelper.BuildCreateTableSql(name, columns));
			}
			AddTable(name, filter, refreshInterval, unit, enabled, fullRefresh, extra);
		}

		public void AddTable(string name, string filter, int refreshInterval, RefreshIntervalUnit unit, bool enabled, bool fullRefresh, object[] extra)
		{
			CacheEntry entry = new CacheEntry
			{
				Name = name,
				Filter = filter,
				RefreshInterval = refreshInterval,
				RefreshIntervalUnit = unit,
				Enabled = enabled,
				FullRefresh = fullRefresh,
				WhereClause = extra.Length > 0 ? extra[0] : null,
				LastRefreshTime = extra.Length > 1 ? extra[1] : null,
				LastUpdateTime = DateTime.MinValue,
				NextRefreshTime = DateTime.MinValue
			};
			CacheEntry existing;
			// An existing entry keeps its last load time, and its next refresh is recomputed from
			// it with the new interval. A new entry keeps MinValue and so is New.
			if (TryGetTableData(name, out existing))
			{
				entry.LastUpdateTime = existing.LastUpdateTime;
				entry.NextRefreshTime = SqliteTableHelper.AddRefreshInterval(existing.LastUpdateTime, refreshInterval, unit);
			}
			WriteEntry(entry);
		}

		private void WriteEntry(CacheEntry entry)
		{
			SqliteTableHelper.ExecuteCommand(connection,
				"INSERT OR REPLACE INTO CacheTables (" + EntryColumns + ", WhereClause, LastRefreshTime) VALUES ($1, $2, $3, $4, $5, $6, $7, $8, $9, $10, $11)",
				entry.Name, entry.Filter, entry.RefreshInterval, SqliteTableHelper.ToIntervalUnitCode(entry.RefreshIntervalUnit),
				entry.Enabled ? 1 : 0, entry.FullRefresh ? 1 : 0, SqliteTableHelper.ToStatusCode(GetState(entry)),
				entry.LastUpdateTime, entry.NextRefreshTime, entry.WhereClause ?? (object)DBNull.Value, entry.LastRefreshTime ?? (object)DBNull.Value);
		}

		// New until it was loaded once, then Actual until its next refresh time, then Dirty.
		private static CacheItemStatus GetState(CacheEntry entry)
		{
			if (entry.LastUpdateTime == DateTime.MinValue)
				return CacheItemStatus.New;
			// Compared with UtcNow, so NextRefreshTime must be in UTC. A refresh time equal to now
			// already counts as Dirty.
			return entry.NextRefreshTime > DateTime.UtcNow ? CacheItemStatus.Actual : CacheItemStatus.Dirty;
		}

		protected bool TryGetTableData(string name, out CacheEntry entry)
		{
			entry = null;
			using (SQLiteDbCommand command = SqliteTableHelper.CreateCommand(connection,
				"SELECT " + EntryColumns + ", WhereClause, LastRefreshTime FROM CacheTables WHERE Name = $1", name))
			using (DbDataReader reader = command.ExecuteReader())
			{
				if (!reader.Read())
					return false;
				entry = new CacheEntry
				{
					Name = reader.GetString(0),
					Filter = reader.IsDBNull(1) ? null : reader.GetString(1),
					RefreshInterval = reader.GetInt32(2),
					RefreshIntervalUnit = SqliteTableHelper.ParseIntervalUnitCode(reader.GetString(3)),
					Enabled = reader.GetInt32(4) != 0,
					FullRefresh = reader.GetInt32(5) != 0,
					LastUpdateTime = reader.GetDateTime(7),
					NextRefreshTime = reader.GetDateTime(8)
				};
				entry.Status = GetState(entry);
				// The subclass reads its own columns starting right after the nine entry columns.
				ReadTableDataFromReader(reader, EntryColumnCount, entry);
				return true;
			}
		}

		protected CacheEntry GetTableData(string name)
		{
			CacheEntry entry;
			if (!TryGetTableData(name, out entry))
				throw new InvalidOperationException(string.Format("Table '{0}' is not cached.", name));
			return entry;
		}

		protected CacheEntry GetTableDataInLoader(string name)
		{
			return GetTableData(name);
		}

		// The loader's changes to the entry (refresh times) are written back.
		protected void FinishTableDataInLoader(CacheEntry entry)
		{
			WriteEntry(entry);
		}

		protected void UpdateLastRefreshTimeNoTransaction(CacheEntry entry)
		{
			WriteEntry(entry);
		}

		protected List<string> GetTableNamesInternal()
		{
			List<string> names = new List<string>();
			using (SQLiteDbCommand command = SqliteTableHelper.CreateCommand(connection, "SELECT Name FROM CacheTables ORDER BY Name"))
			using (DbDataReader reader = command.ExecuteReader())
				while (reader.Read())
					names.Add(reader.GetString(0));
			return names;
		}

		protected CacheItemStatus GetTableCacheStateInternal(string name)
		{
			return GetState(GetTableData(name));
		}

		protected void DeleteTableNoTransaction(string name)
		{
			// Both the data table and the entry are removed. A name with no data table only loses
			// its entry.
			SqliteTableHelper.ExecuteCommand(connection, "DROP TABLE IF EXISTS " + SqliteTableHelper.QuoteIdentifier(name));
			SqliteTableHelper.ExecuteCommand(connection, "DELETE FROM CacheTables WHERE Name = $1", name);
		}

		protected void DeleteRows(CacheEntry entry, string[] ids)
		{
			// Null ids do nothing. Each id is deleted by its own command.
			if (ids == null)
				return;
			foreach (string id in ids)
				SqliteTableHelper.ExecuteCommand(connection, "DELETE FROM " + SqliteTableHelper.QuoteIdentifier(entry.Name) + " WHERE Id = $1", id);
		}

		protected void DeleteAllTableRows(CacheEntry entry)
		{
			SqliteTableHelper.ExecuteCommand(connection, "DELETE FROM " + SqliteTableHelper.QuoteIdentifier(entry.Name));
		}

		// Rows of the service replace the stored rows with their ids.
		protected void ApplyTableData(CacheEntry entry, IResultSet rows)
		{
			WriteRows(SqliteTableHelper.CreateInsertOrReplaceCommand(entry.Name, rows.FieldsInfo.Count), rows);
		}

		protected void ApplyTableRows(CacheEntry entry, IResultSet rows)
		{
			WriteRows(SqliteTableHelper.CreateInsertCommand(entry.Name, rows.FieldsInfo.Count), rows);
		}

		private void WriteRows(SQLiteDbCommand command, IResultSet rows)
		{
			// The command is disposed after the last row, or when a row fails.
			using (command)
			{
				command.SetConnection(connection);
				IDataRecord record = rows.GetDataRecordImpl();
				while (rows.Read())
				{
					// Parameter i takes field i, so the command needs as many parameters as the
					// result set has fields. Null values become DBNull.
					for (int i = 0; i < record.FieldCount; i++)
						command.GetParameters()[i].Value = record.IsDBNull(i) ? DBNull.Value : record.GetValue(i);
					command.ExecuteNonQuery();
				}
			}
		}

		public virtual void Dispose()
		{
			// A memory database is lost here; a file database keeps its contents.
			connection.Close();
		}

		// A statement connection on the store's database.
		private sealed class StoreTransaction : CacheTransaction
		{
			private readonly SQLiteConnection connection;

			public StoreTransaction(SQLiteConnection connection)
			{
				this.connection = connection;
			}

			public void ExecuteCommand(string commandText, object[] args)
			{
				// Null args are sent as an empty argument list.
				SqliteTableHelper.ExecuteCommand(connection, commandText, args ?? new object[0]);
			}

			public void CopyResultSetToTable(string tableName, IResultSet resultSet)
			{
				SqliteTableHelper.CopyResultSetToTable(connection, tableName, resultSet);
			}

			public DbCommand CreateCommand()
			{
				return connection.CreateSQLiteCommand();
			}

			/// <summary>
			/// The connection belongs to the store, which closes it in its own Dispose, so nothing
			/// is released here.
			/// </summary>
			public void Dispose()
			{
			}
		}
	}
}
