// Own code: how a SalesforceConnection reaches Salesforce, written from SalesforceConnection and its users: the
// driver (the connection's factory) parses the connection string into ConnectionSettings and opens a
// SalesforceInternalConnection, the session (SalesforceConnection2) that logs in and makes the SOAP, REST and
// Bulk calls.
using System;
using System.Data;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.Salesforce
{
	public partial class SalesforceConnection
	{
		// When set, a failed open leaves the connection closed instead of throwing (the designers' previews).
		internal bool LocalFailover { get; set; }

		// The open that lies behind Open's licence check (the tests start here).
		internal void OpenInternal()
		{
			base.Open();
		}

		internal override ConnectionFactoryBase ConnectionFactory
		{
			get { return SalesforceDriver.SingletonInstance; }
		}

		protected override DbCommand CreateDbCommand()
		{
			return new SalesforceCommand(string.Empty, this);
		}

		private static readonly SalesforceMetaDataFactory metaDataFactory = new SalesforceMetaDataFactory(typeof(SalesforceConnection).Assembly.Location, typeof(SalesforceConnection).Assembly.FullName);

		// The schema collections (Tables, Columns, ...) come from the open session's metadata provider.
		public override DataTable GetSchema()
		{
			return GetSchema(null, null);
		}

		public override DataTable GetSchema(string collectionName)
		{
			return GetSchema(collectionName, null);
		}

		public override DataTable GetSchema(string collectionName, string[] restrictionValues)
		{
			return metaDataFactory.GetSchema(this, GetInnerConnection(), collectionName, restrictionValues);
		}

		// Salesforce calls commit each one by itself: a transaction only marks the bounds of a unit of work (the
		// Entity Framework's SaveChanges asks for one); commit has nothing left to do, rollback can't undo.
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return new SalesforceTransaction(this, isolationLevel);
		}
	}

	internal sealed class SalesforceTransaction : DbTransaction
	{
		private readonly SalesforceConnection connection;
		private readonly IsolationLevel isolationLevel;

		internal SalesforceTransaction(SalesforceConnection connection, IsolationLevel isolationLevel)
		{
			this.connection = connection;
			this.isolationLevel = isolationLevel;
		}

		protected override DbConnection DbConnection { get { return connection; } }
		public override IsolationLevel IsolationLevel { get { return isolationLevel; } }

		public override void Commit()
		{
		}

		public override void Rollback()
		{
			throw new NotSupportedException("Salesforce does not support transactions: the changes already sent stay.");
		}
	}

	internal sealed class SalesforceDriver : ConnectionFactoryBase
	{
		internal static readonly SalesforceDriver SingletonInstance = new SalesforceDriver();

		private readonly ProviderTracer tracer = new ProviderTracer("Salesforce");

		protected override ConnectionOptions CreateOptions(string connectionString, ConnectionOptions previous)
		{
			return new ConnectionSettings(connectionString);
		}

		// Salesforce is reached over HTTPS (or a web proxy), never through an SSH tunnel.
		protected override ConnectionInfo CreateConnectionInfo(ConnectionOptions connectionOptions)
		{
			return null;
		}

		public override DbProviderFactory ProviderFactory
		{
			get { return SalesforceProviderFactory.Instance; }
		}

		protected override CommandBuilder CreateAdapter(ConnectionContext context)
		{
			return new SalesforceCommandBuilder();
		}

		protected override ConnectionContext CreateConnection(ConnectionOptions options, object poolGroup, IConnectionOwner owner)
		{
			return new SalesforceContext((ConnectionSettings)options, owner);
		}

		internal override ProviderTracer Tracer
		{
			get { return tracer; }
		}

		protected internal override bool IsConnected(ConnectionContext context)
		{
			return context.Inner.State == ConnectionState.Open;
		}

		// Sessions are not pooled: each open connection logs in and each close logs out, so there is no pool to clear.
		internal void ClearAllPools(bool forced)
		{
		}

		internal void ClearPool(SalesforceConnection connection)
		{
		}

		private sealed class SalesforceContext : ConnectionContext
		{
			private readonly SalesforceInternalConnection inner;

			internal SalesforceContext(ConnectionSettings settings, IConnectionOwner owner)
				: base(settings, owner)
			{
				inner = new SalesforceInternalConnection(settings);
			}

			internal override DbConnection Inner
			{
				get { return inner; }
			}

			internal override void Open()
			{
				inner.Open();
			}
		}
	}

	// One logged-in session under a SalesforceConnection.
	internal sealed class SalesforceInternalConnection : DbConnectionInternal
	{
		private readonly ConnectionSettings settings;
		private SalesforceConnection2 session;

		internal SalesforceInternalConnection(ConnectionSettings settings)
		{
			this.settings = settings;
		}

		internal BulkApi GetApi()
		{
			if (session == null)
				throw new InvalidOperationException("The connection is not open.");
			return session;
		}

		internal IService GetService()
		{
			return GetApi();
		}

		internal BulkApi GetBulkApi()
		{
			return GetApi();
		}

		// The header options of the session's calls; a change reaches an open session at once.
		internal HeaderOptions HeaderOptions
		{
			get { return settings.HeaderOptions; }
			set
			{
				if (session != null)
					session.ApplyHeaderOptions(value);
			}
		}

		// The API version as the metadata factory reports it: two-digit parts.
		internal string ServerVersionNormalized
		{
			get { return "59.00"; }
		}

		public override void Open()
		{
			if (session != null)
				return;
			SalesforceConnection2 opening = new SalesforceConnection2(settings);
			opening.ApplyHeaderOptions(settings.HeaderOptions);
			opening.Login();
			session = opening;
		}

		public override void Close()
		{
			if (session == null)
				return;
			SalesforceMonitor.NotifyDisconnect(MonitorTracePoint.BeforeEvent, this);
			try
			{
				session.Logout();
			}
			finally
			{
				session = null;
			}
			SalesforceMonitor.NotifyDisconnect(MonitorTracePoint.AfterEvent, this);
		}

		public override ConnectionState State
		{
			get { return session != null ? ConnectionState.Open : ConnectionState.Closed; }
		}

		public override string ConnectionString
		{
			get { return settings.ConnectionString; }
			set { throw new InvalidOperationException("The connection string is set on the SalesforceConnection."); }
		}

		public override string Database
		{
			get { return string.Empty; }
		}

		public override string DataSource
		{
			get { return settings.Host; }
		}

		// The version of the Salesforce API the session speaks.
		public override string ServerVersion
		{
			get { return "59.0"; }
		}

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException("Salesforce has no databases to change to.");
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			throw new NotSupportedException("Salesforce does not support transactions.");
		}

		// Statements run through SalesforceCommand, which hands them to the session's operations.
		protected override DbCommand CreateDbCommand()
		{
			throw new NotSupportedException("Statements run through SalesforceCommand.");
		}
	}
}
