using System;
using System.Collections.Generic;
using System.Data;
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

        private static List<string> Names(SQLiteConnection connection, string table = "t")
        {
            var names = new List<string>();
            using (SQLiteDataReader reader = new SQLiteCommand("SELECT name FROM " + table + " ORDER BY id", connection).ExecuteReader())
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
                select.Parameters.Add(new SQLiteParameter("name", "one"));
                using (SQLiteDataReader reader = select.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(new DateTime(2001, 2, 3), reader.GetDateTime(0));
                }
            }
        }

        [Fact]
        public void DataSetIsFilledAndUpdatedThroughAdapterAndCommandBuilder()
        {
            string table = "t2";
            using (var connection = new SQLiteConnection("Data Source=" + file))
            {
                connection.Open();
                new SQLiteCommand("CREATE TABLE {0} (id int PRIMARY KEY, name varchar(20))".Replace("{0}", table), connection).ExecuteNonQuery();
                new SQLiteCommand("INSERT INTO " + table + " VALUES (1, 'one'), (2, 'two'), (3, 'three')", connection).ExecuteNonQuery();
                var adapter = new SQLiteDataAdapter("SELECT id, name FROM " + table + " ORDER BY id", connection);
                var builder = new SQLiteCommandBuilder(adapter);
                var data = new DataSet();
                Assert.Equal(3, adapter.Fill(data));
                DataTable rows = data.Tables[0];
                rows.Rows[0]["name"] = "uno";
                rows.Rows[1].Delete();
                rows.Rows.Add(4, "four");
                Assert.Equal(3, adapter.Update(data));
                Assert.Equal(new[] { "uno", "three", "four" }, Names(connection, table));
            }
        }

        [Fact]
        public void ConnectionStringsAreBuiltAndParsedAndOpenTheFileAsTheyAsk()
        {
            var builder = new SQLiteConnectionStringBuilder("DataSource=" + file + ";Journal Mode=Wal;Synchronous=Full;Foreign Keys=true;FailIfMissing=true");
            Assert.Equal(file, builder.DataSource);
            Assert.Equal(JournalMode.Wal, builder.JournalMode);
            Assert.Equal(SynchronizationMode.Full, builder.Synchronous);
            Assert.True(builder.ForeignKeyConstraints);
            Assert.True(builder.FailIfMissing);
            Assert.Throws<System.Data.SQLite.SQLiteException>(() => new SQLiteConnection(builder.ConnectionString).Open());

            builder.FailIfMissing = false;
            using (var connection = new SQLiteConnection(builder.ConnectionString))
            {
                connection.Open();
                Assert.Equal("wal", new SQLiteCommand("PRAGMA journal_mode", connection).ExecuteScalar());
                Assert.Equal(1L, new SQLiteCommand("PRAGMA foreign_keys", connection).ExecuteScalar());
            }
        }
    }
}
