using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Linq;
using Backend.Tests.Core;
using Devart.Data.PostgreSql;
using Devart.Data.PostgreSql.Entity.Migrations;
using Xunit;

namespace Backend.Tests.Entity
{
    [Collection("Program")]
    public class PgSqlMigrationTests : IClassFixture<PgSqlServer>
    {
        private readonly PgSqlServer server;

        public PgSqlMigrationTests(PgSqlServer server)
        {
            this.server = server;
        }

        [Fact]
        public void MigrationOperationsBecomeDdlThatRuns()
        {
            var table = new CreateTableOperation("public.orders");
            table.Columns.Add(new ColumnModel(PrimitiveTypeKind.Int32) { Name = "Id", IsIdentity = true, IsNullable = false });
            table.Columns.Add(new ColumnModel(PrimitiveTypeKind.String) { Name = "Customer", MaxLength = 40, IsNullable = false });
            table.PrimaryKey = new AddPrimaryKeyOperation { Table = "public.orders", Name = "PK_orders" };
            table.PrimaryKey.Columns.Add("Id");
            // The anonymous object carries the check constraint that the generator emits. The
            // insert of -1 below proves the constraint exists.
            var total = new AddColumnOperation("public.orders", new ColumnModel(PrimitiveTypeKind.Decimal) { Name = "Total", Precision = 10, Scale = 2, IsNullable = false },
                new { CheckConstraintName = "CK_orders_Total", CheckConstraintExpression = "\"Total\" >= 0" });
            // Being unique is what makes the second 'ann' insert fail.
            var index = new CreateIndexOperation { Table = "public.orders", Name = "IX_orders_Customer", IsUnique = true };
            index.Columns.Add("Customer");
            var operations = new List<MigrationOperation> { table, total, index };

            // Statements follow the order of the operations: the table first, then the added
            // column, then the index.
            List<MigrationStatement> statements = new PgSqlEntityMigrationSqlGenerator().Generate(operations, "PostgreSQL, 15.0").ToList();
            Assert.Contains("serial", statements[0].Sql);

            // The table goes into the shared postgres database, so it is dropped at the end. The
            // unqualified name "orders" resolves to public.orders.
            using (var connection = new PgSqlConnection("Host=127.0.0.1;Port=" + server.Port + ";User Id=postgres;Database=postgres;Pooling=false"))
            {
                connection.Open();
                foreach (MigrationStatement statement in statements)
                    new PgSqlCommand(statement.Sql, connection).ExecuteNonQuery();
                new PgSqlCommand("INSERT INTO orders (\"Customer\", \"Total\") VALUES ('ann', 5)", connection).ExecuteNonQuery();
                // The serial column starts at 1 on a newly created table.
                Assert.Equal(1, Convert.ToInt32(new PgSqlCommand("SELECT \"Id\" FROM orders", connection).ExecuteScalar()));
                // ThrowsAny accepts any exception type, because only the rejection itself is under
                // test.
                Assert.ThrowsAny<Exception>(() => new PgSqlCommand("INSERT INTO orders (\"Customer\", \"Total\") VALUES ('bob', -1)", connection).ExecuteNonQuery());
                Assert.ThrowsAny<Exception>(() => new PgSqlCommand("INSERT INTO orders (\"Customer\", \"Total\") VALUES ('ann', 1)", connection).ExecuteNonQuery());
                new PgSqlCommand("DROP TABLE orders", connection).ExecuteNonQuery();
            }
        }
    }
}
