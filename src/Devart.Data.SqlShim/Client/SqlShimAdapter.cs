// Own code: the public data adapter, command builder, connection string builder and bulk loader bases of the
// cloud providers (written from the callers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using Devart.Common;

namespace Devart.Data
{
	public abstract class SqlShimDataAdapter : System.Data.Common.DbDataAdapter
	{
		protected SqlShimDataAdapter()
		{
		}
	}

	// Builds the insert, update and delete commands of a data adapter's table from its select command; the
	// updating table, key fields and updating fields may be given.
	[Flags]
	public enum RefreshRowMode
	{
		None = 0,
		AfterInsert = 1,
		AfterUpdate = 2,
		Both = 3
	}

	public abstract class SqlShimCommandBuilder : System.Data.Common.DbCommandBuilder
	{
		protected string[] updatingFieldsList;
		private string updatingTable = "";
		private string keyFields = "";

		protected SqlShimCommandBuilder()
		{
			QuotePrefix = "\"";
			QuoteSuffix = "\"";
			// Rows are found by their key alone (the service takes no OR of old values).
			ConflictOption = ConflictOption.OverwriteChanges;
		}

		public string UpdatingTable
		{
			get { return updatingTable; }
			// RefreshSchema drops the commands built so far, so the next Get...Command call builds
			// them again for the new table.
			set { updatingTable = value ?? ""; RefreshSchema(); }
		}

		public string KeyFields
		{
			get { return keyFields; }
			set { keyFields = value ?? ""; RefreshSchema(); }
		}

		public virtual string UpdatingFields
		{
			get { return updatingFieldsList == null ? "" : string.Join(";", updatingFieldsList); }
			// A null or empty value means all columns. The getter joins the items with ";".
			set { updatingFieldsList = Utils.IsEmpty(value) ? null : Utils.SplitItems(value, null); RefreshSchema(); }
		}

		protected RefreshRowMode refreshRowMode;
		private string refreshingFields = "";

		public RefreshRowMode RefreshMode
		{
			get { return refreshRowMode; }
			set { refreshRowMode = value; }
		}

		public virtual string RefreshingFields
		{
			get { return refreshingFields; }
			set { refreshingFields = value ?? ""; }
		}

		// Puts the select that reads the row back after an insert or update behind the command, when the refresh
		// mode asks for it.
		protected virtual void AddRefreshSql(IDbCommand command, string[] fields, bool useColumnsForParameterNames, StatementType statementType)
		{
			// Only inserts and updates read the row back. A delete never gets a refresh select.
			bool refresh = statementType == StatementType.Insert ? (refreshRowMode & RefreshRowMode.AfterInsert) != 0
				: statementType == StatementType.Update && (refreshRowMode & RefreshRowMode.AfterUpdate) != 0;
			if (refresh)
				command.CommandText += ";\n" + GetRefreshCommand(fields, useColumnsForParameterNames).CommandText;
		}

		protected virtual void AddRefreshSql(IDbCommand command, bool useColumnsForParameterNames, StatementType statementType)
		{
			AddRefreshSql(command, Utils.IsEmpty(refreshingFields) ? null : Utils.SplitItems(refreshingFields, null), useColumnsForParameterNames, statementType);
		}

		protected virtual void AddRefreshSql(IDbCommand command, StatementType statementType)
		{
			AddRefreshSql(command, false, statementType);
		}

		public static void DeriveParameters(SqlShimCommand command)
		{
			throw new NotSupportedException("Stored procedures of this provider have no parameters to derive.");
		}

		public DbCommand GetInsertCommand(string[] fields, bool useColumnsForParameterNames)
		{
			return Restrict(GetInsertCommand(useColumnsForParameterNames), fields);
		}

		public DbCommand GetUpdateCommand(string[] fields, bool useColumnsForParameterNames)
		{
			return Restrict(GetUpdateCommand(useColumnsForParameterNames), fields);
		}

		public DbCommand GetRefreshCommand()
		{
			return GetRefreshCommand(false);
		}

		public DbCommand GetRefreshCommand(bool useColumnsForParameterNames)
		{
			return GetRefreshCommand(null, useColumnsForParameterNames);
		}

		// A select of the row by its key (the key fields, or Id).
		public DbCommand GetRefreshCommand(string[] fields, bool useColumnsForParameterNames)
		{
			DbCommand select = DataAdapter.SelectCommand;
			// This needs a DataAdapter whose SelectCommand has a connection.
			DbCommand command = select.Connection.CreateCommand();
			string table = TableName();
			// With no KeyFields the row is found by Id alone, and the text compares it with the
			// parameter :Id. Each parameter is named after its key column and takes its value from
			// that column.
			string[] keys = Utils.IsEmpty(keyFields) ? new[] { "Id" } : Utils.SplitItems(keyFields, null);
			string columns = fields == null ? "*" : string.Join(", ", fields.Select(QuoteIdentifier));
			command.CommandText = "SELECT " + columns + " FROM " + QuoteIdentifier(table) + " WHERE " +
				string.Join(" AND ", keys.Select(k => QuoteIdentifier(k) + " = :" + k));
			foreach (string key in keys)
			{
				DbParameter p = command.CreateParameter();
				p.ParameterName = key;
				p.SourceColumn = key;
				command.Parameters.Add(p);
			}
			return command;
		}

		private string TableName()
		{
			// An UpdatingTable set by the caller wins. Otherwise the select's FROM must be a
			// single table, or this throws.
			if (!Utils.IsEmpty(updatingTable))
				return updatingTable;
			var statement = ((SqlShimCommand)DataAdapter.SelectCommand).ParseCommandText() as Devart.Data.Expressions.SqlSelect;
			var from = statement == null ? null : statement.From as Devart.Data.Expressions.SqlTable;
			if (from == null)
				throw new InvalidOperationException("The updating table cannot be found in the select command.");
			return from.Name;
		}

		// The command keeps the given fields only (its text is built again over them).
		private DbCommand Restrict(DbCommand command, string[] fields)
		{
			if (fields == null)
				return command;
			// The base builder builds its commands over the updating fields. The list is swapped
			// and the schema refreshed so the command is built again over the given fields. Both
			// are restored afterwards so later commands use the builder's own fields.
			string[] saved = updatingFieldsList;
			updatingFieldsList = fields;
			try
			{
				RefreshSchema();
				// Which command is rebuilt depends on whether the given command's text starts with
				// INSERT. The rebuilt command always uses column names for its parameters.
				return command.CommandText.StartsWith("INSERT", StringComparison.OrdinalIgnoreCase) ? GetInsertCommand(true) : GetUpdateCommand(true);
			}
			finally
			{
				updatingFieldsList = saved;
				RefreshSchema();
			}
		}

		protected override string GetParameterName(int parameterOrdinal)
		{
			// Ordinal 1 gives the parameter p1, which the SQL text refers to as :p1.
			return "p" + parameterOrdinal;
		}

		protected override string GetParameterName(string parameterName)
		{
			return parameterName;
		}

		protected override string GetParameterPlaceholder(int parameterOrdinal)
		{
			return ":p" + parameterOrdinal;
		}

		/// <summary>
		/// Parameters keep what the base builder gives them; no provider type is set here.
		/// </summary>
		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
		{
		}

		// The builder gives each row its command through the provider adapter's RowUpdating event (set when the
		// adapter is given, taken off when it is given again to be let go).
		protected override void SetRowUpdatingHandler(System.Data.Common.DbDataAdapter adapter)
		{
			// The event is looked up by name because RowUpdating is declared on the provider
			// adapter, not on DbDataAdapter. OnRowUpdating is bound by name, so its name and
			// signature must match the event's handler type.
			System.Reflection.EventInfo rowUpdating = adapter.GetType().GetEvent("RowUpdating");
			Delegate handler = Delegate.CreateDelegate(rowUpdating.EventHandlerType, this, typeof(SqlShimCommandBuilder).GetMethod("OnRowUpdating", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance));
			if (adapter == DataAdapter)
				rowUpdating.RemoveEventHandler(adapter, handler);
			else
				rowUpdating.AddEventHandler(adapter, handler);
		}

		private void OnRowUpdating(object sender, RowUpdatingEventArgs e)
		{
			RowUpdatingHandler(e);
		}

		// The schema of the select gives the key (Id) and the updatable columns (the updating fields when given).
		protected override DataTable GetSchemaTable(DbCommand sourceCommand)
		{
			DataTable schema;
			// The columns added below must not already be in the reader's schema table, or Add
			// throws DuplicateNameException. The reader base here gives only ColumnName,
			// ColumnOrdinal, DataType, AllowDBNull, IsKey and ColumnSize.
			using (DbDataReader reader = sourceCommand.ExecuteReader(CommandBehavior.SchemaOnly))
				schema = reader.GetSchemaTable();
			schema.Columns.Add("BaseTableName", typeof(string));
			schema.Columns.Add("BaseColumnName", typeof(string));
			schema.Columns.Add("IsUnique", typeof(bool));
			schema.Columns.Add("IsReadOnly", typeof(bool));
			schema.Columns.Add("IsRowVersion", typeof(bool));
			schema.Columns.Add("IsExpression", typeof(bool));
			schema.Columns.Add("IsAutoIncrement", typeof(bool));
			schema.Columns.Add("IsLong", typeof(bool));
			schema.Columns.Add("IsHidden", typeof(bool));
			string table = TableName();
			string[] keys = Utils.IsEmpty(keyFields) ? new[] { "Id" } : Utils.SplitItems(keyFields, null);
			foreach (DataRow row in schema.Rows)
			{
				string name = (string)row["ColumnName"];
				// Key names match case-insensitively. SyncToken below matches only with that exact
				// spelling.
				bool key = keys.Contains(name, StringComparer.OrdinalIgnoreCase);
				row["BaseTableName"] = table;
				row["BaseColumnName"] = name;
				row["IsKey"] = key;
				row["AllowDBNull"] = !key;
				row["IsUnique"] = key;
				// Read-only columns get no value in generated inserts and updates. That covers the
				// key, SyncToken and any column left out of the updating fields.
				row["IsReadOnly"] = key || name == "SyncToken" || (updatingFieldsList != null && !updatingFieldsList.Contains(name, StringComparer.OrdinalIgnoreCase));
				row["IsRowVersion"] = false;
				row["IsExpression"] = false;
				// The key is flagged auto-increment as well, so the generated insert does not
				// write it.
				row["IsAutoIncrement"] = key;
				row["IsLong"] = false;
				row["IsHidden"] = false;
			}
			return schema;
		}
	}

	// A connection string builder whose keywords have fixed indexes; the common ones come first.
	public abstract class SqlShimConnectionStringBuilder : Devart.Common.DbConnectionStringBuilder
	{
		private string proxyHost = "";
		/// <summary>
		/// These defaults must stay equal to the ones Reset restores.
		/// </summary>
		private int proxyPort = 3128;
		private string proxyUser = "";
		private string proxyPassword = "";
		private int connectionTimeout = 15;
		private bool persistSecurityInfo;

		protected SqlShimConnectionStringBuilder(string[] validKeywords, Hashtable keywords)
			: base(validKeywords, keywords)
		{
		}

		/// <summary>
		/// The common keywords take indexes 0 to 5, so a provider's own keywords start at 6. Each
		/// alias points at the same index as the name in names, and that name is the one written to
		/// the connection string.
		/// </summary>
		internal static void AddCommonKeywords(string[] names, Hashtable indexes)
		{
			names[0] = "Proxy Host";
			names[1] = "Proxy Port";
			names[2] = "Proxy User";
			names[3] = "Proxy Password";
			names[4] = "Connection Timeout";
			names[5] = "Persist Security Info";
			indexes.Add("Proxy Host", 0);
			indexes.Add("ProxyHost", 0);
			indexes.Add("Proxy Port", 1);
			indexes.Add("ProxyPort", 1);
			indexes.Add("Proxy User", 2);
			indexes.Add("ProxyUser", 2);
			indexes.Add("Proxy Password", 3);
			indexes.Add("ProxyPassword", 3);
			indexes.Add("Connection Timeout", 4);
			indexes.Add("Connect Timeout", 4);
			indexes.Add("Persist Security Info", 5);
		}

		[Category("Proxy")]
		[DisplayName("Proxy Host")]
		public string ProxyHost
		{
			get { return proxyHost; }
			// The string entry is written first, under the canonical name. The field keeps the
			// value the getter returns.
			set { SetValue("Proxy Host", value); proxyHost = value; }
		}

		[Category("Proxy")]
		[DisplayName("Proxy Port")]
		public int ProxyPort
		{
			get { return proxyPort; }
			set { SetValue("Proxy Port", value); proxyPort = value; }
		}

		[Category("Proxy")]
		[DisplayName("Proxy User")]
		public string ProxyUser
		{
			get { return proxyUser; }
			set { SetValue("Proxy User", value); proxyUser = value; }
		}

		[Category("Proxy")]
		[DisplayName("Proxy Password")]
		[PasswordPropertyText(true)]
		public string ProxyPassword
		{
			get { return proxyPassword; }
			set { SetValue("Proxy Password", value); proxyPassword = value; }
		}

		[Category("Connection")]
		[DisplayName("Connection Timeout")]
		public int ConnectionTimeout
		{
			get { return connectionTimeout; }
			set { SetValue("Connection Timeout", value); connectionTimeout = value; }
		}

		[Category("Security")]
		[DisplayName("Persist Security Info")]
		public bool PersistSecurityInfo
		{
			get { return persistSecurityInfo; }
			set { SetValue("Persist Security Info", value); persistSecurityInfo = value; }
		}

		protected override object GetAt(int index)
		{
			switch (index)
			{
				case 0: return ProxyHost;
				case 1: return ProxyPort;
				case 2: return ProxyUser;
				case 3: return ProxyPassword;
				case 4: return ConnectionTimeout;
				case 5: return PersistSecurityInfo;
			}
			return base.GetAt(index);
		}

		/// <summary>
		/// This is reached through the keyword indexer, and the setters below then write the
		/// canonical entry. A value that does not convert, such as "abc" for Proxy Port, throws
		/// from Convert.
		/// </summary>
		protected override void SetAt(int index, string keyword, object value)
		{
			switch (index)
			{
				case 0: ProxyHost = Convert.ToString(value); return;
				case 1: ProxyPort = Convert.ToInt32(value); return;
				case 2: ProxyUser = Convert.ToString(value); return;
				case 3: ProxyPassword = Convert.ToString(value); return;
				case 4: ConnectionTimeout = Convert.ToInt32(value); return;
				case 5: PersistSecurityInfo = Utils.ObjectToBoolean(value); return;
			}
			base.SetAt(index, keyword, value);
		}

		/// <summary>
		/// Only the field is reset here. Callers remove the string entry themselves.
		/// </summary>
		protected override void Reset(int index)
		{
			switch (index)
			{
				case 0: proxyHost = ""; return;
				case 1: proxyPort = 3128; return;
				case 2: proxyUser = ""; return;
				case 3: proxyPassword = ""; return;
				case 4: connectionTimeout = 15; return;
				case 5: persistSecurityInfo = false; return;
			}
			base.Reset(index);
		}
	}

	public enum LoaderMode
	{
		Create,
		Update,
		Delete,
		// Rows of a load sent in one transaction.
		InsertTransactional,
		// The names 066's loader gives the modes.
		lmInsert = Create,
		lmUpdate = Update,
		lmDelete = Delete,
		lmInsertTransactional = InsertTransactional
	}

	public sealed class DbLoaderColumn
	{
		public DbLoaderColumn(string name)
		{
			Name = name;
		}

		public string Name { get; set; }
	}

	public sealed class LoaderResult
	{
		public string Id { get; set; }
		public bool Success { get; set; }
		public string ErrorText { get; set; }
	}

	public sealed class SqlShimLoaderException : Exception
	{
		public SqlShimLoaderException(int succeeded, LoaderResult[] errors)
			: base(string.Format("{0} row(s) loaded, {1} failed: {2}", succeeded, errors.Length, errors.Length > 0 ? errors[0].ErrorText : ""))
		{
			Succeeded = succeeded;
			Errors = errors;
		}

		public int Succeeded { get; private set; }
		public LoaderResult[] Errors { get; private set; }
	}

	// Loads rows into a table of the service in batches: Open, SetValue for the columns of a row, NextRow, Close.
	public abstract class SqlShimLoader : Component
	{
		private SqlShimConnection connection;
		private string tableName;
		private readonly List<DbLoaderColumn> columns = new List<DbLoaderColumn>();
		internal EntityDefinition table;
		protected bool isOpened;
		protected bool propertiesChanged;
		internal List<LoaderResult> errorString;

		protected SqlShimLoader(string tableName, SqlShimConnection connection)
		{
			this.tableName = tableName;
			this.connection = connection;
			// Rows are sent 25 at a time unless BatchSize is changed.
			BatchSize = 25;
		}

		public SqlShimConnection Connection
		{
			get { return connection; }
			set { connection = value; }
		}

		public string TableName
		{
			get { return tableName; }
			set { tableName = value; }
		}

		public int BatchSize { get; set; }

		public LoaderMode Mode { get; set; }

		public List<DbLoaderColumn> Columns { get { return columns; } }

		// A change of the connection or table ends an open load and forgets the columns of the old table.
		protected void DestroyConnection(string property)
		{
			if (isOpened)
				Close();
			columns.Clear();
		}

		protected void StopInitComponent(string property)
		{
			DestroyConnection(property);
		}

		internal void InitSchema(EntityDefinition table, LoaderMode mode)
		{
			this.table = table;
		}

		// All columns of the table that a load may set.
		protected void CreateColumns()
		{
			// A Create load takes every column that is not read-only. The other modes take the key
			// and updatable columns. Columns are appended to those already listed.
			foreach (FieldBase column in table.Columns)
				if (Mode == LoaderMode.Create ? !column.ReadOnly : (column.IsKey || column.Updatable))
					columns.Add(new DbLoaderColumn(column.Name));
		}

		protected void InitColumns()
		{
			foreach (DbLoaderColumn column in columns)
				table.GetColumn(column.Name);
		}

		protected void CheckOpen()
		{
			if (!isOpened)
				throw new InvalidOperationException("Loader is not opened.");
		}

		protected void CheckTableName()
		{
			if (Utils.IsEmpty(tableName))
				throw new InvalidOperationException("TableName property is not set.");
		}

		protected void CheckConnection()
		{
			if (connection == null || connection.State != ConnectionState.Open)
				throw new InvalidOperationException("Connection must be opened.");
		}

		public abstract void Open();
		public abstract void SetValue(int i, object value);
		public abstract void NextRow();
		public virtual void Close()
		{
			// A plain Close sends the buffered rows before ending the load.
			Close(true);
		}

		// Ends the load; with sendData the rows still buffered are sent first (a loader that buffers overrides it).
		public virtual void Close(bool sendData)
		{
			isOpened = false;
		}

		public void SetValue(string name, object value)
		{
			// Names match case-insensitively, and the first match wins. An unknown name throws
			// ArgumentException.
			int index = columns.FindIndex(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
			if (index < 0)
				throw new ArgumentException(string.Format("Column '{0}' is not found.", name));
			SetValue(index, value);
		}

		protected override void Dispose(bool disposing)
		{
			// Disposing a loader that is still open closes it as Close() does, so buffered rows
			// are sent.
			if (disposing && isOpened)
				Close();
			base.Dispose(disposing);
		}
	}

	internal static class SqlShimUtils
	{
		// The largest precision and scale of a decimal column.
		internal static int GetMaxDecimalPrecision() { return 38; }
		internal static int GetMaxDecimalScale() { return 28; }

		internal static ColumnCollection ToSelectColumns(IEnumerable<FieldBase> columns)
		{
			ColumnCollection result = new ColumnCollection();
			foreach (FieldBase column in columns)
				result.Add(new SelectItem(column));
			result.Commit();
			return result;
		}

		internal static string QuoteIfNeed(string name)
		{
			// A name containing anything other than letters, digits or '_' is wrapped in double
			// quotes. "Order Date" is quoted, while "Order_1" is returned as is. Null and empty
			// names are returned unchanged.
			if (string.IsNullOrEmpty(name))
				return name;
			foreach (char c in name)
				if (!char.IsLetterOrDigit(c) && c != '_')
					return "\"" + name + "\"";
			return name;
		}
	}
}

namespace Devart.Data.SqlShim
{
	internal static class Namespace
	{
	}
}

namespace Devart.Common
{
	// A connection string builder whose keywords have fixed indexes (the provider's GetAt/SetAt/Reset read, write
	// and clear the value at an index).
	public abstract class DbConnectionStringBuilder : System.Data.Common.DbConnectionStringBuilder
	{
		private readonly string[] validKeywords;
		private readonly Hashtable keywords;
		private bool setting;

		protected DbConnectionStringBuilder(string[] validKeywords, Hashtable keywords)
		{
			this.validKeywords = validKeywords;
			this.keywords = keywords;
		}

		private int IndexOf(string keyword)
		{
			object index = keywords[keyword];
			// An unknown keyword throws here, so the indexer, Remove and SetValue all reject it.
			if (index == null)
				throw new ArgumentException(string.Format("Keyword not supported: '{0}'.", keyword));
			return (int)index;
		}

		public override object this[string keyword]
		{
			get { return GetAt(IndexOf(keyword)); }
			set
			{
				int index = IndexOf(keyword);
				// Assigning null clears the value and removes its entry from the string.
				if (value == null)
				{
					Reset(index);
					base.Remove(validKeywords[index]);
				}
				else
					SetAt(index, keyword, value);
			}
		}

		public override bool Remove(string keyword)
		{
			int index = IndexOf(keyword);
			Reset(index);
			// Removal goes by the canonical name, so an alias removes the same entry.
			return base.Remove(validKeywords[index]);
		}

		public override void Clear()
		{
			base.Clear();
			// Slots with no name are skipped, so only known indexes are reset.
			for (int i = 0; i < validKeywords.Length; i++)
				if (validKeywords[i] != null)
					Reset(i);
		}

		// Stores the value under the keyword's canonical name in the connection string.
		protected void SetValue(string keyword, object value)
		{
			// A write that comes back here while a value is being stored is dropped, so storing
			// cannot recurse.
			if (setting)
				return;
			setting = true;
			try
			{
				// Aliases share one entry, so "ProxyHost" and "Proxy Host" set the same value.
				base[validKeywords[IndexOf(keyword)]] = value;
			}
			finally
			{
				setting = false;
			}
		}

		protected virtual object GetAt(int index)
		{
			throw new ArgumentException(string.Format("Keyword index {0} is not supported.", index));
		}

		protected virtual void SetAt(int index, string keyword, object value)
		{
			throw new ArgumentException(string.Format("Keyword not supported: '{0}'.", keyword));
		}

		protected virtual void Reset(int index)
		{
		}

		public virtual bool EquivalentTo(DbConnectionStringBuilder connectionStringBuilder, bool loginOnly)
		{
			return EquivalentTo(connectionStringBuilder);
		}
	}
}

namespace Devart.Data.Common
{
	internal static class Namespace
	{
	}
}
