using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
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

        public SalesforceCoreContext(CommandCapture capture)
        {
            this.capture = capture;
        }

        public DbSet<SalesforceCoreAccount> Accounts { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSalesforce("Host=login.example.test;User Id=u;Password=p");
            optionsBuilder.AddInterceptors(capture);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<SalesforceCoreAccount>().ToTable("Account");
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
            Assert.Equal("SELECT a.Id, a.Name\nFROM Account AS a\nWHERE (a.Name = :__name_0) AND (a.NumberOfEmployees > 10)\nORDER BY a.Name\nLIMIT :__p_1",
                Assert.Single(capture.Commands).Replace("\r\n", "\n"));
            // Opened for real, the provider's connection refuses: no licence is installed.
            using (var context = new SalesforceCoreContext(new CommandCapture { SuppressOpen = false }))
                Assert.Contains("license not found", Assert.ThrowsAny<System.Exception>(() => context.Accounts.ToList()).Message);
        }
    }
}
