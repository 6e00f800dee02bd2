// Own code: the driver of the internal SQLite connections (DriverHolder.Instance2), written from
// SQLiteConnection's calls: opening a connection makes a provider connection on its options, which opens the
// database file.
using Devart.Common;

namespace Devart.Data.SQLite
{
	internal static class DriverHolder
	{
		internal static readonly SqliteDriver Instance2 = new SqliteDriver();
	}

	internal sealed class SqliteDriver : ProxyDriver
	{
		internal override ProviderConnectionBase Open(ConnectionOptions2 options, ProxyConnection owner)
		{
			SqliteProviderConnection connection = new SqliteProviderConnection(options);
			connection.Opened(owner);
			return connection;
		}
	}
}
