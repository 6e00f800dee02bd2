// Own code: creates, checks and drops the database of a store model and writes its DDL script for
// PgSqlEntityProviderServices. The statements come from part 009's PgSqlActionFactory; PgSqlDdlWriter writes them.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Metadata.Edm;
using System.Linq;
using System.Text;
using Devart.Common.Entity;

namespace Devart.Data.PostgreSql.Entity
{
    /// <summary>
    /// Manages the database named in the connection string. GetDatabaseScript never touches the
    /// connection, so it may be null for script-only use; the other public methods need it.
    /// </summary>
    internal class PgSqlDatabaseManager
    {
        private readonly StoreItemCollection store;
        private readonly DbConnection connection;
        private readonly int? commandTimeout;

        public PgSqlDatabaseManager(StoreItemCollection store, DbConnection connection, int? commandTimeout)
        {
            this.store = store;
            this.connection = connection;
            this.commandTimeout = commandTimeout;
        }

        private IEnumerable<EntitySet> Sets
        {
            // Every EntitySet in every container of the store model. OfType drops association
            // sets. The query runs again on each read.
            get { return store.GetItems<EntityContainer>().SelectMany(c => c.BaseEntitySets.OfType<EntitySet>()); }
        }

        private static string Property(EntitySet set, string name)
        {
            MetadataProperty property;
            // The lookup is case-sensitive. It yields null when the property is absent or its
            // value isn't a string.
            return set.MetadataProperties.TryGetValue(name, false, out property) ? property.Value as string : null;
        }

        private static bool IsIdentity(EdmProperty column)
        {
            // The suffix match accepts an annotation whose name carries any namespace prefix. The
            // value test is case-sensitive.
            return column.MetadataProperties.Any(m => m.Name.EndsWith("StoreGeneratedPattern") && "Identity".Equals(Convert.ToString(m.Value)))
                || column.TypeUsage.Facets.Any(f => f.Name == "StoreGeneratedPattern" && "Identity".Equals(Convert.ToString(f.Value)));
        }

        // The column's type with its facets; an identity int4/int8 becomes serial/bigserial.
        private static string ColumnType(EdmProperty column)
        {
            string name = column.TypeUsage.EdmType.Name;
            // Only int4 and int8 turn into serial types; an identity column of any other type
            // keeps its own name.
            if (IsIdentity(column) && (name == "int4" || name == "int8"))
                return name == "int4" ? "serial" : "bigserial";
            Facet facet;
            // varchar with MaxLength 50 gives "varchar(50)". An unbounded or null length leaves
            // plain "varchar".
            if (name == "varchar" && column.TypeUsage.Facets.TryGetValue("MaxLength", false, out facet) && !facet.IsUnbounded && facet.Value != null)
                return name + "(" + facet.Value + ")";
            Facet scale;
            // Precision 10 with Scale 2 gives "numeric(10,2)". If either facet is missing or null,
            // the type stays bare "numeric".
            if (name == "numeric" && column.TypeUsage.Facets.TryGetValue("Precision", false, out facet) && facet.Value != null && column.TypeUsage.Facets.TryGetValue("Scale", false, out scale) && scale.Value != null)
                return name + "(" + facet.Value + "," + scale.Value + ")";
            return name;
        }

        // The statements that create the model's schemas and tables.
        private IEnumerable<StatementNode> CreateStatements()
        {
            DbActionFactory factory = PgSqlActionFactory.Instance;
            // Schemas come first so the CREATE TABLE statements that follow can use them. Empty
            // names and "public" are skipped, and Distinct (case-sensitive) emits each schema
            // once.
            foreach (string schema in Sets.Select(s => Property(s, "Schema")).Where(s => !string.IsNullOrEmpty(s) && s != "public").Distinct())
            {
                SchemaStatementNode node = factory.CreateSchemaStatement();
                node.Name = schema;
                yield return node;
            }
            foreach (EntitySet set in Sets)
            {
                TableStatement table = factory.CreateTableStatement();
                string schema = Property(set, "Schema");
                // The table name is quoted here and written verbatim by the writer. A missing
                // Table property falls back to the set name, and a missing schema leaves the name
                // unqualified.
                table.Table = new TableRef { Name = (string.IsNullOrEmpty(schema) ? "" : Quote(schema) + ".") + Quote(Property(set, "Table") ?? set.Name) };
                foreach (EdmProperty property in set.ElementType.Properties)
                {
                    ColumnStatement column = factory.CreateColumnStatement();
                    column.Name = property.Name;
                    // The constraint text carries both type and nullability, e.g. "varchar(50) NOT
                    // NULL".
                    column.SetConstraint(new ColumnConstraint { Text = ColumnType(property) + (property.Nullable ? " NULL" : " NOT NULL") });
                    table.Table.Columns.Add(column);
                }
                // Key names stay unquoted here; the writer quotes them.
                table.Table.Key.AddRange(set.ElementType.KeyMembers.Select(k => k.Name));
                yield return table;
            }
        }

        private static string Quote(string name)
        {
            return PgSqlQuotingProvider.Instance.QuoteColumn(name);
        }

        private static string Write(IEnumerable<StatementNode> statements)
        {
            var writer = new PgSqlDdlWriter();
            foreach (StatementNode statement in statements)
                statement.Accept(writer);
            return writer.ToString();
        }

        public string GetDatabaseScript()
        {
            return Write(CreateStatements());
        }

        /// <summary>
        /// The timeout is set only when given; otherwise the command keeps its default. A whole
        /// script goes out as one command text.
        /// </summary>
        private void Execute(DbConnection target, string sql)
        {
            using (DbCommand command = target.CreateCommand())
            {
                command.CommandText = sql;
                if (commandTimeout.HasValue)
                    command.CommandTimeout = commandTimeout.Value;
                command.ExecuteNonQuery();
            }
        }

        // A connection to the server's maintenance database, and the name of the connection's own database.
        private DbConnection ServerConnection(out string database)
        {
            // The connection string must hold a "Database" key, since the builder's indexer throws
            // when it is absent.
            var builder = new DbConnectionStringBuilder { ConnectionString = connection.ConnectionString };
            database = Convert.ToString(builder["Database"]);
            // CREATE and DROP DATABASE run from the maintenance database, because PostgreSQL
            // cannot drop the database a session is connected to.
            builder["Database"] = "postgres";
            // The connection type needs a public parameterless constructor. The caller owns and
            // disposes the returned open connection.
            DbConnection server = (DbConnection)Activator.CreateInstance(connection.GetType());
            server.ConnectionString = builder.ConnectionString;
            server.Open();
            return server;
        }

        public void CreateDatabase()
        {
            string database;
            using (DbConnection server = ServerConnection(out database))
            {
                DatabaseStatementNode node = PgSqlActionFactory.Instance.CreateDatabaseStatement();
                node.Name = database;
                Execute(server, Write(new[] { node }));
            }
            // The database must exist before this second connection, made with the original
            // string, can open it and run the schema script.
            using (DbConnection target = (DbConnection)Activator.CreateInstance(connection.GetType()))
            {
                target.ConnectionString = connection.ConnectionString;
                target.Open();
                Execute(target, GetDatabaseScript());
            }
        }

        public bool DatabaseExists()
        {
            string database;
            using (DbConnection server = ServerConnection(out database))
            using (DbCommand command = server.CreateCommand())
            {
                // The parameter is written with a colon in the text but named without it. datname
                // must match exactly.
                command.CommandText = "SELECT COUNT(*) FROM pg_database WHERE datname = :name";
                DbParameter name = command.CreateParameter();
                name.ParameterName = "name";
                name.Value = database;
                command.Parameters.Add(name);
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        public void DeleteDatabase()
        {
            string database;
            using (DbConnection server = ServerConnection(out database))
            {
                DropStatementNode node = PgSqlActionFactory.Instance.CreateDropStatement();
                node.ObjectType = "DATABASE";
                node.Name = database;
                Execute(server, Write(new[] { node }));
            }
        }
    }

    // Writes the DDL statements the database manager builds.
    internal class PgSqlDdlWriter : ExpressionAcceptor
    {
        private readonly StringBuilder sql = new StringBuilder();

        private static string Quote(string name)
        {
            return PgSqlQuotingProvider.Instance.QuoteColumn(name);
        }

        public override void Visit(DatabaseStatementNode node)
        {
            sql.Append("CREATE DATABASE ").Append(Quote(node.Name)).Append(";\n");
        }

        public override void Visit(SchemaStatementNode node)
        {
            // IF NOT EXISTS lets the script run against a database where the schema already
            // exists.
            sql.Append("CREATE SCHEMA IF NOT EXISTS ").Append(Quote(node.Name)).Append(";\n");
        }

        public override void Visit(TableStatement node)
        {
            // Columns keep the model's property order.
            List<string> lines = node.Table.Columns.Select(c => Quote(c.Name) + " " + c.GetConstraint().Text).ToList();
            // With no key members, no PRIMARY KEY clause is written.
            if (node.Table.Key.Count > 0)
                lines.Add("PRIMARY KEY (" + string.Join(", ", node.Table.Key.Select(Quote)) + ")");
            // The name is appended as is because the manager has already quoted it.
            sql.Append("CREATE TABLE ").Append(node.Table.Name).Append(" (\n  ").Append(string.Join(",\n  ", lines)).Append("\n);\n");
        }

        public override void Visit(DropStatementNode node)
        {
            // ObjectType is written raw as a keyword; only the name is quoted.
            sql.Append("DROP ").Append(node.ObjectType).Append(' ').Append(Quote(node.Name)).Append(";\n");
        }

        public override string ToString()
        {
            return sql.ToString();
        }
    }
}
