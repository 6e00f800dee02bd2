using System;
using System.Collections.Generic;
using System.Data;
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
            // The mysql database always exists, so table names are qualified as test.<table>.
            get { return "Server=127.0.0.1;Port=" + server.Port + ";User Id=root;Database=mysql;Pooling=false"; }
        }

        private static List<string> Names(MySqlConnection connection, string table)
        {
            var names = new List<string>();
            // ORDER BY id fixes the list order. The table must have id and name columns.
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
                // InnoDB is needed so the savepoint and rollbacks below actually undo rows.
                new MySqlCommand("CREATE TABLE " + table + " (id int PRIMARY KEY, name varchar(20), born datetime) ENGINE=InnoDB", connection).ExecuteNonQuery();
                var insert = new MySqlCommand("INSERT INTO " + table + " VALUES (:id, :name, :born)", connection);
                insert.Parameters.Add("id", MySqlType.Int).Value = 1;
                insert.Parameters.Add("name", MySqlType.VarChar).Value = "one";
                insert.Parameters.Add("born", MySqlType.DateTime).Value = new DateTime(2001, 2, 3);
                Assert.Equal(1, insert.ExecuteNonQuery());

                MySqlTransaction transaction = connection.BeginTransaction();
                insert.Parameters["id"].Value = 2;
                insert.Parameters["name"].Value = "two";
                insert.ExecuteNonQuery();
                // Row 3 is inserted after s1 and undone by the rollback to it, so only rows 1 and
                // 2 are committed.
                transaction.Savepoint("s1");
                insert.Parameters["id"].Value = 3;
                insert.Parameters["name"].Value = "three";
                insert.ExecuteNonQuery();
                transaction.RollbackToSavepoint("s1");
                transaction.Commit();

                // The delete is rolled back, so both rows remain.
                transaction = connection.BeginTransaction(System.Data.IsolationLevel.Serializable);
                new MySqlCommand("DELETE FROM " + table, connection).ExecuteNonQuery();
                transaction.Rollback();

                Assert.Equal(new[] { "one", "two" }, Names(connection, table));
                // The quoted ':name' and the :born after "--" must stay text. If ':name' were
                // bound, ':name' <> :name would compare 'one' with 'one', no row would match, and
                // ExecuteScalar would return null.
                var select = new MySqlCommand("SELECT born FROM " + table + " WHERE name = :name AND ':name' <> :name -- :born", connection);
                select.Parameters.Add("name", "one");
                Assert.Equal(new DateTime(2001, 2, 3), select.ExecuteScalar());
            }
        }

        [Fact]
        public void DataSetIsFilledAndUpdatedThroughAdapterAndCommandBuilder()
        {
            string table = "test.t_" + Guid.NewGuid().ToString("N");
            using (var connection = new MySqlConnection(ConnectionString))
            {
                connection.Open();
                new MySqlCommand("CREATE TABLE {0} (id int PRIMARY KEY, name varchar(20))".Replace("{0}", table), connection).ExecuteNonQuery();
                new MySqlCommand("INSERT INTO " + table + " VALUES (1, 'one'), (2, 'two'), (3, 'three')", connection).ExecuteNonQuery();
                var adapter = new MySqlDataAdapter("SELECT id, name FROM " + table + " ORDER BY id", connection);
                // The builder derives insert, update and delete commands from the select and its
                // primary key column.
                var builder = new MySqlCommandBuilder(adapter);
                var data = new DataSet();
                Assert.Equal(3, adapter.Fill(data));
                DataTable rows = data.Tables[0];
                rows.Rows[0]["name"] = "uno";
                rows.Rows[1].Delete();
                rows.Rows.Add(4, "four");
                // 3 rows are affected: one modified, one deleted and one added. That leaves uno,
                // three and four.
                Assert.Equal(3, adapter.Update(data));
                Assert.Equal(new[] { "uno", "three", "four" }, Names(connection, table));
            }
        }

        [Fact]
        public void ConnectionStringsAreBuiltAndParsedWithSslSshAndProxy()
        {
            var builder = new MySqlConnectionStringBuilder("Server=db.example;Port=3307;Uid=u;Pwd=p;Database=d;Protocol=Ssl;SSL CA Cert=ca.pem;SSL Key=k.pem;" +
                "SSH Host=jump;SSH Port=2222;SSH Authentication Type=PublicKey;Proxy Host=px;Proxy Port=8080;Unicode=true");
            Assert.Equal("db.example", builder.Host);
            Assert.Equal(3307, builder.Port);
            Assert.Equal("u", builder.UserId);
            Assert.Equal("p", builder.Password);
            Assert.Equal(MySqlProtocol.Ssl, builder.Protocol);
            Assert.Equal("ca.pem", builder.SslCACert);
            Assert.Equal(2222, builder.SshPort);
            Assert.Equal(Devart.Common.SshAuthenticationType.PublicKey, builder.SshAuthenticationType);
            Assert.Equal(8080, builder.ProxyPort);
            Assert.True(builder.Unicode);

            builder.Protocol = MySqlProtocol.Ssh;
            builder.SshUser = "su";
            // Round trip: the changed properties and the untouched proxy host must survive
            // rebuilding and parsing the string.
            var parsed = new MySqlConnectionStringBuilder(builder.ConnectionString);
            Assert.Equal(MySqlProtocol.Ssh, parsed.Protocol);
            Assert.Equal("su", parsed.SshUser);
            Assert.Equal("px", parsed.ProxyHost);
            // An unknown keyword is rejected with ArgumentException.
            Assert.Throws<ArgumentException>(() => new MySqlConnectionStringBuilder("Colour=red"));
        }
    }
}
