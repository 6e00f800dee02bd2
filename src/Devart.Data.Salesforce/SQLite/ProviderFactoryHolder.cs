// Own code: the provider factory of the internal SQLite classes (SQLiteConnection.w() gives it) and the message
// lookup its connection calls by the name Devart.Common.a.bch.
using System.Data.Common;

namespace Devart.Data.SQLite
{
	internal sealed class SQLiteProviderFactory : DbProviderFactory
	{
		public override DbConnection CreateConnection() { return new SQLiteConnection(); }
		public override DbCommand CreateCommand() { return new SQLiteDbCommand(); }
		public override DbParameter CreateParameter() { return new SQLiteParameter(); }
		public override DbDataAdapter CreateDataAdapter() { return new SQLiteDataAdapter(); }
		public override DbCommandBuilder CreateCommandBuilder() { return new SQLiteCommandBuilder(); }
	}

	internal static class ProviderFactoryHolder
	{
		internal static readonly SQLiteProviderFactory Instance = new SQLiteProviderFactory();
	}
}

namespace Devart.Common
{
	internal static class ResourceText
	{
		internal static string GetString(string key)
		{
			return ResourceStrings.GetString(key);
		}
	}
}
