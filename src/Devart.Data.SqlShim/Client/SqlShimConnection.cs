// Own code: the public ADO.NET connection base of the cloud providers (QuickBooks, Sugar): it parses the connection
// string through the provider, opens the provider's REST connection and hands out commands (written from callers).
using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data
{
	public abstract class SqlShimConnection : DbConnection
	{
		private readonly Provider provider;
		private string connectionString = "";
		private InternalConnection inner;

		internal SqlShimConnection(Provider provider)
		{
			this.provider = provider;
		}

		internal SqlShimConnection(SqlShimConnection source)
			: this(source.provider)
		{
			connectionString = source.connectionString;
		}

		internal Provider Provider
		{
			get { return provider; }
		}

		[DefaultValue("")]
		public override string ConnectionString
		{
			get { return connectionString; }
			set { connectionString = value ?? ""; }
		}

		public override string Database
		{
			get { return ""; }
		}

		public override string DataSource
		{
			get { return ""; }
		}

		public override string ServerVersion
		{
			get { return ""; }
		}

		public override ConnectionState State
		{
			get { return inner != null ? ConnectionState.Open : ConnectionState.Closed; }
		}

		// The open connection, which makes the executors of the statements a loader sends.
		internal InternalConnection ProviderFactory
		{
			get { return GetInternalConnection(); }
		}

		internal InternalConnection GetInternalConnection()
		{
			if (inner == null)
				throw new InvalidOperationException("Connection must be opened.");
			return inner;
		}

		public override void Open()
		{
			OpenInternal();
		}

		// The opening itself, after a provider's licence check.
		internal void OpenInternal()
		{
			if (inner != null)
				return;
			ProviderConnection options = (ProviderConnection)provider.CreateConnectionOptions(connectionString);
			ConnectionBase connection = (ConnectionBase)provider.CreateSchemaProvider(options);
			connection.Open();
			inner = new InternalConnection(connection);
			OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
		}

		public override void Close()
		{
			if (inner == null)
				return;
			InternalConnection closing = inner;
			inner = null;
			closing.GetProviderConnection().Close();
			OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			throw new NotSupportedException("Transactions are not supported by this provider.");
		}

		protected override DbCommand CreateDbCommand()
		{
			DbCommand command = DbProviderFactory.CreateCommand();
			command.Connection = this;
			return command;
		}

		// The "Tables" collection: the names (column Name) of the service's tables, from INFORMATION_SCHEMA.TABLES.
		public override DataTable GetSchema(string collectionName)
		{
			if (!string.Equals(collectionName, "Tables", StringComparison.OrdinalIgnoreCase))
				return base.GetSchema(collectionName);
			DataTable tables = new DataTable("Tables");
			tables.Columns.Add("Name", typeof(string));
			using (DbCommand command = CreateDbCommand())
			{
				command.CommandText = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES ORDER BY TABLE_NAME";
				using (DbDataReader reader = command.ExecuteReader())
					while (reader.Read())
						tables.Rows.Add(reader.GetString(0));
			}
			return tables;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Close();
			base.Dispose(disposing);
		}
	}

	// The open state of a SqlShimConnection: the provider's REST connection.
	internal sealed class InternalConnection
	{
		private readonly ConnectionBase connection;

		internal InternalConnection(ConnectionBase connection)
		{
			this.connection = connection;
		}

		internal ConnectionBase GetProviderConnection()
		{
			return connection;
		}

		internal ConnectionBase CreateSqlExecutor()
		{
			return connection;
		}
	}
}
