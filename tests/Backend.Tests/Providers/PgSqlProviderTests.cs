using System;
using System.Collections.Generic;
using Backend.Tests.Core;
using Devart.Data.PostgreSql;
using Xunit;

namespace Backend.Tests.Providers
{
    [Collection("Program")]
    public class PgSqlProviderTests : IClassFixture<PgSqlServer>
    {
        private readonly PgSqlServer server;

        public PgSqlProviderTests(PgSqlServer server)
        {
            this.server = server;
        }

        private string ConnectionString
        {
            get { return "Host=127.0.0.1;Port=" + server.Port + ";User Id=postgres;Database=postgres;Pooling=false"; }
        }

        private static List<string> Names(PgSqlConnection connection, string table)
        {
            var names = new List<string>();
            using (PgSqlDataReader reader = new PgSqlCommand("SELECT name FROM " + table + " ORDER BY id", connection).ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(0));
            return names;
        }

        [Fact]
        public void CommandsRunWithParametersInTransactionsAndSavepoints()
        {
            string table = "t_" + Guid.NewGuid().ToString("N");
            using (var connection = new PgSqlConnection(ConnectionString))
            {
                connection.Open();
                new PgSqlCommand("CREATE TABLE " + table + " (id int PRIMARY KEY, name varchar(20), born timestamp)", connection).ExecuteNonQuery();
                var insert = new PgSqlCommand("INSERT INTO " + table + " VALUES (:id, :name, :born)", connection);
                insert.Parameters.Add("id", PgSqlType.Int).Value = 1;
                insert.Parameters.Add("name", PgSqlType.VarChar).Value = "one";
                insert.Parameters.Add("born", PgSqlType.TimeStamp).Value = new DateTime(2001, 2, 3);
                Assert.Equal(1, insert.ExecuteNonQuery());

                PgSqlTransaction transaction = connection.BeginTransaction();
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
                new PgSqlCommand("DELETE FROM " + table, connection).ExecuteNonQuery();
                transaction.Rollback();

                Assert.Equal(new[] { "one", "two" }, Names(connection, table));
                var select = new PgSqlCommand("SELECT born FROM " + table + " WHERE name = :name", connection);
                select.Parameters.AddWithValue("name", "one");
                Assert.Equal(new DateTime(2001, 2, 3), select.ExecuteScalar());
            }
        }
    }
}
