using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using EntityDeveloper;
using EntityDeveloper.UpdatingServices.Database;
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
            // The postgres database exists by default. Unqualified tables land in the public
            // schema, which the designer test relies on.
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
                // Row 3 is undone by the rollback to s1, and rows 1 and 2 are committed.
                transaction.Savepoint("s1");
                insert.Parameters["id"].Value = 3;
                insert.Parameters["name"].Value = "three";
                insert.ExecuteNonQuery();
                transaction.RollbackToSavepoint("s1");
                transaction.Commit();

                // The delete is rolled back under serializable isolation, so both rows remain.
                transaction = connection.BeginTransaction(System.Data.IsolationLevel.Serializable);
                new PgSqlCommand("DELETE FROM " + table, connection).ExecuteNonQuery();
                transaction.Rollback();

                Assert.Equal(new[] { "one", "two" }, Names(connection, table));
                var select = new PgSqlCommand("SELECT born FROM " + table + " WHERE name = :name", connection);
                select.Parameters.Add(new PgSqlParameter("name", "one"));
                Assert.Equal(new DateTime(2001, 2, 3), select.ExecuteScalar());
            }
        }

        [Fact]
        public void DataSetIsFilledAndUpdatedThroughAdapterAndCommandBuilder()
        {
            string table = "t_" + Guid.NewGuid().ToString("N");
            using (var connection = new PgSqlConnection(ConnectionString))
            {
                connection.Open();
                new PgSqlCommand("CREATE TABLE {0} (id int PRIMARY KEY, name varchar(20))".Replace("{0}", table), connection).ExecuteNonQuery();
                new PgSqlCommand("INSERT INTO " + table + " VALUES (1, 'one'), (2, 'two'), (3, 'three')", connection).ExecuteNonQuery();
                var adapter = new PgSqlDataAdapter("SELECT id, name FROM " + table + " ORDER BY id", connection);
                // The builder needs the id primary key to generate the update and delete commands.
                var builder = new PgSqlCommandBuilder(adapter);
                var data = new DataSet();
                Assert.Equal(3, adapter.Fill(data));
                DataTable rows = data.Tables[0];
                rows.Rows[0]["name"] = "uno";
                rows.Rows[1].Delete();
                rows.Rows.Add(4, "four");
                // 3 rows are affected: one modified, one deleted and one added.
                Assert.Equal(3, adapter.Update(data));
                Assert.Equal(new[] { "uno", "three", "four" }, Names(connection, table));
            }
        }

        [Fact]
        public void ConnectionStringsAreBuiltAndParsedWithSslSshProxyAndProtocol()
        {
            // Lowercase keywords and aliases such as uid and pwd are accepted. Protocol=2 must
            // read back as Ver20.
            var builder = new PgSqlConnectionStringBuilder("server=db.example;port=5433;uid=u;pwd=p;database=d;Protocol=2;SSL Mode=Require;SSL CA Cert=ca.pem;" +
                "SSH Host=jump;SSH Port=2222;SSH User=su;SSH Authentication Type=PublicKey;SSH Private Key=id_rsa;Proxy Host=px;Proxy Port=8080;Proxy User=pu;" +
                "TargetSession=Primary;Transaction Error Behavior=RollbackTransaction;Initialization Command=SET x = 1");
            Assert.Equal("db.example", builder.Host);
            Assert.Equal(5433, builder.Port);
            Assert.Equal("u", builder.UserId);
            Assert.Equal(ProtocolVersion.Ver20, builder.Protocol);
            Assert.Equal(SslMode.Require, builder.SslMode);
            Assert.Equal("ca.pem", builder.SslCACert);
            Assert.Equal(2222, builder.SshPort);
            Assert.Equal(Devart.Common.SshAuthenticationType.PublicKey, builder.SshAuthenticationType);
            Assert.Equal("px", builder.ProxyHost);
            Assert.Equal(8080, builder.ProxyPort);
            Assert.Equal("pu", builder.ProxyUser);
            Assert.Equal(TargetSession.Primary, builder.TargetSession);
            Assert.Equal(TransactionErrorBehavior.RollbackTransaction, builder.TransactionErrorBehavior);
            // A keyword with no typed property is read back through the indexer.
            Assert.Equal("SET x = 1", builder["Initialization Command"]);

            builder.SslMode = SslMode.Prefer;
            builder.Protocol = ProtocolVersion.Ver30;
            var parsed = new PgSqlConnectionStringBuilder(builder.ConnectionString);
            Assert.Equal(SslMode.Prefer, parsed.SslMode);
            Assert.Equal(ProtocolVersion.Ver30, parsed.Protocol);
            Assert.Equal("jump", parsed.SshHost);
            Assert.True(parsed.EquivalentTo(builder, true));
            // A protocol value outside the accepted set throws ArgumentException.
            Assert.Throws<ArgumentException>(() => new PgSqlConnectionStringBuilder("Protocol=4"));
        }

        [Fact]
        public void DesignerCoreReachesProvidersByInvariantName()
        {
            // GetFactory resolves only invariant names registered for this process. Assert.Same
            // requires the providers' singleton instances.
            Assert.Same(PgSqlProviderFactory.Instance, DbProviderFactories.GetFactory(ProvidersManager.dcPostgreSQLInvariantName));
            Assert.Same(Devart.Data.MySql.MySqlProviderFactory.Instance, DbProviderFactories.GetFactory(ProvidersManager.dcMySQLInvariantName));
            Assert.Same(Devart.Data.SQLite.SQLiteProviderFactory.Instance, DbProviderFactories.GetFactory(ProvidersManager.dcSQLiteInvariantName));
            ShellRunner.Run(main =>
            {
                Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.dcPostgreSQLInvariantName, ConnectionString);
                Assert.Equal(ServerType.PostgreSQL, vendor.ServerType);
                vendor.Open();
                Assert.IsType<PgSqlConnection>(vendor.Connection);
                string table = "v_" + Guid.NewGuid().ToString("N");
                var command = vendor.Connection.CreateCommand();
                command.CommandText = "CREATE TABLE " + table + " (id int PRIMARY KEY, name varchar(20))";
                command.ExecuteNonQuery();
                // The unqualified table is created in public, the default schema. Assert.Single
                // fails unless exactly one schema and one table match.
                DbSchema schema = Assert.Single(new LazyDbDataSource(vendor, true).Schemas, s => s.Name == "public");
                DbTable read = Assert.Single(schema.Tables, t => t.Name == table);
                // Columns must come back in declaration order.
                Assert.Equal(new[] { "id", "name" }, read.Columns.Select(c => c.Name));
                vendor.Close();
            });
        }
    }
}
