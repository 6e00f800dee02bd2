// Own code: the SQLite Entity Framework (System.Data.Entity) provider entry; SQLiteProviderFactory hands it out as
// the DbProviderServices of the invariant name Devart.Data.SQLite. Commands are written by SQLiteSqlGenerator with
// the parameter factory and literal formatter part 016's SQLiteProviderBootstrap chain gives for the connection.
// Creating the database creates the model's tables in the file (DDL by part 016's SQLiteMigrationSqlGenerator);
// deleting it drops every table of the file, as part 016's database cleaner does (sqlite_sequence is SQLite's own).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.Globalization;
using System.Linq;
using System.Text;
using Devart.Common;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
    /// <summary>
    /// Entity Framework provider services for SQLite. Instance is the only object handed out, and
    /// the class keeps no state, so every call builds its commands and manifest anew.
    /// </summary>
    public class SQLiteEntityProviderServices : DbEntityProviderServices
    {
        public static readonly SQLiteEntityProviderServices Instance = new SQLiteEntityProviderServices();

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new SQLiteProviderManifest(manifestToken);
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // The token is the same for every connection, so every connection gets the same
            // manifest whatever file it opens.
            return "SQLite";
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            // The definition is built without a connection, so the factory gets null for it.
            return new SQLiteEntityCommandDefinition(CreateCommand(commandTree, null));
        }

        internal static SQLiteEntityCommand CreateCommand(DbCommandTree commandTree, SQLiteConnection connection)
        {
            List<EntityParameter> treeParameters = commandTree.Parameters.Select(p => new EntityParameter(p.Key, p.Value)).ToList();
            EntityCommandFactory factory = SQLiteProviderBootstrap.Instance.Factory.Services.CreateCommandFactory(connection, treeParameters);
            var values = new List<DbParameterBase>();
            var generator = new SQLiteSqlGenerator(factory, values);
            var query = commandTree as DbQueryCommandTree;
            var command = new SQLiteEntityCommand();
            // A tree that is neither a query nor a modification fails the cast here.
            command.CommandText = query != null ? generator.GenerateQuery(query) : generator.GenerateModification((DbModificationCommandTree)commandTree);
            // Column types come from the query's result or from the Returning row of an insert or
            // update; a delete reads no columns.
            if (query != null)
                command.ColumnTypes = SQLiteEntityCommand.ResultTypes(query.Query.ResultType);
            else if (Returning(commandTree) != null)
                command.ColumnTypes = SQLiteEntityCommand.ResultTypes(Returning(commandTree).ResultType);
            // Parameters for set-clause constants, named by the factory, come first; the tree's
            // own parameters follow.
            foreach (DbParameterBase value in values)
                command.Parameters.Add(value);
            foreach (EntityParameter parameter in treeParameters)
                command.Parameters.Add(new SQLiteParameter { ParameterName = parameter.Name, DbType = GetDbType(parameter.Type) });
            return command;
        }

        private static DbExpression Returning(DbCommandTree tree)
        {
            var insert = tree as DbInsertCommandTree;
            if (insert != null)
                return insert.Returning;
            var update = tree as DbUpdateCommandTree;
            return update != null ? update.Returning : null;
        }

        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
        {
            // Statements are joined by ";\n" and the last one is closed too: two tables give
            // "CREATE ...;\nCREATE ...;". A model with no tables gives ";" alone.
            return string.Join(";\n", CreateTables(storeItemCollection)) + ";";
        }

        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            Run(connection, commandTimeout, c =>
            {
                foreach (string sql in CreateTables(storeItemCollection))
                    Execute(c, commandTimeout, sql);
            });
        }

        // The database exists when the file holds a table of the model.
        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            // A data source naming a file that is not there answers false before any connection is
            // opened; an empty source and ":memory:" skip this check.
            string file = new SQLiteConnectionStringBuilder(connection.ConnectionString).DataSource;
            if (!string.IsNullOrEmpty(file) && file != ":memory:" && !System.IO.File.Exists(file))
                return false;
            bool exists = false;
            Run(connection, commandTimeout, c =>
            {
                List<string> tables = Tables(storeItemCollection).Select(s => Name(s)).ToList();
                // A model with no tables counts as a missing database.
                if (tables.Count == 0)
                    return;
                DbCommand command = c.CreateCommand();
                // Table names are bound as :t0, :t1, ... rather than written into the text; one
                // match among them is enough.
                command.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name IN (" + string.Join(", ", tables.Select((t, i) => ":t" + i)) + ")";
                for (int i = 0; i < tables.Count; i++)
                    command.Parameters.Add(new SQLiteParameter("t" + i, tables[i]));
                exists = Convert.ToInt32(command.ExecuteScalar()) > 0;
            });
            return exists;
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            Run(connection, commandTimeout, c =>
            {
                var tables = new List<string>();
                DbCommand command = c.CreateCommand();
                // Every table of the file is dropped, not only those of the model.
                command.CommandText = "SELECT tbl_name FROM sqlite_master WHERE type = 'table'";
                using (DbDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        if (reader.GetString(0) != "sqlite_sequence")
                            tables.Add(reader.GetString(0));
                Execute(c, commandTimeout, "PRAGMA foreign_keys = OFF");
                foreach (string table in tables)
                    Execute(c, commandTimeout, "DROP TABLE IF EXISTS " + SQLiteSqlUtilities.QuoteIfNeeded(table));
            });
        }

        /// <summary>
        /// Opens the connection only if it is not Open, and closes only what it opened, even when
        /// the action throws.
        /// </summary>
        private static void Run(DbConnection connection, int? commandTimeout, Action<DbConnection> action)
        {
            bool open = connection.State != ConnectionState.Open;
            if (open)
                connection.Open();
            try
            {
                action(connection);
            }
            finally
            {
                if (open)
                    connection.Close();
            }
        }

        private static void Execute(DbConnection connection, int? commandTimeout, string sql)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            // Without a timeout, the command keeps its default.
            if (commandTimeout.HasValue)
                command.CommandTimeout = commandTimeout.Value;
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Entity sets with a non-null DefiningQuery are queries, not tables, and are left out of
        /// creating and checking.
        /// </summary>
        private static IEnumerable<EntitySet> Tables(StoreItemCollection items)
        {
            return items.GetItems<EntityContainer>().SelectMany(c => c.BaseEntitySets.OfType<EntitySet>())
                .Where(s => !s.MetadataProperties.Contains("DefiningQuery") || s.MetadataProperties["DefiningQuery"].Value == null);
        }

        private static string Name(EntitySetBase set)
        {
            MetadataProperty property;
            // A non-empty "Table" property overrides the set name. SQLiteSqlGenerator.TableName
            // follows the same rule, and the two must agree.
            string table = set.MetadataProperties.TryGetValue("Table", false, out property) ? property.Value as string : null;
            return string.IsNullOrEmpty(table) ? set.Name : table;
        }

        // The CREATE TABLE of each entity set, written by part 016's SQLiteMigrationSqlGenerator: a single integer
        // identity key is the table's INTEGER PRIMARY KEY AUTOINCREMENT; the foreign keys of the associations go
        // into the dependent table.
        private static List<string> CreateTables(StoreItemCollection items)
        {
            List<AssociationSet> associations = items.GetItems<EntityContainer>().SelectMany(c => c.BaseEntitySets.OfType<AssociationSet>()).ToList();
            var generator = new SQLiteMigrationSqlGenerator(SQLiteConnectionSettingsCache.Instance.GetSettings(null));
            foreach (EntitySet set in Tables(items))
            {
                EntityType type = set.ElementType;
                EdmMember[] keys = type.KeyMembers.ToArray();
                // Only a single key member that is an Identity of Int16, Int32 or Int64 becomes
                // the rowid key; a composite or non-integer key goes into a PRIMARY KEY list.
                bool identityKey = keys.Length == 1 && IsIdentity(keys[0]) && IsInteger(keys[0].TypeUsage);
                TableDefinition table = SQLiteDdlFactory.Instance.CreateTableDefinition();
                table.FullName = SQLiteSqlGenerator.Quote(Name(set));
                foreach (EdmProperty property in type.Properties)
                {
                    ColumnDefinition column = SQLiteDdlFactory.Instance.CreateColumnDefinition();
                    column.Name = SQLiteSqlGenerator.Quote(property.Name);
                    column.IsIdentity = identityKey && property == keys[0];
                    // The identity column is typed INTEGER whatever its store type, since SQLite
                    // takes AUTOINCREMENT only on INTEGER PRIMARY KEY.
                    column.DataType = column.IsIdentity ? "INTEGER" : StoreType(property.TypeUsage);
                    column.IsNullable = property.Nullable;
                    table.Columns.Add(column);
                }
                if (!identityKey)
                    table.PrimaryKeyColumns.AddRange(keys.Select(k => SQLiteSqlGenerator.Quote(k.Name)));
                foreach (AssociationSet association in associations)
                {
                    // Only the first referential constraint of an association is used, and
                    // associations without one add no key. The key goes into the table of the
                    // dependent (ToRole) end.
                    ReferentialConstraint constraint = association.ElementType.ReferentialConstraints.FirstOrDefault();
                    if (constraint == null || association.AssociationSetEnds[constraint.ToRole.Name].EntitySet != set)
                        continue;
                    var key = new ForeignKey
                    {
                        PrimaryTable = SQLiteSqlGenerator.Quote(Name(association.AssociationSetEnds[constraint.FromRole.Name].EntitySet)),
                        ActionDelete = constraint.FromRole.DeleteBehavior == OperationAction.Cascade ? ForeignKeyAction.Cascade : ForeignKeyAction.NoAction
                    };
                    // Dependent and principal columns pair by position.
                    key.Columns.AddRange(constraint.ToProperties.Select(p => SQLiteSqlGenerator.Quote(p.Name)));
                    key.PrimaryKeyColumns.AddRange(constraint.FromProperties.Select(p => SQLiteSqlGenerator.Quote(p.Name)));
                    table.ForeignKeys.Add(key);
                }
                generator.CreateTable(new CreateTableOperation(table));
            }
            // Commands come out in the order of the entity sets, one CREATE TABLE per set.
            return generator.Commands;
        }

        private static bool IsIdentity(EdmMember member)
        {
            Facet pattern;
            // The facet value is compared as text, so only "Identity" counts; "Computed" or no
            // facet does not.
            return member.TypeUsage.Facets.TryGetValue("StoreGeneratedPattern", false, out pattern) && pattern.Value != null && pattern.Value.ToString() == "Identity";
        }

        private static bool IsInteger(TypeUsage type)
        {
            var primitive = type.EdmType as PrimitiveType;
            return primitive != null && (primitive.PrimitiveTypeKind == PrimitiveTypeKind.Int16 || primitive.PrimitiveTypeKind == PrimitiveTypeKind.Int32 || primitive.PrimitiveTypeKind == PrimitiveTypeKind.Int64);
        }

        private static string StoreType(TypeUsage type)
        {
            string name = type.EdmType.Name;
            Facet facet, scale;
            // Only varchar and char take a length, and only from an int MaxLength: varchar with
            // MaxLength 50 becomes "varchar(50)".
            if (name == "varchar" || name == "char")
            {
                if (type.Facets.TryGetValue("MaxLength", false, out facet) && facet.Value is int)
                    return name + "(" + ((int)facet.Value).ToString(CultureInfo.InvariantCulture) + ")";
            }
            else if (name == "decimal" && type.Facets.TryGetValue("Precision", false, out facet) && facet.Value is byte && type.Facets.TryGetValue("Scale", false, out scale) && scale.Value is byte)
            {
                return name + "(" + facet.Value + "," + scale.Value + ")";
            }
            return name;
        }
    }
}
