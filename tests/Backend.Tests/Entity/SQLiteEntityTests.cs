// The EF6 and the EF Core SQLite providers both declare Devart.Data.SQLite.Entity.Migrations.SQLiteEntityMigrationSqlGenerator.
extern alias ef6;
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Common.CommandTrees.ExpressionBuilder;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Data.EntityClient;
using System.Data.Objects;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Devart.Data.SQLite;
using Devart.Data.SQLite.Entity;
using SQLiteEntityMigrationSqlGenerator = ef6::Devart.Data.SQLite.Entity.Migrations.SQLiteEntityMigrationSqlGenerator;
using Xunit;

namespace Backend.Tests.Entity
{
    // The entity class the conceptual model below maps (found by name in this assembly).
    public class SQLiteEfGadget
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
    }

    public class SQLiteGadgetEntities : ObjectContext
    {
        public SQLiteGadgetEntities(string connectionString) : base(connectionString, "SQLiteGadgetEntities")
        {
        }

        public ObjectSet<SQLiteEfGadget> Gadgets
        {
            get { return CreateObjectSet<SQLiteEfGadget>(); }
        }
    }

    [Collection("Program")]
    public class SQLiteEntityTests
    {
        public SQLiteEntityTests()
        {
            Devart.Common.Entity.SchemaResources.Register();
        }

        private const string Csdl = @"<Schema Namespace='SQLiteGadgetModel' Alias='Self' xmlns='http://schemas.microsoft.com/ado/2008/09/edm'>
  <EntityContainer Name='SQLiteGadgetEntities'>
    <EntitySet Name='Gadgets' EntityType='SQLiteGadgetModel.SQLiteEfGadget' />
  </EntityContainer>
  <EntityType Name='SQLiteEfGadget'>
    <Key><PropertyRef Name='Id' /></Key>
    <Property Name='Id' Type='Int32' Nullable='false' xmlns:a='http://schemas.microsoft.com/ado/2009/02/edm/annotation' a:StoreGeneratedPattern='Identity' />
    <Property Name='Name' Type='String' Nullable='false' MaxLength='50' />
    <Property Name='Price' Type='Decimal' Nullable='false' Precision='10' Scale='2' />
  </EntityType>
</Schema>";

        private const string Ssdl = @"<Schema Namespace='SQLiteGadgetModel.Store' Alias='Self' Provider='Devart.Data.SQLite' ProviderManifestToken='SQLite' xmlns='http://schemas.microsoft.com/ado/2009/02/edm/ssdl'>
  <EntityContainer Name='SQLiteGadgetStore'>
    <EntitySet Name='gadgets' EntityType='SQLiteGadgetModel.Store.gadgets' Table='gadgets' />
  </EntityContainer>
  <EntityType Name='gadgets'>
    <Key><PropertyRef Name='id' /></Key>
    <Property Name='id' Type='int' Nullable='false' StoreGeneratedPattern='Identity' />
    <Property Name='name' Type='varchar' Nullable='false' MaxLength='50' />
    <Property Name='price' Type='decimal' Nullable='false' Precision='10' Scale='2' />
  </EntityType>
</Schema>";

        private const string Msl = @"<Mapping Space='C-S' xmlns='http://schemas.microsoft.com/ado/2008/09/mapping/cs'>
  <EntityContainerMapping StorageEntityContainer='SQLiteGadgetStore' CdmEntityContainer='SQLiteGadgetEntities'>
    <EntitySetMapping Name='Gadgets'>
      <EntityTypeMapping TypeName='SQLiteGadgetModel.SQLiteEfGadget'>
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
        public void ObjectContextCreatesQueriesChangesAndDropsTheDatabase()
        {
            string dir = Path.Combine(Path.GetTempPath(), "sqlef_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Gadgets.csdl"), Csdl);
            File.WriteAllText(Path.Combine(dir, "Gadgets.ssdl"), Ssdl);
            File.WriteAllText(Path.Combine(dir, "Gadgets.msl"), Msl);
            var builder = new EntityConnectionStringBuilder
            {
                Metadata = string.Join("|", new[] { "csdl", "ssdl", "msl" }.Select(e => Path.Combine(dir, "Gadgets." + e))),
                Provider = "Devart.Data.SQLite",
                ProviderConnectionString = "Data Source=" + Path.Combine(dir, "gadgets.db") + ";Pooling=false"
            };
            try
            {
                using (var context = new SQLiteGadgetEntities(builder.ConnectionString))
                {
                    Assert.False(context.DatabaseExists());
                    Assert.Contains("id INTEGER PRIMARY KEY AUTOINCREMENT", context.CreateDatabaseScript());
                    context.CreateDatabase();
                    Assert.True(context.DatabaseExists());
                    foreach (var item in new[] { "lamp:12.50", "desk:99.00", "pen:1.20" })
                        context.Gadgets.AddObject(new SQLiteEfGadget { Name = item.Split(':')[0], Price = decimal.Parse(item.Split(':')[1], System.Globalization.CultureInfo.InvariantCulture) });
                    context.SaveChanges();
                }
                using (var context = new SQLiteGadgetEntities(builder.ConnectionString))
                {
                    ObjectSet<SQLiteEfGadget> gadgets = context.Gadgets;
                    decimal limit = 10m;
                    Assert.Equal(new[] { "desk", "lamp" }, gadgets.Where(g => g.Price > limit).OrderBy(g => g.Name).Select(g => g.Name).ToArray());
                    Assert.Equal("desk", gadgets.OrderByDescending(g => g.Price).First().Name);
                    Assert.Equal(new[] { "lamp", "pen" }, gadgets.OrderBy(g => g.Name).Skip(1).Take(2).Select(g => g.Name).ToArray());
                    Assert.Equal(new[] { "LAMP" }, gadgets.Where(g => SQLiteFunctions.Like(g.Name, "l%")).Select(g => SQLiteFunctions.Upper(g.Name)).ToArray());
                    Assert.Equal(2451545.25, (double)gadgets.Where(g => g.Name == "desk").Select(g => SQLiteFunctions.Julianday("2000-01-01 18:00:00")).Single());
                    Assert.Equal(3, gadgets.Count());
                    Assert.Equal(new[] { "desk:99.00" }, (from a in gadgets join b in gadgets on a.Id equals b.Id where b.Price > 50 select new { a.Name, b.Price }).AsEnumerable().Select(x => x.Name + ":" + x.Price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)).ToArray());
                    Assert.Equal(new[] { "d:1", "l:1", "p:1" }, gadgets.GroupBy(g => g.Name.Substring(0, 1)).OrderBy(g => g.Key).Select(g => new { g.Key, Count = g.Count() }).AsEnumerable().Select(g => g.Key + ":" + g.Count).ToArray());

                    SQLiteEfGadget pen = gadgets.Single(g => g.Name == "pen");
                    pen.Price = 2.40m;
                    context.DeleteObject(gadgets.Single(g => g.Name == "lamp"));
                    var chair = new SQLiteEfGadget { Name = "chair", Price = 45.00m };
                    gadgets.AddObject(chair);
                    context.SaveChanges();
                    Assert.Equal(4, chair.Id);
                }
                using (var context = new SQLiteGadgetEntities(builder.ConnectionString))
                {
                    Assert.Equal(new[] { "desk:99.00", "pen:2.40", "chair:45.00" }, context.Gadgets.OrderBy(g => g.Id).AsEnumerable()
                        .Select(g => g.Name + ":" + g.Price.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)).ToArray());
                    context.DeleteDatabase();
                    Assert.False(context.DatabaseExists());
                }
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        private const string TargetModel = @"<Edmx Version='3.0' xmlns='http://schemas.microsoft.com/ado/2009/11/edmx'><Runtime><StorageModels>
<Schema Namespace='CodeFirstDatabaseSchema' Provider='Devart.Data.SQLite' ProviderManifestToken='SQLite' xmlns='http://schemas.microsoft.com/ado/2009/11/edm/ssdl'>
  <EntityType Name='Author'><Key><PropertyRef Name='Id' /></Key>
    <Property Name='Id' Type='int' StoreGeneratedPattern='Identity' Nullable='false' />{0}
  </EntityType>
  <EntityType Name='Book'><Key><PropertyRef Name='Id' /></Key>
    <Property Name='Id' Type='int' StoreGeneratedPattern='Identity' Nullable='false' />
    <Property Name='AuthorId' Type='int' Nullable='false' />{1}
  </EntityType>
  <Association Name='Book_Author'>
    <End Role='Author' Type='CodeFirstDatabaseSchema.Author' Multiplicity='1'><OnDelete Action='Cascade' /></End>
    <End Role='Book' Type='CodeFirstDatabaseSchema.Book' Multiplicity='*' />
    <ReferentialConstraint><Principal Role='Author'><PropertyRef Name='Id' /></Principal><Dependent Role='Book'><PropertyRef Name='AuthorId' /></Dependent></ReferentialConstraint>
  </Association>
  <EntityContainer Name='CodeFirstDatabase'>
    <EntitySet Name='Author' EntityType='CodeFirstDatabaseSchema.Author' Schema='dbo' Table='Authors' />
    <EntitySet Name='Book' EntityType='CodeFirstDatabaseSchema.Book' Schema='dbo' Table='Books' />
  </EntityContainer>
</Schema></StorageModels></Runtime></Edmx>";

        // The history row EntityFramework 6 writes: an insert of the migration's id, context key and gzipped model.
        private static HistoryOperation HistoryRow(string migrationId, string authorColumns, string bookColumns)
        {
            var model = new MemoryStream();
            using (var zip = new GZipStream(model, CompressionMode.Compress))
            {
                byte[] edmx = Encoding.UTF8.GetBytes(string.Format(TargetModel, authorColumns, bookColumns));
                zip.Write(edmx, 0, edmx.Length);
            }
            var columns = new[] { "MigrationId", "ContextKey", "ProductVersion" }.Select(n => EdmProperty.CreatePrimitive(n, PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.String))).ToList();
            columns.Add(EdmProperty.CreatePrimitive("Model", PrimitiveType.GetEdmPrimitiveType(PrimitiveTypeKind.Binary)));
            EntityType type = EntityType.Create("HistoryRow", "CodeFirstDatabaseSchema", DataSpace.CSpace, new[] { "MigrationId", "ContextKey" }, columns, null);
            EntitySet set = EntitySet.Create("HistoryRow", "dbo", "__MigrationHistory", null, type, null);
            EntityContainer.Create("CodeFirstDatabase", DataSpace.CSpace, new[] { set }, null, null);
            DbExpressionBinding target = set.Scan().BindAs("target");
            var clauses = new List<DbModificationClause>
            {
                DbExpressionBuilder.SetClause(target.Variable.Property("MigrationId"), DbExpression.FromString(migrationId)),
                DbExpressionBuilder.SetClause(target.Variable.Property("ContextKey"), DbExpression.FromString("Library.Context")),
                DbExpressionBuilder.SetClause(target.Variable.Property("Model"), DbExpression.FromBinary(model.ToArray())),
                DbExpressionBuilder.SetClause(target.Variable.Property("ProductVersion"), DbExpression.FromString("6.4.4"))
            };
            return new HistoryOperation(new List<DbModificationCommandTree> { new DbInsertCommandTree(new MetadataWorkspace(), DataSpace.CSpace, target, clauses.AsReadOnly(), null) });
        }

        private static CreateTableOperation Table(string name, params ColumnModel[] columns)
        {
            var table = new CreateTableOperation(name);
            foreach (ColumnModel column in columns)
                table.Columns.Add(column);
            table.PrimaryKey = new AddPrimaryKeyOperation();
            table.PrimaryKey.Columns.Add(columns[0].Name);
            return table;
        }

        private static void Run(SQLiteConnection connection, IEnumerable<MigrationStatement> statements)
        {
            foreach (MigrationStatement statement in statements)
                new SQLiteCommand(statement.Sql, connection).ExecuteNonQuery();
        }

        private static object Scalar(SQLiteConnection connection, string sql)
        {
            return new SQLiteCommand(sql, connection).ExecuteScalar();
        }

        [Fact]
        public void MigrationsCreateRebuildAndRecordHistory()
        {
            var history = Table("dbo.__MigrationHistory",
                new ColumnModel(PrimitiveTypeKind.String) { Name = "MigrationId", MaxLength = 150, IsNullable = false },
                new ColumnModel(PrimitiveTypeKind.String) { Name = "ContextKey", MaxLength = 300, IsNullable = false },
                new ColumnModel(PrimitiveTypeKind.Binary) { Name = "Model", IsNullable = false },
                new ColumnModel(PrimitiveTypeKind.String) { Name = "ProductVersion", MaxLength = 32, IsNullable = false });
            history.PrimaryKey.Columns.Add("ContextKey");
            var authors = Table("dbo.Authors",
                new ColumnModel(PrimitiveTypeKind.Int32) { Name = "Id", IsIdentity = true, IsNullable = false },
                new ColumnModel(PrimitiveTypeKind.String) { Name = "Name", MaxLength = 40, IsNullable = false });
            var books = Table("dbo.Books",
                new ColumnModel(PrimitiveTypeKind.Int32) { Name = "Id", IsIdentity = true, IsNullable = false },
                new ColumnModel(PrimitiveTypeKind.Int32) { Name = "AuthorId", IsNullable = false },
                new ColumnModel(PrimitiveTypeKind.String) { Name = "Title" });
            var key = new AddForeignKeyOperation { DependentTable = "dbo.Books", PrincipalTable = "dbo.Authors", CascadeDelete = true };
            key.DependentColumns.Add("AuthorId");
            key.PrincipalColumns.Add("Id");
            var index = new CreateIndexOperation { Table = "dbo.Books" };
            index.Columns.Add("AuthorId");
            var generator = new SQLiteEntityMigrationSqlGenerator();
            List<MigrationStatement> first = generator.Generate(new List<MigrationOperation> { history, authors, books, key, index,
                HistoryRow("201901010000000_Initial", "<Property Name='Name' Type='varchar' MaxLength='40' Nullable='false' />", "<Property Name='Title' Type='text' />") }, "SQLite").ToList();
            Assert.Contains("Id INTEGER PRIMARY KEY AUTOINCREMENT", first[1].Sql);
            Assert.Contains("FOREIGN KEY (AuthorId) REFERENCES Authors (Id) ON DELETE CASCADE", first[2].Sql);

            // The next migration alters and adds an author column and drops a book column: both tables are rebuilt.
            var alter = new AlterColumnOperation("dbo.Authors", new ColumnModel(PrimitiveTypeKind.String) { Name = "Name", MaxLength = 100, IsNullable = true }, false);
            var born = new AddColumnOperation("dbo.Authors", new ColumnModel(PrimitiveTypeKind.Int32) { Name = "Born" });
            var drop = new DropColumnOperation("dbo.Books", "Title");
            List<MigrationStatement> second = generator.Generate(new List<MigrationOperation> { alter, born, drop,
                HistoryRow("201901020000000_Rebuild", "<Property Name='Name' Type='varchar' MaxLength='100' /><Property Name='Born' Type='int' />", "") }, "SQLite").ToList();

            string file = Path.Combine(Path.GetTempPath(), "sqlmig_" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                using (var connection = new SQLiteConnection("Data Source=" + file + ";Foreign Key Constraints=true;Pooling=false"))
                {
                    connection.Open();
                    Run(connection, first);
                    new SQLiteCommand("INSERT INTO Authors (Name) VALUES ('ann'); INSERT INTO Books (AuthorId, Title) VALUES (1, 'one')", connection).ExecuteNonQuery();
                    Run(connection, second);
                    new SQLiteCommand("INSERT INTO Authors (Name, Born) VALUES (NULL, 1970)", connection).ExecuteNonQuery();
                    Assert.Equal("ann", Scalar(connection, "SELECT Name FROM Authors WHERE Id = 1"));
                    Assert.Equal(1L, Convert.ToInt64(Scalar(connection, "SELECT COUNT(*) FROM Books WHERE AuthorId = 1")));
                    Assert.Equal(0L, Convert.ToInt64(Scalar(connection, "SELECT COUNT(*) FROM pragma_table_info('Books') WHERE name = 'Title'")));
                    Assert.Equal("Library.Context", Scalar(connection, "SELECT ContextKey FROM __MigrationHistory WHERE MigrationId = '201901020000000_Rebuild'"));
                    new SQLiteCommand("DELETE FROM Authors WHERE Id = 1", connection).ExecuteNonQuery();
                    Assert.Equal(0L, Convert.ToInt64(Scalar(connection, "SELECT COUNT(*) FROM Books")));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
