// Own code: the PostgreSQL Entity Framework (System.Data.Entity) provider entry: PgSqlProviderFactory hands it
// out as the DbProviderServices of the invariant name Devart.Data.PostgreSql. Queries are written by part 009's
// PgSqlExpressionTranslator, the conditions and values of inserts, updates and deletes by its
// PostgreSqlExpressionRewriter and PgSqlDmlSqlGenerator; PgSqlDatabaseManager creates, checks and drops the database.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Data.Metadata.Edm;
using System.Linq;
using System.Text;
using System.Xml;
using Devart.Common;
using Devart.Common.Entity;
using System.Data;

namespace Devart.Data.PostgreSql.Entity
{
    public class PgSqlEntityProviderServices : DbEntityProviderServices
    {
        public static readonly PgSqlEntityProviderServices Instance = new PgSqlEntityProviderServices();

        // NULLs in queries are written as CAST(NULL AS type).
        public static bool TypedNulls { get; set; }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new PgSqlProviderManifest(manifestToken);
        }

        // The token of the connection's server ("PostgreSQL, 15.4").
        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            // True only when this method opens the connection. A connection that arrived open is
            // left open.
            bool opened = connection.State != ConnectionState.Open;
            if (opened)
                connection.Open();
            try
            {
                // ServerVersion "15.4 (Debian ...)" gives "15.4". A bare "16" becomes "16.0",
                // since Version needs at least two parts. A first word that isn't a dotted number
                // makes the Version constructor throw.
                string number = connection.ServerVersion.Split(' ')[0];
                Version version = new Version(number.Contains(".") ? number : number + ".0");
                // Only major and minor are kept: "15.4.1" gives "PostgreSQL, 15.4".
                return "PostgreSQL, " + version.Major + "." + version.Minor;
            }
            finally
            {
                if (opened)
                    connection.Close();
            }
        }

        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            new PgSqlDatabaseManager(storeItemCollection, connection, commandTimeout).CreateDatabase();
        }

        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
        {
            // Script generation needs no connection or timeout, and the manifest token is not
            // used.
            return new PgSqlDatabaseManager(storeItemCollection, null, null).GetDatabaseScript();
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            return new PgSqlDatabaseManager(storeItemCollection, connection, commandTimeout).DatabaseExists();
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            new PgSqlDatabaseManager(storeItemCollection, connection, commandTimeout).DeleteDatabase();
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return CreateCommandDefinition(CreateCommand(providerManifest, commandTree));
        }

        private static DbCommand CreateCommand(DbProviderManifest manifest, DbCommandTree commandTree)
        {
            // The manifest must be a PgSqlProviderManifest, or the cast throws.
            PostgreSqlServerVersion version = ((PgSqlProviderManifest)manifest).Version;
            // One binder collects the parameters made while writing every part of the statement.
            var binder = new PgSqlParameterBinder();
            var query = commandTree as DbQueryCommandTree;
            var modification = commandTree as DbModificationCommandTree;
            // With batch updates on, statements that return no rows wait for the commit of their transaction.
            PgSqlCommand command = modification != null && ProviderSettings.DmlOptions.BatchUpdates.Enabled && Returning(modification) == null
                ? new PgSqlBatchedCommand() : new PgSqlCommand();
            if (query != null)
                command.CommandText = new PgSqlExpressionTranslator(version) { Binding = binder }.Translate(query);
            else
                command.CommandText = WriteModification((DbModificationCommandTree)commandTree, version, binder);
            // Binder parameters are added first, then the tree's own parameters. The tree's
            // parameters carry only a name and DbType here, with no value.
            foreach (DbParameterBase parameter in binder.Parameters)
                command.Parameters.Add(parameter);
            foreach (KeyValuePair<string, TypeUsage> parameter in commandTree.Parameters)
                command.Parameters.Add(new PgSqlParameter { ParameterName = parameter.Key, DbType = GetDbType(parameter.Value) });
            return command;
        }

        /// <summary>
        /// Delete trees have no returning projection; an insert or update may also have none.
        /// </summary>
        private static DbExpression Returning(DbModificationCommandTree tree)
        {
            var insert = tree as DbInsertCommandTree;
            if (insert != null)
                return insert.Returning;
            var update = tree as DbUpdateCommandTree;
            return update != null ? update.Returning : null;
        }

        private static string WriteModification(DbModificationCommandTree tree, PostgreSqlServerVersion version, ParameterBinder binder)
        {
            var rewriter = new PostgreSqlExpressionRewriter(new SqlGenerator(version));
            // Expressions that refer to the tree target's variable are written against the
            // modified table.
            var target = new DmlTargetBinding(new ExpressionBinding(null, tree.Target.VariableName));
            // Each expression is rewritten, then generated into its own builder, while sharing the
            // binder with all the others.
            Func<DbExpression, string> write = e =>
            {
                var text = new StringBuilder();
                var generator = new PgSqlDmlSqlGenerator(text, target, false, version) { Binding = binder };
                e.Accept(rewriter).Accept(generator);
                return text.ToString();
            };
            // The target must be a scan of an entity set, or the cast throws.
            string table = TableName(((DbScanExpression)tree.Target.Expression).Target);
            var sql = new StringBuilder();
            DbExpression returning = null;
            var insert = tree as DbInsertCommandTree;
            var update = tree as DbUpdateCommandTree;
            if (insert != null)
            {
                List<DbSetClause> clauses = insert.SetClauses.Cast<DbSetClause>().ToList();
                sql.Append("INSERT INTO ").Append(table);
                // An insert with no set clauses, e.g. a table holding only a serial key, becomes
                // INSERT INTO t DEFAULT VALUES.
                if (clauses.Count == 0)
                    sql.Append(" DEFAULT VALUES");
                else
                {
                    // The column list and the VALUES list follow the same clause order, so each
                    // value lines up with its column.
                    sql.Append(" (").Append(string.Join(", ", clauses.Select(c => Quote(((DbPropertyExpression)c.Property).Property.Name)))).Append(")");
                    sql.Append(" VALUES (").Append(string.Join(", ", clauses.Select(c => write(c.Value)))).Append(")");
                }
                returning = insert.Returning;
            }
            else if (update != null)
            {
                sql.Append("UPDATE ").Append(table).Append(" SET ");
                sql.Append(string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(c => Quote(((DbPropertyExpression)c.Property).Property.Name) + " = " + write(c.Value))));
                sql.Append(" WHERE ").Append(write(update.Predicate));
                returning = update.Returning;
            }
            else
            {
                sql.Append("DELETE FROM ").Append(table).Append(" WHERE ").Append(write(((DbDeleteCommandTree)tree).Predicate));
            }
            // RETURNING is written only for a row constructor. Each of its arguments must be a
            // property expression, written as a bare quoted column.
            var row = returning as DbNewInstanceExpression;
            if (row != null)
                sql.Append(" RETURNING ").Append(string.Join(", ", row.Arguments.Select(a => Quote(((DbPropertyExpression)a).Property.Name))));
            return sql.ToString();
        }

        private static string Quote(string name)
        {
            return PgSqlQuotingProvider.Instance.QuoteColumn(name);
        }

        private static string TableName(EntitySetBase set)
        {
            MetadataProperty property;
            string schema = set.MetadataProperties.TryGetValue("Schema", false, out property) ? property.Value as string : null;
            string table = set.MetadataProperties.TryGetValue("Table", false, out property) ? property.Value as string : null;
            // As in the database manager, the Table property wins over the set name, and a schema
            // is prefixed only when one is set.
            string name = Quote(string.IsNullOrEmpty(table) ? set.Name : table);
            return string.IsNullOrEmpty(schema) ? name : Quote(schema) + "." + name;
        }
    }

    // A DML command run inside a transaction joins the connection's batch, sent when the transaction commits.
    internal class PgSqlBatchedCommand : PgSqlCommand
    {
        public override int ExecuteNonQuery()
        {
            // Outside a transaction there is no commit to wait for, so the statement runs at once.
            if (Transaction == null)
                return base.ExecuteNonQuery();
            return PgSqlConnectionBatchRegistry.Instance.AttachCommand(new EntityCommand(this)).ExecuteAndCountRows();
        }
    }

    // The store types of ProviderManifest.xml and their EDM counterparts.
    internal class PgSqlProviderManifest : DbXmlEnabledProviderManifest
    {
        public PgSqlProviderManifest(string manifestToken)
            : base(XmlReader.Create(typeof(PgSqlProviderManifest).Assembly.GetManifestResourceStream("Devart.Data.PostgreSql.Entity.ProviderManifest.xml")))
        {
            Version = PgSqlServerVersionProvider.Default.GetVersion(manifestToken);
        }

        public PostgreSqlServerVersion Version { get; private set; }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            // The name is lower-cased before it is looked up in the store type map.
            string name = storeType.EdmType.Name.ToLowerInvariant();
            PrimitiveType edmType = StoreTypeNameToEdmPrimitiveType[name];
            Facet facet;
            switch (edmType.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    // Only varchar keeps its length; every other string store type maps to an
                    // unbounded Unicode, variable-length string.
                    if (name == "varchar" && storeType.Facets.TryGetValue("MaxLength", false, out facet) && facet.Value is int)
                        return TypeUsage.CreateStringTypeUsage(edmType, true, false, (int)facet.Value);
                    return TypeUsage.CreateStringTypeUsage(edmType, true, false);
                case PrimitiveTypeKind.Decimal:
                    Facet scale;
                    // Precision and scale are kept only when both are bytes; otherwise the decimal
                    // gets default facets.
                    if (storeType.Facets.TryGetValue("Precision", false, out facet) && facet.Value is byte && storeType.Facets.TryGetValue("Scale", false, out scale) && scale.Value is byte)
                        return TypeUsage.CreateDecimalTypeUsage(edmType, (byte)facet.Value, (byte)scale.Value);
                    return TypeUsage.CreateDecimalTypeUsage(edmType);
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(edmType, false);
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(edmType, null);
                case PrimitiveTypeKind.DateTimeOffset:
                    return TypeUsage.CreateDateTimeOffsetTypeUsage(edmType, null);
                case PrimitiveTypeKind.Time:
                    return TypeUsage.CreateTimeTypeUsage(edmType, null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edmType);
            }
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var primitive = (PrimitiveType)edmType.EdmType;
            Facet facet;
            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    // An int MaxLength gives varchar(n); without one the column becomes text.
                    if (edmType.Facets.TryGetValue("MaxLength", false, out facet) && facet.Value is int)
                        return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["varchar"], true, false, (int)facet.Value);
                    return TypeUsage.CreateStringTypeUsage(StoreTypeNameToStorePrimitiveType["text"], true, false);
                case PrimitiveTypeKind.Decimal:
                    Facet scale;
                    if (edmType.Facets.TryGetValue("Precision", false, out facet) && facet.Value is byte && edmType.Facets.TryGetValue("Scale", false, out scale) && scale.Value is byte)
                        return TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["numeric"], (byte)facet.Value, (byte)scale.Value);
                    return TypeUsage.CreateDecimalTypeUsage(StoreTypeNameToStorePrimitiveType["numeric"]);
                case PrimitiveTypeKind.Binary:
                    return TypeUsage.CreateBinaryTypeUsage(StoreTypeNameToStorePrimitiveType["bytea"], false);
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(StoreTypeNameToStorePrimitiveType["timestamp"], null);
                case PrimitiveTypeKind.DateTimeOffset:
                    return TypeUsage.CreateDateTimeOffsetTypeUsage(StoreTypeNameToStorePrimitiveType["timestamptz"], null);
                case PrimitiveTypeKind.Time:
                    // Time maps to interval.
                    return TypeUsage.CreateTimeTypeUsage(StoreTypeNameToStorePrimitiveType["interval"], null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(StoreTypeNameToStorePrimitiveType[StoreName(primitive.PrimitiveTypeKind)]);
            }
        }

        /// <summary>
        /// Byte and SByte widen to int2, since PostgreSQL has no one-byte integer type. Kinds not
        /// listed here throw NotSupportedException.
        /// </summary>
        private static string StoreName(PrimitiveTypeKind kind)
        {
            switch (kind)
            {
                case PrimitiveTypeKind.Boolean: return "bool";
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte:
                case PrimitiveTypeKind.Int16: return "int2";
                case PrimitiveTypeKind.Int32: return "int4";
                case PrimitiveTypeKind.Int64: return "int8";
                case PrimitiveTypeKind.Single: return "float4";
                case PrimitiveTypeKind.Double: return "float8";
                case PrimitiveTypeKind.Guid: return "uuid";
                default: throw new NotSupportedException(string.Format("The type '{0}' has no PostgreSQL store type.", kind));
            }
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // No provider information type is supplied; every request throws.
            throw new ProviderIncompatibleException(string.Format("The provider does not supply '{0}'.", informationType));
        }
    }
}
