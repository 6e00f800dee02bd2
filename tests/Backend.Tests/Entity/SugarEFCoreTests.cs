using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Devart.Data.Sugar;
using Devart.Data.Sugar.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Xunit;

namespace Backend.Tests.Entity
{
    // EF Core 3.1 on the Sugar provider (the cloud base 056, Sugar's connection 067) against the loopback stand-in of
    // the service. No licence is installed: opening the context's own connection is refused; the query and
    // SaveChanges run behind it on a connection opened past the check.
    [Collection("Program")]
    public class SugarEFCoreTests : IDisposable
    {
        public class Account
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Industry { get; set; }
        }

        // The service makes the ids: the context holds a temporary one until SaveChanges reads the real one back.
        private class ServerId : ValueGenerator<string>
        {
            public override bool GeneratesTemporaryValues { get { return true; } }

            public override string Next(EntityEntry entry) { return Guid.NewGuid().ToString(); }
        }

        private class CrmContext : DbContext
        {
            private readonly Action<DbContextOptionsBuilder> configure;

            public CrmContext(Action<DbContextOptionsBuilder> configure)
            {
                this.configure = configure;
                Database.AutoTransactionsEnabled = false;
            }

            public DbSet<Account> Accounts { get; set; }

            protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
            {
                configure(optionsBuilder);
            }

            protected override void OnModelCreating(ModelBuilder modelBuilder)
            {
                modelBuilder.Entity<Account>(e =>
                {
                    e.ToTable("Accounts");
                    e.Property(a => a.Id).HasColumnName("id").ValueGeneratedOnAdd().HasValueGenerator<ServerId>();
                    e.Property(a => a.Name).HasColumnName("name");
                    e.Property(a => a.Industry).HasColumnName("industry");
                });
            }
        }

        private readonly SugarCrmServer.Server server;
        private readonly string login;

        public SugarEFCoreTests()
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

        [Fact]
        public void ContextOpensSugarConnectionAndRunsQueryAndSaveChanges()
        {
            using (var context = new CrmContext(o => o.UseSugar(login)))
            {
                Assert.IsType<SugarDbConnection>(context.Database.GetDbConnection());
                Assert.Throws<SugarException>(() => context.Database.OpenConnection());
            }

            using (var connection = new SugarConnection(login))
            {
                connection.OpenInternal();
                Account cedar;
                using (var context = new CrmContext(o => o.UseSugar(connection)))
                {
                    context.Accounts.Add(new Account { Name = "Cedar", Industry = "Energy" });
                    context.Accounts.Add(new Account { Name = "Alder", Industry = "Energy" });
                    Assert.Equal(2, context.SaveChanges());
                    Assert.All(context.Accounts.Local, a => Assert.False(string.IsNullOrEmpty(a.Id)));

                    cedar = context.Accounts.Local.Single(a => a.Name == "Cedar");
                    cedar.Industry = "Retail";
                    context.Accounts.Remove(context.Accounts.Local.Single(a => a.Name == "Alder"));
                    Assert.Equal(2, context.SaveChanges());
                }
                using (var context = new CrmContext(o => o.UseSugar(connection)))
                {
                    var rows = context.Accounts.Where(a => a.Industry == "Retail").OrderBy(a => a.Name).ToList();
                    Assert.Equal(new[] { "Cedar" }, rows.Select(a => a.Name));
                    Assert.Equal(cedar.Id, rows[0].Id);
                    Assert.Equal(2, server.Log.Count(l => l.StartsWith("POST /rest/v10/Accounts")));
                    Assert.Contains(server.Log, l => l.StartsWith("PUT /rest/v10/Accounts/" + cedar.Id));
                }
            }
        }

        [Fact]
        public void CloudServicesMapTypesAndRefuseMigrationHistory()
        {
            using (var context = new CrmContext(o => o.UseSugar(login)))
            {
                var mapping = context.GetService<IRelationalTypeMappingSource>();
                Assert.Equal("int", mapping.FindMapping(typeof(int)).StoreType);
                Assert.Equal(System.Data.DbType.Date, ((Devart.Common.Entity.ProviderParameterTypeMapping)mapping.FindMapping("date")).GetDbType());
                var property = context.Model.FindEntityType(typeof(Account)).FindProperty("Name");
                Assert.Equal("string", mapping.FindMapping(property).StoreType);

                Assert.Throws<NotSupportedException>(() => context.GetService<IHistoryRepository>().GetCreateIfNotExistsScript());
                Assert.Throws<NotSupportedException>(() => context.GetService<IMigrationsSqlGenerator>().Generate(new MigrationOperation[0]));
            }
        }
    }
}
