using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using EntityDeveloper;
using EntityDeveloper.UpdatingServices;
using EntityDeveloper.UpdatingServices.Database;
using Xunit;

namespace Backend.Tests.Core
{
    // A private MariaDB server in a temp folder on a free loopback port, run as the mysql user without grant tables;
    // NO_NULL_COLLATION_IDS hides the NULL ids of MariaDB 10.6+'s newer collations from MySql.Data.
    public class MySqlServer : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "my_" + Guid.NewGuid().ToString("N"));
        private readonly Process server;
        public readonly int Port;

        public MySqlServer()
        {
            // Port 0 lets the OS pick a free port. The listener stops at once so mariadbd can bind
            // that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Directory.CreateDirectory(dir);
            // The server runs as the mysql user, which must own the data and temp folders.
            Process.Start("chown", "mysql " + dir).WaitForExit();
            // --no-defaults keeps system option files out, so the server starts the same way on
            // every machine.
            var install = Process.Start(new ProcessStartInfo("mariadb-install-db", "--no-defaults --user=mysql --auth-root-authentication-method=normal --datadir=" + dir + "/data --tmpdir=" + dir) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            // The combined output becomes the exception message if the install fails.
            string output = install.StandardOutput.ReadToEnd() + install.StandardError.ReadToEnd();
            install.WaitForExit();
            if (install.ExitCode != 0)
                throw new Exception(output);
            // --skip-grant-tables lets root connect with no password. --bind-address keeps the
            // server on loopback.
            server = Process.Start(new ProcessStartInfo("mariadbd", "--no-defaults --user=mysql --datadir=" + dir + "/data --socket=" + dir + "/sock --port=" + Port + " --tmpdir=" + dir + " --bind-address=127.0.0.1 --skip-grant-tables --old-mode=NO_NULL_COLLATION_IDS --log-error=" + dir + "/log") { UseShellExecute = false });
            // Polls until the port accepts, up to 300 waits of 100 ms (about 30 s). On the next
            // failure the filter no longer matches, and the SocketException leaves the
            // constructor.
            for (int i = 0; ; i++)
                try
                {
                    new TcpClient("127.0.0.1", Port).Close();
                    break;
                }
                catch (SocketException) when (i < 300)
                {
                    Thread.Sleep(100);
                }
        }

        // A new database made with sql, opened through the vendor the program picks for MySql.Data.
        public Vendor NewDatabase(string sql)
        {
            // Each call gets its own database, because one server is shared by every test in the
            // class.
            string name = "db_" + Guid.NewGuid().ToString("N");
            // Connects to the built-in mysql database to create the new one, then closes before
            // opening it.
            Vendor admin = ProvidersManager.GetVendor(ProvidersManager.MySQLConnectorNETInvariantName, ConnectionString("mysql"));
            admin.Open();
            Execute(admin, "CREATE DATABASE " + name);
            admin.Close();
            Vendor vendor = ProvidersManager.GetVendor(ProvidersManager.MySQLConnectorNETInvariantName, ConnectionString(name));
            vendor.Open();
            // All statements in sql go through a single command.
            Execute(vendor, sql);
            // Returned open; the caller closes it.
            return vendor;
        }

        private string ConnectionString(string database)
        {
            // With pooling off, Close ends the server session instead of keeping it in a pool.
            return "Server=127.0.0.1;Port=" + Port + ";User Id=root;Database=" + database + ";Pooling=false";
        }

        private static void Execute(Vendor vendor, string sql)
        {
            var command = vendor.Connection.CreateCommand();
            command.CommandText = sql;
            command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            // The server holds files in dir, so it must have exited before the folder is deleted.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(dir, true);
        }
    }

    [Collection("Program")]
    public class MySqlTests : IClassFixture<MySqlServer>
    {
        private readonly MySqlServer server;

        public MySqlTests(MySqlServer server)
        {
            this.server = server;
        }

        [Fact]
        public void MySqlDatabaseIsReadIntoDataSource()
        {
            ShellRunner.Run(main =>
            {
                Vendor vendor = server.NewDatabase(
                    "CREATE TABLE customers (id int AUTO_INCREMENT PRIMARY KEY, name varchar(50) NOT NULL, born datetime, photo blob, rate double, UNIQUE KEY uq_customers_name (name)) ENGINE=InnoDB;" +
                    "CREATE TABLE orders (id int PRIMARY KEY, customer_id int NOT NULL, total decimal(10,2), FOREIGN KEY (customer_id) REFERENCES customers(id) ON DELETE CASCADE) ENGINE=InnoDB;" +
                    "CREATE VIEW big_orders AS SELECT id, total FROM orders WHERE total > 100;" +
                    "CREATE FUNCTION order_count(customer int) RETURNS bigint READS SQL DATA RETURN (SELECT count(*) FROM orders WHERE customer_id = customer);" +
                    "CREATE PROCEDURE orders_of(IN customer int, OUT total_sum decimal(10,2)) SELECT SUM(total) INTO total_sum FROM orders WHERE customer_id = customer;");
                Assert.Equal(ServerType.MySQL, vendor.ServerType);

                // Set for the reads below and set back at the end of the test.
                DbObjectsProvider.ShowExceptions = true;
                var source = new LazyDbDataSource(vendor, true);
                // The server also holds the mysql database and the other tests' databases, so only
                // this one is picked.
                DbSchema schema = Assert.Single(source.Schemas, s => s.Name == vendor.Connection.Database);
                // Sorted so the check does not depend on the order the tables are read in.
                Assert.Equal(new[] { "customers", "orders" }, schema.Tables.Select(t => t.Name).OrderBy(n => n));
                Assert.Equal("big_orders", Assert.Single(schema.Views).Name);
                Assert.Equal(new[] { "id", "total" }, schema.Views[0].Columns.Select(c => c.Name));
                DbFunction count = Assert.Single(schema.Functions);
                Assert.Equal("order_count", count.Name);
                Assert.Equal(typeof(long), count.ReturnDataType);
                Assert.Equal(typeof(int), Assert.Single(count.Parameters).DataType);
                DbProcedure ordersOf = Assert.Single(schema.Procedures);
                Assert.Equal("orders_of", ordersOf.Name);
                // IN and OUT parameters, in declaration order.
                Assert.Equal("Input Output", string.Join(" ", ordersOf.Parameters.Select(p => p.ParameterDirection)));

                DbTable customers = schema.Tables.Single(t => t.Name == "customers");
                Assert.Equal(new[] { typeof(int), typeof(string), typeof(DateTime), typeof(byte[]), typeof(double) }, customers.Columns.Select(c => c.DataType));
                DbColumn name = customers.Columns.Single(c => c.Name == "name");
                Assert.Equal(50, name.MaxLength);
                Assert.False(name.Nullable);
                Assert.True(customers.Columns.Single(c => c.Name == "born").Nullable);
                DbColumn id = Assert.Single(customers.PrimaryKey.Columns);
                Assert.Equal("id", id.Name);
                // AUTO_INCREMENT is what marks the column as identity.
                Assert.True(id.IsIdentity);
                DbUniqueKey unique = Assert.Single(customers.UniqueKeys);
                Assert.Equal("uq_customers_name", unique.Name);
                // The key refers to the same column object the table holds, not a copy.
                Assert.Same(name, Assert.Single(unique.Columns));

                DbTable orders = schema.Tables.Single(t => t.Name == "orders");
                Assert.Equal(typeof(decimal), orders.Columns.Single(c => c.Name == "total").DataType);
                DbForeignKey fk = Assert.Single(orders.ForeignKeys);
                Assert.Same(customers, fk.ReferencedTable);
                Assert.Equal("customer_id", Assert.Single(fk.Columns).Name);
                // The foreign key points at the very id column of customers.
                Assert.Same(id, Assert.Single(fk.ReferencedColumns));
                Assert.Equal(DbChangeAction.Cascade, fk.DeleteAction);
                vendor.Close();
                DbObjectsProvider.ShowExceptions = false;
            });
        }

        // A function's unsigned int result, read as long (INFORMATION_SCHEMA, 5.5.3 on), and a parameter name that begins with a
        // direction word, as the 5.0 to 5.5.2 readers take it from mysql.proc.
        [Fact]
        public void MySqlRoutineSignaturesAreRead()
        {
            ShellRunner.Run(main =>
            {
                Vendor vendor = server.NewDatabase("CREATE FUNCTION next_id(inputId int) RETURNS int unsigned RETURN inputId + 1;");
                DbObjectsProvider.ShowExceptions = true;
                DbSchema schema = Assert.Single(new LazyDbDataSource(vendor, true).Schemas, s => s.Name == vendor.Connection.Database);
                Assert.Equal(typeof(long), Assert.Single(schema.Functions).ReturnDataType);

                // A fresh data source, so the 5.1 reader fills the routines itself.
                schema = Assert.Single(new LazyDbDataSource(vendor, true).Schemas, s => s.Name == vendor.Connection.Database);
                new EntityDeveloper.DbMetaData.Specific.MySql51MetaDataProvider(MySqlServerInfo.Instance, vendor.Connection, false, false).FillRoutines(schema);
                DbProcedureParameter input = Assert.Single(Assert.Single(schema.Functions).Parameters);
                // The name comes back lower-cased, and its leading 'input' is not taken as a
                // direction.
                Assert.Equal("inputid", input.Name);
                Assert.Equal(ParameterDirection.Input, input.ParameterDirection);
                vendor.Close();
                DbObjectsProvider.ShowExceptions = false;
            });
        }

        [Fact]
        public void MySqlDatabaseIsUpdatedFromSourceSchema()
        {
            ShellRunner.Run(main =>
            {
                Vendor model = server.NewDatabase("CREATE TABLE customers (id int PRIMARY KEY, name varchar(50) NOT NULL, email varchar(100));");
                Vendor live = server.NewDatabase("CREATE TABLE customers (id int PRIMARY KEY, name varchar(50) NOT NULL);");

                // A MySQL schema is a database: each side keeps its own, the source's read under the live one's name.
                var source = new LazyDbDataSource(model, false);
                // Keeps only the model's own database out of all those on the server.
                source.Schemas.RemoveAll(s => s.Name != model.Connection.Database);
                Assert.Single(source.Schemas[0].Tables[0].Columns, c => c.Name == "email");
                // Renamed so tables are matched against the live database by name.
                source.Schemas[0].Name = live.Connection.Database;
                var target = new LazyDbDataSource(live, false);
                target.Schemas.RemoveAll(s => s.Name != live.Connection.Database);
                var difference = DbDatabaseDifference.GetDifference(source, target, new ComparisonOptions(false));
                var service = new DatabaseUpdateService(live, live.ServerInfo, live.ServerVersion, DifferenceConverter.Convert(live.ServerInfo, live.ServerVersion, difference, null));
                string script = string.Join("\n", service.Actions.Select(a => service.TextProvider.GetActionText(a, true)));
                Assert.Contains("ALTER TABLE", script);
                Assert.Contains("email", script);
                var errors = new List<Exception>();
                // Failed steps are collected rather than cancelled, so every step runs.
                service.StepProgress += (object sender, int step, Exception error, out bool cancel) => { cancel = false; if (error != null) errors.Add(error); };
                service.Execute();
                Assert.Empty(errors);

                DbTable customers = new LazyDbDataSource(live, false).Schemas.Single(s => s.Name == live.Connection.Database).Tables.Single();
                // The new column is added after the existing ones, with its length taken from the
                // source.
                Assert.Equal(new[] { "id", "name", "email" }, customers.Columns.Select(c => c.Name));
                Assert.Equal(100, customers.Columns[2].MaxLength);
                model.Close();
                live.Close();
            });
        }
    }
}
