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
		internal PgSqlTransaction(PgSqlConnection connection)
			: this(connection, System.Data.IsolationLevel.Unspecified) {
		}

		internal PgSqlTransaction(PgSqlConnection connection, System.Data.IsolationLevel isolationLevel) {
			this.alw = connection;
			this.alx = isolationLevel;
			
			// This check runs before BEGIN is sent, so a refused transaction never opens one on
			// the server.
			if (connection.p().bt() != null) {
				throw new System.InvalidOperationException("Local transaction can not be started while in a distributed transaction.");
			}
			using (PgSqlCommand local = new PgSqlCommand(null, connection)) {
				string commandText = "BEGIN";
				// Snapshot is sent as SERIALIZABLE. Unspecified and any level not listed send a
				// bare BEGIN, so the server's default isolation applies.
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
			// This is set only after BEGIN has succeeded. Dispose reads it to decide whether a
			// rollback is still owed.
			this.aly = true;
			connection.a(this);
		}

		protected override void Dispose(bool disposing) {
			// aqp makes disposal run only once. A transaction still open here is rolled back
			// through the same v() call that Rollback uses.
			if (disposing && !this.aqp) {
				if (this.PgConnection != null) {
					this.PgConnection.a(null);
					if (this.aly) {
						this.a(global::Devart.Common.bv.c, this.alw);
						this.PgConnection.v();
						this.b(global::Devart.Common.bv.c, this.alw);
					}
				}
				this.aqp = true;
				this.alw = null;
			}
		}

		public override void Commit() {
			this.d();
			global::Devart.Common.CommonUtils.a(this.alw);
			this.a(global::Devart.Common.bv.b, this.alw);
			this.alw.u();
			this.b(global::Devart.Common.bv.b, this.alw);
			// This is cleared before Dispose so that disposing after a commit does not also roll
			// back.
			this.aly = false;
			this.Dispose(true);
		}

		public override void Rollback() {
			this.d();
			global::Devart.Common.CommonUtils.a(this.alw);
			this.a(global::Devart.Common.bv.c, this.alw);
			this.alw.v();
			this.b(global::Devart.Common.bv.c, this.alw);
			// This is cleared before Dispose so the rollback is not issued a second time.
			this.aly = false;
			this.Dispose(true);
		}

		public void Savepoint(string name) {
			this.d();
			global::Devart.Common.CommonUtils.a(this.alw);
			// The name goes through QuoteIfNeed before it is joined into the SQL text.
			new PgSqlCommand("SAVEPOINT " + PgSqlUtils.QuoteIfNeed(name), alw) {
				CommandTimeout = 0
			}.ExecuteNonQuery();
		}

		public void RollbackToSavepoint(string name) {
			this.d();
			global::Devart.Common.CommonUtils.a(this.alw);
			new PgSqlCommand("ROLLBACK TO SAVEPOINT " + PgSqlUtils.QuoteIfNeed(name), alw) {
				CommandTimeout = 0
			}.ExecuteNonQuery();
		}

		public void ReleaseSavepoint(string name) {
			this.d();
			global::Devart.Common.CommonUtils.a(this.alw);
			new PgSqlCommand("RELEASE SAVEPOINT " + PgSqlUtils.QuoteIfNeed(name), alw) {
				CommandTimeout = 0
			}.ExecuteNonQuery();
		}

		protected override DbConnection Connection {
			get {
				return this.alw;
			}
		}

		public override System.Data.IsolationLevel IsolationLevel {
			get {
				return this.alx;
			}
		}

		public PgSqlConnection PgConnection {
			get {
				return this.alw;
			}
		}
	}

	internal partial class PgSqlConnectionFactory : global::Devart.Common.ConnectionFactoryBase {
		/// <summary>
		/// The constructor is private. The static constructor creates the only instance and stores
		/// it in aoi.
		/// </summary>
		private PgSqlConnectionFactory() {
		}

		~PgSqlConnectionFactory() {
			this.a(true);
		}
		
		protected override global::Devart.Common.ConnectionOptions CreateOptions(string connectionString, global::Devart.Common.ConnectionOptions previous) {
			return new ax(connectionString);
		}

		protected override global::Devart.Common.ConnectionInfo CreateConnectionInfo(global::Devart.Common.ConnectionOptions connectionOptions) {
			ax options = (ax) connectionOptions;
			if (options.d()) {
				return new global::Devart.Common.ConnectionInfo(false, options.b(), options.c(), options.k(), options.e(), false, true);
			}
			return null;
		}

		public override System.Data.Common.DbProviderFactory ProviderFactory {
			get {
				return PgSqlFactoryHolder.aos;
			}
		}

		protected override global::Devart.Common.CommandBuilder CreateAdapter(global::Devart.Common.ConnectionContext context) {
			return new PgSqlCommandBuilder(context.bj(), context.bk());
		}

		protected override global::Devart.Common.ConnectionContext CreateConnection(global::Devart.Common.ConnectionOptions options, object poolGroup, global::Devart.Common.cd owner) {
			return new PgSqlPhysicalConnection((ax) options, owner as PgSqlConnection);
		}

		internal override global::Devart.Common.m Tracer {
			get {
				return TraceRegistry.a();
			}
		}

		protected internal override bool IsConnected(global::Devart.Common.ConnectionContext context) {
			return ((PgSqlPhysicalConnection) context).p();
		}

		static PgSqlConnectionFactory() {
			PgSqlConnectionFactory.aoi = new PgSqlConnectionFactory();
		}
	}
}
#endregion
