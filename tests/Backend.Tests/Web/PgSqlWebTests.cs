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
            string name = "web_" + Guid.NewGuid().ToString("N");
            string admin = "Host=127.0.0.1;Port=" + server.Port + ";User Id=postgres;Database=postgres;Pooling=false";
            using (var connection = new PgSqlConnection(admin))
            {
                connection.Open();
                new PgSqlCommand("CREATE DATABASE " + name, connection).ExecuteNonQuery();
            }
            return admin.Replace("Database=postgres", "Database=" + name);
        }

        [Fact]
        public void MembershipCreatesValidatesFindsChangesLocksAndDeletesUsers()
        {
            WebJobs.Membership(new PgSqlMembershipProvider(), NewDatabase());
        }
    }
}
