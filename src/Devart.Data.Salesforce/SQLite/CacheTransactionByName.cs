// Own code: the cache transaction ObjectFactory.Create makes from a cache database's data source name: its own
// connection to that database, closed when the transaction is disposed.
using System.Data.Common;
using Devart.Data.SQLite;

namespace Devart.Data.Salesforce
{
	internal sealed class CacheTransactionByName : CacheTransaction
	{
		private readonly SQLiteConnection connection;

		public CacheTransactionByName(string name)
		{
			connection = new SQLiteConnection("Data Source=" + name);
			connection.Open();
		}

		public void ExecuteCommand(string commandText, object[] args)
		{
			SqliteTableHelper.ExecuteCommand(connection, commandText, args ?? new object[0]);
		}

		public void CopyResultSetToTable(string tableName, IResultSet resultSet)
		{
			SqliteTableHelper.CopyResultSetToTable(connection, tableName, resultSet);
		}

		public DbCommand CreateCommand()
		{
			return connection.CreateSQLiteCommand();
		}

		public void Dispose()
		{
			connection.Close();
		}
	}
}
