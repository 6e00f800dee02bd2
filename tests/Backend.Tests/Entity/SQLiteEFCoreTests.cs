using System;
using System.IO;
using System.Linq;
using Devart.Data.SQLite;
using Devart.Data.SQLite.Entity.Design;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Scaffolding.Internal;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;
using Microsoft.Extensions.DependencyInjection;
using NetTopologySuite.Geometries;
using Xunit;

namespace Backend.Tests.Entity
{
    [Collection("Program")]
    public class SQLiteEFCoreTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own file and Dispose
        /// removes it.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "efc_" + Guid.NewGuid().ToString("N") + ".db");

        public void Dispose()
        {
            // File.Delete does not throw when the file was never created.
            File.Delete(file);
        }

        public class Blog
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        private class BlogContext : DbContext
        {
            private readonly string connectionString;

            public BlogContext(string connectionString)
            {
                this.connectionString = connectionString;
            }

            public DbSet<Blog> Blogs { get; set; }

            protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
            {
                optionsBuilder.UseSQLite(connectionString);
            }
        }

        [Fact]
        public void UseSQLiteQueriesAndSavesChanges()
        {
            string connectionString = "Data Source=" + file;
            using (var connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                // The context never creates its table, so the schema is made here. AUTOINCREMENT
                // gives the first two rows ids 1 and 2.
                new SQLiteCommand("CREATE TABLE Blogs (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT)", connection).ExecuteNonQuery();
            }

            using (var context = new BlogContext(connectionString))
            {
                var one = new Blog { Name = "one" };
                var two = new Blog { Name = "two" };
                context.Blogs.AddRange(one, two);
                Assert.Equal(2, context.SaveChanges());
                // SaveChanges writes the store-generated keys back into the entities.
                Assert.Equal(new[] { 1, 2 }, new[] { one.Id, two.Id });
            }

            using (var context = new BlogContext(connectionString))
            {
                Assert.Equal("two", context.Blogs.OrderByDescending(b => b.Id).Select(b => b.Name).Take(1).Single());
                // Every string member here must be translated to SQL for Single to find the row.
                Assert.Equal("two!", context.Blogs.Where(b => b.Name.StartsWith("t") && b.Name.Contains("w") && b.Name.ToUpper() == "TWO" && b.Name.Length == 3).Select(b => b.Name + "!").Single());
                Blog one = context.Blogs.Single(b => b.Name == "one");
                one.Name = "first";
                context.Blogs.Remove(context.Blogs.Single(b => b.Id == 2));
                // The count is one update plus one delete.
                Assert.Equal(2, context.SaveChanges());
            }

            using (var context = new BlogContext(connectionString))
                Assert.Equal(new[] { "first" }, context.Blogs.Select(b => b.Name).ToArray());
        }
    
        [Fact]
        public void ScaffoldsModelFromDatabase()
        {
            string connectionString = "Data Source=" + file;
            using (var connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                // These tables use no AUTOINCREMENT, so Id INTEGER PRIMARY KEY is a plain rowid
                // alias.
                new SQLiteCommand("CREATE TABLE Blogs (Id INTEGER PRIMARY KEY, Name varchar(50) NOT NULL)", connection).ExecuteNonQuery();
                new SQLiteCommand("CREATE TABLE Posts (Id INTEGER PRIMARY KEY, BlogId INTEGER NOT NULL REFERENCES Blogs (Id) ON DELETE CASCADE, Title TEXT)", connection).ExecuteNonQuery();
                new SQLiteCommand("CREATE INDEX IX_Posts_Title ON Posts (Title)", connection).ExecuteNonQuery();
            }

            var services = new ServiceCollection().AddEntityFrameworkDesignTimeServices();
            new SQLiteDesignTimeServices().ConfigureDesignTimeServices(services);
            IServiceProvider provider = services.BuildServiceProvider();

            DatabaseModel database = provider.GetRequiredService<IDatabaseModelFactory>().Create(connectionString, new DatabaseModelFactoryOptions());
            // The order is sorted here so that the assertion does not depend on the order the
            // factory returns.
            Assert.Equal(new[] { "Blogs", "Posts" }, database.Tables.Select(t => t.Name).OrderBy(n => n).ToArray());
            DatabaseTable posts = database.Tables.Single(t => t.Name == "Posts");
            Assert.Equal("Blogs", posts.ForeignKeys.Single().PrincipalTable.Name);
            Assert.Equal(ReferentialAction.Cascade, posts.ForeignKeys.Single().OnDelete);
            Assert.Equal("IX_Posts_Title", posts.Indexes.Single().Name);

            IModel model = provider.GetRequiredService<IScaffoldingModelFactory>().Create(database, false);
            IEntityType blog = model.GetEntityTypes().Single(e => e.GetTableName() == "Blogs");
            // The declared type text is kept as the column type, and NOT NULL becomes a
            // non-nullable property.
            Assert.Equal("varchar(50)", blog.FindProperty("Name").GetColumnType());
            Assert.False(blog.FindProperty("Name").IsNullable);
            Assert.Single(model.GetEntityTypes().Single(e => e.GetTableName() == "Posts").GetForeignKeys());
        }
    
        public class Place
        {
            public int Id { get; set; }
            public Point Location { get; set; }
            public Polygon Area { get; set; }
        }

        private class PlaceContext : DbContext
        {
            private readonly string connectionString;

            public PlaceContext(string connectionString)
            {
                this.connectionString = connectionString;
            }

            public DbSet<Place> Places { get; set; }

            protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
            {
                optionsBuilder.UseSQLite(connectionString).UseNetTopologySuite();
            }
        }

        [Fact]
        public void UseNetTopologySuiteWritesAndReadsGeometries()
        {
            string connectionString = "Data Source=" + file;
            using (var connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                // SQLite stores whatever value it is given under any declared type. The provider
                // writes the geometries as BLOBs.
                new SQLiteCommand("CREATE TABLE Places (Id INTEGER PRIMARY KEY AUTOINCREMENT, Location point, Area polygon)", connection).ExecuteNonQuery();
            }

            // Both geometries come from this factory, so they carry SRID 4326. That is checked in
            // the raw bytes and after reading back.
            var factory = new GeometryFactory(new PrecisionModel(), 4326);
            // The ring is closed, with the last coordinate repeating the first as a
            // NetTopologySuite linear ring requires.
            Polygon square = factory.CreatePolygon(new[] { new Coordinate(0, 0), new Coordinate(0, 2), new Coordinate(2, 2), new Coordinate(2, 0), new Coordinate(0, 0) });
            using (var context = new PlaceContext(connectionString))
            {
                context.Places.Add(new Place { Location = factory.CreatePoint(new Coordinate(1.5, -3.25)), Area = square });
                context.SaveChanges();
            }

            using (var connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                // Plain ADO.NET reads the bytes the provider wrote, independent of its own reading
                // path.
                var blob = (byte[])new SQLiteCommand("SELECT Location FROM Places", connection).ExecuteScalar();
                // SpatiaLite BLOB-Geometry: start mark, little endian, SRID, MBR, class 1 (point), end mark.
                Assert.Equal(new byte[] { 0x00, 0x01 }, blob.Take(2).ToArray());
                // BitConverter uses the host byte order, so this read matches the little-endian
                // SRID only on little-endian hosts.
                Assert.Equal(4326, BitConverter.ToInt32(blob, 2));
                Assert.Equal(0x7C, blob[38]);
                Assert.Equal(1, BitConverter.ToInt32(blob, 39));
                Assert.Equal(0xFE, blob[blob.Length - 1]);
            }

            using (var context = new PlaceContext(connectionString))
            {
                Place place = context.Places.Single();
                Assert.Equal(new Coordinate(1.5, -3.25), place.Location.Coordinate);
                Assert.Equal(4326, place.Location.SRID);
                // EqualsExact compares coordinates in order, so the ring's vertex order must
                // survive the round trip.
                Assert.True(square.EqualsExact(place.Area));
            }
        }
    
        public class Author
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public System.Collections.Generic.List<Book> Books { get; set; }
        }

        public class Book
        {
            public int Id { get; set; }
            public int AuthorId { get; set; }
            public string Title { get; set; }
            public Author Author { get; set; }
        }

        public class LibraryContext : DbContext
        {
            private readonly string connectionString;

            public LibraryContext(string connectionString)
            {
                this.connectionString = connectionString;
            }

            public DbSet<Author> Authors { get; set; }
            public DbSet<Book> Books { get; set; }

            protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
            {
                optionsBuilder.UseSQLite(connectionString);
            }
        }

        /// <summary>
        /// Migrate finds this class through these attributes, and GetAppliedMigrations returns the
        /// id given here.
        /// </summary>
        [DbContext(typeof(LibraryContext))]
        [Migration("20260101000000_Initial")]
        public class InitialLibrary : Migration
        {
            protected override void Up(MigrationBuilder migrationBuilder)
            {
                migrationBuilder.CreateTable("Authors",
                    table => new
                    {
                        Id = table.Column<int>(nullable: false).Annotation("Devart.Data.SQLite:Autoincrement", true),
                        Name = table.Column<string>(maxLength: 100, nullable: false),
                    },
                    constraints: table => table.PrimaryKey("PK_Authors", x => x.Id));
                migrationBuilder.CreateTable("Books",
                    table => new
                    {
                        Id = table.Column<int>(nullable: false).Annotation("Devart.Data.SQLite:Autoincrement", true),
                        AuthorId = table.Column<int>(nullable: false),
                        Title = table.Column<string>(nullable: true),
                        Added = table.Column<DateTime>(nullable: false, defaultValue: new DateTime(2020, 1, 2, 3, 4, 5)),
                    },
                    constraints: table =>
                    {
                        table.PrimaryKey("PK_Books", x => x.Id);
                        table.ForeignKey("FK_Books_Authors_AuthorId", x => x.AuthorId, "Authors", "Id", onDelete: ReferentialAction.Cascade);
                    });
                migrationBuilder.CreateIndex("IX_Books_AuthorId", "Books", "AuthorId");
            }
        }

        [Fact]
        public void MigrateCreatesTablesAndRecordsHistory()
        {
            string connectionString = "Data Source=" + file;
            using (var context = new LibraryContext(connectionString))
            {
                // Migrate creates the tables and the history table in the new file.
                context.Database.Migrate();
                Assert.Equal(new[] { "20260101000000_Initial" }, context.Database.GetAppliedMigrations().ToArray());
                // The books are saved through the navigation, and AuthorId is filled from the new
                // author's key.
                context.Authors.Add(new Author { Name = "Ann", Books = new System.Collections.Generic.List<Book> { new Book { Title = "One" }, new Book { Title = "Two" } } });
                context.SaveChanges();
            }

            using (var context = new LibraryContext(connectionString))
                Assert.Equal(new[] { "One", "Two" }, context.Books.Where(b => b.Author.Name == "Ann").OrderBy(b => b.Id).Select(b => b.Title).ToArray());

            using (var connection = new SQLiteConnection(connectionString))
            {
                connection.Open();
                string books = (string)new SQLiteCommand("SELECT sql FROM sqlite_master WHERE name = 'Books'", connection).ExecuteScalar();
                Assert.Contains("\"Id\" INTEGER PRIMARY KEY AUTOINCREMENT", books);
                // Appending '' turns the stored value into text, so the stored format is what gets
                // compared.
                Assert.Equal("2020-01-02 03:04:05", new SQLiteCommand("SELECT Added || '' FROM Books LIMIT 1", connection).ExecuteScalar());
                Assert.Equal("Authors.Id CASCADE", new SQLiteCommand("SELECT \"table\" || '.' || \"to\" || ' ' || on_delete FROM pragma_foreign_key_list('Books')", connection).ExecuteScalar());
                // COUNT(*) comes back as a 64-bit integer, hence 1L.
                Assert.Equal(1L, new SQLiteCommand("SELECT COUNT(*) FROM sqlite_master WHERE type = 'index' AND name = 'IX_Books_AuthorId'", connection).ExecuteScalar());
            }
        }
    }
}
