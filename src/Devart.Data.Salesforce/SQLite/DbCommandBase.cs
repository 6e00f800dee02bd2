// Own code: the bases of the internal SQLite command and reader of the Salesforce cache (SQLiteDbCommand,
// SQLiteDataReader), written from their overrides: the command prepares a native statement (InternalPrepare) and
// runs it into a reader (InternalExecute); the reader steps the statement's rows (Read2/NextResult2).
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Data.SQLite
{
	internal interface ILocalFailoverManager
	{
	}

	internal abstract class DbCommandBase : DbCommand
	{
		private string commandText = "";
		private CommandType commandType = CommandType.Text;
		private int commandTimeout = 30;
		private UpdateRowSource updatedRowSource = UpdateRowSource.Both;
		private IDisposable prepared;
		private bool designTimeVisible = true;
		private string sql;

		// Whether the parameters of the SQL are checked against the command's (parameter markers rewritten).
		public bool ParameterCheck { get; set; }

		protected void SetParameterCheck(bool value)
		{
			ParameterCheck = value;
		}

		protected bool IsPrepared { get { return prepared != null; } }

		// The SQL CreateSql built last.
		protected string Sql { get { return sql ?? CreateSql(); } }

		// A property the prepared statement rests on changes: the statement is dropped.
		protected void PropertyChanging()
		{
			Unprepare();
		}

		public override bool DesignTimeVisible
		{
			get { return designTimeVisible; }
			set { designTimeVisible = value; }
		}

		public override string CommandText
		{
			get { return commandText; }
			set
			{
				commandText = value ?? "";
				sql = null;
			}
		}

		public override CommandType CommandType
		{
			get { return commandType; }
			set { commandType = value; }
		}

		public override int CommandTimeout
		{
			get { return commandTimeout; }
			set { commandTimeout = value; }
		}

		public override UpdateRowSource UpdatedRowSource
		{
			get { return updatedRowSource; }
			set { updatedRowSource = value; }
		}

		protected virtual ILocalFailoverManager FailoverManager { get { return null; } }

		protected virtual void Reset() { Unprepare(); }
		protected virtual void AddCommand() { }
		protected virtual void RemoveCommand() { }
		protected virtual void AddDataReader(DbDataReader reader) { }
		protected virtual void ClearParameters() { }
		protected virtual string CreateStoredProcSql(string procName) { return procName; }
		protected virtual void DescribeProcedure(string procName) { }
		protected virtual void ParseSqlParameters(string sqlString) { }
		protected virtual string CreateSql()
		{
			sql = commandType == CommandType.StoredProcedure ? CreateStoredProcSql(commandText) : commandText;
			return sql;
		}
		protected abstract IDisposable InternalPrepare(bool isPrepare, int startRow, int maxRows);
		protected abstract DbDataReader InternalExecute(CommandBehavior behavior, IDisposable executer, int startRow, int maxRows);

		protected void CreateParameters()
		{
			ParseSqlParameters(CreateSql());
		}

		protected void Unprepare()
		{
			if (prepared != null)
			{
				prepared.Dispose();
				prepared = null;
			}
		}

		public override void Prepare()
		{
			Unprepare();
			prepared = InternalPrepare(true, 0, -1);
		}

		public override void Cancel()
		{
		}

		protected DbDataReader ExecutePageReader(CommandBehavior behavior, int startRecord, int maxRecords)
		{
			IDisposable executer = prepared ?? InternalPrepare(false, startRecord, maxRecords);
			DbDataReader reader = InternalExecute(behavior, executer, startRecord, maxRecords);
			AddDataReader(reader);
			return reader;
		}

		protected DbDataReader EndExecuteReader(IAsyncResult asyncResult)
		{
			return (DbDataReader)asyncResult.AsyncState;
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return ExecutePageReader(behavior, 0, -1);
		}

		public override int ExecuteNonQuery()
		{
			using (DbDataReader reader = ExecutePageReader(CommandBehavior.Default, 0, -1))
			{
				while (reader.NextResult())
				{
				}
				return reader.RecordsAffected;
			}
		}

		public override object ExecuteScalar()
		{
			using (DbDataReader reader = ExecutePageReader(CommandBehavior.Default, 0, -1))
				return reader.Read() ? reader.GetValue(0) : null;
		}
	}

	internal abstract class DbDataReaderBase : DbDataReader
	{
		private readonly CommandBehavior behavior;

		protected DbDataReaderBase(CommandBehavior behavior)
		{
			this.behavior = behavior;
		}

		private bool disposed;

		// The reader is closed once it is disposed or its rows are used up on a close.
		public override bool IsClosed { get { return disposed; } }

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			disposed = true;
		}

		protected bool IsCommandBehavior(CommandBehavior flag)
		{
			return (behavior & flag) == flag;
		}

		protected abstract bool HasCurrentRow { get; }

		// Whether the reader was closed, and whether it stands on a row.
		protected bool closed;
		protected bool IsValidRow { get { return HasCurrentRow; } }
		public abstract bool IsExhausted { get; }
		public abstract bool IsAtEnd { get; }
		public abstract bool Read2();
		public abstract bool NextResult2();
		public abstract DateTimeOffset GetDateTimeOffset(int i);

		private bool stepping;

		protected CommandBehavior CommandBehavior { get { return behavior; } }

		// Read2 and NextResult2 call these first for the open check; called from outside they step the rows.
		public override bool Read()
		{
			AssertReaderIsOpen("Read");
			if (stepping)
				return false;
			stepping = true;
			try { return Read2(); }
			finally { stepping = false; }
		}

		public override bool NextResult()
		{
			AssertReaderIsOpen("NextResult");
			if (stepping)
				return false;
			stepping = true;
			try { return NextResult2(); }
			finally { stepping = false; }
		}
		public override bool HasRows { get { return !IsExhausted; } }
		public override int Depth { get { return 0; } }
		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

		protected void AssertReaderIsOpen(string method)
		{
			if (IsClosed)
				throw new InvalidOperationException("Invalid attempt to call " + method + " when reader is closed.");
		}

		protected void AssertReaderHasData()
		{
			if (!HasCurrentRow)
				throw new InvalidOperationException("Invalid attempt to read when no data is present.");
		}
	}
}
