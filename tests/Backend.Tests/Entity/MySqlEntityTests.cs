using System;
using System.Data.EntityClient;
using System.Data.Metadata.Edm;
using System.Data.Objects;
using System.IO;
using System.Linq;
using Backend.Tests.Core;
using Devart.Data.MySql.Entity;
using Xunit;

namespace Backend.Tests.Entity
{
    // The entity class the conceptual model below maps (found by name in this assembly).
    public class MyEfBook
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public decimal Price { get; set; }
    }

    public class BookEntities : ObjectContext
    {
        public BookEntities(string connectionString) : base(connectionString, "BookEntities")
        {
        }

        public ObjectSet<MyEfBook> Books
        {
            get { return CreateObjectSet<MyEfBook>(); }
        }
    }

    [Collection("Program")]
    public class MySqlEntityTests : IClassFixture<MySqlServer>
    {
        private readonly MySqlServer server;

        public MySqlEntityTests(MySqlServer server)
        {
            this.server = server;
            Devart.Common.Entity.SchemaResources.Register();
        }

        private const string Csdl = @"<Schema Namespace='BookModel' Alias='Self' xmlns='http://schemas.microsoft.com/ado/2008/09/edm'>
  <EntityContainer Name='BookEntities'>
    <EntitySet Name='Books' EntityType='BookModel.MyEfBook' />
  </EntityContainer>
  <EntityType Name='MyEfBook'>
    <Key><PropertyRef Name='Id' /></Key>
    <Property Name='Id' Type='Int32' Nullable='false' xmlns:a='http://schemas.microsoft.com/ado/2009/02/edm/annotation' a:StoreGeneratedPattern='Identity' />
    <Property Name='Title' Type='String' Nullable='false' MaxLength='50' />
    <Property Name='Price' Type='Decimal' Nullable='false' Precision='10' Scale='2' />
  </EntityType>
</Schema>";

        private const string Ssdl = @"<Schema Namespace='BookModel.Store' Alias='Self' Provider='Devart.Data.MySql' ProviderManifestToken='MySQL, 5.7' xmlns='http://schemas.microsoft.com/ado/2009/02/edm/ssdl'>
  <EntityContainer Name='BookStore'>
    <EntitySet Name='books' EntityType='BookModel.Store.books' Table='books' />
  </EntityContainer>
  <EntityType Name='books'>
    <Key><PropertyRef Name='id' /></Key>
    <Property Name='id' Type='int' Nullable='false' StoreGeneratedPattern='Identity' />
    <Property Name='title' Type='varchar' Nullable='false' MaxLength='50' />
    <Property Name='price' Type='decimal' Nullable='false' Precision='10' Scale='2' />
  </EntityType>
</Schema>";

        private const string Msl = @"<Mapping Space='C-S' xmlns='http://schemas.microsoft.com/ado/2008/09/mapping/cs'>
  <EntityContainerMapping StorageEntityContainer='BookStore' CdmEntityContainer='BookEntities'>
    <EntitySetMapping Name='Books'>
      <EntityTypeMapping TypeName='BookModel.MyEfBook'>
        <MappingFragment StoreEntitySet='books'>
          <ScalarProperty Name='Id' ColumnName='id' />
          <ScalarProperty Name='Title' ColumnName='title' />
          <ScalarProperty Name='Price' ColumnName='price' />
        </MappingFragment>
      </EntityTypeMapping>
    </EntitySetMapping>
  </EntityContainerMapping>
</Mapping>";

        [Fact]
        public void ProviderOptionsAreReadFromAppConfig()
        {
            var config = Devart.Data.MySql.Entity.Configuration.MySqlEntityProviderConfig.Instance;
            Assert.Equal("utf8mb4_bin", config.QueryOptions.NullStringCollation);
            Assert.Equal("UUID()", config.DmlOptions.LastInsertGuidFunction);
            Assert.True(config.CodeFirstOptions.TruncateLongDefaultNames);
            Assert.Equal("utf8mb4", config.DatabaseScript.Schema.CharacterSet);
            Assert.Equal(Devart.Data.MySql.Entity.Configuration.MySqlStorageEngine.InnoDB, config.DatabaseScript.Table.StorageEngine);
        }

        [Fact]
        public void ObjectContextCreatesDatabaseQueriesInsertsUpdatesAndDeletes()
        {
            string store = "Server=127.0.0.1;Port=" + server.Port + ";User Id=root;Database=ef_" + Guid.NewGuid().ToString("N") + ";Pooling=false";
            string dir = Path.Combine(Path.GetTempPath(), "ef_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Books.csdl"), Csdl);
            File.WriteAllText(Path.Combine(dir, "Books.ssdl"), Ssdl);
            File.WriteAllText(Path.Combine(dir, "Books.msl"), Msl);
            var builder = new EntityConnectionStringBuilder
            {
                Metadata = string.Join("|", new[] { "csdl", "ssdl", "msl" }.Select(e => Path.Combine(dir, "Books." + e))),
                Provider = "Devart.Data.MySql",
                ProviderConnectionString = store
            };
            try
            {
                using (var context = new BookEntities(builder.ConnectionString))
                {
                    var connection = (EntityConnection)context.Connection;
                    var model = (StoreItemCollection)connection.GetMetadataWorkspace().GetItemCollection(DataSpace.SSpace);
                    MySqlEntityProviderServices services = MySqlEntityProviderServices.Instance;
                    Assert.Contains("CREATE TABLE `books`", services.CreateDatabaseScript("MySQL, 5.7", model));
                    Assert.False(services.DatabaseExists(connection.StoreConnection, null, model));
                    services.CreateDatabase(connection.StoreConnection, null, model);
                    Assert.True(services.DatabaseExists(connection.StoreConnection, null, model));

                    foreach (var book in new[] { ("lamp", 12.50m), ("desk", 99.00m), ("pen", 1.20m) })
                        context.Books.AddObject(new MyEfBook { Title = book.Item1, Price = book.Item2 });
                    context.SaveChanges();

                    decimal limit = 10m;
                    Assert.Equal(new[] { "desk", "lamp" }, context.Books.Where(b => b.Price > limit).OrderBy(b => b.Title).Select(b => b.Title).ToArray());
                    Assert.Equal("desk", context.Books.OrderByDescending(b => b.Price).First().Title);
                    Assert.Equal(new[] { "lamp", "pen" }, context.Books.OrderBy(b => b.Title).Skip(1).Take(2).Select(b => b.Title).ToArray());

                    Assert.Equal("**desk", context.Books.Where(b => MySqlFunctions.Reverse(b.Title) == "ksed" && MySqlFunctions.Like(b.Title, "d%")).Select(b => MySqlFunctions.Lpad(b.Title, 6, "*")).Single());
                    DateTime stamp = new DateTime(2020, 1, 2, 3, 4, 5).AddTicks(1234560);
                    Assert.Equal("123456", context.Books.Select(b => MySqlFunctions.Microsecond(stamp)).First().ToString());
                    Assert.Equal("01:00:05 03:04:05.1234560 00:00:00", context.Books.Select(b => new { Span = MySqlFunctions.SecToTime(3605), Time = MySqlFunctions.Time(stamp), Difference = MySqlFunctions.Timediff(stamp, stamp), Now = MySqlFunctions.UtcTime() })
                        .AsEnumerable().Select(t => t.Span + " " + t.Time + " " + t.Difference + (t.Now.HasValue ? "" : "?")).First());
                    Assert.Equal("03:04 AM|01 PM", context.Books.Select(b => MySqlFunctions.TimeFormat(stamp, "%h:%i %p") + "|" + MySqlFunctions.TimeFormat("13:04:05", "%h %p")).First());
                    Assert.Equal(new[] { "3:pen:1.20", "4:desk:111.50" }, context.Books.GroupBy(b => b.Title.Length).Select(g => new { g.Key, First = MySqlAggregateFunctions.Min(g.Select(b => b.Title)), Total = MySqlAggregateFunctions.Sum(g.Select(b => b.Price)) })
                        .OrderBy(g => g.Key).AsEnumerable().Select(g => g.Key + ":" + g.First + ":" + g.Total.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray());
                    var json = context.Books.Where(b => b.Title == "pen").Select(b => new { Text = MySqlJsonFunctions.ExtractUnquotedText(MySqlJsonFunctions.Array(b.Title, "x"), "$[0]"), Second = MySqlJsonFunctions.ExtractAsInt32(MySqlJsonFunctions.Array(7L, 8L), "$[1]") }).Single();
                    Assert.Equal("pen:8", json.Text + ":" + json.Second);
                    string middle = "es";
                    var canonical = context.Books.Where(b => b.Title.StartsWith("d") && b.Title.Contains(middle) && b.Title.EndsWith("k") && DateTime.Now.Year >= 2000)
                        .Select(b => new { Upper = b.Title.ToUpper(), Part = (" " + b.Title.Substring(1, 2) + " ").Trim().ToLower(), b.Title.Length, DateTime.UtcNow.Month }).Single();
                    Assert.Equal("DESK:es:4:True", canonical.Upper + ":" + canonical.Part + ":" + canonical.Length + ":" + (canonical.Month >= 1 && canonical.Month <= 12));
                    context.ExecuteStoreCommand("ALTER TABLE books ADD FULLTEXT INDEX ft_title (title)");
                    Assert.Equal(new[] { "desk" }, context.Books.Where(b => MySqlTextFunctions.MatchAgainstInBooleanModeAsBool(b.Title, "desk")).Select(b => b.Title).ToArray());
                    Assert.Equal(new[] { "desk|desk", "lamp|lamp" }, (from a in context.Books join b in context.Books on a.Id equals b.Id where a.Price > limit orderby a.Title select a.Title + "|" + b.Title).ToArray());

                    Assert.Equal(new[] { true, false, true, false }, new[] { context.Books.Any(b => b.Price > limit), context.Books.Any(b => b.Price > 100m), context.Books.All(b => b.Price > 1m), context.Books.All(b => b.Price > limit) });
                    MyEfBook pen = context.CreateQuery<MyEfBook>("SELECT VALUE b FROM BookEntities.Books AS b WHERE b.Title = 'pen'").Single();
                    pen.Price = 2.40m;
                    context.DeleteObject(context.Books.Single(b => b.Title == "lamp"));
                    context.SaveChanges();
                }
                using (var context = new BookEntities(builder.ConnectionString))
                {
                    Assert.Equal(new[] { "desk:99.00", "pen:2.40" }, context.Books.OrderBy(b => b.Id).AsEnumerable().Select(b => b.Title + ":" + b.Price.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToArray());
                    var connection = (EntityConnection)context.Connection;
                    var model = (StoreItemCollection)connection.GetMetadataWorkspace().GetItemCollection(DataSpace.SSpace);
                    MySqlEntityProviderServices.Instance.DeleteDatabase(connection.StoreConnection, null, model);
                    Assert.False(MySqlEntityProviderServices.Instance.DatabaseExists(connection.StoreConnection, null, model));
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
