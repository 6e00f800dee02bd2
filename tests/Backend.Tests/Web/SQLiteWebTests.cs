using System;
using System.Collections;
using System.Linq;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using Devart.Common.Web;
using Devart.Data.SQLite;
using Devart.Data.SQLite.Web;
using Devart.Data.SQLite.Web.Providers;
using Xunit;

namespace Backend.Tests.Web
{
    [Collection("Program")]
    public class SQLiteWebTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own database file, deleted in
        /// Dispose.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "web_" + Guid.NewGuid().ToString("N") + ".db");

        private string ConnectionString
        {
            get { return "Data Source=" + file; }
        }

        public void Dispose()
        {
            // File.Delete does not throw when the file was never created.
            File.Delete(file);
        }

        private void Execute(string sql)
        {
            using (var connection = new SQLiteConnection(ConnectionString))
            {
                connection.Open();
                new SQLiteCommand(sql, connection).ExecuteNonQuery();
            }
        }

        [Fact]
        public void MembershipCreatesValidatesFindsChangesLocksAndDeletesUsers()
        {
            WebJobs.Membership(new SQLiteMembershipProvider(), ConnectionString);
        }

        [Fact]
        public void RolesHoldTheirUsers()
        {
            WebJobs.Roles(new SQLiteRoleProvider(), new SQLiteMembershipProvider(), ConnectionString);
        }

        [Fact]
        public void ProfileSessionAndSiteMapStoreAndReadTheirData()
        {
            WebJobs.Profile(new SQLiteProfileProvider(), ConnectionString);
            WebJobs.Session(new SQLiteSessionStateStore(), ConnectionString);

            // Execute has the Action<string> shape that SiteMap uses for its setup inserts.
            WebJobs.SiteMap(new SQLiteSiteMapProvider(), ConnectionString, Execute);
        }

        [Fact]
        public void DataSourceSortsAndCountsOnTheServer()
        {
            // Ids in order give names e..a, so a result of a..e proves that the sort expression
            // replaced ORDER BY id.
            Execute("CREATE TABLE items (id INTEGER PRIMARY KEY, name VARCHAR(20));" +
                "INSERT INTO items VALUES (1, 'e'), (2, 'd'), (3, 'c'), (4, 'b'), (5, 'a')");
            var source = new SQLiteDataSource(ConnectionString, "SELECT id, name FROM items ORDER BY id");
            source.DataPagingMode = DataPagingMode.Auto;
            // Mono's SqlDataSourceView takes no page window (any start row or row limit throws), so the select asks for
            // all rows: the rewritten query is sorted by the sort expression and the count query gives the total.
            var arguments = new DataSourceSelectArguments("name");
            // This also runs the count query, which fills TotalRowCount.
            arguments.RetrieveTotalRowCount = true;
            var rows = ((IEnumerable)source.Select(arguments)).Cast<System.Data.DataRowView>().Select(r => r["name"]).ToArray();
            Assert.Equal(new object[] { "a", "b", "c", "d", "e" }, rows);
            Assert.Equal(5, arguments.TotalRowCount);
            // With no sort expression the select keeps its own ORDER BY.
            source = new SQLiteDataSource(ConnectionString, "SELECT id, name FROM items ORDER BY name");
            source.DataPagingMode = DataPagingMode.Auto;
            rows = ((IEnumerable)source.Select(new DataSourceSelectArguments())).Cast<System.Data.DataRowView>().Select(r => r["name"]).ToArray();
            Assert.Equal(new object[] { "a", "b", "c", "d", "e" }, rows);
        }
    }
}
