// Own code: the SQLite pieces part 020's SQLiteMigration and SQLiteEntityMigrationSqlGenerator call: the provider
// a manifest token names, its type names, names, options, DDL objects and statements (autoincrement keys, collations,
// inline foreign keys, FTS virtual tables), and the per-operation options a migration passes as anonymous arguments.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Globalization;
using System.Linq;
using System.Text;
using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;
using Devart.Data.SQLite.Entity.Configuration;
using PrimitiveTypeKind = System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind;

namespace Devart.Data.SQLite.Entity
{
    public enum SQLiteTableType
    {
        Normal,
        Fts3,
        Fts4
    }

    public enum SQLiteFtsTokenizer
    {
        Default,
        Simple,
        Porter
    }

    public enum SQLiteCollation
    {
        Default,
        Binary,
        NoCase,
        RTrim
    }

    // The server a migration is written for: "SQLite" or "SQLite, 3.28".
    internal class SQLiteConnectionSettings : ConnectionSettings
    {
        public SQLiteConnectionSettings(string token, Version serverVersion, bool useGuidAsString) : base(token)
        {
            ServerVersion = serverVersion;
            UseGuidAsString = useGuidAsString;
        }

        public Version ServerVersion { get; private set; }
        public bool UseGuidAsString { get; private set; }
        /// <summary>
        /// With the token "SQLite, 3.28", renaming a column is reported as supported but dropping
        /// one is not.
        /// </summary>
        public bool SupportsRenameColumn { get { return ServerVersion >= new Version(3, 25); } }
        public bool SupportsDropColumn { get { return ServerVersion >= new Version(3, 35); } }
    }

    internal class SQLiteEntityProvider : SQLiteConnectionSettings
    {
        /// <summary>
        /// This provider always passes false, so Guids are never flagged as stored as strings.
        /// </summary>
        public SQLiteEntityProvider(string token, Version serverVersion) : base(token, serverVersion, false)
        {
        }
    }

    internal class SQLiteEntityProviderServices
    {
        public static readonly SQLiteEntityProviderServices Instance = new SQLiteEntityProviderServices();

        // Without a version in the token, the version of the SQLite library the provider runs on.
        public SQLiteEntityProvider GetProvider(string providerManifestToken)
        {
            // A null token counts as empty. The prefix match ignores case, so "sqlite, 3.28" and
            // "SQLite, 3.28" both leave "3.28".
            string text = (providerManifestToken ?? "").Trim();
            if (text.StartsWith("SQLite", StringComparison.OrdinalIgnoreCase))
                text = text.Substring(6).TrimStart(',', ' ');
            Version version;
            // A bare major number such as "3" gets ".0" appended, because Version needs at least
            // two parts. Text that still will not parse, such as "3.x", throws ArgumentException.
            if (text.Length == 0)
                version = new Version(global::System.Data.SQLite.SQLiteConnection.SQLiteVersion);
            else if (!Version.TryParse(text.Contains(".") ? text : text + ".0", out version))
                throw new ArgumentException(string.Format("Invalid provider manifest token '{0}'.", providerManifestToken));
            // The settings keep the token exactly as given, not the trimmed version text.
            return new SQLiteEntityProvider(providerManifestToken, version);
        }
    }

    internal static class SQLiteNamingHelper
    {
        public static string QuoteName(string name)
        {
            return SQLiteUtils.QuoteIfNeed(name);
        }

        // The name as written in the model, without quotes.
        public static string QuoteLocalName(string name)
        {
            return SQLiteUtils.UnQuoteName(name);
        }
    }

    internal class SQLiteSqlBuilder : SqlBuilder
    {
        public SQLiteSqlBuilder(SQLiteEntityProvider provider)
        {
        }

        public override string QuoteName(string name)
        {
            return SQLiteNamingHelper.QuoteName(name);
        }
    }

    internal class SQLiteTypeNameBuilder : TypeNameBuilder
    {
        public SQLiteTypeNameBuilder(SQLiteEntityProvider provider)
        {
        }

        // An identity key is INTEGER, the type SQLite makes the rowid of with AUTOINCREMENT.
        public override string CreateTypeName(TypeUsage typeUsage, bool isIdentity, string storeType)
        {
            // Checked before storeType, so an identity column ignores any store type it is given.
            if (isIdentity)
                return "INTEGER";
            if (!string.IsNullOrEmpty(storeType))
                return storeType;
            Facet facet, scale;
            switch (((PrimitiveType)typeUsage.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Boolean: return "boolean";
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte: return "tinyint";
                case PrimitiveTypeKind.Int16: return "smallint";
                case PrimitiveTypeKind.Int32: return "int";
                case PrimitiveTypeKind.Int64: return "integer";
                case PrimitiveTypeKind.Single: return "float";
                case PrimitiveTypeKind.Double: return "double";
                case PrimitiveTypeKind.Guid: return "guid";
                case PrimitiveTypeKind.Binary: return "blob";
                case PrimitiveTypeKind.DateTime: return "datetime";
                case PrimitiveTypeKind.DateTimeOffset: return "datetimeoffset";
                case PrimitiveTypeKind.Time: return "time";
                case PrimitiveTypeKind.Decimal:
                    // Both facets must be present as bytes: Precision 18 and Scale 2 give
                    // "decimal(18,2)". Anything else writes plain "decimal".
                    if (typeUsage.Facets.TryGetValue("Precision", false, out facet) && facet.Value is byte && typeUsage.Facets.TryGetValue("Scale", false, out scale) && scale.Value is byte)
                        return "decimal(" + facet.Value + "," + scale.Value + ")";
                    return "decimal";
                default:
                    // Covers String and every kind not listed above. A MaxLength of 100 gives
                    // "varchar(100)"; a missing or non-int MaxLength gives "text". Invariant
                    // culture keeps the digits unlocalized.
                    if (typeUsage.Facets.TryGetValue("MaxLength", false, out facet) && facet.Value is int)
                        return "varchar(" + ((int)facet.Value).ToString(CultureInfo.InvariantCulture) + ")";
                    return "text";
            }
        }
    }

    internal class SQLiteMigrationOptions : MigrationOptions
    {
        public static readonly SQLiteMigrationOptions Instance = new SQLiteMigrationOptions();
    }

    internal class SQLiteTable : TableDefinition
    {
        private SQLiteTableType tableType;

        public SQLiteFtsTokenizer FtsTokenizer { get; private set; }
        public void SetTableType(SQLiteTableType value) { tableType = value; }
        public SQLiteTableType GetTableType() { return tableType; }
        public void SetFtsTokenizer(SQLiteFtsTokenizer value) { FtsTokenizer = value; }
    }

    internal class SQLiteColumn : ColumnDefinition
    {
        private SQLiteCollation collation;
        private string customCollationName;
        private ForeignKeyDefinition foreignKey;

        public void SetCollation(SQLiteCollation value) { collation = value; }
        public void SetCustomCollationName(string value) { customCollationName = value; }
        public ForeignKeyDefinition GetForeignKey() { return foreignKey; }
        public void SetForeignKey(ForeignKeyDefinition value) { foreignKey = value; }

        // A custom collation name wins over the enum; the default enum value writes no COLLATE.
        public override string ToSql()
        {
            var sql = new StringBuilder(base.ToSql());
            if (!string.IsNullOrEmpty(customCollationName))
                sql.Append(" COLLATE ").Append(customCollationName);
            else if (collation != SQLiteCollation.Default)
                sql.Append(" COLLATE ").Append(collation.ToString().ToUpperInvariant());
            // The reference is written after the collation, as a column constraint. This keeps the
            // foreign key with its column, including in ADD COLUMN.
            if (foreignKey != null)
                sql.Append(' ').Append(CreateTableStatement.References(foreignKey));
            return sql.ToString();
        }
    }

    internal class SQLiteDdlFactory : DdlFactory
    {
        public static readonly SQLiteDdlFactory Instance = new SQLiteDdlFactory();

        public override TableDefinition GetTable() { return new SQLiteTable(); }
        public override ColumnDefinition GetColumn() { return new SQLiteColumn(); }
    }

    // CREATE TABLE with an identity key as INTEGER PRIMARY KEY AUTOINCREMENT, or CREATE VIRTUAL TABLE of an FTS module.
    internal class SQLiteCreateTableStatement : CreateTableStatement
    {
        public override string ToSql()
        {
            var table = (SQLiteTable)Table;
            // A virtual table lists only column names: types, keys and foreign keys are dropped.
            // Fts4 with the Porter tokenizer on Title and Body gives "CREATE VIRTUAL TABLE Docs
            // USING fts4(Title, Body, tokenize=porter)".
            if (table.GetTableType() != SQLiteTableType.Normal)
            {
                string columns = string.Join(", ", table.Columns.Select(c => c.Name));
                if (table.FtsTokenizer != SQLiteFtsTokenizer.Default)
                    columns += ", tokenize=" + table.FtsTokenizer.ToString().ToLowerInvariant();
                return "CREATE VIRTUAL TABLE " + table.Name + " USING " + table.GetTableType().ToString().ToLowerInvariant() + "(" + columns + ")";
            }
            // With an explicit key the base layout is used. An identity column then gets its plain
            // ToSql with no AUTOINCREMENT, because the table's key is already given.
            if (table.PrimaryKey != null)
                return base.ToSql();
            // With no explicit key, the identity line replaces the column's whole ToSql, so its
            // collation, nullability and inline reference are not written. Expects at most one
            // identity column, since a table takes only one PRIMARY KEY.
            var lines = table.Columns.Select(c => c.GetIdentity() ? c.Name + " INTEGER PRIMARY KEY AUTOINCREMENT" : c.ToSql()).ToList();
            if (table.ForeignKeys != null)
                lines.AddRange(table.ForeignKeys.Select(ForeignKeyClause));
            return "CREATE TABLE " + table.Name + " (\n  " + string.Join(",\n  ", lines) + "\n)";
        }
    }

    internal class SQLiteStatementFactory : StatementFactory
    {
        public static readonly SQLiteStatementFactory Instance = new SQLiteStatementFactory();

        public override CreateTableStatement GetCreateTable() { return new SQLiteCreateTableStatement(); }
    }
}

namespace Devart.Data.SQLite.Entity.Configuration
{
    internal class SQLiteEntityProviderConfig
    {
        public static readonly SQLiteEntityProviderConfig Instance = new SQLiteEntityProviderConfig();

        public readonly DatabaseScriptConfig DatabaseScript = new DatabaseScriptConfig();
    }

    internal class DatabaseScriptConfig
    {
        public readonly ColumnConfig Column = new ColumnConfig();
    }

    // The collation of the string columns a script creates.
    internal class ColumnConfig
    {
        public SQLiteCollation StringColumnCollation { get; set; }
        public string StringColumnCustomCollationName { get; set; }
    }
}

namespace Devart.Data.SQLite.Entity.Migrations
{
    public class SQLiteCreateTableConfiguration
    {
        public SQLiteTableType TableType { get; set; }
        public SQLiteFtsTokenizer FtsTokenizer { get; set; }
    }

    public class SQLiteAddColumnConfiguration
    {
        public SQLiteCollation Collation { get; set; }
        public string CustomCollationName { get; set; }
    }

    internal static class SQLiteOperationArguments
    {
        /// <summary>
        /// A missing or null argument gives the default. A value already of type T is used as is;
        /// anything else goes through Enum.Parse ignoring case, so "fts4" gives Fts4. An unknown
        /// name throws ArgumentException.
        /// </summary>
        private static T Value<T>(MigrationOperation operation, string name, T defaultValue)
        {
            object value;
            if (!operation.AnonymousArguments.TryGetValue(name, out value) || value == null)
                return defaultValue;
            return value is T ? (T)value : (T)Enum.Parse(typeof(T), value.ToString(), true);
        }

        public static SQLiteCreateTableConfiguration GetSQLiteCreateTableConfiguration(this CreateTableOperation operation)
        {
            return new SQLiteCreateTableConfiguration
            {
                TableType = Value(operation, "TableType", SQLiteTableType.Normal),
                FtsTokenizer = Value(operation, "FtsTokenizer", SQLiteFtsTokenizer.Default)
            };
        }

        public static SQLiteAddColumnConfiguration GetSQLiteAddColumnConfiguration(this AddColumnOperation operation)
        {
            object name;
            return new SQLiteAddColumnConfiguration
            {
                Collation = Value(operation, "Collation", SQLiteCollation.Default),
                CustomCollationName = operation.AnonymousArguments.TryGetValue("CustomCollationName", out name) ? name as string : null
            };
        }
    }
}
