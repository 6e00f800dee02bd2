// Own code: the members of the provider-connection base its SQLite subclass calls by their short names, written
// from SqliteProviderConnection: the options (baz, ap), the owner proxy connection (p, v), the pool a connection
// is given back to instead of being closed (ar, c, az, baq), the system transaction it is enlisted in (b, ae,
// bax), and the open-time trace points (d.le.SqliteTrace).
using System;
using Devart.Common;

namespace Devart.Common
{
	internal enum ConnectionStatus
	{
		// The provider connection was given back to the pool.
		bcc
	}

	internal abstract partial class ProviderConnectionBase
	{
		internal Devart.Data.ConnectionOptions2 baz;
		internal ProxyConnection p;
		internal Guid bax;
		internal WeakReference baq;
		private object pool;
		private bool pooled;
		private object enlisted;

		internal object ap()
		{
			return baz;
		}

		// Whether Guids are stored as 16-byte blobs (else as text).
		internal bool u()
		{
			return baz.BinaryGuid();
		}

		internal ProxyConnection v()
		{
			return p;
		}

		// Joins the owner proxy connection once the provider connection is open.
		internal void Opened(ProxyConnection owner)
		{
			p = owner;
			baq = new WeakReference(owner);
			OnOpen();
		}

		// The pool the connection goes back to on close; the driver keeps none.
		internal object ar()
		{
			return pool;
		}

		// The state of the provider connection, told to its owner (Closed when it is disposed).
		internal void a(System.Data.ConnectionState state)
		{
			if (p != null)
				p.SetState(state);
		}

		// Whether the connection lies in its pool.
		internal void c(bool value)
		{
			pooled = value;
		}


		// A broken connection isn't given back to its pool.
		internal void az()
		{
			pool = null;
		}

		// The connection enlisted in a system transaction.
		internal void b(ProxyConnection connection)
		{
			enlisted = connection;
		}

		internal object ae()
		{
			return enlisted;
		}

		// The distributed transaction still pending on the connection (its id), if any.
		internal object ah()
		{
			return bax == Guid.Empty ? null : (object)bax;
		}
	}

	internal abstract partial class ProxyConnection
	{
		// The connection a command given to it at design time is registered with (y.a).
		internal ProxyConnection ag()
		{
			return this;
		}

		internal ProxyConnection b()
		{
			return this;
		}

		// No failover for the local connections.
		internal Devart.Data.SQLite.ILocalFailoverManager aq()
		{
			return null;
		}

		// The provider connection went back to its pool (status bcc): the proxy connection is closed.
		internal void a(ConnectionStatus status, bool raiseEvents)
		{
			if (raiseEvents)
				SetState(System.Data.ConnectionState.Closed);
		}
	}
}

namespace Devart.Data.SQLite
{
	internal static class y
	{
		// Registers a command with the connection it was first given at design time.
		internal static void a(ProxyConnection connection, DbCommandBase command)
		{
			connection.AddCommand(command);
		}
	}
}

namespace d.le
{
	// The steps of opening an internal SQLite database (0: opening the file, 2: applying its encryption).
	internal static class SqliteTrace
	{
		internal static void b(int step)
		{
			System.Diagnostics.Trace.WriteLine("SQLite open step " + step);
		}
	}
}
