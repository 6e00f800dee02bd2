// Own code: the PostgreSQL pieces part 011's migration generator calls: the manifest of a token (cached), the
// history context and generator it names, the type mapping (serial for identity integers), quoting, index names,
// and the per-operation options migrations pass as anonymous arguments.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Linq;
using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;

namespace Devart.Data.PostgreSql.Entity.Migrations
{
    internal class PgSqlSchemaManifest : ProviderContext
    {
        public PgSqlSchemaManifest(Version version) : base(version)
        {
        }
    }

    internal class PgSqlMigrationManifest : PgSqlSchemaManifest
    {
        public PgSqlMigrationManifest(Version version) : base(version)
        {
        }
    }

    // One manifest per token: "PostgreSQL, 15.0", "15.0" or "PostgreSQL" (any version).
    internal class PgSqlMigrationManifestCache
    {
        public static readonly PgSqlMigrationManifestCache Default = new PgSqlMigrationManifestCache();

        private readonly ConcurrentDictionary<string, PgSqlMigrationManifest> manifests = new ConcurrentDictionary<string, PgSqlMigrationManifest>();

        /// <summary>
        /// The key is the raw token, so "postgresql, 15" and "PostgreSQL, 15" are separate entries
        /// with equal versions. A null token counts as empty.
        /// </summary>
        public PgSqlMigrationManifest Instance(string token)
        {
            return manifests.GetOrAdd(token ?? "", t =>
            {
                // The ten characters of "PostgreSQL" go, then any leading commas and spaces. So
                // "PostgreSQL, 15.0" leaves "15.0".
                string text = t.StartsWith("PostgreSQL", StringComparison.OrdinalIgnoreCase) ? t.Substring(10).TrimStart(',', ' ') : t;
                Version version;
                // No version at all becomes 999.0, above every real version, so a check such as
                // Major >= 13 takes the newest branch. A lone major gets ".0" because
                // Version.TryParse needs two parts, so "15" becomes 15.0. A token that still fails
                // throws ArgumentException. GetOrAdd stores nothing then, so every later call
                // parses and throws again.
                if (text.Length == 0)
                    version = new Version(999, 0);
                else if (!Version.TryParse(text.Contains(".") ? text : text + ".0", out version))
                    throw new ArgumentException(string.Format("Invalid provider manifest token '{0}'.", t));
                return new PgSqlMigrationManifest(version);
            });
        }
    }

    // The history table's context (__MigrationHistory) as migrations of this provider keep it.
    internal class PgSqlMigrationHistoryContext
    {
    }

    internal class PgSqlMigrationHistoryGenerator
    {
    }

    internal class PgSqlMigrationModelBuilder : MigrationModelBuilder
    {
        public PgSqlMigrationModelBuilder(PgSqlMigrationManifest manifest)
        {
        }
    }

    internal class PgSqlMigrationHelper : MigrationHelper
    {
        public PgSqlMigrationHelper(PgSqlMigrationManifest manifest)
        {
        }

        public override string IndexName(string table, IEnumerable<string> columns)
        {
            // Table Users with columns Email and Name gives IX_Users_Email_Name. The caller quotes
            // and qualifies it.
            return "IX_" + table + "_" + string.Join("_", columns);
        }
    }

    internal class PgSqlTypeMappingProvider : TypeMappingProvider
    {
        public static readonly PgSqlTypeMappingProvider Default = new PgSqlTypeMappingProvider();

        public override string GetStoreType(ColumnModel column, bool serial)
        {
            // An explicit store type wins over everything, serial included.
            if (!string.IsNullOrEmpty(column.StoreType))
                return column.StoreType;
            switch (column.Type)
            {
                // serial and bigserial apply only to Int32 and Int64, matching
                // PgSqlIdentityProvider.
                case PrimitiveTypeKind.Int32: return serial ? "serial" : "int";
                case PrimitiveTypeKind.Int64: return serial ? "bigserial" : "bigint";
                case PrimitiveTypeKind.Int16:
                // PostgreSQL has no one-byte integer, so Byte and SByte widen to smallint.
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.SByte: return "smallint";
                case PrimitiveTypeKind.Boolean: return "boolean";
                // Missing precision and scale default to 18 and 2, giving numeric(18,2).
                case PrimitiveTypeKind.Decimal: return "numeric(" + (column.Precision ?? 18) + "," + (column.Scale ?? 2) + ")";
                case PrimitiveTypeKind.Double: return "double precision";
                case PrimitiveTypeKind.Single: return "real";
                case PrimitiveTypeKind.DateTime: return "timestamp";
                case PrimitiveTypeKind.DateTimeOffset: return "timestamptz";
                case PrimitiveTypeKind.Time: return "interval";
                case PrimitiveTypeKind.Guid: return "uuid";
                case PrimitiveTypeKind.Binary: return "bytea";
                // Without a MaxLength the column is unbounded text.
                case PrimitiveTypeKind.String: return column.MaxLength.HasValue ? "varchar(" + column.MaxLength.Value + ")" : "text";
                // Any other kind, the spatial ones included, throws NotSupportedException.
                default: throw new NotSupportedException(string.Format("The column type '{0}' is not supported.", column.Type));
            }
        }
    }

    internal class PgSqlQueryGenerator : QueryGenerator
    {
        public static readonly PgSqlQueryGenerator Default = new PgSqlQueryGenerator();
    }

    internal class PgSqlDataTypeProvider : DataTypeProvider
    {
        public static readonly PgSqlDataTypeProvider Default = new PgSqlDataTypeProvider();
    }

    internal class PgSqlIdentityProvider : IdentityProvider
    {
        public static readonly PgSqlIdentityProvider Default = new PgSqlIdentityProvider();

        public override bool IsSerialType(ColumnModel column)
        {
            // Other identity types, such as Guid, keep their plain store type.
            return column.Type == PrimitiveTypeKind.Int32 || column.Type == PrimitiveTypeKind.Int64;
        }
    }

    internal class PgSqlSequenceGenerator : SequenceGenerator
    {
        public PgSqlSequenceGenerator(PgSqlSchemaManifest manifest)
        {
        }
    }

    internal static class PgSqlDefaultValueSqlGenerator
    {
        // uuid_generate_v1() comes with the uuid-ossp extension; gen_random_uuid() is built in from 13 on.
        public static string GetUuidV1FunctionScript(PgSqlMigrationManifest manifest)
        {
            // A bare "PostgreSQL" token yields version 999.0 and so gen_random_uuid().
            return manifest.GetStoreVersion().Major >= 13 ? "gen_random_uuid()" : "uuid_generate_v1()";
        }
    }

    internal class PgSqlIndexDefinition : IndexDefinition
    {
        // The index method (btree, gin, gist, ...) and an expression in place of the columns.
        public string Type { get; set; }
        public string Expression { get; set; }
        public bool UseToTsVectorFunction { get; set; }
        public string ToTsVectorConfigName { get; set; }

        public override string ToSql()
        {
            // Expression wins over to_tsvector, which wins over the plain column list. The config
            // name is a literal with its quotes doubled. Columns are joined with a space so words
            // of adjacent columns don't merge: to_tsvector('english', "Title" || ' ' || "Body").
            string columns = !string.IsNullOrEmpty(Expression) ? Expression
                : UseToTsVectorFunction ? "to_tsvector(" + (string.IsNullOrEmpty(ToTsVectorConfigName) ? "" : "'" + ToTsVectorConfigName.Replace("'", "''") + "', ") + string.Join(" || ' ' || ", Columns) + ")"
                : string.Join(", ", Columns);
            // Without a Type, USING is left out and the server uses its default method, btree.
            return "CREATE " + (IsUnique ? "UNIQUE " : "") + "INDEX " + Name + " ON " + TableName + (string.IsNullOrEmpty(Type) ? "" : " USING " + Type) + " (" + columns + ")";
        }
    }

    internal class PgSqlAddColumnConfiguration
    {
        public string NotNullConstraintName { get; set; }
        public string CheckConstraintName { get; set; }
        public string CheckConstraintColumnRestriction { get; set; }
        public string CheckConstraintExpression { get; set; }
    }

    internal class PgSqlCreateIndexConfiguration
    {
        public string IndexType { get; set; }
        public string Expression { get; set; }
        public bool UseToTsVectorFunction { get; set; }
        public string ToTsVectorConfigName { get; set; }
    }

    // The options a migration passes with an operation (anonymousArguments: new { IndexType = "gin" }).
    internal static class PgSqlOperationConfigurations
    {
        private static string Argument(MigrationOperation operation, string name)
        {
            object value;
            // A missing argument gives null. Any other value goes through Convert.ToString.
            return operation.AnonymousArguments.TryGetValue(name, out value) ? Convert.ToString(value) : null;
        }

        public static PgSqlAddColumnConfiguration ToPgSqlAddColumnConfiguration(this MigrationOperation operation)
        {
            return new PgSqlAddColumnConfiguration
            {
                NotNullConstraintName = Argument(operation, "NotNullConstraintName"),
                CheckConstraintName = Argument(operation, "CheckConstraintName"),
                CheckConstraintColumnRestriction = Argument(operation, "CheckConstraintColumnRestriction"),
                CheckConstraintExpression = Argument(operation, "CheckConstraintExpression")
            };
        }

        public static PgSqlCreateIndexConfiguration ToPgSqlCreateIndexConfiguration(this CreateIndexOperation operation)
        {
            // UseToTsVectorFunction is on only for the text "True", which is what Convert.ToString
            // gives for a bool true. A string "true" leaves it off.
            return new PgSqlCreateIndexConfiguration
            {
                IndexType = Argument(operation, "IndexType"),
                Expression = Argument(operation, "Expression"),
                UseToTsVectorFunction = Argument(operation, "UseToTsVectorFunction") == "True",
                ToTsVectorConfigName = Argument(operation, "ToTsVectorConfigName")
            };
        }
    }
}
