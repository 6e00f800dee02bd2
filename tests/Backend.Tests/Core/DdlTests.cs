using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EntityDeveloper;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.UpdatingServices.Database;
using Xunit;

namespace Backend.Tests.Core
{
    [Collection("Program")]
    public class DdlTests
    {
        private static Vendor NewDatabase(string sql)
        {
            string dir = Path.Combine(Path.GetTempPath(), "ddl_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.SQLiteDPInvariantName, "Data Source=" + Path.Combine(dir, "shop.db"));
            vendor.Open();
            var command = vendor.Connection.CreateCommand();
            command.CommandText = sql;
            command.ExecuteNonQuery();
            return vendor;
        }

        [Fact]
        public void SqliteDatabaseIsUpdatedFromSourceSchema()
        {
            ShellRunner.Run(main =>
            {
                Vendor model = NewDatabase(
                    "CREATE TABLE Customers (Id INTEGER PRIMARY KEY, Name NVARCHAR(50) NOT NULL, Email NVARCHAR(100));" +
                    "CREATE TABLE Orders (Id INTEGER PRIMARY KEY, CustomerId INT NOT NULL REFERENCES Customers(Id), Total DECIMAL(10,2));");
                Vendor live = NewDatabase("CREATE TABLE Customers (Id INTEGER PRIMARY KEY, Name NVARCHAR(50) NOT NULL);");

                var difference = DbDatabaseDifference.GetDifference(new LazyDbDataSource(model, false), new LazyDbDataSource(live, false), new ComparisonOptions(false));
                List<ScriptAction> actions = DifferenceConverter.Convert(live.ServerInfo, live.ServerVersion, difference, null);
                var service = new DatabaseUpdateService(live, live.ServerInfo, live.ServerVersion, actions);
                string script = string.Join("\n", service.Actions.Select(a => service.TextProvider.GetActionText(a, true)));
                                Assert.Contains("CREATE TABLE", script);
                Assert.Contains("Email", script);

                var errors = new List<Exception>();
                service.StepProgress += (object sender, int step, Exception error, out bool cancel) => { cancel = false; if (error != null) errors.Add(error); };
                service.Execute();
                Assert.Empty(errors);

                DbSchema schema = new LazyDbDataSource(live, false).Schemas.Single();
                Assert.Equal(new[] { "Customers", "Orders" }, schema.Tables.Select(t => t.Name).OrderBy(n => n));
                Assert.Equal(new[] { "Id", "Name", "Email" }, schema.Tables.Single(t => t.Name == "Customers").Columns.Select(c => c.Name));
                DbTable orders = schema.Tables.Single(t => t.Name == "Orders");
                Assert.Equal(new[] { "Id", "CustomerId", "Total" }, orders.Columns.Select(c => c.Name));
                Assert.Equal("Customers", Assert.Single(orders.ForeignKeys).ReferencedTable.Name);
                // The key that references Customers depends on it (dropped and made anew when Customers is renamed).
                Assert.Contains(orders.ForeignKeys[0], schema.Tables.Single(t => t.Name == "Customers").GetDependencies());
                model.Close();
                live.Close();
            });
        }
        // The column types the DB2 and cloud generators write stay within what those servers take.
        [Fact]
        public void Db2AndCloudTypeNamesAreValid()
        {
            var db2 = new DB2DataTypeGenerator(new Version(9, 7));
            Assert.Equal("NUMERIC(31)", db2.GetServerTypeName("System.UInt64", new ServerDataTypeInfo(-1, -1, -1), ServerDataTypeGenerationBehaviour.GenerateDimensions));
            Assert.Equal("CHAR(254)", db2.GetServerTypeName("System.String", new ServerDataTypeInfo(-1, -1, -1) { IsFixedLength = true }, ServerDataTypeGenerationBehaviour.GenerateDimensions));
            Assert.Equal("SHORT", new CloudDataTypeGenerator(new Version(1, 0)).GetServerTypeName("System.Int16", new ServerDataTypeInfo(-1, -1, -1), ServerDataTypeGenerationBehaviour.GenerateDimensions));
            Assert.Equal("STRING(1)", new CloudDataTypeGenerator(new Version(1, 0)).GetServerTypeName("System.Char", new ServerDataTypeInfo(1, -1, -1), ServerDataTypeGenerationBehaviour.GenerateDimensions));
        }

            // SQLite alters no column in place: the optimizer makes the table anew, in one step.
        [Fact]
        public void SqliteTableIsRebuiltToDropAndAlterColumns()
        {
            ShellRunner.Run(main =>
            {
                Vendor model = NewDatabase("CREATE TABLE Items (Id INTEGER PRIMARY KEY, Name NVARCHAR(80));");
                Vendor live = NewDatabase("CREATE TABLE Items (Id INTEGER PRIMARY KEY, Name NVARCHAR(20) NOT NULL, Old INT);");

                var difference = DbDatabaseDifference.GetDifference(new LazyDbDataSource(model, false), new LazyDbDataSource(live, false), new ComparisonOptions(false));
                var service = new DatabaseUpdateService(live, live.ServerInfo, live.ServerVersion, DifferenceConverter.Convert(live.ServerInfo, live.ServerVersion, difference, null));
                Assert.Equal(new[] { ScriptActionType.Create }, service.Actions.Select(a => a.Type).ToArray());
                var errors = new List<Exception>();
                service.StepProgress += (object sender, int step, Exception error, out bool cancel) => { cancel = false; if (error != null) errors.Add(error); };
                service.Execute();
                Assert.Empty(errors);

                // (SQLite's rename opens the connection's temp schema.)
                DbTable items = new LazyDbDataSource(live, false).Schemas.Single(s => s.Name == "main").Tables.Single();
                Assert.Equal(new[] { "Id", "Name" }, items.Columns.Select(c => c.Name));
                Assert.Equal(80, items.Columns[1].MaxLength);
                Assert.True(items.Columns[1].Nullable);
                model.Close();
                live.Close();
            });
        }
    }
}
