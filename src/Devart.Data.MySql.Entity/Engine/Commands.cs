// Own code: the MySQL provider's command building under part 004's MySqlEntityProviderServices: the command tree
// in the provider tree (CommandTreeTranslator), the command of it (CommandBuilder: queries by MySqlSqlGenerator,
// conditions and values of inserts, updates and deletes through CollationRewriter), and the database
// create/check/drop of a store model (DatabaseManager).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.Linq;
using System.Text;
using Devart.Common.Entity;

namespace Devart.Data.MySql.Entity
{
    internal class CommandTreeNode : TreeExpression
    {
        /// <summary>
        /// Wraps the command tree so CommandBuilder can take it back out.
        /// </summary>
        public CommandTreeNode(DbCommandTree tree) : base(ExpressionTrait.Operand)
        {
            Tree = tree;
        }

        public DbCommandTree Tree { get; private set; }
    }

    internal class CommandTreeTranslator
    {
        private readonly MySqlProviderManifest manifest;

        public CommandTreeTranslator(MySqlProviderManifest manifest)
        {
            this.manifest = manifest;
        }

        public TreeExpression ExpressionFromDbCommandTree(DbCommandTree tree)
        {
            return new CommandTreeNode(tree);
        }
    }

    internal class CommandBuilder
    {
        private readonly DbCommandTree tree;
        private readonly MySqlProviderManifest manifest;
        private readonly List<DbParameter> parameters = new List<DbParameter>();

        public CommandBuilder(TreeExpression expression, MySqlProviderManifest manifest)
        {
            // The expression must come from CommandTreeTranslator, or this cast throws
            // InvalidCastException.
            tree = ((CommandTreeNode)expression).Tree;
            this.manifest = manifest;
        }

        public DbCommand CreateCommand()
        {
            var command = new MySqlCommand();
            var query = tree as DbQueryCommandTree;
            if (query != null)
                command.CommandText = new MySqlSqlGenerator(manifest.GetServerCapabilities()).Generate(query, parameters, () => new MySqlParameter());
            else
                command.CommandText = WriteModification((DbModificationCommandTree)tree);
            // Parameters built while writing the SQL come first, and the tree's own parameters are
            // added after them.
            foreach (DbParameter parameter in parameters)
                command.Parameters.Add(parameter);
            foreach (KeyValuePair<string, TypeUsage> parameter in tree.Parameters)
                command.Parameters.Add(new MySqlParameter { ParameterName = parameter.Key, DbType = DbEntityProviderServices.GetDbType(parameter.Value) });
            return command;
        }

        private static string Quote(string name)
        {
            return MySqlNameHelper.QuoteName(name);
        }

        private string WriteModification(DbModificationCommandTree modification)
        {
            var rewriter = new CollationRewriter(manifest);
            // Each condition and value is first passed through CollationRewriter and then written.
            Func<DbExpression, string> write = e => Write(e.Accept(rewriter));
            EntitySetBase set = ((DbScanExpression)modification.Target.Expression).Target;
            MetadataProperty property;
            // The store table name comes from the "Table" metadata property when it holds a
            // string, otherwise from the set's name.
            string table = Quote(set.MetadataProperties.TryGetValue("Table", false, out property) && property.Value is string ? (string)property.Value : set.Name);
            var sql = new StringBuilder();
            var insert = modification as DbInsertCommandTree;
            var update = modification as DbUpdateCommandTree;
            DbExpression returning = null;
            string where = null;
            if (insert != null)
            {
                List<DbSetClause> clauses = insert.SetClauses.Cast<DbSetClause>().ToList();
                sql.Append("INSERT INTO ").Append(table).Append(" (").Append(string.Join(", ", clauses.Select(c => Quote(((DbPropertyExpression)c.Property).Property.Name))));
                // Values are written in the same clause order as the column list, so each value
                // lines up with its column.
                sql.Append(") VALUES (").Append(string.Join(", ", clauses.Select(c => write(c.Value)))).Append(")");
                returning = insert.Returning;
                // The generated key of the new row: the identity column reads LAST_INSERT_ID().
                if (returning != null)
                {
                    var keys = set.ElementType.KeyMembers.Select(k => k.Name).ToList();
                    where = string.Join(" AND ", keys.Select(k => clauses.Any(c => ((DbPropertyExpression)c.Property).Property.Name == k)
                        ? Quote(k) + " = " + write(clauses.First(c => ((DbPropertyExpression)c.Property).Property.Name == k).Value)
                        : Quote(k) + " = LAST_INSERT_ID()"));
                }
            }
            else if (update != null)
            {
                sql.Append("UPDATE ").Append(table).Append(" SET ");
                sql.Append(string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(c => Quote(((DbPropertyExpression)c.Property).Property.Name) + " = " + write(c.Value))));
                where = write(update.Predicate);
                sql.Append(" WHERE ").Append(where);
                returning = update.Returning;
            }
            else
            {
                sql.Append("DELETE FROM ").Append(table).Append(" WHERE ").Append(write(((DbDeleteCommandTree)modification).Predicate));
            }
            // Only insert and update set returning; a delete never gets the SELECT.
            var row = returning as DbNewInstanceExpression;
            if (row != null)
                sql.Append(";\nSELECT ").Append(string.Join(", ", row.Arguments.Select(a => Quote(((DbPropertyExpression)a).Property.Name))))
                    .Append(" FROM ").Append(table).Append(" WHERE ROW_COUNT() > 0 AND ").Append(where);
            return sql.ToString();
        }

        // The SQL of a condition or value of the provider tree.
        private string Write(TreeExpression e)
        {
            var literal = e as LiteralExpression;
            if (literal != null)
            {
                // Literals become parameters named p0, p1 and so on, in write order. A null
                // literal is sent as DBNull.
                var parameter = new MySqlParameter { ParameterName = "p" + parameters.Count, Value = literal.Value ?? DBNull.Value };
                parameters.Add(parameter);
                return ":" + parameter.ParameterName;
            }
            if (e is NullExpression)
                return "NULL";
            var property = e as PropertyExpression;
            if (property != null)
                return Quote(property.Name);
            var comparison = e as FunctionExpression;
            if (comparison != null)
                return "(" + Write(comparison.Left) + Operator(comparison.ExpressionKind) + Write(comparison.Right) + ")";
            var logical = e as LogicalExpression;
            if (logical != null)
                return "(" + Write(logical.Left) + (logical.HasProperty(ExpressionTrait.And) ? " AND " : " OR ") + Write(logical.Right) + ")";
            var not = e as NotExpression;
            if (not != null)
                return "NOT (" + Write(not.Argument) + ")";
            var node = e as ExpressionNode;
            if (node != null && node.HasProperty(ExpressionTrait.Null))
                return "(" + Write(node.Argument) + " IS NULL)";
            var cast = e as CastExpression;
            // The cast is not written, only its argument.
            if (cast != null)
                return Write(cast.Argument);
            var call = e as ExpressionWithArguments;
            if (call != null && call.FunctionKey == "collate")
                return Write(call.Arguments[0]) + " COLLATE " + ((LiteralExpression)call.Arguments[1]).Value;
            throw new NotSupportedException(string.Format("The expression '{0}' is not supported in DML statements.", e.ExpressionKind));
        }

        private static string Operator(ExpressionTrait kind)
        {
            switch (kind)
            {
                case ExpressionTrait.Equals: return " = ";
                case ExpressionTrait.NotEquals: return " <> ";
                case ExpressionTrait.LessThan: return " < ";
                case ExpressionTrait.LessThanOrEquals: return " <= ";
                case ExpressionTrait.GreaterThan: return " > ";
                // Any kind other than the five listed is written as >=.
                default: return " >= ";
            }
        }
    }

    // Creates, checks and drops the database of a store model and writes its DDL script.
    internal class DatabaseManager
    {
        private readonly StoreItemCollection store;
        private readonly DbConnection connection;
        private readonly int? commandTimeout;
        private readonly string token;

        public DatabaseManager(StoreItemCollection store, DbConnection connection, int? commandTimeout, string token)
        {
            this.store = store;
            this.connection = connection;
            this.commandTimeout = commandTimeout;
            this.token = token;
        }

        public DatabaseManager(StoreItemCollection store, string token) : this(store, null, null, token)
        {
        }

        private IEnumerable<EntitySet> Sets
        {
            get { return store.GetItems<EntityContainer>().SelectMany(c => c.BaseEntitySets.OfType<EntitySet>()); }
        }

        private static string TableOf(EntitySet set)
        {
            MetadataProperty property;
            return MySqlNameHelper.QuoteName(set.MetadataProperties.TryGetValue("Table", false, out property) && property.Value is string ? (string)property.Value : set.Name);
        }

        private static string ColumnType(EdmProperty column)
        {
            string name = column.TypeUsage.EdmType.Name;
            Facet facet;
            // Only varchar and char take a length, and only when MaxLength is bounded. Example:
            // varchar with MaxLength 50 gives varchar(50).
            if (column.TypeUsage.Facets.TryGetValue("MaxLength", false, out facet) && !facet.IsUnbounded && facet.Value != null && (name == "varchar" || name == "char"))
                return name + "(" + facet.Value + ")";
            Facet scale;
            // Decimal takes precision and scale only when both facets have values. Example: 10 and
            // 2 give decimal(10,2). Otherwise the bare type name is used.
            if (column.TypeUsage.Facets.TryGetValue("Precision", false, out facet) && facet.Value != null && column.TypeUsage.Facets.TryGetValue("Scale", false, out scale) && scale.Value != null && name == "decimal")
                return name + "(" + facet.Value + "," + scale.Value + ")";
            return name;
        }

        public string GetDatabaseScript()
        {
            var sql = new StringBuilder();
            foreach (EntitySet set in Sets)
            {
                var columns = set.ElementType.Properties.Select(p =>
                {
                    // Identity is recognised either by a metadata property whose name ends in
                    // StoreGeneratedPattern or by a facet of that name.
                    bool identity = p.MetadataProperties.Any(m => m.Name.EndsWith("StoreGeneratedPattern") && "Identity".Equals(Convert.ToString(m.Value)))
                        || p.TypeUsage.Facets.Any(f => f.Name == "StoreGeneratedPattern" && "Identity".Equals(Convert.ToString(f.Value)));
                    return MySqlNameHelper.QuoteName(p.Name) + " " + ColumnType(p) + (p.Nullable ? " NULL" : " NOT NULL") + (identity ? " AUTO_INCREMENT" : "");
                }).ToList();
                columns.Add("PRIMARY KEY (" + string.Join(", ", set.ElementType.KeyMembers.Select(k => MySqlNameHelper.QuoteName(k.Name))) + ")");
                // Every statement ends with ";\n", so the whole script can run as one command.
                sql.Append("CREATE TABLE ").Append(TableOf(set)).Append(" (\n  ").Append(string.Join(",\n  ", columns)).Append("\n);\n");
            }
            return sql.ToString();
        }

        public string GetDatabaseDeletionScript()
        {
            // IF EXISTS keeps the script from failing on a table that is already gone.
            return string.Concat(Sets.Select(s => "DROP TABLE IF EXISTS " + TableOf(s) + ";\n"));
        }

        private void Execute(DbConnection server, string sql)
        {
            using (DbCommand command = server.CreateCommand())
            {
                command.CommandText = sql;
                // Without a timeout, the command keeps its own default.
                if (commandTimeout.HasValue)
                    command.CommandTimeout = commandTimeout.Value;
                command.ExecuteNonQuery();
            }
        }

        // The database named by the connection, and a connection to the server without it.
        private DbConnection ServerConnection(out string database)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connection.ConnectionString };
            database = Convert.ToString(builder["Database"]);
            // Without the database name, the connection opens even when that database does not
            // exist yet. The caller owns the returned open connection and must dispose it.
            builder.Remove("Database");
            // The new connection is of the same type as the one given, so it uses the same
            // provider.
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
                Execute(server, "CREATE DATABASE " + MySqlNameHelper.QuoteName(database));
                // The database must exist before it can be selected, and the tables are created
                // inside it.
                server.ChangeDatabase(database);
                Execute(server, GetDatabaseScript());
            }
        }

        public bool CheckDatabaseExists()
        {
            string database;
            using (DbConnection server = ServerConnection(out database))
            using (DbCommand command = server.CreateCommand())
            {
                command.CommandText = "SELECT COUNT(*) FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = :name";
                DbParameter name = command.CreateParameter();
                name.ParameterName = "name";
                name.Value = database;
                command.Parameters.Add(name);
                // COUNT(*) is 0 or more, so the method returns true only when a schema with that
                // name exists.
                return Convert.ToInt32(command.ExecuteScalar()) > 0;
            }
        }

        public void DeleteDatabase()
        {
            string database;
            using (DbConnection server = ServerConnection(out database))
                Execute(server, "DROP DATABASE " + MySqlNameHelper.QuoteName(database));
        }
    }
}

namespace Devart.Common.Entity
{
    internal static class ErrorFactory
    {
        public static Exception DatabaseContext_NotSupported(PrimitiveKind kind)
        {
            return new NotSupportedException(string.Format("The type kind '{0}' is not supported.", kind));
        }
    }
}
