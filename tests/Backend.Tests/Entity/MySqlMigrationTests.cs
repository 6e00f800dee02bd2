using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Linq;
using Backend.Tests.Core;
using Devart.Data.MySql;
using Devart.Data.MySql.Entity.Migrations;
using Xunit;

namespace Backend.Tests.Entity
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel with one another.
    /// </summary>
    [Collection("Program")]
    public class MySqlMigrationTests : IClassFixture<MySqlServer>
    {
        private readonly MySqlServer server;

        public MySqlMigrationTests(MySqlServer server)
        {
            this.server = server;
        }

        [Fact]
        public void MigrationOperationsBecomeDdlThatRuns()
        {
            // Only this table gets an explicit storage engine, and the assertion below reads
            // statements[0], so it relies on authors staying first in the list passed to Generate.
            var authors = new CreateTableOperation("dbo.authors", new MySqlCreateTableConfiguration { StorageEngine = MySqlStorageEngine.InnoDB });
            authors.Columns.Add(new ColumnModel(PrimitiveTypeKind.Int32) { Name = "Id", IsIdentity = true, IsNullable = false });
            authors.Columns.Add(new ColumnModel(PrimitiveTypeKind.String) { Name = "FullName", MaxLength = 40, IsNullable = false });
            authors.PrimaryKey = new AddPrimaryKeyOperation();
            authors.PrimaryKey.Columns.Add("Id");
            var books = new CreateTableOperation("dbo.books");
            books.Columns.Add(new ColumnModel(PrimitiveTypeKind.Int32) { Name = "Id", IsIdentity = true, IsNullable = false });
            books.Columns.Add(new ColumnModel(PrimitiveTypeKind.Int32) { Name = "AuthorId", IsNullable = false });
            books.PrimaryKey = new AddPrimaryKeyOperation();
            books.PrimaryKey.Columns.Add("Id");
            // Pages is NOT NULL and the later INSERT gives it no value, yet the test expects 0
            // back from it.
            var pages = new AddColumnOperation("dbo.books", new ColumnModel(PrimitiveTypeKind.Int32) { Name = "Pages", IsNullable = false });
            // Cascade on delete is what lets DELETE FROM authors also empty books, which the COUNT
            // check asserts.
            var key = new AddForeignKeyOperation(new MySqlAddForeignKeyConfiguration { OnDelete = MySqlForeignKeyAction.Cascade }) { Name = "FK_books_authors", DependentTable = "dbo.books", PrincipalTable = "dbo.authors" };
            key.DependentColumns.Add("AuthorId");
            key.PrincipalColumns.Add("Id");
            // The INSERT below writes the Name column, so it fails unless this rename has run.
            var rename = new RenameColumnOperation("dbo.authors", "FullName", "Name");

            List<MigrationStatement> statements = new MySqlEntityMigrationSqlGenerator()
                .Generate(new List<MigrationOperation> { authors, books, pages, key, rename }, "MariaDB, 10.11").ToList();
            Assert.Contains("ENGINE=InnoDB", statements[0].Sql);

            // A fresh database per run keeps reruns and other tests from meeting leftover tables.
            string database = "mg_" + Guid.NewGuid().ToString("N");
            // The connection starts in the mysql database because the test database does not exist
            // until the next command creates it.
            using (var connection = new MySqlConnection("Server=127.0.0.1;Port=" + server.Port + ";User Id=root;Database=mysql;Pooling=false"))
            {
                connection.Open();
                new MySqlCommand("CREATE DATABASE " + database, connection).ExecuteNonQuery();
                connection.ChangeDatabase(database);
                foreach (MigrationStatement statement in statements)
                    new MySqlCommand(statement.Sql, connection).ExecuteNonQuery();
                // Both tables are new, so the first author gets id 1, which the book row refers
                // to.
                new MySqlCommand("INSERT INTO authors (Name) VALUES ('ann'); INSERT INTO books (AuthorId) VALUES (1)", connection).ExecuteNonQuery();
                Assert.Equal(0, Convert.ToInt32(new MySqlCommand("SELECT Pages FROM books", connection).ExecuteScalar()));
                new MySqlCommand("DELETE FROM authors", connection).ExecuteNonQuery();
                Assert.Equal(0, Convert.ToInt32(new MySqlCommand("SELECT COUNT(*) FROM books", connection).ExecuteScalar()));
                new MySqlCommand("DROP DATABASE " + database, connection).ExecuteNonQuery();
            }
        }
    }
}
