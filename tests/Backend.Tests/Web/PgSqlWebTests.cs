using System;
using Backend.Tests.Core;
using Devart.Data.PostgreSql;
using Devart.Data.PostgreSql.Web.Providers;
using Xunit;

namespace Backend.Tests.Web
{
    [Collection("Program")]
    public class PgSqlWebTests : IClassFixture<PgSqlServer>
    {
        private readonly PgSqlServer server;

        public PgSqlWebTests(PgSqlServer server)
        {
            this.server = server;
        }

        // A new database of the private PostgreSQL server.
        private string NewDatabase()
        {
            // Guid hex is lowercase, and PostgreSQL folds unquoted names to lowercase, so the name
            // stays as written.
            string name = "web_" + Guid.NewGuid().ToString("N");
            string admin = "Host=127.0.0.1;Port=" + server.Port + ";User Id=postgres;Database=postgres;Pooling=false";
            using (var connection = new PgSqlConnection(admin))
            {
                connection.Open();
                new PgSqlCommand("CREATE DATABASE " + name, connection).ExecuteNonQuery();
            }
            // The returned string points at the new database; it relies on "Database=postgres"
            // appearing once.
            return admin.Replace("Database=postgres", "Database=" + name);
        }

        [Fact]
        public void MembershipCreatesValidatesFindsChangesLocksAndDeletesUsers()
        {
            WebJobs.Membership(new PgSqlMembershipProvider(), NewDatabase());
        }

        [Fact]
        public void ExtendedMembershipAndRolesWorkThroughWebSecurity()
        {
            string connectionString = NewDatabase();
            using (var connection = new PgSqlConnection(connectionString))
            {
                connection.Open();
                // SERIAL gives the auto-numbered Id that WebSecurity's user table expects. The
                // table must exist before InitializeMembershipProvider joins it.
                new PgSqlCommand("CREATE TABLE SiteUsers (Id SERIAL PRIMARY KEY, Name VARCHAR(100) NOT NULL, Email VARCHAR(100))", connection).ExecuteNonQuery();
            }
            Assert.Equal("unconfirmed=False confirmed=True wrong=False failures=1 reset=True editor=True roles=Editors",
                WebJobs.Extended(new PgSqlExtendedMembershipProvider(), new PgSqlExtendedRoleProvider(), connectionString));
        }
    }
}
