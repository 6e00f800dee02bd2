// Own code: the public command, reader and parameter bases of the cloud providers. A command's SQL is parsed into
// the SQL node tree, the provider's REST connection turns the tree into its executor, and the executor's rows come
// back through the provider's reader (written from the callers).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using Devart.Common;
using Devart.Data.Expressions;
using Devart.Data.Internal.Parser;

namespace Devart.Data
{
	public abstract class SqlShimCommand : DbCommandBase, ICloneable
	{
		private SqlShimConnection connection;

		protected SqlShimCommand()
		{
		}

		// The typed parameter collection is the provider command's own (its DbParameterCollection).
		protected override DbParameterCollectionBase CreateParameterCollection()
		{
			return null;
		}

		protected override DbDataReader CreateDataReader(DbDataReader inner, CommandBehavior behavior)
		{
			throw new NotSupportedException();
		}

		protected override DbConnection DbConnection
		{
			get { return connection; }
			set { connection = (SqlShimConnection)value; }
		}

		public new SqlShimConnection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		internal event EventHandler Changing;

		protected void PropertyChanging()
		{
			EventHandler handler = Changing;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		protected abstract void ClearParameters();

		protected virtual SqlShimCommand InternalClone()
		{
			SqlShimCommand clone = (SqlShimCommand)MemberwiseClone();
			// MemberwiseClone copies the event field, so the handlers are cleared here. Otherwise
			// changes to the clone would notify the original's listeners.
			clone.Changing = null;
			clone.ClearParameters();
			return clone;
		}

		public SqlShimCommand Clone()
		{
			return InternalClone();
		}

		object ICloneable.Clone()
		{
			return Clone();
		}

		internal abstract SqlShimDataReader CreateReader(ShimDataReader reader, CommandBehavior behavior);

		protected virtual DbException WrapException(Exception ex)
		{
			DbException db = ex as DbException;
			// Provider exceptions pass through unchanged. Anything else is wrapped, keeping its
			// message and the original as the inner exception.
			return db ?? new SqlShimException(ex.Message, ex);
		}

		public override void Prepare()
		{
		}

		public override void Cancel()
		{
		}

		// The SQL of the command: a table name stands for all its rows.
		internal SqlExpression ParseCommandText()
		{
			string text = CommandText;
			// With TableDirect a table name such as Account is read as SELECT * FROM Account.
			if (CommandType == CommandType.TableDirect)
				text = "SELECT * FROM " + text;
			return SqlParser.Parse(text);
		}

		private ConnectionBase OpenConnection()
		{
			if (connection == null)
				throw new InvalidOperationException("Connection property has not been initialized.");
			return connection.GetInternalConnection().GetProviderConnection();
		}

		// The INFORMATION_SCHEMA views are read locally; any other statement goes to the provider.
		private QueryCommand CreateExecutor(ConnectionBase provider)
		{
			if (InformationSchemaQuery.Reads(CommandText))
				return new InformationSchemaQuery(provider.Schema, CommandText);
			return provider.CreateSqlCommand(ParseCommandText(), false);
		}

		private ParameterValues GetParameterValues()
		{
			ParameterValues values = new ParameterValues();
			foreach (DbParameter parameter in Parameters)
				values.Add(parameter.ParameterName, parameter.Value, parameter.DbType);
			return values;
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			// The connection is checked before the try, so a missing connection throws
			// InvalidOperationException unwrapped.
			ConnectionBase provider = OpenConnection();
			try
			{
				// The executor is disposed as soon as the reader is made, so the returned reader
				// must stay usable after that.
				using (QueryCommand executor = CreateExecutor(provider))
				{
					ShimDataReader reader = executor.Execute(GetParameterValues(), ReaderBehavior.Default);
					return CreateReader(reader, behavior);
				}
			}
			catch (Exception ex)
			{
				throw WrapException(ex);
			}
		}

		public override int ExecuteNonQuery()
		{
			ConnectionBase provider = OpenConnection();
			try
			{
				using (QueryCommand executor = CreateExecutor(provider))
					return executor.ExecuteNonQuery(GetParameterValues());
			}
			catch (Exception ex)
			{
				throw WrapException(ex);
			}
		}

		public override object ExecuteScalar()
		{
			using (DbDataReader reader = ExecuteDbDataReader(CommandBehavior.Default))
				return reader.Read() && reader.FieldCount > 0 ? reader.GetValue(0) : null;
		}
	}

	public class SqlShimException : DbException
	{
		public SqlShimException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	public abstract class SqlShimParameter : DbParameterBase, ICloneable
	{
		public SqlShimParameter Clone()
		{
			// The concrete parameter type needs a public parameterless constructor, or
			// Activator.CreateInstance throws MissingMethodException.
			SqlShimParameter clone = (SqlShimParameter)Activator.CreateInstance(GetType());
			CopyTo(clone);
			return clone;
		}

		object ICloneable.Clone()
		{
			return Clone();
		}
	}

	public abstract class SqlShimParameterCollection<T> : DbParameterCollectionBase where T : SqlShimParameter, new()
	{
		private readonly DbCommandBase command;

		internal SqlShimParameterCollection(DbCommandBase command)
		{
			this.command = command;
		}

		protected override DbParameter CreateParameter()
		{
			return new T();
		}

		public new T this[int index]
		{
			get { return (T)base[index]; }
			set { base[index] = value; }
		}

		public new T this[string name]
		{
			get { return (T)base[name]; }
			set { base[name] = value; }
		}

		public T Add(T parameter)
		{
			base.Add(parameter);
			return parameter;
		}

		public T Add(string name, object value)
		{
			T parameter = new T();
			parameter.ParameterName = name;
			parameter.Value = value;
			return Add(parameter);
		}

		public T AddWithValue(string name, object value)
		{
			return Add(name, value);
		}
	}

	// The rows of an executed command, read from the provider's result (ShimDataReader).
	public abstract class SqlShimDataReader : DbDataReader
	{
		private readonly DbCommandBase command;
		private ShimDataReader reader;
		private readonly CommandBehavior behavior;

		internal SqlShimDataReader(DbCommandBase command, ShimDataReader reader, CommandBehavior behavior)
		{
			this.command = command;
			this.reader = reader;
			this.behavior = behavior;
		}

		public override object this[int ordinal] { get { return GetValue(ordinal); } }
		public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
		public override int Depth { get { return 0; } }
		public override int FieldCount { get { return reader.FieldCount; } }
		public override bool HasRows { get { return reader.HasRows; } }
		/// <summary>
		/// Close sets the inner reader to null, so the reader counts as closed from then on.
		/// </summary>
		public override bool IsClosed { get { return reader == null; } }
		/// <summary>
		/// The count of affected rows is not known, so this is always -1.
		/// </summary>
		public override int RecordsAffected { get { return -1; } }

		public override bool Read() { return reader.Read(); }
		/// <summary>
		/// A command yields only one result set.
		/// </summary>
		public override bool NextResult() { return false; }
		public override string GetName(int ordinal) { return reader.GetName(ordinal); }
		public override int GetOrdinal(string name) { return reader.GetOrdinal(name); }
		public override Type GetFieldType(int ordinal) { return reader.GetFieldType(ordinal); }
		/// <summary>
		/// The type name is the CLR name of the field type, such as Int32.
		/// </summary>
		public override string GetDataTypeName(int ordinal) { return GetFieldType(ordinal).Name; }
		public override object GetValue(int ordinal) { return reader.GetValue(ordinal); }
		public override bool IsDBNull(int ordinal) { return reader.IsDBNull(ordinal); }
		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
		/// <summary>
		/// A Guid is read from the value's string form.
		/// </summary>
		public override Guid GetGuid(int ordinal) { return new Guid(GetString(ordinal)); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
		public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal)); }

		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			throw new NotSupportedException();
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			string s = GetString(ordinal);
			if (buffer == null)
				return s.Length;
			// Only what lies after dataOffset is copied. For "hello" with offset 3 and length 10
			// it copies 2 characters. A null buffer returns the whole length instead.
			int n = Math.Max(0, Math.Min(length, s.Length - (int)dataOffset));
			s.CopyTo((int)dataOffset, buffer, bufferOffset, n);
			return n;
		}

		public override int GetValues(object[] values)
		{
			// Fills at most as many values as both the array and the row hold.
			int n = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < n; i++)
				values[i] = GetValue(i);
			return n;
		}

		public override System.Collections.IEnumerator GetEnumerator()
		{
			return new DbEnumerator(this, (behavior & CommandBehavior.CloseConnection) != 0);
		}

		public override DataTable GetSchemaTable()
		{
			DataTable table = new DataTable("SchemaTable");
			table.Columns.Add("ColumnName", typeof(string));
			table.Columns.Add("ColumnOrdinal", typeof(int));
			table.Columns.Add("DataType", typeof(Type));
			table.Columns.Add("AllowDBNull", typeof(bool));
			table.Columns.Add("IsKey", typeof(bool));
			// The services give no column sizes (the adapters' key-info schema reads the column).
			table.Columns.Add("ColumnSize", typeof(int));
			for (int i = 0; i < FieldCount; i++)
				table.Rows.Add(GetName(i), i, GetFieldType(i), true, GetName(i) == "Id", -1);
			return table;
		}

		public override void Close()
		{
			// A second Close does nothing. The connection is closed only when the command ran with
			// CloseConnection.
			if (reader == null)
				return;
			reader.Dispose();
			reader = null;
			if ((behavior & CommandBehavior.CloseConnection) != 0 && command.Connection != null)
				command.Connection.Close();
		}
	}
}
