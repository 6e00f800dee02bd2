using System;
using System.Collections.Generic;
using System.IO;
using Devart.Data.SQLite;
using Xunit;

namespace Backend.Tests.Providers
{
    [Collection("Program")]
    public class SQLiteProviderTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "sq_" + Guid.NewGuid().ToString("N") + ".db");

        public void Dispose()
        {
            File.Delete(file);
        }

        private static List<string> Names(SQLiteConnection connection)
        {
            var names = new List<string>();
            using (SQLiteDataReader reader = new SQLiteCommand("SELECT name FROM t ORDER BY id", connection).ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(0));
            return names;
        }

        [Fact]
        public void CommandsRunWithParametersInTransactionsAndSavepoints()
        {
            using (var connection = new SQLiteConnection("Data Source=" + file))
            {
                connection.Open();
                new SQLiteCommand("CREATE TABLE t (id int PRIMARY KEY, name varchar(20), born datetime)", connection).ExecuteNonQuery();
                var insert = new SQLiteCommand("INSERT INTO t VALUES (:id, :name, :born)", connection);
                insert.Parameters.Add("id", SQLiteType.Int).Value = 1;
                insert.Parameters.Add("name", SQLiteType.Text).Value = "one";
                insert.Parameters.Add("born", SQLiteType.DateTime).Value = new DateTime(2001, 2, 3);
                Assert.Equal(1, insert.ExecuteNonQuery());

                SQLiteTransaction transaction = connection.BeginTransaction();
                insert.Parameters["id"].Value = 2;
                insert.Parameters["name"].Value = "two";
                insert.ExecuteNonQuery();
                transaction.Savepoint("s1");
                insert.Parameters["id"].Value = 3;
                insert.Parameters["name"].Value = "three";
                insert.ExecuteNonQuery();
                transaction.RollbackToSavepoint("s1");
                transaction.Commit();

                transaction = connection.BeginTransaction(System.Data.IsolationLevel.Serializable);
                new SQLiteCommand("DELETE FROM t", connection).ExecuteNonQuery();
                transaction.Rollback();

                Assert.Equal(new[] { "one", "two" }, Names(connection));
                var select = new SQLiteCommand("SELECT born FROM t WHERE name = @name", connection);
                select.Parameters.AddWithValue("name", "one");
                using (SQLiteDataReader reader = select.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(new DateTime(2001, 2, 3), reader.GetDateTime(0));
                }
            }
        }
    }
}
