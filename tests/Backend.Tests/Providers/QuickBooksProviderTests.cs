using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Net;
using System.Net.Sockets;
using Devart.Data.QuickBooks;
using QuickBooksOnlineServer;
using Xunit;

namespace Backend.Tests.Providers
{
    // The QuickBooks provider against the loopback stand-in of the service (examples/QuickBooksOnlineServer),
    // which the service's address is sent to. No licence is installed, so Open refuses; the jobs start behind it.
    [Collection("Program")]
    public class QuickBooksProviderTests : IDisposable
    {
        private const string Login = "Company Id=4620816365;Consumer Key=ck1;Consumer Secret=cs1;Access Token=at1;Access Token Secret=ts1";
        private readonly Server server;

        public QuickBooksProviderTests()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = new Server(port, "4620816365", "ck1", "cs1", "at1", "ts1");
            Redirect.Register(server.Url);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private static QuickBooksConnection Connect(string login = Login)
        {
            var connection = new QuickBooksConnection(login);
            connection.OpenInternal();
            return connection;
        }

        private static List<string> Names(QuickBooksConnection connection, string sql)
        {
            var names = new List<string>();
            using (QuickBooksDataReader reader = new QuickBooksCommand(sql, connection).ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(0));
            return names;
        }

        [Fact]
        public void DesignerCoreReachesProviderAndOpenIsRefusedWithoutLicence()
        {
            DbProviderFactory factory = DbProviderFactories.GetFactory(EntityDeveloper.ProvidersManager.dcQuickBooksInvariantName);
            Assert.Same(QuickBooksProviderFactory.Instance, factory);
            using (DbConnection connection = factory.CreateConnection())
            {
                connection.ConnectionString = Login;
                Assert.Throws<QuickBooksException>(() => connection.Open());
            }
        }

        [Fact]
        public void SqlRunsAsSignedRestCalls()
        {
            using (QuickBooksConnection connection = Connect())
            {
                var insert = new QuickBooksCommand("INSERT INTO Customer (DisplayName, CompanyName) VALUES (:name, 'Initial')", connection);
                insert.Parameters.Add("name", null);
                foreach (string name in new[] { "Cedar", "Alder", "Birch" })
                {
                    insert.Parameters["name"].Value = name;
                    Assert.Equal(1, insert.ExecuteNonQuery());
                }

                Assert.Equal(new[] { "Birch", "Cedar" }, Names(connection, "SELECT DisplayName FROM Customer ORDER BY DisplayName LIMIT 2 OFFSET 1"));

                var update = new QuickBooksCommand("UPDATE Customer SET CompanyName = 'Woods' WHERE DisplayName = :name", connection);
                update.Parameters.Add("name", "Alder");
                Assert.Equal(1, update.ExecuteNonQuery());
                Assert.Equal(new[] { "Woods" }, Names(connection, "SELECT CompanyName FROM Customer WHERE DisplayName = 'Alder'"));

                Assert.Equal(1, new QuickBooksCommand("DELETE FROM Customer WHERE DisplayName = 'Cedar'", connection).ExecuteNonQuery());
                Assert.Equal(2, Convert.ToInt32(new QuickBooksCommand("SELECT COUNT(*) FROM Customer", connection).ExecuteScalar()));
                Assert.Contains(server.Log, l => l.StartsWith("GET /v3/company/4620816365/query?query=SELECT%20%2A%20FROM%20Customer%20ORDERBY%20DisplayName%20ASC%20STARTPOSITION%202%20MAXRESULTS%202"));
            }
        }

        [Fact]
        public void WrongSecretIsRefusedByTheService()
        {
            Exception error = Assert.ThrowsAny<Exception>(() => Connect(Login.Replace("ts1", "other")));
            Assert.Contains("not signed", error.Message);
        }

        [Fact]
        public void DataAdapterFillsAndCommandBuilderUpdates()
        {
            using (QuickBooksConnection connection = Connect())
            {
                new QuickBooksCommand("INSERT INTO Vendor (DisplayName) VALUES ('Oak')", connection).ExecuteNonQuery();
                var adapter = new QuickBooksDataAdapter("SELECT Id, DisplayName, CompanyName FROM Vendor", connection);
                var builder = new QuickBooksCommandBuilder(adapter);
                var table = new DataTable();
                adapter.Fill(table);
                Assert.Equal("Oak", table.Rows[0]["DisplayName"]);
                table.Rows[0]["CompanyName"] = "Oak Ltd";
                Assert.Equal(1, adapter.Update(table));
                Assert.Equal(new[] { "Oak Ltd" }, Names(connection, "SELECT CompanyName FROM Vendor"));
            }
        }

        [Fact]
        public void LoaderSendsRowsInBatchesAndReadsThemPageByPage()
        {
            using (QuickBooksConnection connection = Connect())
            {
                var loader = new QuickBooksLoader("Item", connection);
                loader.Columns.Add(new Devart.Data.DbLoaderColumn("Name"));
                loader.Columns.Add(new Devart.Data.DbLoaderColumn("UnitPrice"));
                loader.Open();
                for (int i = 1; i <= 1005; i++)
                {
                    loader.SetValue(0, "Item" + i);
                    loader.SetValue(1, i * 1.5m);
                    loader.NextRow();
                }
                loader.Close();
                Assert.Equal(41, server.Log.FindAll(l => l.StartsWith("POST /v3/company/4620816365/batch")).Count);
                List<string> names = Names(connection, "SELECT Name FROM Item");
                Assert.Equal(1005, names.Count);
                Assert.Equal("Item1005", names[1004]);
                Assert.Equal(2, server.Log.FindAll(l => l.Contains("query=SELECT%20%2A%20FROM%20Item%20STARTPOSITION")).Count);
            }
        }
    }
}
