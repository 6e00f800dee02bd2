using System;
using System.Data.EntityClient;
using System.Data.Objects;
using System.IO;
using System.Linq;
using Backend.Tests.Core;
using Xunit;

namespace Backend.Tests.Entity
{
    // The entity class the conceptual model below maps (found by name in this assembly).
    public class PgEfGadget
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
    }

    public class GadgetEntities : ObjectContext
    {
        public GadgetEntities(string connectionString) : base(connectionString, "GadgetEntities")
        {
        }

        public ObjectSet<PgEfGadget> Gadgets
        {
            get { return CreateObjectSet<PgEfGadget>(); }
        }
    }

    [Collection("Program")]
    public class PgSqlEntityTests : IClassFixture<PgSqlServer>
    {
        private readonly PgSqlServer server;

        public PgSqlEntityTests(PgSqlServer server)
        {
            this.server = server;
            Devart.Common.Entity.SchemaResources.Register();
        }

        private const string Csdl = @"<Schema Namespace='GadgetModel' Alias='Self' xmlns='http://schemas.microsoft.com/ado/2008/09/edm'>
  <EntityContainer Name='GadgetEntities'>
    <EntitySet Name='Gadgets' EntityType='GadgetModel.PgEfGadget' />
  </EntityContainer>
  <EntityType Name='PgEfGadget'>
    <Key><PropertyRef Name='Id' /></Key>
    <Property Name='Id' Type='Int32' Nullable='false' xmlns:a='http://schemas.microsoft.com/ado/2009/02/edm/annotation' a:StoreGeneratedPattern='Identity' />
    <Property Name='Name' Type='String' Nullable='false' MaxLength='50' />
    <Property Name='Price' Type='Decimal' Nullable='false' Precision='10' Scale='2' />
  </EntityType>
</Schema>";

        private const string Ssdl = @"<Schema Namespace='GadgetModel.Store' Alias='Self' Provider='Devart.Data.PostgreSql' ProviderManifestToken='PostgreSQL, 15.0' xmlns='http://schemas.microsoft.com/ado/2009/02/edm/ssdl'>
  <EntityContainer Name='GadgetStore'>
    <EntitySet Name='gadgets' EntityType='GadgetModel.Store.gadgets' Schema='public' Table='gadgets' />
  </EntityContainer>
  <EntityType Name='gadgets'>
    <Key><PropertyRef Name='id' /></Key>
    <Property Name='id' Type='int4' Nullable='false' StoreGeneratedPattern='Identity' />
    <Property Name='name' Type='varchar' Nullable='false' MaxLength='50' />
    <Property Name='price' Type='numeric' Nullable='false' Precision='10' Scale='2' />
  </EntityType>
</Schema>";

        private const string Msl = @"<Mapping Space='C-S' xmlns='http://schemas.microsoft.com/ado/2008/09/mapping/cs'>
  <EntityContainerMapping StorageEntityContainer='GadgetStore' CdmEntityContainer='GadgetEntities'>
    <EntitySetMapping Name='Gadgets'>
      <EntityTypeMapping TypeName='GadgetModel.PgEfGadget'>
        <MappingFragment StoreEntitySet='gadgets'>
          <ScalarProperty Name='Id' ColumnName='id' />
          <ScalarProperty Name='Name' ColumnName='name' />
          <ScalarProperty Name='Price' ColumnName='price' />
        </MappingFragment>
      </EntityTypeMapping>
    </EntitySetMapping>
  </EntityContainerMapping>
</Mapping>";

        [Fact]
        public void ObjectContextCreatesDatabaseQueriesInsertsUpdatesAndDeletes()
        {
            string database = "ef_" + Guid.NewGuid().ToString("N");
            string store = "Host=127.0.0.1;Port=" + server.Port + ";User Id=postgres;Database=" + database + ";Pooling=false";
            string dir = Path.Combine(Path.GetTempPath(), "ef_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Gadgets.csdl"), Csdl);
            File.WriteAllText(Path.Combine(dir, "Gadgets.ssdl"), Ssdl);
            File.WriteAllText(Path.Combine(dir, "Gadgets.msl"), Msl);
            var builder = new EntityConnectionStringBuilder
            {
                Metadata = string.Join("|", new[] { "csdl", "ssdl", "msl" }.Select(e => Path.Combine(dir, "Gadgets." + e))),
                Provider = "Devart.Data.PostgreSql",
                ProviderConnectionString = store
            };
            try
            {
                using (var context = new GadgetEntities(builder.ConnectionString))
                {
                    // The database and its tables come from the provider services.
                    Assert.Contains("CREATE TABLE \"public\".\"gadgets\" (\n  \"id\" serial NOT NULL,\n  \"name\" varchar(50) NOT NULL,\n  \"price\" numeric(10,2) NOT NULL,\n  PRIMARY KEY (\"id\")\n);", context.CreateDatabaseScript());
                    Assert.False(context.DatabaseExists());
                    context.CreateDatabase();
                    Assert.True(context.DatabaseExists());
                    context.ExecuteStoreCommand("INSERT INTO gadgets (name, price) VALUES ('lamp', 12.50), ('desk', 99.00), ('pen', 1.20)");

                    ObjectSet<PgEfGadget> gadgets = context.Gadgets;
                    decimal limit = 10m;
                    Assert.Equal(new[] { "desk", "lamp" }, gadgets.Where(g => g.Price > limit).OrderBy(g => g.Name).Select(g => g.Name).ToArray());
                    Assert.Equal("desk", gadgets.OrderByDescending(g => g.Price).First().Name);
                    Assert.Equal(new[] { "lamp", "pen" }, gadgets.OrderBy(g => g.Name).Skip(1).Take(2).Select(g => g.Name).ToArray());
                    Assert.Equal(new[] { "3:1", "4:2" }, gadgets.GroupBy(g => g.Name.Length).Select(g => new { g.Key, Count = g.Count() }).OrderBy(g => g.Key).AsEnumerable().Select(g => g.Key + ":" + g.Count).ToArray());
                    string middle = "es";
                    var canonical = gadgets.Where(g => g.Name.StartsWith("d") && g.Name.Contains(middle) && g.Name.EndsWith("k") && DateTime.Now.Year >= 2000)
                        .Select(g => new { Upper = g.Name.ToUpper(), Part = (" " + g.Name.Substring(1, 2) + " ").Trim().ToLower(), g.Name.Length, DateTime.UtcNow.Month }).Single();
                    Assert.Equal("DESK:es:4:True", canonical.Upper + ":" + canonical.Part + ":" + canonical.Length + ":" + (canonical.Month >= 1 && canonical.Month <= 12));
                    Assert.Equal(new[] { "desk|desk", "lamp|lamp" }, (from a in gadgets join b in gadgets on a.Id equals b.Id where a.Price > limit orderby a.Name select a.Name + "|" + b.Name).ToArray());
                    Assert.Equal(new[] { true, false, true, false }, new[] { gadgets.Any(g => g.Price > limit), gadgets.Any(g => g.Price > 100m), gadgets.All(g => g.Price > 1m), gadgets.All(g => g.Price > limit) });
                    Assert.Equal(new[] { "desk|lamp", "lamp|pen", null }, gadgets.OrderBy(g => g.Name).Select(g => g.Name + "|" + gadgets.Where(o => o.Price < g.Price).OrderByDescending(o => o.Price).Select(o => o.Name).FirstOrDefault()).ToArray());

                    var chair = new PgEfGadget { Name = "chair", Price = 45.00m };
                    gadgets.AddObject(chair);
                    PgEfGadget pen = gadgets.Single(g => g.Name == "pen");
                    pen.Price = 2.40m;
                    context.DeleteObject(gadgets.Single(g => g.Name == "lamp"));
                    context.SaveChanges();
                    Assert.True(chair.Id > 3);
                }
                using (var context = new GadgetEntities(builder.ConnectionString))
                {
                    var rows = context.CreateQuery<PgEfGadget>("SELECT VALUE g FROM GadgetEntities.Gadgets AS g WHERE g.Price < 50 ORDER BY g.Id").ToList();
                    Assert.Equal(new[] { "pen", "chair" }, rows.Select(g => g.Name).ToArray());
                    Assert.Equal(2.40m, rows[0].Price);

                    // Updates and deletes wait in the connection's batch and go at commit.
                    Devart.Common.Entity.ProviderSettings.DmlOptions.BatchUpdates.Enabled = true;
                    try
                    {
                        rows[0].Price = 3.60m;
                        context.DeleteObject(rows[1]);
                        context.SaveChanges();
                    }
                    finally
                    {
                        Devart.Common.Entity.ProviderSettings.DmlOptions.BatchUpdates.Enabled = false;
                    }

                    // A rollback waits for an asynchronous batch still being sent, then undoes it.
                    context.ExecuteStoreCommand("CREATE FUNCTION slow_update() RETURNS trigger AS 'BEGIN PERFORM pg_sleep(1); RETURN NEW; END' LANGUAGE plpgsql; CREATE TRIGGER slow_update BEFORE UPDATE ON gadgets FOR EACH ROW EXECUTE PROCEDURE slow_update()");
                    Devart.Common.Entity.BatchUpdatesSettings batching = Devart.Common.Entity.ProviderSettings.DmlOptions.BatchUpdates;
                    batching.Enabled = batching.AsynchronousBatch = true;
                    batching.BatchSize = 1;
                    try
                    {
                        context.Connection.Open();
                        using (var transaction = context.Connection.BeginTransaction())
                        {
                            rows[0].Price = 4.80m;
                            context.SaveChanges();
                            System.Threading.Thread.Sleep(200);
                            transaction.Rollback();
                        }
                        context.Connection.Close();
                    }
                    finally
                    {
                        batching.Enabled = batching.AsynchronousBatch = false;
                        batching.BatchSize = 30;
                    }
                }
                using (var context = new GadgetEntities(builder.ConnectionString))
                {
                    Assert.Equal(new[] { "desk:99.00", "pen:3.60" }, context.Gadgets.OrderBy(g => g.Id).AsEnumerable().Select(g => g.Name + ":" + g.Price.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray());
                    context.DeleteDatabase();
                    Assert.False(context.DatabaseExists());
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
