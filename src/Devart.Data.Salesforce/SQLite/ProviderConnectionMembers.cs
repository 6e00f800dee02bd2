// Own code: the members of the provider-connection base its SQLite subclass calls, written from
// SqliteProviderConnection: the options, the owner proxy connection, the pool a connection is given back to
// instead of being closed, the system transaction it is enlisted in, and the open-time trace points
// (SqliteTrace).
using System;
using Devart.Common;

namespace Devart.Common
{
	internal enum ConnectionStatus
	{
		// The provider connection was given back to the pool.
		ReturnedToPool
	}

	internal abstract partial class ProviderConnectionBase
	{
		internal Devart.Data.ConnectionOptions2 options;
		internal ProxyConnection ownerConnection;
		internal Guid pendingTransactionId;
		internal WeakReference ownerReference;
		private object pool;
		private bool pooled;
		private object enlisted;

		internal object GetConnectionOptions()
		{
			return options;
		}

		// Whether Guids are stored as 16-byte blobs (else as text).
		internal bool UsesBinaryGuid()
		{
			return options.BinaryGuid();
		}

		internal ProxyConnection GetOwner()
		{
			return ownerConnection;
		}

		// Joins the owner proxy connection once the provider connection is open.
		internal void Opened(ProxyConnection owner)
		{
			ownerConnection = owner;
			ownerReference = new WeakReference(owner);
			OnOpen();
		}

		// The pool the connection goes back to on close; the driver keeps none.
		internal object GetPool()
		{
			return pool;
		}

		// The state of the provider connection, told to its owner (Closed when it is disposed).
		internal void SetOwnerState(System.Data.ConnectionState state)
		{
			if (ownerConnection != null)
				ownerConnection.SetState(state);
		}

		// Whether the connection lies in its pool.
		internal void SetPooled(bool value)
		{
			pooled = value;
		}


		// A broken connection isn't given back to its pool.
		internal void DetachFromPool()
		{
			pool = null;
		}

		// The connection enlisted in a system transaction.
		internal void SetEnlisted(ProxyConnection connection)
		{
			enlisted = connection;
		}

		internal object GetEnlisted()
		{
			return enlisted;
		}

		// The distributed transaction still pending on the connection (its id), if any.
		internal object GetPendingTransactionId()
		{
			return pendingTransactionId == Guid.Empty ? null : (object)pendingTransactionId;
		}
	}

	internal abstract partial class ProxyConnection
	{
		// The connection a command given to it at design time is registered with (DesignTimeCommandRegistry.RegisterCommand).
		internal ProxyConnection ag()
		{
			return this;
		}

		internal ProxyConnection b()
		{
			return this;
		}

		// No failover for the local connections.
		internal Devart.Data.SQLite.ILocalFailoverManager GetFailoverManager()
		{
			return null;
		}

		// The provider connection went back to its pool (status ReturnedToPool): the proxy connection is closed.
		internal void OnProviderStatusChanged(ConnectionStatus status, bool raiseEvents)
		{
			if (raiseEvents)
				SetState(System.Data.ConnectionState.Closed);
		}
	}
}

namespace Devart.Data.SQLite
{
	internal static class DesignTimeCommandRegistry
	{
		// Registers a command with the connection it was first given at design time.
		internal static void RegisterCommand(ProxyConnection connection, DbCommandBase command)
		{
			connection.AddCommand(command);
		}
	}
}

namespace Devart.Data.SQLite
{
	// The steps of opening an internal SQLite database (0: opening the file, 2: applying its encryption).
	internal static class SqliteTrace
	{
		internal static void TraceOpenStep(int step)
		{
			System.Diagnostics.Trace.WriteLine("SQLite open step " + step);
		}
	}
}
