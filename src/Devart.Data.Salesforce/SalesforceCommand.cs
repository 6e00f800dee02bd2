// Own code: the Salesforce command, written from its callers (SalesforceConnection.CreateCommand, the data
// adapter, the command builder, the designers): the SQL text is parsed into a statement, the session's
// operation factory turns it into an operation (select, insert, update, delete, custom statement, report) and
// the operation runs with the values of the command's parameters.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;
using Devart.Common;
using Devart.Data.Expressions;
using Devart.Data.Internal.Parser;

namespace Devart.Data.Salesforce
{
	[ToolboxItem(false)]
	[Designer("Devart.Data.Salesforce.Design.SalesforceCommandDesigner, Devart.Data.Salesforce.Design")]
	[DesignerSerializer("Devart.Data.Salesforce.Design.SalesforceCommandSerializer, Devart.Data.Salesforce.Design", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	public partial class SalesforceCommand : DbCommandBase, ICloneable
	{
		/// <summary>
		/// False by default: each run then derives parameters from the :name marks of the text.
		/// </summary>
		private bool parameterCheck;

		public SalesforceCommand()
		{
		}

		public SalesforceCommand(string commandText)
		{
			CommandText = commandText;
		}

		public SalesforceCommand(string commandText, SalesforceConnection connection)
			: this(commandText)
		{
			Connection = connection;
		}

		public new SalesforceConnection Connection
		{
			get { return (SalesforceConnection)DbConnection; }
			set { DbConnection = value; }
		}

		public new SalesforceParameterCollection Parameters
		{
			get { return (SalesforceParameterCollection)DbParameterCollection; }
		}

		// When set, the parameters are taken as the user gave them and not derived from the SQL text.
		[DefaultValue(false)]
		public bool ParameterCheck
		{
			get { return parameterCheck; }
			set { parameterCheck = value; }
		}

		// Set while a designer edits rows whose concurrency columns are not compared.
		[Browsable(false)]
		public bool IgnoreOptimisticConcurrency { get; set; }

		protected override DbParameterCollectionBase CreateParameterCollection()
		{
			return new SalesforceParameterCollection();
		}

		// No client reader lies beneath: the operations' result sets are read by SalesforceDataReader.
		protected override DbDataReader CreateDataReader(DbDataReader inner, CommandBehavior behavior)
		{
			return inner;
		}

		// Adds a parameter for each :name mark of the SQL text (outside quoted text) that is not there yet.
		internal void FillParameterInfo()
		{
			string text = CommandText;
			char quote = '\0';
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (quote != '\0')
				{
					if (c == quote)
						quote = '\0';
				}
				else if (c == '\'' || c == '"')
					quote = c;
				else if (c == ':' && i + 1 < text.Length && (char.IsLetter(text[i + 1]) || text[i + 1] == '_'))
				{
					int start = i + 1;
					int end = start;
					while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_'))
						end++;
					string name = text.Substring(start, end - start);
					if (Parameters.IndexOf(name) < 0)
						Parameters.Add(new SalesforceParameter(name));
					// end - 1 because the loop's i++ then lands on the first character after the
					// name.
					i = end - 1;
				}
			}
		}

		/// <summary>
		/// Order matters: the connection is checked before anything else, and derived parameters
		/// are added before the arrays are sized from Parameters.Count.
		/// </summary>
		private IResultSet Run(CommandBehavior behavior)
		{
			CommonUtils.CheckConnectionOpen(Connection);
			if (!parameterCheck)
				FillParameterInfo();
			SqlExpression statement = (SqlExpression)ResolveStatement();

			ParameterInfo[] infos = new ParameterInfo[Parameters.Count];
			object[] values = new object[Parameters.Count];
			for (int i = 0; i < infos.Length; i++)
			{
				DbParameter parameter = Parameters[i];
				// Both prefixes are dropped, so ":Id", "@Id" and "Id" all reach the operation as
				// "Id".
				infos[i] = new ParameterInfo { Name = parameter.ParameterName.TrimStart(':', '@'), Type = parameter.DbType };
				values[i] = parameter.Value;
			}

			BulkApi api = Connection.GetInnerConnection().GetApi();
			// -1 as the row count because none is known before execution; the after-event carries
			// the real count.
			SalesforceMonitor.NotifyExecute(MonitorTracePoint.BeforeEvent, this, CommandText, -1);
			IOperation operation = null;
			try
			{
				operation = api.OperationFactory.CreateOperation(statement, false, null, false, infos);
				IResultSet result = operation.Execute(values);
				SalesforceMonitor.NotifyExecute(MonitorTracePoint.AfterEvent, this, CommandText, result.RecordsAffected);
				return result;
			}
			catch (Exception e)
			{
				// The error is reported to the monitor, then rethrown unchanged.
				SalesforceMonitor.NotifyError(e, Connection.GetInnerConnection());
				throw;
			}
			finally
			{
				// The operation is disposed on success and failure alike. The result set it
				// returned outlives it and is disposed by the caller: the using blocks below, or
				// the reader's Close.
				if (operation != null)
					operation.Dispose();
			}
		}

		public override int ExecuteNonQuery()
		{
			using (IResultSet result = Run(CommandBehavior.Default))
				return result.RecordsAffected;
		}

		/// <summary>
		/// Gives null, not DBNull, when there is no row, and only the first column of the first row
		/// otherwise.
		/// </summary>
		public override object ExecuteScalar()
		{
			using (IResultSet result = Run(CommandBehavior.SingleRow))
			{
				if (!result.Read())
					return null;
				return result.GetDataRecordImpl().GetValue(0);
			}
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			// The reader owns the result set from here on; its Close disposes it.
			return new SalesforceDataReader(Run(behavior), behavior, Connection);
		}

		public new SalesforceDataReader ExecuteReader()
		{
			return (SalesforceDataReader)ExecuteDbDataReader(CommandBehavior.Default);
		}

		public new SalesforceDataReader ExecuteReader(CommandBehavior behavior)
		{
			return (SalesforceDataReader)ExecuteDbDataReader(behavior);
		}

		/// <summary>
		/// Each parameter is cloned, so changing one in the copy leaves the original's parameters
		/// alone. The connection object is shared.
		/// </summary>
		public object Clone()
		{
			SalesforceCommand copy = new SalesforceCommand(CommandText, Connection);
			copy.CommandType = CommandType;
			copy.CommandTimeout = CommandTimeout;
			copy.UpdatedRowSource = UpdatedRowSource;
			copy.parameterCheck = parameterCheck;
			foreach (SalesforceParameter parameter in Parameters)
				copy.Parameters.Add(((ICloneable)parameter).Clone());
			return copy;
		}
	}

	// The rows of one operation's result set; the columns are the result set's fields.
	public sealed class SalesforceDataReader : DbDataReader
	{
		/// <summary>
		/// Null once closed; IsClosed, FieldCount and RecordsAffected all read that.
		/// </summary>
		private IResultSet result;
		private readonly CommandBehavior behavior;
		private readonly SalesforceConnection connection;
		/// <summary>
		/// Null before the first Read and after Read returns false, so value getters throw then.
		/// </summary>
		private IDataRecord record;

		internal SalesforceDataReader(IResultSet result, CommandBehavior behavior, SalesforceConnection connection)
		{
			this.result = result;
			this.behavior = behavior;
			this.connection = connection;
		}

		private FieldInfo Field(int ordinal)
		{
			return result.FieldsInfo[ordinal];
		}

		private IDataRecord Current
		{
			get
			{
				if (record == null)
					throw new InvalidOperationException("No current row: call Read first.");
				return record;
			}
		}

		public override int FieldCount
		{
			get { return result == null || result.FieldsInfo == null ? 0 : result.FieldsInfo.Count; }
		}

		public override bool HasRows
		{
			get { return result.HasRows; }
		}

		public override bool IsClosed
		{
			get { return result == null; }
		}

		public override int RecordsAffected
		{
			get { return result == null ? -1 : result.RecordsAffected; }
		}

		public override int Depth
		{
			get { return 0; }
		}

		public override bool Read()
		{
			if (result.Read())
			{
				record = result.GetDataRecordImpl();
				return true;
			}
			record = null;
			return false;
		}

		public override bool NextResult()
		{
			return false;
		}

		/// <summary>
		/// A second call returns at once, so the connection is closed at most once, and only under
		/// CommandBehavior.CloseConnection.
		/// </summary>
		public override void Close()
		{
			if (result == null)
				return;
			result.Dispose();
			result = null;
			if ((behavior & CommandBehavior.CloseConnection) != 0 && connection != null)
				connection.Close();
		}

		public override string GetName(int ordinal)
		{
			FieldInfo field = Field(ordinal);
			// The alias wins over the field name when one is given.
			return string.IsNullOrEmpty(field.Alias) ? field.Name : field.Alias;
		}

		/// <summary>
		/// Matches without regard to case against the same names GetName gives, and the first match
		/// wins. An unknown name throws IndexOutOfRangeException.
		/// </summary>
		public override int GetOrdinal(string name)
		{
			for (int i = 0; i < FieldCount; i++)
				if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase))
					return i;
			throw new IndexOutOfRangeException(name);
		}

		public override string GetDataTypeName(int ordinal)
		{
			return Field(ordinal).DbType.ToString();
		}

		public override Type GetFieldType(int ordinal)
		{
			return TypeOf(Field(ordinal).DbType);
		}

		/// <summary>
		/// Anything not listed reads as string. Currency and Decimal both map to decimal; Date,
		/// DateTime and DateTime2 all map to DateTime.
		/// </summary>
		private static Type TypeOf(DbType type)
		{
			switch (type)
			{
				case DbType.Boolean: return typeof(bool);
				case DbType.Int16: return typeof(short);
				case DbType.Int32: return typeof(int);
				case DbType.Int64: return typeof(long);
				case DbType.Double: return typeof(double);
				case DbType.Single: return typeof(float);
				case DbType.Currency:
				case DbType.Decimal: return typeof(decimal);
				case DbType.Date:
				case DbType.DateTime:
				case DbType.DateTime2: return typeof(DateTime);
				case DbType.Time: return typeof(TimeSpan);
				case DbType.Binary: return typeof(byte[]);
				case DbType.Guid: return typeof(Guid);
				default: return typeof(string);
			}
		}

		public override object GetValue(int ordinal)
		{
			return Current.GetValue(ordinal);
		}

		public override int GetValues(object[] values)
		{
			// Fills the smaller of the two counts: an array of 3 for 5 fields gets 3 values and 3
			// is returned.
			int count = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < count; i++)
				values[i] = GetValue(i);
			return count;
		}

		public override bool IsDBNull(int ordinal)
		{
			return Current.IsDBNull(ordinal);
		}

		public override object this[int ordinal]
		{
			get { return GetValue(ordinal); }
		}

		public override object this[string name]
		{
			get { return GetValue(GetOrdinal(name)); }
		}

		/// <summary>
		/// Values go through Convert, so a field can be read as another type than its own. A DBNull
		/// is not turned into a default here.
		/// </summary>
		public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
		public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
		public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
		public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
		public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
		public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
		public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
		/// <summary>
		/// A Guid comes back as is; any other value is parsed from its text.
		/// </summary>
		public override Guid GetGuid(int ordinal) { object v = GetValue(ordinal); return v is Guid ? (Guid)v : new Guid(v.ToString()); }
		public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
		public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
		public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
		public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal)); }

		/// <summary>
		/// A null buffer asks for the full length. Otherwise the count is clamped to what remains
		/// and never drops below 0: 10 bytes read from offset 8 with length 5 copy 2.
		/// </summary>
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
		{
			byte[] data = (byte[])GetValue(ordinal);
			if (buffer == null)
				return data.Length;
			int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			Array.Copy(data, dataOffset, buffer, bufferOffset, count);
			return count;
		}

		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
		{
			string data = GetString(ordinal);
			if (buffer == null)
				return data.Length;
			// Same clamping as GetBytes, over the characters of the string value.
			int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
			data.CopyTo((int)dataOffset, buffer, bufferOffset, count);
			return count;
		}

		public override System.Collections.IEnumerator GetEnumerator()
		{
			return new DbEnumerator(this, (behavior & CommandBehavior.CloseConnection) != 0);
		}

		/// <summary>
		/// ColumnSize is always -1, and catalog and schema are null. A field named Id in any case
		/// is key, unique and not nullable. ProviderType is the SalesforceType as int.
		/// </summary>
		public override DataTable GetSchemaTable()
		{
			DataTable table = new DataTable("SchemaTable");
			table.Columns.Add("ColumnName", typeof(string));
			table.Columns.Add("ColumnOrdinal", typeof(int));
			table.Columns.Add("ColumnSize", typeof(int));
			table.Columns.Add("DataType", typeof(Type));
			table.Columns.Add("BaseTableName", typeof(string));
			table.Columns.Add("BaseColumnName", typeof(string));
			table.Columns.Add("AllowDBNull", typeof(bool));
			table.Columns.Add("IsKey", typeof(bool));
			table.Columns.Add("BaseCatalogName", typeof(string));
			table.Columns.Add("BaseSchemaName", typeof(string));
			table.Columns.Add("IsHidden", typeof(bool));
			table.Columns.Add("IsUnique", typeof(bool));
			table.Columns.Add("IsReadOnly", typeof(bool));
			table.Columns.Add("ProviderType", typeof(int));
			for (int i = 0; i < FieldCount; i++)
			{
				FieldInfo field = Field(i);
				bool isId = string.Equals(field.Name, "Id", StringComparison.OrdinalIgnoreCase);
				table.Rows.Add(GetName(i), i, -1, GetFieldType(i), field.Table, field.Name, !isId, isId, null, null, false, field.IsUnique || isId,
					field.IsReadOnly, (int)NameQuoting.ToSalesforceType(field.DbType));
			}
			return table;
		}
	}
}
