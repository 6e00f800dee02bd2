// Own code: the engine under part 020's migration classes: the provider (manifest) a migration is written for, its
// literals and type names, the migration settings, the history table's names, and MigrationOperationTranslator
// that turns EntityFramework 6 operations (history rows included) into MigrationStatements. The tables of the
// migration's target model (the model its history row stores) let a provider rebuild a table it cannot alter.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;

namespace Devart.Common.Entity
{
    // The provider primitive kinds: the EDM kinds one up, 0 for none.
    internal enum PrimitiveTypeKind
    {
        /// <summary>
        /// The values are positional, so inserting a member shifts every later value.
        /// </summary>
        None, Binary, Boolean, Byte, DateTime, Decimal, Double, Guid, Single, SByte, Int16, Int32, Int64, String, Time, DateTimeOffset
    }

    internal abstract class ProviderManifest
    {
        public abstract string GetToken();
    }

    internal abstract class EntityProvider : ProviderManifest
    {
    }

    // What a provider knows of its server while it writes SQL.
    internal class ConnectionSettings : EntityProvider
    {
        private readonly string token;

        public ConnectionSettings(string token)
        {
            this.token = token;
        }

        public override string GetToken()
        {
            return token;
        }
    }

    // The SQL literals of values; providers change the forms their server reads differently.
    internal abstract class LiteralFormatter
    {
        public string LiteralFor(object value, PrimitiveTypeKind kind, int length)
        {
            // Null becomes NULL whatever the kind.
            if (value == null)
                return "NULL";
            switch (kind)
            {
                case PrimitiveTypeKind.String: return FormatString(Convert.ToString(value, CultureInfo.InvariantCulture));
                // The value must be a boxed bool; any other type makes the cast throw.
                case PrimitiveTypeKind.Boolean: return (bool)value ? "1" : "0";
                case PrimitiveTypeKind.DateTime: return FormatDateTime(value, 0);
                case PrimitiveTypeKind.Time: return FormatTime(value, 0);
                case PrimitiveTypeKind.Binary: return FormatBinary(value, length);
                case PrimitiveTypeKind.Guid: return FormatGuid(value, length);
                // Milliseconds and a numeric offset such as +02:00 are written inside a string
                // literal.
                case PrimitiveTypeKind.DateTimeOffset: return FormatString(((DateTimeOffset)value).ToString("yyyy-MM-dd HH:mm:ss.fffzzz", CultureInfo.InvariantCulture));
                // Numbers use the invariant culture, so the decimal separator is always '.'.
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        public string StringLiteralFor(string value, int length)
        {
            return value == null ? "NULL" : FormatString(value);
        }

        public string DateTimeLiteralFor(DateTime value, int length)
        {
            // The length is ignored, and DateTime literals are written without fractional digits.
            return FormatDateTime(value, 0);
        }

        public string BinaryLiteralFor(byte[] value, int length)
        {
            return value == null ? "NULL" : FormatBinary(value, length);
        }

        internal virtual string FormatString(string value)
        {
            // Single quotes are doubled, so it's becomes 'it''s'.
            return "'" + value.Replace("'", "''") + "'";
        }

        internal abstract string FormatDateTime(object value, int decimals);

        internal abstract string FormatTime(object value, int decimals);

        internal abstract string FormatBinary(object value, int size);

        internal virtual string FormatGuid(object value, int size)
        {
            // Guid.ToString() gives the hyphenated form, written as a string literal.
            return FormatString(((Guid)value).ToString());
        }

        public static string ToHexString(byte[] value)
        {
            // Two uppercase hex digits per byte: { 0x0A, 0xFF } gives "0AFF". An empty array gives
            // an empty string.
            return string.Concat(value.Select(b => b.ToString("X2", CultureInfo.InvariantCulture)));
        }
    }

    internal abstract class TypeNameBuilder
    {
        public abstract string CreateTypeName(TypeUsage typeUsage, bool isIdentity, string storeType);
    }

    // Writes the names of the objects a migration touches.
    internal abstract class SqlBuilder
    {
        public abstract string QuoteName(string name);
    }
}

namespace Devart.Common.Entity.Migrations
{
    internal abstract class MigrationOptions
    {
        public virtual bool SupportsMultipleIdentityColumns() { return false; }
        public virtual bool AllowsIdentityOnNonKeyColumns() { return false; }
        public virtual bool SupportsIndexSchemas() { return false; }
        public virtual bool SupportsForeignKeySchemas() { return false; }
        public virtual bool QualifyCreatedIndexName() { return false; }
        public virtual bool QualifyDroppedIndexName() { return false; }
        /// <summary>
        /// 0 means no limit, matching NameTruncator, which leaves a name alone when size &lt;= 0.
        /// </summary>
        public virtual int MaxIndexNameLength() { return 0; }
        public virtual int MaxConstraintNameLength() { return 0; }
    }

    // The migration settings (the <Migrations> part of a provider's configuration), with their defaults.
    internal static class MigrationConfig
    {
        public static readonly MigrationSettings Settings = new MigrationSettings();
        public static readonly HistoryTableSettings HistoryTable = new HistoryTableSettings();
        public static readonly ScriptSettings Script = new ScriptSettings();

        /// <summary>
        /// All four accessors return the same settings object.
        /// </summary>
        public static MigrationSettings GetDdlSettings() { return Settings; }
        public static MigrationSettings GetSchemaSettings() { return Settings; }
        public static MigrationSettings GetNaming() { return Settings; }
        public static MigrationSettings GetSyntax() { return Settings; }
    }

    internal class MigrationSettings
    {
        public bool ForeignKeys { get; set; } = true;
        public bool IgnoreAllSchemas { get; set; }
        // "dbo", the schema EF names by default, is no SQLite database.
        public bool IgnoreDbo { get; set; } = true;
        public bool RenameHistory { get; set; }
        public bool Truncate { get; set; }
        public bool RenameIndexes { get; set; }
        public bool SplitSchema { get; set; }
        public bool StripTable { get; set; } = true;

        public MigrationSettings GetForeignKeys() { return this; }
        public bool IsEnabled() { return ForeignKeys; }
        public bool IgnoreSchemas() { return IgnoreAllSchemas; }
        public bool IgnoreDefaultSchema() { return IgnoreDbo; }
        public bool RenameHistoryTable() { return RenameHistory; }
        public bool TruncateNames() { return Truncate; }
        public bool RenameDefaultIndexes() { return RenameIndexes; }
        public bool SplitIndexSchema() { return SplitSchema; }
        public bool StripTableFromKeyNames() { return StripTable; }
        /// <summary>
        /// The delimiter and equals operator are fixed and do not come from configuration.
        /// </summary>
        public string GetDelimiter() { return ", "; }
        public string GetEqualsOperator() { return " = "; }
    }

    internal class HistoryTableSettings
    {
        public bool UseSchema { get; set; }
    }

    internal class ScriptSettings
    {
        public readonly OptimizationSettings Optimization = new OptimizationSettings();
    }

    internal class OptimizationSettings
    {
        public bool Enabled { get; set; } = true;
    }

    internal static class HistoryConstants
    {
        public const string DefaultSchema = "dbo";
        public const string DefaultSchemaPrefix = "dbo.";
        public const string TableName = "__MigrationHistory";
        public const string MigrationIdColumn = "MigrationId";
        public const string TimestampColumn = "CreatedOn";
        public const string ContextKeyColumn = "ContextKey";
        public const string ModelColumn = "Model";
        public const string ProductVersionColumn = "ProductVersion";
        /// <summary>
        /// An empty custom name counts as no custom name.
        /// </summary>
        public static string CustomTableName { get; set; }

        public static bool HasCustomTableName()
        {
            return !string.IsNullOrEmpty(CustomTableName);
        }
    }

    internal static class MigrationHistoryNames
    {
        public const string TableName = HistoryConstants.TableName;
        public const string SchemaTableName = HistoryConstants.DefaultSchemaPrefix + HistoryConstants.TableName;
        /// <summary>
        /// Already quoted, so it is written as is.
        /// </summary>
        public const string PrimaryKeyName = "\"PK_dbo.__MigrationHistory\"";
        public const string ContextKeyColumnName = HistoryConstants.ContextKeyColumn;
    }

    internal static class ConstraintPrefixes
    {
        public const string Index = "IX_";
        public const string PrimaryKey = "PK_";
        public const string ForeignKey = "FK_";
    }

    internal static class NameTruncator
    {
        // A name longer than the limit keeps its prefix and start, and ends with a hash of the whole name.
        public static string Truncate(string prefix, string name, int size)
        {
            // For size 20 and a 30-character name, 20 - 8 - 1 = 11 characters are kept, then "_"
            // and 8 hex digits, 20 in all. Size must be at least 9. The prefix is not used.
            if (size <= 0 || name.Length <= size)
                return name;
            string hash = ((uint)name.GetHashCode()).ToString("X8", CultureInfo.InvariantCulture);
            return name.Substring(0, size - hash.Length - 1) + "_" + hash;
        }
    }

    internal static class OperationKinds
    {
        public static OperationKind GetKind(this MigrationOperation operation)
        {
            OperationKind kind;
            // The operation's class name must match an OperationKind member exactly, for example
            // AddColumnOperation.
            if (!Enum.TryParse(operation.GetType().Name, out kind))
                throw new InvalidOperationException(string.Format("Unsupported migration operation '{0}'.", operation.GetType().Name));
            return kind;
        }
    }

    // A row of the history table written by a migration; EntityFramework 6 gives it as an insert tree of a HistoryOperation.
    internal class InsertHistoryOperation : MigrationOperation
    {
        /// <summary>
        /// No anonymous arguments.
        /// </summary>
        public InsertHistoryOperation() : base(null) { }

        public string Table { get; set; }
        public string MigrationId { get; set; }
        public string ContextKey { get; set; }
        public byte[] Model { get; set; }
        public string ProductVersion { get; set; }
        public DateTime CreatedOn { get; set; }
        public override bool IsDestructiveChange { get { return false; } }
    }

    internal class DeleteHistoryOperation : MigrationOperation
    {
        public DeleteHistoryOperation() : base(null) { }

        public string Table { get; set; }
        public string MigrationId { get; set; }
        public string ContextKey { get; set; }
        public override bool IsDestructiveChange { get { return true; } }
    }

    // A table of a model: its columns (name, store type, nullable, identity), key and foreign keys.
    internal class ModelTable
    {
        public string Name;
        public List<ModelColumn> Columns = new List<ModelColumn>();
        public List<string> Key = new List<string>();
        public List<ModelForeignKey> ForeignKeys = new List<ModelForeignKey>();
    }

    internal class ModelColumn
    {
        public string Name;
        public string Type;
        public bool Nullable;
        public bool Identity;
    }

    internal class ModelForeignKey
    {
        public List<string> Columns = new List<string>();
        public string PrincipalTable;
        public List<string> PrincipalColumns = new List<string>();
        public bool Cascade;
    }

    /// <summary>
    /// Turns EntityFramework 6 operations into SQL statements through a provider's
    /// MigrationStatementGenerator.
    /// </summary>
    internal abstract class MigrationOperationTranslator
    {
        protected MigrationOperationTranslator(DateTime operationTime)
        {
            OperationTime = operationTime;
        }

        /// <summary>
        /// After each Generate, this holds the generator's MigrationTimestamp.
        /// </summary>
        public DateTime OperationTime { get; private set; }

        // Whether the migration changes the schema (more than history rows).
        protected bool SchemaChanged { get; private set; }

        // The tables of the migration's target model by name (null without a history row holding the model).
        protected Dictionary<string, ModelTable> TargetTables { get; private set; }

        // The tables before the migration: not known to an EntityFramework 6 generator.
        protected Dictionary<string, ModelTable> SourceTables { get; private set; }

        protected abstract SqlBuilder CreateSqlBuilder(EntityProvider provider);

        protected abstract MigrationStatementGenerator CreateMigration(EntityProvider provider);

        public IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> migrationOperations, EntityProvider provider)
        {
            // Each HistoryOperation is replaced in place by one insert or delete per command tree,
            // so the order of operations is kept.
            var operations = new List<MigrationOperation>();
            foreach (MigrationOperation operation in migrationOperations)
            {
                var history = operation as HistoryOperation;
                if (history == null)
                {
                    operations.Add(operation);
                    continue;
                }
                foreach (DbModificationCommandTree tree in history.CommandTrees)
                    operations.Add(HistoryRow(tree));
            }
            // False when the migration only adds or removes history rows.
            SchemaChanged = operations.Any(o => !(o is InsertHistoryOperation || o is DeleteHistoryOperation));
            // The last insert wins. With several migrations in one script, its model is the final
            // target.
            InsertHistoryOperation row = operations.OfType<InsertHistoryOperation>().LastOrDefault();
            // Both properties are set before CreateMigration, since the generator reads them.
            TargetTables = row != null && row.Model != null ? ReadModel(row.Model) : null;
            MigrationStatementGenerator migration = CreateMigration(provider);
            List<MigrationStatement2> statements = migration.GenerateStatements(operations);
            OperationTime = migration.MigrationTimestamp;
            return statements.Select(s => new MigrationStatement { Sql = s.ToSql(), SuppressTransaction = s.SuppressTransaction }).ToList();
        }

        private static MigrationOperation HistoryRow(DbModificationCommandTree tree)
        {
            // The target must be a scan of an entity set. The store table name is preferred to the
            // set name.
            var table = ((DbScanExpression)tree.Target.Expression).Target;
            string name = table.Table ?? table.Name;
            var insert = tree as DbInsertCommandTree;
            if (insert != null)
            {
                // Values are keyed by column name, and non-constant values become null.
                // MigrationId, Model and ProductVersion must be present or the lookup throws
                // KeyNotFoundException; ContextKey may be missing.
                var values = insert.SetClauses.Cast<DbSetClause>().ToDictionary(c => ((DbPropertyExpression)c.Property).Property.Name, c => Constant(c.Value));
                return new InsertHistoryOperation
                {
                    Table = name,
                    MigrationId = (string)values[HistoryConstants.MigrationIdColumn],
                    ContextKey = values.ContainsKey(HistoryConstants.ContextKeyColumn) ? (string)values[HistoryConstants.ContextKeyColumn] : null,
                    Model = (byte[])values[HistoryConstants.ModelColumn],
                    ProductVersion = (string)values[HistoryConstants.ProductVersionColumn],
                    CreatedOn = DateTime.Now
                };
            }
            // Any tree that is not an insert is treated as a delete; other tree kinds make this
            // cast throw.
            var delete = (DbDeleteCommandTree)tree;
            var conditions = new Dictionary<string, object>();
            Conditions(delete.Predicate, conditions);
            return new DeleteHistoryOperation
            {
                Table = name,
                MigrationId = (string)conditions[HistoryConstants.MigrationIdColumn],
                ContextKey = conditions.ContainsKey(HistoryConstants.ContextKeyColumn) ? (string)conditions[HistoryConstants.ContextKeyColumn] : null
            };
        }

        private static object Constant(DbExpression value)
        {
            var constant = value as DbConstantExpression;
            return constant != null ? constant.Value : null;
        }

        /// <summary>
        /// Walks AND chains and keeps only comparisons with a property on the left. MigrationId =
        /// 'x' AND ContextKey = 'y' gives two entries; a repeated column keeps its last value.
        /// </summary>
        private static void Conditions(DbExpression predicate, Dictionary<string, object> conditions)
        {
            var and = predicate as DbAndExpression;
            if (and != null)
            {
                Conditions(and.Left, conditions);
                Conditions(and.Right, conditions);
                return;
            }
            var comparison = predicate as DbComparisonExpression;
            if (comparison != null && comparison.Left is DbPropertyExpression)
                conditions[((DbPropertyExpression)comparison.Left).Property.Name] = Constant(comparison.Right);
        }

        // The store tables of a model as EntityFramework 6 keeps it in the history table: a gzipped EDMX.
        private static Dictionary<string, ModelTable> ReadModel(byte[] model)
        {
            XDocument edmx;
            // Disposing the GZipStream also disposes the MemoryStream it wraps.
            using (var stream = new GZipStream(new MemoryStream(model), CompressionMode.Decompress))
                edmx = XDocument.Load(stream);
            // The SSDL schema is found by a namespace ending in /ssdl, whatever its version.
            // Without one, the result is empty, not null.
            XElement schema = edmx.Descendants().FirstOrDefault(e => e.Name.LocalName == "Schema" && e.Name.NamespaceName.EndsWith("/ssdl", StringComparison.Ordinal));
            var tables = new Dictionary<string, ModelTable>();
            if (schema == null)
                return tables;
            XNamespace ns = schema.Name.Namespace;
            // EntityType values are namespace-qualified, so "Ns.Blog" becomes "Blog" once the
            // "Ns." prefix is removed.
            string prefix = (string)schema.Attribute("Namespace") + ".";
            var setsByType = new Dictionary<string, ModelTable>();
            var setsByName = new Dictionary<string, ModelTable>();
            foreach (XElement set in schema.Elements(ns + "EntityContainer").Elements(ns + "EntitySet"))
            {
                string typeName = ((string)set.Attribute("EntityType")).Substring(prefix.Length);
                // First throws when no entity type of that name exists.
                XElement type = schema.Elements(ns + "EntityType").First(t => (string)t.Attribute("Name") == typeName);
                var table = new ModelTable { Name = (string)set.Attribute("Table") ?? (string)set.Attribute("Name") };
                table.Key.AddRange(type.Elements(ns + "Key").Elements(ns + "PropertyRef").Select(p => (string)p.Attribute("Name")));
                foreach (XElement property in type.Elements(ns + "Property"))
                {
                    string storeType = (string)property.Attribute("Type");
                    // MaxLength takes precedence, and "Max" gives the bare type. For example,
                    // nvarchar with MaxLength 128 gives "nvarchar(128)", and decimal with
                    // Precision 18 and Scale 2 gives "decimal(18,2)".
                    if (property.Attribute("MaxLength") != null && (string)property.Attribute("MaxLength") != "Max")
                        storeType += "(" + (string)property.Attribute("MaxLength") + ")";
                    else if (property.Attribute("Precision") != null && property.Attribute("Scale") != null)
                        storeType += "(" + (string)property.Attribute("Precision") + "," + (string)property.Attribute("Scale") + ")";
                    table.Columns.Add(new ModelColumn
                    {
                        Name = (string)property.Attribute("Name"),
                        Type = storeType,
                        Nullable = (string)property.Attribute("Nullable") != "false",
                        Identity = (string)property.Attribute("StoreGeneratedPattern") == "Identity"
                    });
                }
                // If two sets map to the same table name, the later one replaces the earlier.
                tables[table.Name] = table;
                setsByType[typeName] = table;
                setsByName[(string)set.Attribute("Name")] = table;
            }
            foreach (XElement association in schema.Elements(ns + "Association"))
            {
                XElement constraint = association.Element(ns + "ReferentialConstraint");
                // Associations without a referential constraint have no key columns to record.
                if (constraint == null)
                    continue;
                XElement principal = constraint.Element(ns + "Principal");
                XElement dependent = constraint.Element(ns + "Dependent");
                Func<string, XElement> end = role => association.Elements(ns + "End").First(e => (string)e.Attribute("Role") == role);
                // A role is resolved through its End to the entity type, and then to that type's
                // table.
                ModelTable principalTable = setsByType[((string)end((string)principal.Attribute("Role")).Attribute("Type")).Substring(prefix.Length)];
                ModelTable dependentTable = setsByType[((string)end((string)dependent.Attribute("Role")).Attribute("Type")).Substring(prefix.Length)];
                var key = new ModelForeignKey { PrincipalTable = principalTable.Name };
                key.PrincipalColumns.AddRange(principal.Elements(ns + "PropertyRef").Select(p => (string)p.Attribute("Name")));
                key.Columns.AddRange(dependent.Elements(ns + "PropertyRef").Select(p => (string)p.Attribute("Name")));
                // The delete action is read from the principal end; only "Cascade" sets Cascade.
                XElement onDelete = end((string)principal.Attribute("Role")).Element(ns + "OnDelete");
                key.Cascade = onDelete != null && (string)onDelete.Attribute("Action") == "Cascade";
                // The foreign key is kept on the dependent table, which holds the key columns.
                dependentTable.ForeignKeys.Add(key);
            }
            return tables;
        }
    }
}
