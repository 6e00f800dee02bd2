using System;

using System.Runtime.CompilerServices;

using System.Data;
using System.Data.Common;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security;

using System.Transactions;

using System.Xml.Serialization;
using System.Xml.Schema;

#region Devart
namespace Devart.Data.PostgreSql {
	public partial class PgSqlTransaction : global::Devart.Common.TransactionBase {
		/// <summary>
		/// Delegates with IsolationLevel.Unspecified, which matches no case in the switch below, so
		/// the server receives a bare BEGIN and uses its own default isolation.
		/// </summary>
		internal PgSqlTransaction(PgSqlConnection connection)
			: this(connection, System.Data.IsolationLevel.Unspecified) {
		}

		/// <summary>
		/// Starts the server-side transaction as soon as the object is built, so an instance exists
		/// only after BEGIN has run on this connection.
		/// </summary>
		internal PgSqlTransaction(PgSqlConnection connection, System.Data.IsolationLevel isolationLevel) {
			this.connection = connection;
			this.isolationLevel = isolationLevel;
			
			// The check comes before any SQL is sent, so a connection enlisted in a distributed
			// transaction never gets a nested local BEGIN.
			if (connection.GetPhysicalConnection().GetDistributedTransaction() != null) {
				throw new System.InvalidOperationException("Local transaction can not be started while in a distributed transaction.");
			}
			using (PgSqlCommand local = new PgSqlCommand(null, connection)) {
				string commandText = "BEGIN";
				// Each level maps to one SQL clause, and Snapshot shares the SERIALIZABLE text.
				// For example, Snapshot yields "BEGIN TRANSACTION ISOLATION LEVEL SERIALIZABLE".
				// Unspecified, Chaos and any other value add nothing and send plain "BEGIN".
				switch (isolationLevel) {
					case System.Data.IsolationLevel.ReadCommitted: {
						commandText += " TRANSACTION ISOLATION LEVEL READ COMMITTED";
						break;
					}

					case System.Data.IsolationLevel.Serializable:
					case System.Data.IsolationLevel.Snapshot: {
						commandText += " TRANSACTION ISOLATION LEVEL SERIALIZABLE";
						break;
					}

					case System.Data.IsolationLevel.RepeatableRead: {
						commandText += " TRANSACTION ISOLATION LEVEL REPEATABLE READ";
						break;
					}

					case System.Data.IsolationLevel.ReadUncommitted: {
						commandText += " TRANSACTION ISOLATION LEVEL READ UNCOMMITTED";
						break;
					}
				}
				local.CommandText = commandText;
				local.ExecuteNonQuery();
			}
			// These two steps run only after BEGIN succeeds. If ExecuteNonQuery throws, the
			// connection is never bound to this transaction and isActive stays false.
			this.isActive = true;
			connection.SetTransaction(this);
		}

		protected override void Dispose(bool disposing) {
			// isCompleted makes disposal run only once. A transaction still open here is rolled back
			// through the same ExecuteRollback() call that Rollback uses.
			if (disposing && !this.isCompleted) {
				// Unbinding first means the connection no longer reports this transaction, even if
				// ExecuteRollback then throws.
				if (this.PgConnection != null) {
					this.PgConnection.SetTransaction(null);
					if (this.isActive) {
						this.TraceBefore(global::Devart.Common.TransactionEvent.Rollback, this.connection);
						this.PgConnection.ExecuteRollback();
						this.TraceAfter(global::Devart.Common.TransactionEvent.Rollback, this.connection);
					}
				}
				this.isCompleted = true;
				this.connection = null;
			}
		}

		/// <summary>
		/// isActive is cleared before Dispose(true), so disposal only unbinds the connection and
		/// marks completion without issuing a rollback. Afterwards, connection is null and
		/// CheckNotCompleted rejects further calls.
		/// </summary>
		public override void Commit() {
			this.CheckNotCompleted();
			global::Devart.Common.CommonUtils.CheckConnectionOpen(this.connection);
			this.TraceBefore(global::Devart.Common.TransactionEvent.Commit, this.connection);
			this.connection.ExecuteCommit();
			this.TraceAfter(global::Devart.Common.TransactionEvent.Commit, this.connection);
			this.isActive = false;
			this.Dispose(true);
		}

		/// <summary>
		/// Mirrors Commit. Clearing isActive stops Dispose from sending a second rollback.
		/// </summary>
		public override void Rollback() {
			this.CheckNotCompleted();
			global::Devart.Common.CommonUtils.CheckConnectionOpen(this.connection);
			this.TraceBefore(global::Devart.Common.TransactionEvent.Rollback, this.connection);
			this.connection.ExecuteRollback();
			this.TraceAfter(global::Devart.Common.TransactionEvent.Rollback, this.connection);
			this.isActive = false;
			this.Dispose(true);
		}

		/// <summary>
		/// The name goes through PgSqlUtils.QuoteIfNeed before it is joined into the SQL text. The
		/// command's CommandTimeout is set to 0, as in the other two savepoint methods.
		/// </summary>
		public void Savepoint(string name) {
			this.CheckNotCompleted();
			global::Devart.Common.CommonUtils.CheckConnectionOpen(this.connection);
			new PgSqlCommand("SAVEPOINT " + PgSqlUtils.QuoteIfNeed(name), connection) {
				CommandTimeout = 0
			}.ExecuteNonQuery();
		}

		/// <summary>
		/// Only the work done after the savepoint is undone. isActive and the connection binding
		/// are untouched, so the transaction remains open for Commit or Rollback.
		/// </summary>
		public void RollbackToSavepoint(string name) {
			this.CheckNotCompleted();
			global::Devart.Common.CommonUtils.CheckConnectionOpen(this.connection);
			new PgSqlCommand("ROLLBACK TO SAVEPOINT " + PgSqlUtils.QuoteIfNeed(name), connection) {
				CommandTimeout = 0
			}.ExecuteNonQuery();
		}

		/// <summary>
		/// Like the other savepoint calls, this leaves the transaction active and does not change
		/// isCompleted.
		/// </summary>
		public void ReleaseSavepoint(string name) {
			this.CheckNotCompleted();
			global::Devart.Common.CommonUtils.CheckConnectionOpen(this.connection);
			new PgSqlCommand("RELEASE SAVEPOINT " + PgSqlUtils.QuoteIfNeed(name), connection) {
				CommandTimeout = 0
			}.ExecuteNonQuery();
		}

		/// <summary>
		/// Returns null once Commit, Rollback or Dispose has run, because Dispose clears the field.
		/// </summary>
		protected override DbConnection Connection {
			get {
				return this.connection;
			}
		}

		public override System.Data.IsolationLevel IsolationLevel {
			get {
				return this.isolationLevel;
			}
		}

		public PgSqlConnection PgConnection {
			get {
				return this.connection;
			}
		}
	}

	internal partial class PgSqlConnectionFactory : global::Devart.Common.ConnectionFactoryBase {
		/// <summary>
		/// The constructor is private. The static constructor creates the only instance and stores
		/// it in instance.
		/// </summary>
		private PgSqlConnectionFactory() {
		}

		/// <summary>
		/// The finalizer runs the same Dispose(true) path as explicit disposal.
		/// </summary>
		~PgSqlConnectionFactory() {
			this.Dispose(true);
		}
		
		/// <summary>
		/// The previous options are ignored, so every call parses the connection string anew.
		/// </summary>
		protected override global::Devart.Common.ConnectionOptions CreateOptions(string connectionString, global::Devart.Common.ConnectionOptions previous) {
			return new PgSqlConnectionOptions(connectionString);
		}

		/// <summary>
		/// Returns tunnel details only when the options request SSH. Callers get null for direct
		/// connections.
		/// </summary>
		protected override global::Devart.Common.ConnectionInfo CreateConnectionInfo(global::Devart.Common.ConnectionOptions connectionOptions) {
			PgSqlConnectionOptions options = (PgSqlConnectionOptions) connectionOptions;
			if (options.UsesSsh()) {
				return new global::Devart.Common.ConnectionInfo(false, options.GetSshHost(), options.GetSshPort(), options.GetSshUser(), options.GetSshPassword(), false, true);
			}
			return null;
		}

		public override System.Data.Common.DbProviderFactory ProviderFactory {
			get {
				return PgSqlFactoryHolder.Factory;
			}
		}

		protected override global::Devart.Common.CommandBuilder CreateAdapter(global::Devart.Common.ConnectionContext context) {
			return new PgSqlCommandBuilder(context.GetOwnerConnection(), context.GetQuoteIdentifiers());
		}

		/// <summary>
		/// Because the owner is cast with "as", an owner that is not a PgSqlConnection reaches the
		/// physical connection as null.
		/// </summary>
		protected override global::Devart.Common.ConnectionContext CreateConnection(global::Devart.Common.ConnectionOptions options, object poolGroup, global::Devart.Common.IConnectionOwner owner) {
			return new PgSqlPhysicalConnection((PgSqlConnectionOptions) options, owner as PgSqlConnection);
		}

		internal override global::Devart.Common.ProviderTracer Tracer {
			get {
				return TraceRegistry.GetTracer();
			}
		}

		/// <summary>
		/// A context that is not a PgSqlPhysicalConnection makes this cast throw
		/// InvalidCastException.
		/// </summary>
		protected internal override bool IsConnected(global::Devart.Common.ConnectionContext context) {
			return ((PgSqlPhysicalConnection) context).IsOpen();
		}

		/// <summary>
		/// Runs once per application domain before first use, so instance holds a single factory.
		/// </summary>
		static PgSqlConnectionFactory() {
			PgSqlConnectionFactory.instance = new PgSqlConnectionFactory();
		}
	}
}
#endregion
