// Own code: the EF6 migration engine under part 006's MySqlMigration and MySqlEntityMigrationSqlGenerator: the
// store context of a manifest token, operation results with their options, and MigrationSqlGeneratorBase that
// turns EntityFramework 6 migration operations into SQL a provider adjusts through its overrides.
using System;
using System.Collections.Generic;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Linq;
using System.Text;

namespace Devart.Common.Entity.Migrations
{
    internal enum PrimitiveTypeKind
    {
        Binary, Boolean, Byte, DateTime, Decimal, Double, Guid, Single, SByte, Int16, Int32, Int64, String, Time, DateTimeOffset, Geometry, Geography
    }

    internal enum ForeignKeyRule
    {
        NotSpecified,
        Restrict,
        Cascade,
        SetNull,
        NoAction
    }

    // The store a migration is written for.
    internal abstract class MigrationContext
    {
        protected MigrationContext(Version version)
        {
            Version = version;
        }

        public Version Version { get; private set; }
    }

    // A column as the generator writes it.
    internal class ColumnContext
    {
        public string Name { get; set; }
        public string ColumnType { get; set; }
        public bool IsTimestamp { get; set; }
    }

    internal abstract class MigrationOperationResult
    {
        public abstract string ToSql();
    }

    internal class SqlResult : MigrationOperationResult
    {
        private readonly string sql;

        public SqlResult(string sql)
        {
            this.sql = sql;
        }

        public override string ToSql()
        {
            return sql;
        }
    }

    internal class TableOptions
    {
        public string StorageEngine { get; private set; }

        public void SetStorageEngine(object engine)
        {
            // A null engine or "Default" clears the engine, so the ENGINE clause is left out and
            // the server's default engine applies.
            StorageEngine = engine == null || Convert.ToString(engine) == "Default" ? null : Convert.ToString(engine);
        }
    }

    internal class CreateTableResult : MigrationOperationResult
    {
        private readonly TableOptions options = new TableOptions();

        public CreateTableResult(string table, IList<string> columns)
        {
            Table = table;
            Columns = columns;
        }

        public string Table { get; private set; }
        public IList<string> Columns { get; private set; }

        public object GetOptions()
        {
            return options;
        }

        public override string ToSql()
        {
            // Example: table `Blogs` with engine InnoDB gives "CREATE TABLE `Blogs` (...)
            // ENGINE=InnoDB". The primary key, when present, is the last entry of Columns.
            return "CREATE TABLE " + Table + " (\n  " + string.Join(",\n  ", Columns) + "\n)" + (options.StorageEngine != null ? " ENGINE=" + options.StorageEngine : "");
        }
    }

    internal class RenameColumnResult : MigrationOperationResult
    {
        public RenameColumnResult(string table, string name, string newName)
        {
            Table = table;
            Name = name;
            NewName = newName;
        }

        public string Table { get; private set; }
        public string Name { get; private set; }
        public string NewName { get; private set; }
        public string ColumnDefinition { get; private set; }

        public void SetColumnDefinition(string definition)
        {
            ColumnDefinition = definition;
        }

        // RENAME COLUMN on MariaDB; CHANGE with the full column definition on MySQL.
        public override string ToSql()
        {
            return string.IsNullOrEmpty(ColumnDefinition)
                ? "ALTER TABLE " + Table + " RENAME COLUMN " + Name + " TO " + NewName
                : "ALTER TABLE " + Table + " CHANGE " + Name + " " + NewName + " " + ColumnDefinition;
        }
    }

    internal class IndexOptions
    {
        public bool IsFullText { get; private set; }
        public string Parser { get; private set; }

        public void SetIsFullText(bool value)
        {
            IsFullText = value;
        }

        public void SetParser(string value)
        {
            Parser = value;
        }
    }

    internal class CreateIndexResult : MigrationOperationResult
    {
        private readonly IndexOptions options = new IndexOptions();

        public CreateIndexResult(string name, string table, bool unique, IList<string> columns)
        {
            Name = name;
            Table = table;
            IsUnique = unique;
            Columns = columns;
        }

        public string Name { get; private set; }
        public string Table { get; private set; }
        public bool IsUnique { get; private set; }
        public IList<string> Columns { get; private set; }

        public object GetOptions()
        {
            return options;
        }

        public override string ToSql()
        {
            // FULLTEXT takes the place of UNIQUE, so a full-text index is never also written as
            // unique. WITH PARSER is added only for a non-empty parser.
            return "CREATE " + (options.IsFullText ? "FULLTEXT " : IsUnique ? "UNIQUE " : "") + "INDEX " + Name + " ON " + Table + " (" + string.Join(", ", Columns) + ")"
                + (string.IsNullOrEmpty(options.Parser) ? "" : " WITH PARSER " + options.Parser);
        }
    }

    internal class ForeignKeyOptions
    {
        public ForeignKeyRule OnDelete { get; private set; }
        public ForeignKeyRule OnUpdate { get; private set; }

        public void SetOnDelete(object rule)
        {
            OnDelete = Rule(rule);
        }

        public void SetOnUpdate(object rule)
        {
            OnUpdate = Rule(rule);
        }

        // A provider's action (NotSet, Cascade, SetNull, Restrict, NoAction) by name.
        private static ForeignKeyRule Rule(object rule)
        {
            ForeignKeyRule result;
            // The rule is matched by its name. A name with no matching ForeignKeyRule member, such
            // as MySqlForeignKeyAction.NotSet, becomes NotSpecified.
            return Enum.TryParse(Convert.ToString(rule), out result) ? result : ForeignKeyRule.NotSpecified;
        }

        public static string Sql(ForeignKeyRule rule)
        {
            switch (rule)
            {
                case ForeignKeyRule.Cascade: return "CASCADE";
                case ForeignKeyRule.SetNull: return "SET NULL";
                case ForeignKeyRule.NoAction: return "NO ACTION";
                // Restrict and NotSpecified both map to RESTRICT. NotSpecified never reaches here
                // from ToSql, which leaves its clause out.
                default: return "RESTRICT";
            }
        }
    }

    internal class AddForeignKeyResult : MigrationOperationResult
    {
        private readonly ForeignKeyOptions options = new ForeignKeyOptions();
        private readonly string head;

        public AddForeignKeyResult(string head, bool cascadeDelete)
        {
            this.head = head;
            // Cascade delete is set first. An OnDelete set later through GetOptions replaces it.
            if (cascadeDelete)
                options.SetOnDelete(ForeignKeyRule.Cascade);
        }

        public ForeignKeyOptions GetOptions()
        {
            return options;
        }

        public override string ToSql()
        {
            // A NotSpecified rule writes no clause, so the server's default action applies.
            return head + (options.OnDelete != ForeignKeyRule.NotSpecified ? " ON DELETE " + ForeignKeyOptions.Sql(options.OnDelete) : "")
                + (options.OnUpdate != ForeignKeyRule.NotSpecified ? " ON UPDATE " + ForeignKeyOptions.Sql(options.OnUpdate) : "");
        }
    }

    internal abstract class SqlProvider { }
    internal abstract class MetadataLoader { }
    internal abstract class FunctionMapper { }
    internal abstract class StoreMetadata { }
    internal abstract class DataTypeProvider { }

    // The store type of a column model.
    internal abstract class TypeMapper
    {
        public abstract string GetStoreType(ColumnModel column);
    }

    internal abstract class MigrationSqlGeneratorBase
    {
        private readonly MigrationContext context;
        private TypeMapper typeMapper;

        /// <summary>
        /// Only the context is kept. The other arguments and the history start time are not stored.
        /// </summary>
        protected MigrationSqlGeneratorBase(MigrationContext context, object firstArgument, object secondArgument, object thirdArgument, DateTime historyGenerationStarted)
        {
            this.context = context;
        }

        protected MigrationContext GetContext()
        {
            return context;
        }

        protected TypeMapper GetCachedTypeMapper()
        {
            // The mapper is created on first use and then reused for the life of this generator.
            return typeMapper ?? (typeMapper = GetTypeMapper());
        }

        protected abstract bool SupportsDdlTransactions { get; }
        protected abstract int MaxBatchSize { get; }
        protected abstract void OnInitialize();
        protected abstract string QuoteIdentifier(string identifier);
        protected abstract string QuoteLiteral(string value);
        protected abstract SqlProvider CreateSqlProvider();
        protected abstract MetadataLoader CreateMetadataLoader();
        protected abstract TypeMapper GetTypeMapper();
        protected abstract FunctionMapper GetFunctionMapper();
        protected abstract StoreMetadata GetStoreMetadata();
        protected abstract DataTypeProvider CreateDataTypeProvider();

        public IEnumerable<MigrationStatement> Generate(IEnumerable<MigrationOperation> operations)
        {
            // Runs once per batch, before any operation is turned into SQL.
            OnInitialize();
            var statements = new List<MigrationStatement>();
            foreach (MigrationOperation operation in operations)
                statements.Add(new MigrationStatement { Sql = Generate(operation).ToSql(), SuppressTransaction = !SupportsDdlTransactions });
            return statements;
        }

        private MigrationOperationResult Generate(MigrationOperation operation)
        {
            if (operation is CreateTableOperation) return CreateTableSql((CreateTableOperation)operation);
            if (operation is DropTableOperation) return new SqlResult("DROP TABLE " + Name(((DropTableOperation)operation).Name));
            // The new name is quoted as given; only the old name goes through Name.
            if (operation is RenameTableOperation) return new SqlResult("RENAME TABLE " + Name(((RenameTableOperation)operation).Name) + " TO " + QuoteIdentifier(((RenameTableOperation)operation).NewName));
            if (operation is AddColumnOperation) return new SqlResult("ALTER TABLE " + Name(((AddColumnOperation)operation).Table) + " ADD " + Column(((AddColumnOperation)operation).Column));
            if (operation is AlterColumnOperation) return new SqlResult("ALTER TABLE " + Name(((AlterColumnOperation)operation).Table) + " MODIFY " + Column(((AlterColumnOperation)operation).Column));
            if (operation is DropColumnOperation) return new SqlResult("ALTER TABLE " + Name(((DropColumnOperation)operation).Table) + " DROP COLUMN " + QuoteIdentifier(((DropColumnOperation)operation).Name));
            if (operation is RenameColumnOperation) return RenameColumnSql((RenameColumnOperation)operation);
            if (operation is AddPrimaryKeyOperation)
            {
                var key = (AddPrimaryKeyOperation)operation;
                return new SqlResult("ALTER TABLE " + Name(key.Table) + " ADD PRIMARY KEY (" + string.Join(", ", key.Columns.Select(QuoteIdentifier)) + ")");
            }
            if (operation is DropPrimaryKeyOperation) return new SqlResult("ALTER TABLE " + Name(((DropPrimaryKeyOperation)operation).Table) + " DROP PRIMARY KEY");
            if (operation is AddForeignKeyOperation) return AddForeignKeySql((AddForeignKeyOperation)operation);
            if (operation is DropForeignKeyOperation)
            {
                var key = (DropForeignKeyOperation)operation;
                return new SqlResult("ALTER TABLE " + Name(key.DependentTable) + " DROP FOREIGN KEY " + QuoteIdentifier(key.Name));
            }
            if (operation is CreateIndexOperation) return CreateIndexSql((CreateIndexOperation)operation);
            if (operation is DropIndexOperation) return new SqlResult("DROP INDEX " + QuoteIdentifier(((DropIndexOperation)operation).Name) + " ON " + Name(((DropIndexOperation)operation).Table));
            // Custom SQL is passed through as written.
            if (operation is SqlOperation) return new SqlResult(((SqlOperation)operation).Sql);
            // Any operation type not matched above stops the whole batch.
            throw new NotSupportedException(string.Format("The migration operation '{0}' is not supported.", operation.GetType().Name));
        }

        // A table name without its schema (a MySQL schema is the database itself).
        protected string Name(string name)
        {
            // Example: "dbo.Blogs" gives `Blogs`, and "Blogs" stays `Blogs`. Only the text after
            // the last dot is kept.
            int dot = name.LastIndexOf('.');
            return QuoteIdentifier(dot >= 0 ? name.Substring(dot + 1) : name);
        }

        protected string Column(ColumnModel model)
        {
            var column = new ColumnContext { Name = QuoteIdentifier(model.Name), ColumnType = GetCachedTypeMapper().GetStoreType(model), IsTimestamp = model.IsTimestamp };
            var sql = new StringBuilder(column.Name).Append(' ').Append(column.ColumnType);
            // A null IsNullable counts as nullable. An identity column is always NOT NULL.
            sql.Append(model.IsNullable == false || model.IsIdentity ? " NOT NULL" : " NULL");
            string defaultSql = ColumnDefaultSql(column, model, true, model.IsIdentity);
            // An identity column that is not a timestamp gets AUTO_INCREMENT and never a DEFAULT.
            // An identity timestamp falls through to the default branch.
            if (model.IsIdentity && !column.IsTimestamp)
                sql.Append(" AUTO_INCREMENT");
            else if (!string.IsNullOrEmpty(defaultSql))
                sql.Append(" DEFAULT ").Append(defaultSql);
            return sql.ToString();
        }

        protected virtual string ColumnDefaultSql(ColumnContext column, ColumnModel columnModel, bool supportsIdentity, bool isIdentity)
        {
            // DefaultValueSql wins over DefaultValue and is written as is, without quoting.
            if (columnModel.DefaultValueSql != null)
                return columnModel.DefaultValueSql;
            if (columnModel.DefaultValue != null)
                return columnModel.DefaultValue is string ? QuoteLiteral((string)columnModel.DefaultValue) : Convert.ToString(columnModel.DefaultValue, System.Globalization.CultureInfo.InvariantCulture);
            if (columnModel.IsNullable == false && !isIdentity)
            {
                PrimitiveTypeKind kind;
                // The EF type kind is matched to the local enum by name; a kind with no matching
                // name gets no default.
                if (Enum.TryParse(columnModel.Type.ToString(), out kind))
                    return PrimitiveDefaultSql(column, kind, columnModel.Precision ?? 0);
            }
            return null;
        }

        // The default a NOT NULL column added to a filled table takes.
        protected virtual string PrimitiveDefaultSql(ColumnContext column, PrimitiveTypeKind kind, int precision)
        {
            switch (kind)
            {
                case PrimitiveTypeKind.String:
                case PrimitiveTypeKind.Binary:
                case PrimitiveTypeKind.DateTime:
                case PrimitiveTypeKind.DateTimeOffset:
                case PrimitiveTypeKind.Geometry:
                case PrimitiveTypeKind.Geography:
                    return null;
                default:
                    // Every other kind, including Boolean, Guid and Time, gets 0 as its default.
                    return "0";
            }
        }

        protected virtual MigrationOperationResult CreateTableSql(CreateTableOperation operation)
        {
            // The primary key goes after all columns, as the last item of the column list.
            var columns = operation.Columns.Select(Column).ToList();
            if (operation.PrimaryKey != null)
                columns.Add("PRIMARY KEY (" + string.Join(", ", operation.PrimaryKey.Columns.Select(QuoteIdentifier)) + ")");
            return new CreateTableResult(Name(operation.Name), columns);
        }

        protected virtual MigrationOperationResult RenameColumnSql(RenameColumnOperation operation)
        {
            return new RenameColumnResult(Name(operation.Table), QuoteIdentifier(operation.Name), QuoteIdentifier(operation.NewName));
        }

        protected virtual MigrationOperationResult CreateIndexSql(CreateIndexOperation operation)
        {
            return new CreateIndexResult(QuoteIdentifier(operation.Name), Name(operation.Table), operation.IsUnique, operation.Columns.Select(QuoteIdentifier).ToList());
        }

        protected virtual MigrationOperationResult AddForeignKeySql(AddForeignKeyOperation operation)
        {
            return new AddForeignKeyResult("ALTER TABLE " + Name(operation.DependentTable) + " ADD CONSTRAINT " + QuoteIdentifier(operation.Name) + " FOREIGN KEY ("
                + string.Join(", ", operation.DependentColumns.Select(QuoteIdentifier)) + ") REFERENCES " + Name(operation.PrincipalTable) + " ("
                + string.Join(", ", operation.PrincipalColumns.Select(QuoteIdentifier)) + ")", operation.CascadeDelete);
        }
    }
}
