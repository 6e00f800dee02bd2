extern alias salesforce;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Devart.Common;
using System.Net;
using System.Net.Sockets;
using Devart.Data.Expressions;
using salesforce::Devart.Data.Internal.Parser;
using salesforce::Devart.Data.Salesforce;
using salesforce::Devart.Data.Salesforce.Bulk;
using salesforce::Devart.Data.SQLite;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using Xunit;

namespace Backend.Tests.Providers
{
    // The Salesforce provider. No licence is installed, so Open refuses; the jobs start behind it.
    [Collection("Program")]
    public class SalesforceProviderTests : IDisposable
    {
        private readonly SalesforceServer.Server server;

        public SalesforceProviderTests()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            server = new SalesforceServer.Server(port, "admin", "secret");
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private string Login { get { return "Host=" + server.Url + ";User Id=admin;Password=secret"; } }

        private SalesforceConnection Connect()
        {
            var connection = new SalesforceConnection(Login);
            connection.OpenInternal();
            return connection;
        }

        private static List<string> Column(SalesforceConnection connection, string sql)
        {
            var values = new List<string>();
            using (SalesforceDataReader reader = new SalesforceCommand(sql, connection).ExecuteReader())
                while (reader.Read())
                    values.Add(reader.IsDBNull(0) ? null : Convert.ToString(reader.GetValue(0)));
            return values;
        }

        [Fact]
        public void OpenIsRefusedWithoutLicence()
        {
            using (var connection = new SalesforceConnection(Login))
                Assert.Throws<SalesforceException>(() => connection.Open());
        }

        [Fact]
        public void SqlRunsAsSoqlThroughCommands()
        {
            using (SalesforceConnection connection = Connect())
            {
                var insert = new SalesforceCommand("INSERT INTO Account (Name, Industry) VALUES (:name, 'Energy')", connection);
                insert.Parameters.Add(new SalesforceParameter("name"));
                foreach (string name in new[] { "Cedar", "Alder", "Birch" })
                {
                    insert.Parameters["name"].Value = name;
                    Assert.Equal(1, insert.ExecuteNonQuery());
                }
                Assert.Equal(new[] { "Alder", "Birch" }, Column(connection, "SELECT Name FROM Account ORDER BY Name LIMIT 2"));
                Assert.Equal(new[] { "Birch", "Cedar" }, Column(connection, "SELECT Name FROM Account ORDER BY Name LIMIT 2 OFFSET 1"));

                var update = new SalesforceCommand("UPDATE Account SET Industry = 'Retail' WHERE Name = :name", connection);
                update.Parameters.Add(new SalesforceParameter("name", "Alder"));
                Assert.Equal(1, update.ExecuteNonQuery());
                Assert.Equal(new[] { "Retail" }, Column(connection, "SELECT Industry FROM Account WHERE Name = 'Alder'"));

                Assert.Equal(1, new SalesforceCommand("DELETE FROM Account WHERE Name = 'Cedar'", connection).ExecuteNonQuery());
                Assert.Equal(new[] { "Alder", "Birch" }, Column(connection, "SELECT Name FROM Account ORDER BY Name"));

                // A constant on the left keeps the comparison's direction.
                new SalesforceCommand("UPDATE Account SET NumberOfEmployees = 3 WHERE Name = 'Alder'", connection).ExecuteNonQuery();
                new SalesforceCommand("UPDATE Account SET NumberOfEmployees = 10 WHERE Name = 'Birch'", connection).ExecuteNonQuery();
                Assert.Equal(new[] { "Birch" }, Column(connection, "SELECT Name FROM Account WHERE 5 < NumberOfEmployees"));
            }
        }
        private static SqlExpression Parse(string sql)
        {
            SqlTokenizer lexer = new SqlTokenizer();
            SqlParser parser = new SqlParser(lexer);
            lexer.SetSql(sql);
            Assert.True(parser.ParseToken(false), sql);
            return parser.GetExpression();
        }

        // The token endpoint is asked over https on the instance's host: sent to the loopback server.
        private sealed class TokenRedirect : IWebRequestCreate
        {
            private static string target;

            public WebRequest Create(Uri uri)
            {
                return WebRequest.CreateDefault(new Uri(target + uri.PathAndQuery.TrimStart('/')));
            }

            internal static void Register(string serverUrl)
            {
                lock (typeof(TokenRedirect))
                {
                    if (target == null)
                        WebRequest.RegisterPrefix("https://127.0.0.1/", new TokenRedirect());
                    target = serverUrl;
                }
            }
        }

        [Fact]
        public void CommandBuilderWritesTheAdaptersUpdate()
        {
            using (SalesforceConnection connection = Connect())
            {
                new SalesforceCommand("INSERT INTO Account (Name, Industry) VALUES ('Alder', 'Energy')", connection).ExecuteNonQuery();
                var adapter = new SalesforceDataAdapter("SELECT Id, Name, Industry FROM Account", connection);
                new SalesforceCommandBuilder(adapter);
                var table = new DataTable();
                adapter.Fill(table);
                table.Rows[0]["Industry"] = "Retail";
                Assert.Equal(1, adapter.Update(table));
                Assert.Equal(new[] { "Retail" }, Column(connection, "SELECT Industry FROM Account"));
            }
        }

        [Fact]
        public void PicklistColumnsListTheirValues()
        {
            using (SalesforceConnection connection = Connect())
            {
                PicklistColumn industry = Assert.Single(connection.GetPicklistColumns("Account"));
                Assert.Equal("Industry", industry.Name);
                Assert.Equal(new[] { "Banking", "Energy", "Retail" }, industry.Values.Select(v => v.Value));
            }
        }

        // A second session on the loaded metadata cache, with a data cache of its own, reads SYS_TABLES there.
        [Fact]
        public void SessionsSharingTheMetadataCacheReadSysTables()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sfmeta" + Guid.NewGuid().ToString("N"));
            string metadata = ";Metadata Cache=" + Path.Combine(dir, "metadata");
            try
            {
                using (var first = new SalesforceConnection(Login + ";Data Cache=" + Path.Combine(dir, "first") + metadata))
                using (var second = new SalesforceConnection(Login + ";Data Cache=" + Path.Combine(dir, "second") + metadata))
                {
                    first.OpenInternal();
                    second.OpenInternal();
                    Assert.Equal(new[] { "Account", "Contact" }, Column(second, "SELECT TABLE_NAME FROM SYS_TABLES ORDER BY 1"));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void RefreshTokenOpensSession()
        {
            TokenRedirect.Register(server.Url);
            using (var connection = new SalesforceConnection("Host=" + server.Url + ";Authentication Type=AccessRefreshToken;Refresh Token=" + server.RefreshToken + ";Client Id=app"))
            {
                connection.OpenInternal();
                Assert.Contains("POST /services/oauth2/token", server.Log);
                Assert.Contains(server.Log, l => l.StartsWith("GET /id/"));
                new SalesforceCommand("INSERT INTO Account (Name) VALUES ('Yew')", connection).ExecuteNonQuery();
                Assert.Equal(new[] { "Yew" }, Column(connection, "SELECT Name FROM Account"));
            }
        }

        [Fact]
        public void ExpiredSessionIsSignedInAgainOnce()
        {
            using (SalesforceConnection connection = Connect())
            {
                int logins = server.Log.Count(l => l == "SOAP login");
                server.ExpireSessions();
                Assert.Empty(Column(connection, "SELECT Name FROM Account"));
                Assert.Equal(logins + 1, server.Log.Count(l => l == "SOAP login"));
            }
        }

        [Fact]
        public void SchemaListsTablesAndColumns()
        {
            using (SalesforceConnection connection = Connect())
            {
                DataTable tables = connection.GetSchema("Tables");
                Assert.Contains(tables.Rows.Cast<DataRow>(), r => (string)r["Name"] == "Contact");
                DataTable columns = connection.GetSchema("Columns", new[] { "Contact" });
                Assert.Contains(columns.Rows.Cast<DataRow>(), r => (string)r["Name"] == "LastName");
            }
        }

        [Fact]
        public void CacheIsFilledRefreshedAndQueried()
        {
            string file = Path.Combine(Path.GetTempPath(), "sfcache" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                using (var connection = new SalesforceConnection(Login + ";Data Cache=" + file))
                {
                    connection.OpenInternal();
                    new SalesforceCommand("INSERT INTO Account (Name) VALUES ('Oak')", connection).ExecuteNonQuery();
                    connection.Cache.Create("Account", 1, RefreshIntervalUnit.Hour, true);
                    Assert.True(connection.Cache.Exists("Account"));
                    Assert.Equal(new[] { "Oak" }, Column(connection, "SELECT Name FROM Account"));
                    using (SalesforceConnection other = Connect())
                        new SalesforceCommand("INSERT INTO Account (Name) VALUES ('Elm')", other).ExecuteNonQuery();
                    int queries = server.Log.Count(l => l == "SOAP query");
                    Assert.Equal(new[] { "Oak" }, Column(connection, "SELECT Name FROM Account"));
                    Assert.Equal(queries, server.Log.Count(l => l == "SOAP query"));
                    connection.Cache.Refresh("Account", true);
                    Assert.Equal(new[] { "Elm", "Oak" }, Column(connection, "SELECT Name FROM Account ORDER BY Name"));
                    new SalesforceCommand("INSERT INTO Account (Name) VALUES ('Ash')", connection).ExecuteNonQuery();
                    queries = server.Log.Count(l => l == "SOAP query");
                    Assert.Equal(new[] { "Ash", "Elm", "Oak" }, Column(connection, "SELECT Name FROM Account ORDER BY Name"));
                    Assert.Equal(queries, server.Log.Count(l => l == "SOAP query"));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        // The cache's SQLite adapter fills a table twice into the same columns, with and without a column mapping.
        [Fact]
        public void CacheAdapterRefillsIntoTheSameColumns()
        {
            string file = Path.Combine(Path.GetTempPath(), "sfadapter" + Guid.NewGuid().ToString("N") + ".db");
            File.WriteAllBytes(file, new byte[0]);
            try
            {
                using (var connection = new salesforce::Devart.Data.SQLite.SQLiteConnection("Data Source=" + file))
                {
                    connection.Open();
                    new salesforce::Devart.Data.SQLite.SQLiteDbCommand("CREATE TABLE t (a INTEGER, b TEXT); INSERT INTO t VALUES (1, 'x')", connection).ExecuteNonQuery();
                    var duplicates = new DataSet();
                    var adapter = new salesforce::Devart.Data.SQLite.SQLiteDataAdapter("SELECT a AS id, a AS id FROM t", connection);
                    adapter.Fill(duplicates);
                    adapter.Fill(duplicates);
                    Assert.Equal(new[] { "id", "id1" }, duplicates.Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                    var mapped = new DataSet();
                    adapter = new salesforce::Devart.Data.SQLite.SQLiteDataAdapter("SELECT a, b FROM t", connection);
                    adapter.TableMappings.Add("Table", "Table").ColumnMappings.Add("b", "Text");
                    adapter.Fill(mapped);
                    adapter.Fill(mapped);
                    Assert.Equal(new[] { "a", "Text" }, mapped.Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void MonitorReportsCommands()
        {
            var events = new List<string>();
            EventHandler<MonitorEventArgs> handler = (sender, e) => events.Add(e.TracePoint + " " + e.Description);
            using (var monitor = new SalesforceMonitor { IsActive = true })
            using (SalesforceConnection connection = Connect())
            {
                DbMonitor.TraceEvent += handler;
                try
                {
                    new SalesforceCommand("INSERT INTO Account (Name) VALUES ('Ash')", connection).ExecuteNonQuery();
                    connection.Close();
                }
                finally
                {
                    DbMonitor.TraceEvent -= handler;
                }
            }
            Assert.Equal(new[] { "BeforeEvent INSERT INTO Account (Name) VALUES ('Ash')", "AfterEvent INSERT INTO Account (Name) VALUES ('Ash')", "BeforeEvent Salesforce: Close", "BeforeEvent Disconnect", "AfterEvent Disconnect" }, events);
        }

        [Fact]
        public void LoaderIsRefusedWithoutLicenceAndItsBulkJobLoadsRows()
        {
            using (SalesforceConnection connection = Connect())
            {
                var loader = new SalesforceLoader("Account", connection);
                loader.Columns.Add("Name");
                Assert.Throws<LicenseException>(() => loader.Open());

                // What the loader's Open, NextRow and Close run behind the check.
                BulkApi api = connection.GetInnerConnection().GetBulkApi();
                BulkJob job = api.CreateJob("Account", BulkOperation.insert, null, false, null);
                var batch = api.CreateBatch(job, new[] { new BulkColumn("Name", SalesforceType.String) });
                foreach (string name in new[] { "Pine", "Fir" })
                    batch.WriteValues(new[] { new BulkValue { Value = name, IsSet = true } });
                BulkBatch sent = api.ExecuteBatch(job, batch);
                api.CloseJob(job);
                var batches = new Dictionary<string, BulkBatch> { { sent.GetId(), sent } };
                for (int i = 0; i < 50 && (sent.GetState() == BatchState.Queued || sent.GetState() == BatchState.InProgress); i++)
                {
                    System.Threading.Thread.Sleep(100);
                    api.RefreshStatus(job, batches);
                }
                Assert.Equal(BatchState.Completed, sent.GetState());
                Assert.Equal(2, sent.GetRecordsProcessed());
                Assert.Equal(new[] { "Fir", "Pine" }, Column(connection, "SELECT Name FROM Account ORDER BY Name"));

                // A null reference is written in the shape of a set one: the type only for a polymorphic reference.
                var written = new MemoryStream();
                var writer = new BulkXmlWriter((HttpWebRequest)WebRequest.Create(server.Url), written, "Contact", new[] { new BulkColumn("Account", SalesforceType.String, "Account", "Id", false), new BulkColumn("Owner", SalesforceType.String, "User", "Id", true) }, false);
                writer.WriteValues(new[] { new BulkValue { IsSet = true }, new BulkValue { IsSet = true } });
                writer.Complete();
                string xml = System.Text.Encoding.UTF8.GetString(written.ToArray());
                Assert.Contains("<Account><sObject><Id xsi:nil=\"true\" /></sObject></Account>", xml);
                Assert.Contains("<Owner><sObject><type>User</type><Id xsi:nil=\"true\" /></sObject></Owner>", xml);
            }
        }

        // The internal SQLite layer under the data cache: its connection settings, paged reads and rewritten LIMIT.
        [Fact]
        public void CacheSqliteLayerPagesAndAppliesSettings()
        {
            using (var connection = new SQLiteConnection("Data Source=:memory:;Temp Store=Memory"))
            {
                connection.Open();
                Assert.Equal(2L, Convert.ToInt64(new SQLiteDbCommand("PRAGMA temp_store", connection).ExecuteScalar()));
                new SQLiteDbCommand("CREATE TABLE t (a INTEGER)", connection).ExecuteNonQuery();
                new SQLiteDbCommand("INSERT INTO t VALUES (1), (2)", connection).ExecuteNonQuery();
                using (var reader = new SQLiteDbCommand("SELECT a FROM t ORDER BY a", connection).ExecutePageReader(CommandBehavior.Default, 1, 0))
                {
                    Assert.True(reader.Read());
                    Assert.Equal(2L, Convert.ToInt64(reader.GetValue(0)));
                }
                // A clone of a blob is a copy: writing to it leaves the original as read.
                using (var reader = new SQLiteDbCommand("SELECT x'0102'", connection).ExecuteReader(CommandBehavior.Default))
                {
                    Assert.True(reader.Read());
                    SqliteBlob blob = reader.GetSQLiteBlob(0), copy = (SqliteBlob)blob.Clone();
                    copy.Position = 0;
                    copy.Write(new byte[] { 9 }, 0, 1);
                    Assert.Equal(new byte[] { 1, 2 }, blob.GetBuffer().Take((int)blob.Length));
                }
                SqliteSelectStatement statement = SqliteSelectStatement.Parse("SELECT a FROM t ORDER BY a LIMIT 5", ParserBehavior.All);
                statement.Limit.SetLimit(100);
                Assert.Equal("SELECT a FROM t ORDER BY a LIMIT 100", statement.ToString());
                Assert.Equal("SELECT a FROM t ORDER BY a LIMIT 100", statement.ToString());
                statement.Limit = new LimitClause("1", "");
                Assert.Equal(2L, Convert.ToInt64(new SQLiteDbCommand(statement.ToString(), connection).ExecuteScalar()));
                // User aggregates over no rows give their empty state's result.
                connection.RegisterFunction(new RowCount());
                connection.RegisterFunction(new Total());
                Assert.Equal(0L, Convert.ToInt64(new SQLiteDbCommand("SELECT ROW_COUNT() FROM t WHERE a > 5", connection).ExecuteScalar()));
                Assert.Equal(0L, Convert.ToInt64(new SQLiteDbCommand("SELECT TOTAL_OF(a) FROM t WHERE a > 5", connection).ExecuteScalar()));
                Assert.Equal(3L, Convert.ToInt64(new SQLiteDbCommand("SELECT TOTAL_OF(a) FROM t", connection).ExecuteScalar()));
                // A time is written as a time of day; a span of a day or more, or a negative one, is refused, not cut.
                Assert.Equal("'10:20:30.400000'", SqliteTypeConverter.FormatSqlLiteral(connection, DbType.Time, new TimeSpan(0, 10, 20, 30, 400)));
                Assert.Throws<OverflowException>(() => SqliteTypeConverter.FormatSqlLiteral(connection, DbType.Time, new TimeSpan(1, 2, 3, 4)));
                Assert.Throws<OverflowException>(() => SqliteTypeConverter.FormatSqlLiteral(connection, DbType.Time, TimeSpan.FromMinutes(-90)));
            }
        }

        private sealed class RowCount : SQLiteAggregateFunction<long>
        {
            public RowCount() : base("ROW_COUNT") { }
            protected override void Accumulate(SQLiteConnection context, ref long state) { state++; }
            protected override long ComputeResult(SQLiteConnection context, long state) { return state; }
        }

        private sealed class Total : SQLiteAggregateFunction<long, long>
        {
            public Total() : base("TOTAL_OF") { }
            protected override void Accumulate(long value, SQLiteConnection context, ref long state) { state += value; }
            protected override long ComputeResult(SQLiteConnection context, long state) { return state; }
        }

        [Fact]
        public void SqlIsParsedIntoExpressionsAndWrittenBack()
        {
            SqlSelect select = (SqlSelect)Parse("SELECT Id, Name FROM Account WHERE Name = 'x' ORDER BY Name LIMIT 5");
            Assert.Equal(new[] { "Id", "Name" }, select.Columns.ConvertAll(c => c.Name));
            Assert.Equal("Account", ((SqlTable)select.From).Name);
            SqlBinary where = (SqlBinary)select.Where;
            Assert.Equal(BinaryOperation.Equals, where.Operation);
            Assert.Equal("x", ((SqlConstant)where.Right).Value);
            Assert.Equal(5L, Convert.ToInt64(((SqlConstant)select.Limit.Count).Value));
            Assert.Equal("SELECT Id, Name FROM Account WHERE Name = 'x' ORDER BY Name ASC LIMIT 5", SqlTranslator.ToSql(select));
            select = (SqlSelect)Parse("SELECT Name FROM Account WHERE Industry NOT IN ('Energy', :i) AND NumberOfEmployees > -3");
            Assert.Equal("SELECT Name FROM Account WHERE (NOT (Industry IN ('Energy', {0}))) AND (NumberOfEmployees > -3)", SqlTranslator.ToSql(select, new[] { new ParameterInfo { Name = "i" } }));
            select = (SqlSelect)Parse("SELECT Industry, COUNT(Id) FROM Account GROUP BY Industry HAVING COUNT(Id) > 1");
            Assert.Equal("SELECT Industry, COUNT(Id) FROM Account GROUP BY Industry HAVING COUNT(Id) > 1", SqlTranslator.ToSql(select));
            Assert.Equal("N", ((SqlSelect)Parse("SELECT Name AS N FROM Account")).Columns[0].Alias);
            // The service's SQL and the cache's SQLite text keep a dot in numbers whatever the culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal("SELECT Name FROM Account WHERE AnnualRevenue > 1.5", SqlTranslator.ToSql(Parse("SELECT Name FROM Account WHERE AnnualRevenue > 1.5")));
                Assert.Equal("SELECT Name FROM Account WHERE AnnualRevenue > 1.5", salesforce::Devart.Data.Expressions.SqlGenerator.Perform(Parse("SELECT Name FROM Account WHERE AnnualRevenue > 1.5")));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
