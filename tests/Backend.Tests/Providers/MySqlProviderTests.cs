using System;
using System.Collections.Generic;
using Backend.Tests.Core;
using Devart.Data.MySql;
using Xunit;

namespace Backend.Tests.Providers
{
    [Collection("Program")]
    public class MySqlProviderTests : IClassFixture<MySqlServer>
    {
        private readonly MySqlServer server;

        public MySqlProviderTests(MySqlServer server)
        {
            this.server = server;
        }

        private string ConnectionString
        {
            get { return "Server=127.0.0.1;Port=" + server.Port + ";User Id=root;Database=mysql;Pooling=false"; }
        }

        private static List<string> Names(MySqlConnection connection, string table)
        {
            var names = new List<string>();
            using (MySqlDataReader reader = new MySqlCommand("SELECT name FROM " + table + " ORDER BY id", connection).ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(0));
            return names;
        }

        [Fact]
        public void CommandsRunWithParametersInTransactionsAndSavepoints()
        {
            string table = "test.t_" + Guid.NewGuid().ToString("N");
            using (var connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                new MySqlCommand("CREATE DATABASE IF NOT EXISTS test", connection).ExecuteNonQuery();
                new MySqlCommand("CREATE TABLE " + table + " (id int PRIMARY KEY, name varchar(20), born datetime) ENGINE=InnoDB", connection).ExecuteNonQuery();
                var insert = new MySqlCommand("INSERT INTO " + table + " VALUES (@id, @name, @born)", connection);
                insert.Parameters.Add("id", MySqlType.Int).Value = 1;
                insert.Parameters.Add("name", MySqlType.VarChar).Value = "one";
                insert.Parameters.Add("born", MySqlType.DateTime).Value = new DateTime(2001, 2, 3);
                Assert.Equal(1, insert.ExecuteNonQuery());

                MySqlTransaction transaction = connection.BeginTransaction();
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
                new MySqlCommand("DELETE FROM " + table, connection).ExecuteNonQuery();
                transaction.Rollback();

                Assert.Equal(new[] { "one", "two" }, Names(connection, table));
                var select = new MySqlCommand("SELECT born FROM " + table + " WHERE name = @name", connection);
                select.Parameters.AddWithValue("name", "one");
                Assert.Equal(new DateTime(2001, 2, 3), select.ExecuteScalar());
            }
        }
    }
}
