using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using EntityDeveloper;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.UpdatingServices.Database;
using Xunit;

namespace Backend.Tests.Core
{
    // A private PostgreSQL 15 server in a temp folder on a free loopback port, run as the postgres user.
    public class PgSqlServer : IDisposable
    {
        private const string Bin = "/usr/lib/postgresql/15/bin/";
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pg_" + Guid.NewGuid().ToString("N"));
        public readonly int Port;

        public PgSqlServer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Directory.CreateDirectory(dir);
            Run("chown", "postgres " + dir);
            Run("runuser", "-u postgres -- " + Bin + "initdb -A trust -U postgres -D " + dir + "/data");
            Run("runuser", "-u postgres -- " + Bin + "pg_ctl -w -D " + dir + "/data -l " + dir + "/log -o \"-p " + Port + " -k " + dir + " -c listen_addresses=127.0.0.1\" start");
        }

        private static void Run(string file, string args)
        {
            var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new Exception(file + " " + args + ": " + output);
            }
        }

        // A new database made with sql, opened through the vendor the program picks for Npgsql.
        public Vendor NewDatabase(string sql)
        {
            string name = "db_" + Guid.NewGuid().ToString("N");
            Vendor admin = ProvidersManager.GetVendor(ProvidersManager.NPgSQLInvariantName, ConnectionString("postgres"));
            admin.Open();
            Execute(admin, "CREATE DATABASE " + name);
            admin.Close();
            Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.NPgSQLInvariantName, ConnectionString(name));
            vendor.Open();
            Execute(vendor, sql);
            return vendor;
        }

        private string ConnectionString(string database)
        {
            return "Host=127.0.0.1;Port=" + Port + ";Username=postgres;Database=" + database + ";Pooling=false";
        }

        private static void Execute(Vendor vendor, string sql)
        {
            var command = vendor.Connection.CreateCommand();
            command.CommandText = sql;
            command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            Run("runuser", "-u postgres -- " + Bin + "pg_ctl -w -m immediate -D " + dir + "/data stop");
            Directory.Delete(dir, true);
        }
    }

    [Collection("Program")]
    public class PgSqlTests : IClassFixture<PgSqlServer>
    {
        private readonly PgSqlServer server;

        public PgSqlTests(PgSqlServer server)
        {
            this.server = server;
        }

        [Fact]
        public void PgSqlDatabaseIsReadIntoDataSource()
        {
            ShellRunner.Run(main =>
            {
                Vendor vendor = server.NewDatabase(
                    "CREATE TABLE customers (id serial PRIMARY KEY, name varchar(50) NOT NULL, born timestamp, photo bytea, rate float8);" +
                    "CREATE TABLE orders (id int PRIMARY KEY, customer_id int NOT NULL REFERENCES customers(id) ON DELETE CASCADE, total numeric(10,2));" +
                    "CREATE INDEX ix_orders_customer ON orders(customer_id);" +
                    "ALTER TABLE customers ADD CONSTRAINT uq_customers_name UNIQUE (name);" +
                    "CREATE VIEW big_orders AS SELECT id, total FROM orders WHERE total > 100;" +
                    "CREATE FUNCTION order_count(customer int) RETURNS bigint LANGUAGE sql AS 'SELECT count(*) FROM orders WHERE customer_id = customer';" +
                    "CREATE PROCEDURE add_order(o int, c int) LANGUAGE sql AS 'INSERT INTO orders (id, customer_id) VALUES (o, c)';" +
                    "CREATE SCHEMA geo; CREATE TABLE geo.regions (id int, yr int, PRIMARY KEY (id, yr)) PARTITION BY RANGE (yr);" +
                    "CREATE TABLE geo.regions_2020 PARTITION OF geo.regions FOR VALUES FROM (2020) TO (2021);" +
                    "CREATE SCHEMA sales; CREATE TABLE sales.shops (id int PRIMARY KEY, region_id int, region_yr int, FOREIGN KEY (region_id, region_yr) REFERENCES geo.regions (id, yr));");
                Assert.Equal(ServerType.PostgreSQL, vendor.ServerType);

                DbObjectsProvider.ShowExceptions = true;
                var source = new LazyDbDataSource(vendor, true);
                // A key to a table the schema doesn't list (here a partitioned one) is left out, not kept empty.
                DbTable shops = source.Schemas.Single(s => s.Name == "sales").Tables.Single();
                Assert.Equal("regions_2020", Assert.Single(shops.ForeignKeys).ReferencedTable.Name);
                DbSchema schema = Assert.Single(source.Schemas, s => s.Name == "public");
                Assert.Equal(new[] { "customers", "orders" }, schema.Tables.Select(t => t.Name).OrderBy(n => n));
                Assert.Equal("big_orders", Assert.Single(schema.Views).Name);
                Assert.Equal(new[] { "id", "total" }, schema.Views[0].Columns.Select(c => c.Name));
                // Every PostgreSQL routine is a DbFunction; a procedure is one of type StoredProcedure.
                Assert.Equal(new[] { "add_order", "order_count" }, schema.Functions.Select(f => f.Name).OrderBy(n => n));
                Assert.Equal(FunctionType.StoredProcedure, schema.Functions.Single(f => f.Name == "add_order").FunctionType);
                DbFunction count = schema.Functions.Single(f => f.Name == "order_count");
                Assert.Equal(FunctionType.ScalarValuedFunction, count.FunctionType);
                Assert.Equal(typeof(long), count.ReturnDataType);
                Assert.Equal(typeof(int), Assert.Single(count.Parameters).DataType);

                DbTable customers = schema.Tables.Single(t => t.Name == "customers");
                Assert.Equal(new[] { typeof(int), typeof(string), typeof(DateTime), typeof(byte[]), typeof(double) }, customers.Columns.Select(c => c.DataType));
                DbColumn name = customers.Columns.Single(c => c.Name == "name");
                Assert.Equal(50, name.MaxLength);
                Assert.False(name.Nullable);
                Assert.True(customers.Columns.Single(c => c.Name == "born").Nullable);
                DbColumn id = Assert.Single(customers.PrimaryKey.Columns);
                Assert.Equal("id", id.Name);
                Assert.True(id.IsIdentity);
                DbUniqueKey unique = Assert.Single(customers.UniqueKeys);
                Assert.Equal("uq_customers_name", unique.Name);
                Assert.Same(name, Assert.Single(unique.Columns));

                DbTable orders = schema.Tables.Single(t => t.Name == "orders");
                Assert.Equal(typeof(decimal), orders.Columns.Single(c => c.Name == "total").DataType);
                DbForeignKey fk = Assert.Single(orders.ForeignKeys);
                Assert.Same(customers, fk.ReferencedTable);
                Assert.Equal("customer_id", Assert.Single(fk.Columns).Name);
                Assert.Same(id, Assert.Single(fk.ReferencedColumns));
                Assert.Equal(DbChangeAction.Cascade, fk.DeleteAction);
                vendor.Close();
                DbObjectsProvider.ShowExceptions = false;
            });
        }

        [Fact]
        public void PgSqlDatabaseIsUpdatedFromSourceSchema()
        {
            ShellRunner.Run(main =>
            {
                Vendor model = server.NewDatabase("CREATE TABLE customers (id int PRIMARY KEY, name varchar(50) NOT NULL, email varchar(100));");
                Vendor live = server.NewDatabase("CREATE TABLE customers (id int PRIMARY KEY, name varchar(50) NOT NULL);");

                var difference = DbDatabaseDifference.GetDifference(new LazyDbDataSource(model, false), new LazyDbDataSource(live, false), new ComparisonOptions(false));
                var service = new DatabaseUpdateService(live, live.ServerInfo, live.ServerVersion, DifferenceConverter.Convert(live.ServerInfo, live.ServerVersion, difference, null));
                string script = string.Join("\n", service.Actions.Select(a => service.TextProvider.GetActionText(a, true)));
                Assert.Contains("ALTER TABLE", script);
                Assert.Contains("email", script);
                var errors = new List<Exception>();
                service.StepProgress += (object sender, int step, Exception error, out bool cancel) => { cancel = false; if (error != null) errors.Add(error); };
                service.Execute();
                Assert.Empty(errors);

                DbTable customers = new LazyDbDataSource(live, false).Schemas.Single(s => s.Name == "public").Tables.Single();
                Assert.Equal(new[] { "id", "name", "email" }, customers.Columns.Select(c => c.Name));
                Assert.Equal(100, customers.Columns[2].MaxLength);
                model.Close();
                live.Close();
            });
        }
    }
}
