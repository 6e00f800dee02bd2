// Own code: the native command of the internal SQLite classes (the type SqliteProviderConnection, SQLiteDbCommand
// and SQLiteDataReader use) and its statement, written from their calls.
// A command holds one SQL text for the provider connection's database; running it steps the first row at once
// (the reader's first Read only marks that row current); each further result of a multi-statement text is taken
// with ProcessNextResult. It runs through the served SQLite client.
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using Served = System.Data.SQLite;

namespace Devart.Data.SQLite
{
	internal sealed partial class NativeCommand : IDisposable
	{
		private readonly SqliteProviderConnection connection;
		private string sql;
		private int timeout;
		private bool parameterCheck;
		private bool prepared;
		private bool firstResultPending;
		private ArrayList parameters;
		private Served.SQLiteCommand command;
		private NativeStatement statement;
		private int recordsAffected;

		public NativeCommand(SqliteProviderConnection connection)
		{
			this.connection = connection;
		}

		public NativeCommand(SqliteProviderConnection connection, string sql) : this(connection)
		{
			this.sql = sql;
		}

		public NativeStatement Statement { get { return statement; } }
		public ArrayList Params { get { return parameters; } }
		public int RecordsAffected { get { return recordsAffected; } }

		// The SQL text, the timeout in seconds, whether parameters are checked, the parameters.
		public void SetCommandText(string text) { sql = text; }
		public string GetCommandText() { return sql; }
		public void SetTimeout(int seconds) { timeout = seconds; }
		public void SetParameterCheck(bool check) { parameterCheck = check; }
		public void SetParameters(ArrayList values) { parameters = values; }
		public SqliteProviderConnection GetConnection() { return connection; }

		// Prepared: the statement is compiled and kept for later runs.
		public void SetPrepared(bool isPrepared) { prepared = isPrepared; }
		public bool IsPrepared() { return prepared; }

		// Compiles the statement.
		public void Prepare()
		{
			EnsureCommand();
			command.Prepare();
		}

		public void EnsureCommand()
		{
			if (command != null)
				return;
			command = new Served.SQLiteCommand(sql, connection.GetStore().Connection);
			if (timeout > 0)
				command.CommandTimeout = timeout;
		}

		public void PrepareCommand()
		{
			command.Prepare();
		}

		// Runs the statement and steps its first row.
		public void Execute()
		{
			EnsureCommand();
			BindParams();
			firstResultPending = true;
		}

		// Runs a statement that returns no rows.
		public void ExecuteNonQuery()
		{
			EnsureCommand();
			recordsAffected = command.ExecuteNonQuery();
		}

		// The first run's result is read once; a reader reset after it runs the statement again.
		public bool IsFirstNextResult() { return !firstResultPending; }
		public void HoldFirstNextResult() { firstResultPending = false; }

		public void ExecuteWithoutParams()
		{
			Run();
		}

		public void BindParams()
		{
			EnsureCommand();
			command.Parameters.Clear();
			if (parameters != null)
				foreach (SQLiteParameter parameter in parameters)
					command.Parameters.Add(new Served.SQLiteParameter(parameter.ParameterName, parameter.Value ?? DBNull.Value));
			Run();
		}

		private void Run()
		{
			EnsureCommand();
			if (statement != null)
				statement.Dispose();
			Served.SQLiteDataReader reader = command.ExecuteReader();
			statement = new NativeStatement(reader);
			statement.Step();
			recordsAffected = reader.RecordsAffected;
		}

		// The next result of a text with several statements.
		public bool ProcessNextResult()
		{
			if (statement == null || !statement.NextResult())
				return false;
			statement.Step();
			return true;
		}

		public void Dispose()
		{
			if (statement != null)
				statement.Dispose();
			statement = null;
			if (command != null)
				command.Dispose();
			command = null;
		}
	}

	// The rows of one run: Step moves to the next row; the values are read from the current one.
	internal sealed class NativeStatement : IDisposable
	{
		private readonly Served.SQLiteDataReader reader;
		private bool hasRow;

		public NativeStatement(Served.SQLiteDataReader reader)
		{
			this.reader = reader;
		}

		public bool Step()
		{
			hasRow = reader.Read();
			return hasRow;
		}

		public bool NextResult()
		{
			hasRow = false;
			return reader.NextResult();
		}

		public bool HasRow() { return hasRow; }
		public int GetFieldCount() { return reader.FieldCount; }
		public string GetFieldName(int i) { return reader.GetName(i); }
		public bool IsNull(int i) { return reader.IsDBNull(i); }

		public int GetColumnIndex(string name)
		{
			for (int i = 0; i < reader.FieldCount; i++)
				if (string.Equals(reader.GetName(i), name, StringComparison.OrdinalIgnoreCase))
					return i;
			return -1;
		}

		public void GetColumnParams(int i, out string databaseName, out string tableName, out string columnName)
		{
			databaseName = reader.GetDatabaseName(i);
			tableName = reader.GetTableName(i);
			columnName = reader.GetOriginalName(i);
		}

		// The origin of a column as SQLite libraries before 3.6 give it.
		public void GetColumnParams_3_3_17(int i, out string databaseName, out string tableName, out string columnName)
		{
			GetColumnParams(i, out databaseName, out tableName, out columnName);
		}

		// The storage class of the current value.
		public SQLiteDbType GetColumnType(int i)
		{
			if (!hasRow || reader.IsDBNull(i))
				return SQLiteDbType.Null;
			switch (reader.GetFieldAffinity(i))
			{
				case Served.TypeAffinity.Int64: return SQLiteDbType.Integer;
				case Served.TypeAffinity.Double: return SQLiteDbType.Float;
				case Served.TypeAffinity.Blob: return SQLiteDbType.BLOB;
				case Served.TypeAffinity.Null: return SQLiteDbType.Null;
				default: return SQLiteDbType.Text;
			}
		}

		// The declared type of the column and the storage class it stands for.
		public string GetColumnConvertType(int i, out SQLiteDbType type)
		{
			string declared = reader.GetDataTypeName(i) ?? string.Empty;
			string upper = declared.ToUpperInvariant();
			if (upper.Contains("INT"))
				type = SQLiteDbType.Integer;
			else if (upper.Contains("CHAR") || upper.Contains("CLOB") || upper.Contains("TEXT"))
				type = SQLiteDbType.Text;
			else if (upper.Contains("BLOB") || upper.Length == 0)
				type = SQLiteDbType.BLOB;
			else if (upper.Contains("REAL") || upper.Contains("FLOA") || upper.Contains("DOUB"))
				type = SQLiteDbType.Float;
			else if (upper.Contains("DATE"))
				type = SQLiteDbType.Date;
			else if (upper.Contains("TIME"))
				type = SQLiteDbType.Time;
			else if (upper.Contains("GUID") || upper.Contains("UNIQUEIDENTIFIER"))
				type = SQLiteDbType.Guid;
			else
				type = SQLiteDbType.Float;
			return declared;
		}

		private object Raw(int i)
		{
			return reader.GetValue(i);
		}

		// The current value in the storage class asked for.
		public object Get(int i, SQLiteDbType type)
		{
			if (reader.IsDBNull(i))
				return DBNull.Value;
			object value = Raw(i);
			switch (type)
			{
				case SQLiteDbType.Integer:
				case SQLiteDbType.LongInteger: return Convert.ToInt64(value, CultureInfo.InvariantCulture);
				case SQLiteDbType.ShortInteger: return Convert.ToInt32(value, CultureInfo.InvariantCulture);
				case SQLiteDbType.Float: return Convert.ToDouble(value, CultureInfo.InvariantCulture);
				case SQLiteDbType.Text: return GetString(i);
				case SQLiteDbType.BLOB: return value as byte[] ?? System.Text.Encoding.UTF8.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
				case SQLiteDbType.Date: return GetDateTime(i);
				case SQLiteDbType.Time: return GetTimeSpan(i);
				case SQLiteDbType.Guid: return value is Guid ? value : (value is byte[] ? new Guid((byte[])value) : new Guid(Convert.ToString(value, CultureInfo.InvariantCulture)));
				default: return value;
			}
		}

		public double GetDouble(int i) { return Convert.ToDouble(Raw(i), CultureInfo.InvariantCulture); }
		public int GetInt32(int i) { return Convert.ToInt32(Raw(i), CultureInfo.InvariantCulture); }
		public long GetInt64(int i) { return Convert.ToInt64(Raw(i), CultureInfo.InvariantCulture); }

		public string GetString(int i)
		{
			object value = Raw(i);
			if (value is DateTime)
				return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public DateTime GetDateTime(int i)
		{
			object value = Raw(i);
			return value is DateTime ? (DateTime)value : SQLiteDateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture)).ToDateTime();
		}

		public TimeSpan GetTimeSpan(int i)
		{
			object value = Raw(i);
			if (value is DateTime)
				return ((DateTime)value).TimeOfDay;
			TimeSpan span;
			return TimeSpan.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, out span) ? span : GetDateTime(i).TimeOfDay;
		}

		public SQLiteDateTime GetSQLiteDateTime(int i)
		{
			object value = Raw(i);
			return value is DateTime ? new SQLiteDateTime(new DateTimeOffset(DateTime.SpecifyKind((DateTime)value, DateTimeKind.Utc))) : SQLiteDateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public long GetBytes(int i, int fieldOffset, byte[] buffer, int bufferOffset, int length)
		{
			return reader.GetBytes(i, fieldOffset, buffer, bufferOffset, length);
		}

		public long GetChars(int i, int fieldOffset, char[] buffer, int bufferOffset, int length)
		{
			string text = GetString(i);
			if (buffer == null)
				return text.Length;
			int count = Math.Max(0, Math.Min(length, text.Length - fieldOffset));
			text.CopyTo(fieldOffset, buffer, bufferOffset, count);
			return count;
		}

		public SqliteBlob GetBlob(int i)
		{
			return reader.IsDBNull(i) ? SqliteBlob.NullBlob : new SqliteBlob((byte[])Get(i, SQLiteDbType.BLOB));
		}

		public SqliteText GetText(int i)
		{
			return reader.IsDBNull(i) ? SqliteText.NullText : new SqliteText(GetString(i));
		}

		public void Dispose()
		{
			reader.Dispose();
		}
	}
}
