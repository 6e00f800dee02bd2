extern alias salesforce;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using salesforce::Devart.Data.Salesforce;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Xunit;

namespace Backend.Tests.Entity
{
    public class SalesforceCoreAccount
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public int NumberOfEmployees { get; set; }
    }

    public class SalesforceCoreContext : DbContext
    {
        private readonly CommandCapture capture;
        private readonly DbConnection connection;

        public SalesforceCoreContext(CommandCapture capture, DbConnection connection = null)
        {
            this.capture = capture;
            this.connection = connection;
        }

        public DbSet<SalesforceCoreAccount> Accounts { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            if (connection != null)
                optionsBuilder.UseSalesforce(connection);
            else
                optionsBuilder.UseSalesforce("Host=login.example.test;User Id=u;Password=p");
            if (capture != null)
                optionsBuilder.AddInterceptors(capture);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<SalesforceCoreAccount>().ToTable("Account").Property(a => a.Id).ValueGeneratedOnAdd();
        }
    }

    // No licence is installed and no server runs: the connection is never opened (its opening is suppressed) and the
    // reader the command would return is replaced by an empty one, so only the command text the provider generates is seen.
    public class CommandCapture : DbCommandInterceptor, IDbConnectionInterceptor
    {
        public readonly List<string> Commands = new List<string>();
        public bool SuppressOpen = true;

        public override InterceptionResult<DbDataReader> ReaderExecuting(DbCommand command, CommandEventData eventData, InterceptionResult<DbDataReader> result)
        {
            Commands.Add(command.CommandText);
            var table = new DataTable();
            table.Columns.Add("Id", typeof(string));
            table.Columns.Add("Name", typeof(string));
            return InterceptionResult<DbDataReader>.SuppressWithResult(table.CreateDataReader());
        }

        public InterceptionResult ConnectionOpening(DbConnection connection, ConnectionEventData eventData, InterceptionResult result) { return SuppressOpen ? InterceptionResult.Suppress() : result; }
        public Task<InterceptionResult> ConnectionOpeningAsync(DbConnection connection, ConnectionEventData eventData, InterceptionResult result, CancellationToken cancellationToken = default) { return Task.FromResult(ConnectionOpening(connection, eventData, result)); }
        public void ConnectionOpened(DbConnection connection, ConnectionEndEventData eventData) { }
        public Task ConnectionOpenedAsync(DbConnection connection, ConnectionEndEventData eventData, CancellationToken cancellationToken = default) { return Task.CompletedTask; }
        public InterceptionResult ConnectionClosing(DbConnection connection, ConnectionEventData eventData, InterceptionResult result) { return InterceptionResult.Suppress(); }
        public Task<InterceptionResult> ConnectionClosingAsync(DbConnection connection, ConnectionEventData eventData, InterceptionResult result) { return Task.FromResult(InterceptionResult.Suppress()); }
        public void ConnectionClosed(DbConnection connection, ConnectionEndEventData eventData) { }
        public Task ConnectionClosedAsync(DbConnection connection, ConnectionEndEventData eventData) { return Task.CompletedTask; }
        public void ConnectionFailed(DbConnection connection, ConnectionErrorEventData eventData) { }
        public Task ConnectionFailedAsync(DbConnection connection, ConnectionErrorEventData eventData, CancellationToken cancellationToken = default) { return Task.CompletedTask; }
    }

    [Collection("Program")]
    public class SalesforceEFCoreTests
    {
        [Fact]
        public void EfCoreLinqQueryBecomesSalesforceSql()
        {
            var capture = new CommandCapture();
            string name = "Acme";
            using (var context = new SalesforceCoreContext(capture))
            {
                var rows = context.Accounts.Where(a => a.Name == name && a.NumberOfEmployees > 10)
                    .OrderBy(a => a.Name).Select(a => new { a.Id, a.Name }).Take(5).ToList();
                Assert.Empty(rows);
            }
            Assert.Equal("SELECT Id, Name\nFROM Account\nWHERE (Name = :__name_0) AND (NumberOfEmployees > 10)\nORDER BY Name\nLIMIT :__p_1",
                Assert.Single(capture.Commands).Replace("\r\n", "\n"));
            // A string concatenation goes in the provider's SQL, which its parser reads.
            using (var context = new SalesforceCoreContext(capture))
                Assert.Empty(context.Accounts.Select(a => a.Name + ":" + a.NumberOfEmployees).ToList());
            Assert.Equal("SELECT ((Name || ':') || NumberOfEmployees)\nFROM Account", capture.Commands[1].Replace("\r\n", "\n"));
            Assert.NotNull(new SalesforceCommand(capture.Commands[1]).GetStatement());
            // Opened for real, the provider's connection refuses: no licence is installed.
            using (var context = new SalesforceCoreContext(new CommandCapture { SuppressOpen = false }))
                Assert.Contains("license not found", Assert.ThrowsAny<System.Exception>(() => context.Accounts.ToList()).Message);
        }

        // Against the replacement server, over a connection opened behind the licence check (OpenInternal).
        [Fact]
        public void EfCoreInsertsQueriesUpdatesAndDeletes()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using (var server = new SalesforceServer.Server(port, "admin", "secret"))
            using (var connection = new SalesforceConnection("Host=" + server.Url + ";User Id=admin;Password=secret"))
            {
                connection.OpenInternal();
                var acme = new SalesforceCoreAccount { Name = "Acme", NumberOfEmployees = 50 };
                using (var context = new SalesforceCoreContext(null, connection))
                {
                    context.Accounts.AddRange(acme, new SalesforceCoreAccount { Name = "Bolt", NumberOfEmployees = 5 });
                    Assert.Equal(2, context.SaveChanges());
                    Assert.Equal(new[] { "Bolt" }, context.Accounts.OrderBy(a => a.Name).Skip(1).Select(a => a.Name).ToList());
                    acme.NumberOfEmployees = 60;
                    context.Accounts.Remove(context.Accounts.Single(a => a.Name == "Bolt"));
                    Assert.Equal(2, context.SaveChanges());
                }
                using (var context = new SalesforceCoreContext(null, connection))
                {
                    Assert.Equal(new[] { acme.Id + " Acme 60" }, context.Accounts.ToList().Select(a => a.Id + " " + a.Name + " " + a.NumberOfEmployees));
                    Assert.Equal(new[] { "Acme:60" }, context.Accounts.Select(a => a.Name + ":" + a.NumberOfEmployees).ToList());
                }
            }
        }
    }
}
