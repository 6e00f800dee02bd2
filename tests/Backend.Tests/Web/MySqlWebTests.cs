using System;
using Backend.Tests.Core;
using Devart.Data.MySql;
using Devart.Data.MySql.Web.Providers;
using Xunit;

namespace Backend.Tests.Web
{
    [Collection("Program")]
    public class MySqlWebTests : IClassFixture<MySqlServer>
    {
        private readonly MySqlServer server;

        public MySqlWebTests(MySqlServer server)
        {
            this.server = server;
        }

        // A new database of the private MariaDB server.
        private string NewDatabase()
        {
            // Guid "N" gives 32 hex digits without hyphens, so the name is a valid unquoted
            // identifier. Each test gets its own database.
            string name = "web_" + Guid.NewGuid().ToString("N");
            // Pooling=false keeps no server connection open after dispose.
            string admin = "Server=127.0.0.1;Port=" + server.Port + ";User Id=root;Database=mysql;Pooling=false";
            using (var connection = new MySqlConnection(admin))
            {
                connection.Open();
                new MySqlCommand("CREATE DATABASE " + name, connection).ExecuteNonQuery();
            }
            // The returned string points at the new database. It relies on "Database=mysql"
            // appearing once in the admin string.
            return admin.Replace("Database=mysql", "Database=" + name);
        }

        [Fact]
        public void MembershipCreatesValidatesFindsChangesLocksAndDeletesUsers()
        {
            WebJobs.Membership(new MySqlMembershipProvider(), NewDatabase());
        }

        [Fact]
        public void RolesHoldTheirUsers()
        {
            WebJobs.Roles(new MySqlRoleProvider(), new MySqlMembershipProvider(), NewDatabase());
        }

        [Fact]
        public void ProfileSessionAndSiteMapStoreAndReadTheirData()
        {
            string connectionString = NewDatabase();
            WebJobs.Profile(new MySqlProfileProvider(), connectionString);
            WebJobs.Session(new MySqlSessionStateStore(), connectionString);
            // Site map rows are inserted over a separate connection to the same database the
            // provider reads.
            WebJobs.SiteMap(new MySqlSiteMapProvider(), connectionString, sql =>
            {
                using (var connection = new MySqlConnection(connectionString))
                {
                    connection.Open();
                    new MySqlCommand(sql, connection).ExecuteNonQuery();
                }
            });
        }

        [Fact]
        public void ExtendedMembershipAndRolesWorkThroughWebSecurity()
        {
            string connectionString = NewDatabase();
            using (var connection = new MySqlConnection(connectionString))
            {
                connection.Open();
                // The site's user table has to exist before WebSecurity joins it. Its Email column
                // receives the "EMAIL" value that Extended passes at sign-up.
                new MySqlCommand("CREATE TABLE SiteUsers (Id INT AUTO_INCREMENT PRIMARY KEY, Name VARCHAR(100) NOT NULL, Email VARCHAR(100)) ENGINE = INNODB", connection).ExecuteNonQuery();
            }
            // The expected string is the whole account sequence that Extended runs, the same for
            // every database.
            Assert.Equal("unconfirmed=False confirmed=True wrong=False failures=1 reset=True editor=True roles=Editors",
                WebJobs.Extended(new MySqlExtendedMembershipProvider(), new MySqlExtendedRoleProvider(), connectionString));
        }
    }
}
