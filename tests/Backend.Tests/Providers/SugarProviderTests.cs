using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Devart.Data.Sugar;
using Xunit;

namespace Backend.Tests.Providers
{
    // The SugarCRM provider against the loopback stand-in of the service (examples/SugarCrmServer), which the Server
    // option of the connection points at. No licence is installed, so Open refuses; the jobs start behind it.
    [Collection("Program")]
    public class SugarProviderTests : IDisposable
    {
        private readonly SugarCrmServer.Server server;
        private readonly string login;

        public SugarProviderTests()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = new SugarCrmServer.Server(port, "admin", "secret");
            login = "Server=" + server.Url + ";User Id=admin;Password=secret";
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private SugarConnection Connect()
        {
            var connection = new SugarConnection(login);
            connection.OpenInternal();
            return connection;
        }

        private static List<string> Names(SugarConnection connection, string sql)
        {
            var names = new List<string>();
            using (SugarDataReader reader = new SugarCommand(sql, connection).ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(0));
            return names;
        }

        [Fact]
        public void DesignerCoreReachesProviderAndOpenIsRefusedWithoutLicence()
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(EntityDeveloper.ProvidersManager.dcSugarInvariantName);
            Assert.Same(SugarProviderFactory.Instance, factory);
            using (DbConnection connection = factory.CreateConnection())
            {
                connection.ConnectionString = login;
                Assert.Throws<SugarException>(() => connection.Open());
            }
        }

        [Fact]
        public void SqlRunsAsRestCalls()
        {
            using (SugarConnection connection = Connect())
            {
                var insert = new SugarCommand("INSERT INTO Accounts (name, industry) VALUES (:name, :industry)", connection);
                insert.Parameters.Add("name", null);
                insert.Parameters.Add("industry", "Energy");
                foreach (string name in new[] { "Cedar", "Alder", "Birch" })
                {
                    insert.Parameters["name"].Value = name;
                    Assert.Equal(1, insert.ExecuteNonQuery());
                }
                Assert.Equal(new[] { "Alder", "Birch", "Cedar" }, Names(connection, "SELECT name FROM Accounts WHERE industry = 'Energy' ORDER BY name"));

                string alder = Names(connection, "SELECT id FROM Accounts WHERE name = 'Alder'").Single();
                var update = new SugarCommand("UPDATE Accounts SET industry = :industry WHERE id = :id", connection);
                update.Parameters.Add("industry", "Retail");
                update.Parameters.Add("id", alder);
                Assert.Equal(1, update.ExecuteNonQuery());
                var delete = new SugarCommand("DELETE FROM Accounts WHERE id = :id", connection);
                delete.Parameters.Add("id", Names(connection, "SELECT id FROM Accounts WHERE name = 'Cedar'").Single());
                Assert.Equal(1, delete.ExecuteNonQuery());

                Assert.Equal(new[] { "Birch" }, Names(connection, "SELECT name FROM Accounts WHERE industry = 'Energy'"));
                Assert.Contains(server.Log, l => l.StartsWith("PUT /rest/v10/Accounts/" + alder));
                Assert.Contains(server.Log, l => l.StartsWith("GET /rest/v10/Accounts/filter?fields=name&filter="));

                // A date alone is sent with its own day on a machine east of UTC.
                var day = new Devart.Connectivity.LoadingColumnInfo();
                day.SetDbType(DbType.Date);
                string zone = Environment.GetEnvironmentVariable("TZ");
                Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
                TimeZoneInfo.ClearCachedData();
                try { Assert.Equal(new[] { "2024-05-01", "2024-05-01" }, new object[] { new DateTime(2024, 5, 1), "2024-05-01" }.Select(v => JsonUpdateBuilder.FormatJsonValue(day, v))); }
                finally { Environment.SetEnvironmentVariable("TZ", zone); TimeZoneInfo.ClearCachedData(); }
            }
        }

        [Fact]
        public void ModulesLoadWithFieldsValuesAndReferences()
        {
            using (SugarConnection connection = Connect())
            {
                var sugar = (SugarConnection2)connection.GetInternalConnection().GetProviderConnection();
                Assert.IsType<SugarModuleLoader>(sugar.ConnectionInfo);
                Devart.Connectivity.SqlInfoTable accounts = sugar.ConnectionInfo.GetTable("Accounts");
                Devart.Connectivity.SqlInfoTable contacts = sugar.ConnectionInfo.GetTable("Contacts");
                Assert.True(accounts.GetColumn("id").IsKeyColumn());
                Assert.Equal(new[] { "Banking", "Energy", "Retail" }, accounts.GetColumn("industry").Values.Select(v => v.Text));
                Assert.Contains(contacts.References, r => r.Name == "accounts_contacts" && r.TargetTable == "Accounts" && r.Column.Name == "account_id");
            }
        }

        [Fact]
        public void LoaderSendsRowsInBulk()
        {
            using (SugarConnection connection = Connect())
            {
                var loader = new SugarLoader("Contacts", connection);
                loader.Open();
                foreach (string name in new[] { "Ames", "Burke" })
                {
                    loader.SetValue("last_name", name);
                    loader.NextRow();
                }
                loader.Close();
                Assert.Equal(new[] { "Ames", "Burke" }, Names(connection, "SELECT last_name FROM Contacts ORDER BY last_name"));
                Assert.Single(server.Log, l => l.StartsWith("POST /rest/v10/bulk"));
            }
        }
    }
}
