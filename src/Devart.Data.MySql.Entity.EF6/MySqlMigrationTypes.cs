// Own code: the MySQL pieces part 006's migration generator calls: the manifest of a token, the generator facade,
// the options a migration passes with an operation (as its anonymousArguments), quoting and the type mapping.
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using Devart.Common.Entity.Migrations;

namespace Devart.Data.MySql.Entity.Migrations
{
    // The server a token names: "MySQL, 8.0" or "MariaDB, 10.11".
    internal class ProviderManifest : MigrationContext
    {
        private readonly bool mariaDb;

        public ProviderManifest(Version version, bool mariaDb) : base(version)
        {
            this.mariaDb = mariaDb;
        }

        public bool IsMariaDb()
        {
            return mariaDb;
        }
    }

    internal class ManifestResolver
    {
        public static readonly ManifestResolver Instance = new ManifestResolver();

        public ProviderManifest Resolve(string token)
        {
            string text = token ?? "";
            // The prefix check ignores case. A token with neither prefix, such as "5.7", is read
            // as a bare MySQL version.
            bool mariaDb = text.StartsWith("MariaDB", StringComparison.OrdinalIgnoreCase);
            if (mariaDb || text.StartsWith("MySQL", StringComparison.OrdinalIgnoreCase))
                text = text.Substring(mariaDb ? 7 : 5).TrimStart(',', ' ');
            Version version;
            if (text.Length == 0)
                version = new Version(999, 0);
            else if (!Version.TryParse(text.Contains(".") ? text : text + ".0", out version))
                throw new ArgumentException(string.Format("Invalid provider manifest token '{0}'.", token));
            return new ProviderManifest(version, mariaDb);
        }
    }

    // Runs MySqlMigration over the operations for a manifest.
    internal class MigrationSqlFacade
    {
        private readonly DateTime historyGenerationStarted;

        public MigrationSqlFacade(DateTime historyGenerationStarted)
        {
            this.historyGenerationStarted = historyGenerationStarted;
            LastHistoryInsertTimestamp = historyGenerationStarted;
        }

        // The time of the last history row written (none: history rows come from EF's own history operations).
        public DateTime LastHistoryInsertTimestamp { get; private set; }

        public IEnumerable<MigrationStatement> GenerateStatements(IEnumerable<MigrationOperation> operations, ProviderManifest manifest)
        {
            // A new generator is built for each call, so its cached type mapper is not shared
            // between batches.
            return new MySqlMigration(manifest, null, null, null, historyGenerationStarted).Generate(operations);
        }
    }

    public enum MySqlStorageEngine
    {
        Default,
        InnoDB,
        MyISAM,
        Memory
    }

    public enum MySqlForeignKeyAction
    {
        NotSet,
        Cascade,
        SetNull,
        Restrict,
        NoAction
    }

    public class MySqlCreateTableConfiguration
    {
        public MySqlStorageEngine StorageEngine { get; set; }
    }

    public class MySqlRenameColumnConfiguration
    {
        // The full column definition MySQL's CHANGE needs ("varchar(50) NOT NULL").
        public string ColumnDefinition { get; set; }
    }

    public class MySqlCreateIndexConfiguration
    {
        public bool IsFulltext { get; set; }
        public string Parser { get; set; }
    }

    public class MySqlAddForeignKeyConfiguration
    {
        public MySqlForeignKeyAction OnDelete { get; set; }
        public MySqlForeignKeyAction OnUpdate { get; set; }
    }

    internal static class OperationArguments
    {
        public static T Value<T>(MigrationOperation operation, string name, T defaultValue)
        {
            object value;
            // A missing argument and a null argument both give the default.
            if (!operation.AnonymousArguments.TryGetValue(name, out value) || value == null)
                return defaultValue;
            if (typeof(T).IsEnum)
                return (T)Enum.Parse(typeof(T), value.ToString());
            // Any other type goes through Convert.ChangeType, which throws when the value cannot
            // be converted.
            return (T)Convert.ChangeType(value, typeof(T));
        }
    }

    internal static class MySqlCreateTableConfigurations
    {
        public static MySqlCreateTableConfiguration Get(CreateTableOperation operation)
        {
            return new MySqlCreateTableConfiguration { StorageEngine = OperationArguments.Value(operation, "StorageEngine", MySqlStorageEngine.Default) };
        }
    }

    internal static class MySqlRenameColumnConfigurations
    {
        public static MySqlRenameColumnConfiguration Get(RenameColumnOperation operation)
        {
            return new MySqlRenameColumnConfiguration { ColumnDefinition = OperationArguments.Value<string>(operation, "ColumnDefinition", null) };
        }
    }

    internal static class MySqlCreateIndexConfigurations
    {
        public static MySqlCreateIndexConfiguration Get(CreateIndexOperation operation)
        {
            return new MySqlCreateIndexConfiguration
            {
                IsFulltext = OperationArguments.Value(operation, "IsFulltext", false),
                Parser = OperationArguments.Value<string>(operation, "Parser", null)
            };
        }
    }

    internal static class MySqlAddForeignKeyConfigurations
    {
        public static MySqlAddForeignKeyConfiguration Get(AddForeignKeyOperation operation)
        {
            return new MySqlAddForeignKeyConfiguration
            {
                OnDelete = OperationArguments.Value(operation, "OnDelete", MySqlForeignKeyAction.NotSet),
                OnUpdate = OperationArguments.Value(operation, "OnUpdate", MySqlForeignKeyAction.NotSet)
            };
        }
    }

    internal static class MySqlQuoting
    {
        public static string QuoteIdentifier(string identifier)
        {
            // A backtick inside the name is doubled. Example: a`b gives `a``b`.
            return "`" + identifier.Replace("`", "``") + "`";
        }

        public static string QuoteLiteral(string value)
        {
            // Backslashes are doubled because MySQL treats them as escapes in string literals.
            // Example: O'Brien gives 'O''Brien'.
            return "'" + value.Replace("\\", "\\\\").Replace("'", "''") + "'";
        }
    }

    internal class MySqlSqlProvider : SqlProvider
    {
        public MySqlSqlProvider(ProviderManifest manifest) { }
    }

    internal class MySqlMetadataLoader : MetadataLoader
    {
        public MySqlMetadataLoader(ProviderManifest manifest) { }
    }

    internal class MySqlFunctionMapper : FunctionMapper
    {
        public static readonly MySqlFunctionMapper Instance = new MySqlFunctionMapper();
    }

    internal class MySqlStoreMetadata : StoreMetadata
    {
        public static readonly MySqlStoreMetadata Instance = new MySqlStoreMetadata();
    }

    internal class MySqlDataTypeProvider : DataTypeProvider
    {
        public MySqlDataTypeProvider(MySqlTypeMapper mapper) { }
    }

    internal class MySqlTypeMapper : TypeMapper
    {
        public static readonly MySqlTypeMapper Instance = new MySqlTypeMapper();

        public override string GetStoreType(ColumnModel column)
        {
            // An explicit store type from the model always wins over the mapping below.
            if (!string.IsNullOrEmpty(column.StoreType))
                return column.StoreType;
            switch (column.Type)
            {
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.Int32: return "int";
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.Int64: return "bigint";
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.Int16: return "smallint";
                // Byte is unsigned (0 to 255), so it maps to an unsigned tinyint; SByte maps to a
                // signed one.
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.Byte: return "tinyint unsigned";
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.SByte: return "tinyint";
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.Boolean: return "bit(1)";
                // Missing facets default to precision 18 and scale 2, giving "decimal(18,2)".
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.Decimal: return "decimal(" + (column.Precision ?? 18) + "," + (column.Scale ?? 2) + ")";
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.Double: return "double";
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.Single: return "float";
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.DateTime: return column.IsTimestamp ? "timestamp" : "datetime";
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.DateTimeOffset: return "datetime";
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.Time: return "time";
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.Guid: return "char(36)";
                // Without MaxLength the unbounded type is used: longblob here and longtext for
                // strings. With MaxLength 50 the result is varbinary(50) or varchar(50).
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.Binary: return column.MaxLength.HasValue ? "varbinary(" + column.MaxLength.Value + ")" : "longblob";
                case System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind.String: return column.MaxLength.HasValue ? "varchar(" + column.MaxLength.Value + ")" : "longtext";
                default: throw new NotSupportedException(string.Format("The column type '{0}' is not supported.", column.Type));
            }
        }
    }
}
