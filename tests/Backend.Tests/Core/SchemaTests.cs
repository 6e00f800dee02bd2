using System;
using System.IO;
using System.Linq;
using EntityDeveloper;
using Xunit;

namespace Backend.Tests.Core
{
    [Collection("Program")]
    public class SchemaTests
    {
        // A SQLite file in a temp folder, made through the vendor the program picks for the provider.
        private static Vendor NewDatabase(string sql)
        {
            // Each call uses its own folder, so every test gets a fresh database file.
            string dir = Path.Combine(Path.GetTempPath(), "schema_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // SQLite creates the file on first open when it doesn't exist.
            Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, "Data Source=" + Path.Combine(dir, "shop.db"));
            vendor.Open();
            var command = vendor.Connection.CreateCommand();
            command.CommandText = sql;
            command.ExecuteNonQuery();
            return vendor;
        }

        [Fact]
        public void SqliteFileIsReadIntoDataSource()
        {
            ShellRunner.Run(main =>
            {
                Vendor vendor = NewDatabase(
                    "CREATE TABLE Customers (Id INTEGER PRIMARY KEY, Name NVARCHAR(50) NOT NULL, Born DATETIME, Photo BLOB, Rate REAL);" +
                    "CREATE TABLE Orders (Id INTEGER PRIMARY KEY, CustomerId INT NOT NULL REFERENCES Customers(Id) ON DELETE CASCADE, Total DECIMAL(10,2));" +
                    "CREATE INDEX IX_Orders_Customer ON Orders(CustomerId);" +
                    "CREATE VIEW BigOrders AS SELECT Id, Total FROM Orders WHERE Total > 100;");
                Assert.Equal(ServerType.SQLite, vendor.ServerType);

                DbObjectsProvider.ShowExceptions = true;
                var source = new LazyDbDataSource(vendor, false);
                // In SQLite the primary attached database is always named "main".
                DbSchema schema = Assert.Single(source.Schemas, s => s.Name == "main");
                Assert.Equal(new[] { "Customers", "Orders" }, schema.Tables.Select(t => t.Name).OrderBy(n => n));
                Assert.Equal("BigOrders", Assert.Single(schema.Views).Name);
                Assert.Equal(new[] { "Id", "Total" }, schema.Views[0].Columns.Select(c => c.Name));

                DbTable customers = schema.Tables.Single(t => t.Name == "Customers");
                DbColumn name = customers.Columns.Single(c => c.Name == "Name");
                Assert.Equal(typeof(string), name.DataType);
                Assert.Equal(50, name.MaxLength);
                Assert.False(name.Nullable);
                Assert.True(customers.Columns.Single(c => c.Name == "Born").Nullable);
                DbColumn id = Assert.Single(customers.PrimaryKey.Columns);
                Assert.Equal("Id", id.Name);
                // An INTEGER PRIMARY KEY column is an alias of SQLite's rowid, which is why it
                // reads as identity.
                Assert.True(id.IsIdentity);

                DbTable orders = schema.Tables.Single(t => t.Name == "Orders");
                DbForeignKey fk = Assert.Single(orders.ForeignKeys);
                Assert.Same(customers, fk.ReferencedTable);
                Assert.Equal("CustomerId", Assert.Single(fk.Columns).Name);
                Assert.Same(id, Assert.Single(fk.ReferencedColumns));
                Assert.Equal(DbChangeAction.Cascade, fk.DeleteAction);
                vendor.Close();
                DbObjectsProvider.ShowExceptions = false;
            });
        }

        [Fact]
        public void SqliteColumnTypesMapThroughServerOptions()
        {
            ShellRunner.Run(main =>
            {
                // The type comes from the declared type name, not from SQLite's storage class. For
                // example INTEGER gives long, INT gives int, CHAR(3) gives string, and GEOMETRY,
                // which has no mapping here, gives object.
                Vendor vendor = NewDatabase("CREATE TABLE T (A INTEGER, B INT, C BIGINT, D BIT, E REAL, F DECIMAL(10,2), G DATETIME, H GUID, I TEXT, J BLOB, K CHAR(3), L GEOMETRY)");
                var source = new LazyDbDataSource(vendor, false);
                DbTable table = source.Schemas.Single().Tables.Single();
                Assert.Equal(new[] { typeof(long), typeof(int), typeof(long), typeof(bool), typeof(double), typeof(decimal), typeof(DateTime), typeof(Guid), typeof(string), typeof(byte[]), typeof(string), typeof(object) },
                    table.Columns.Select(c => c.DataType));
                vendor.Close();
            });
        }
    }
}
