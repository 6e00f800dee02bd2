// Own code: the EF6 migration engine under part 011's PgSqlMigration/PgSqlMigrationProvider: a provider context
// (the manifest of a store version), SQL statement and definition objects, and SqlMigrationBase that turns
// EntityFramework 6 migration operations into statements a provider adjusts through its overrides.
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using System.Linq;
using System.Text;

namespace Devart.Common.Entity
{
    // The store a migration is written for: its version from the manifest token.
    internal abstract class ProviderContext
    {
        private readonly Version version;

        protected ProviderContext(Version version)
        {
            this.version = version;
        }

        /// <summary>
        /// The version parsed from the manifest token. A bare "PostgreSQL" token yields 999.0, so
        /// version checks take their newest branch.
        /// </summary>
        public Version GetStoreVersion()
        {
            return version;
        }
    }
}

namespace Devart.Common.Entity.Migrations
{
    internal static class SqlSymbols
    {
        /// <summary>
        /// The suffix PostgreSQL gives the sequence it creates for a serial column, as in
        /// table_column_seq.
        /// </summary>
        public const string AutoSequenceSuffix = "_seq";
        /// <summary>
        /// PostgreSQL keeps at most 63 bytes of an identifier and cuts off longer ones.
        /// </summary>
        public const int MaxIdentifierLength = 63;
    }

    internal abstract class SqlStatement
    {
        public abstract string ToSql();
    }

    internal class RawSqlStatement : SqlStatement
    {
        public string Sql { get; set; }

        public override string ToSql()
        {
            return Sql;
        }
    }

    /// <summary>
    /// Name and TypeName go into the SQL verbatim, so Name must already be quoted.
    /// </summary>
    internal class ColumnDefinition
    {
        public string Name { get; set; }
        public string TypeName { get; set; }
        public bool IsIdentity { get; set; }
        public bool IsNullable { get; set; } = true;
        public string DefaultValue { get; set; }
        public string NotNullConstraintName { get; set; }
        public string CheckConstraintName { get; set; }
        public string CheckConstraintColumnRestriction { get; set; }
        public string CheckConstraintExpression { get; set; }

        // name type [DEFAULT x] [CONSTRAINT n] NOT NULL [CONSTRAINT c CHECK (e)]
        public string ToSql()
        {
            var sql = new StringBuilder(Name).Append(' ').Append(TypeName);
            if (!string.IsNullOrEmpty(DefaultValue))
                sql.Append(" DEFAULT ").Append(DefaultValue);
            // NOT NULL follows DEFAULT. A NotNullConstraintName is written only when the column is
            // not nullable.
            if (!IsNullable)
            {
                if (!string.IsNullOrEmpty(NotNullConstraintName))
                    sql.Append(" CONSTRAINT ").Append(NotNullConstraintName);
                sql.Append(" NOT NULL");
            }
            // A CHECK is written only when there is an expression. Its constraint name is
            // optional.
            if (!string.IsNullOrEmpty(CheckConstraintExpression))
            {
                if (!string.IsNullOrEmpty(CheckConstraintName))
                    sql.Append(" CONSTRAINT ").Append(CheckConstraintName);
                sql.Append(" CHECK (").Append(CheckConstraintExpression).Append(')');
            }
            return sql.ToString();
        }
    }

    internal class SequenceDefinition
    {
        public string Name { get; set; }
    }

    internal class IndexDefinition
    {
        public string Name { get; set; }
        public string TableName { get; set; }
        public bool IsUnique { get; set; }
        public IList<string> Columns { get; set; }

        /// <summary>
        /// Name, TableName and Columns are written verbatim, so they must arrive quoted. A null
        /// Columns makes string.Join throw ArgumentNullException.
        /// </summary>
        public virtual string ToSql()
        {
            return "CREATE " + (IsUnique ? "UNIQUE " : "") + "INDEX " + Name + " ON " + TableName + " (" + string.Join(", ", Columns) + ")";
        }
    }

    internal class ColumnAddStatement : SqlStatement
    {
        public string TableName { get; set; }
        public ColumnDefinition ColumnDefintion { get; set; }

        public override string ToSql()
        {
            return "ALTER TABLE " + TableName + " ADD " + ColumnDefintion.ToSql();
        }
    }

    internal class AlterColumnStatement : SqlStatement
    {
        public string TableName { get; set; }
        public ColumnDefinition ColumnDefintion { get; set; }

        /// <summary>
        /// All three actions go in one ALTER TABLE, so they succeed or fail together. Nullability
        /// and default are always restated, and an empty DefaultValue drops any existing default.
        /// Example: ALTER TABLE t ALTER COLUMN c TYPE int, ALTER COLUMN c SET NOT NULL, ALTER
        /// COLUMN c DROP DEFAULT.
        /// </summary>
        public override string ToSql()
        {
            ColumnDefinition column = ColumnDefintion;
            var sql = new StringBuilder("ALTER TABLE ").Append(TableName);
            sql.Append(" ALTER COLUMN ").Append(column.Name).Append(" TYPE ").Append(column.TypeName);
            sql.Append(", ALTER COLUMN ").Append(column.Name).Append(column.IsNullable ? " DROP NOT NULL" : " SET NOT NULL");
            sql.Append(", ALTER COLUMN ").Append(column.Name).Append(string.IsNullOrEmpty(column.DefaultValue) ? " DROP DEFAULT" : " SET DEFAULT " + column.DefaultValue);
            return sql.ToString();
        }
    }

    internal class CreateSequenceStatement : SqlStatement
    {
        public SequenceDefinition Sequence { get; set; }

        public override string ToSql()
        {
            return "CREATE SEQUENCE " + Sequence.Name;
        }
    }

    internal class CreateIndexStatement : SqlStatement
    {
        public IndexDefinition Index { get; set; }

        public override string ToSql()
        {
            return Index.ToSql();
        }
    }

    internal static class DefinitionFactory
    {
        /// <summary>
        /// Always the PostgreSQL subclass, so its ToSql override can add USING and an expression in
        /// place of the columns.
        /// </summary>
        public static IndexDefinition CreateIndexDefinition()
        {
            return new Devart.Data.PostgreSql.Entity.Migrations.PgSqlIndexDefinition();
        }

        public static SequenceDefinition CreateSequenceDefinition()
        {
            return new SequenceDefinition();
        }
    }

    internal static class StatementFactory
    {
        public static CreateSequenceStatement CreateCreateSequenceStatement()
        {
            return new CreateSequenceStatement();
        }

        public static RawSqlStatement CreateRawSqlStatement()
        {
            return new RawSqlStatement();
        }
    }

    // Reads the provider's model configuration of operations (none here: operations are taken as given).
    internal abstract class MigrationModelBuilder
    {
    }

    // Names the provider gives indexes and constraints.
    internal abstract class MigrationHelper
    {
        public abstract string IndexName(string table, IEnumerable<string> columns);
    }

    // The store type of a column model.
    internal abstract class TypeMappingProvider
    {
        public abstract string GetStoreType(ColumnModel column, bool serial);
    }

    internal abstract class QueryGenerator
    {
    }

    internal abstract class DataTypeProvider
    {
    }

    // Whether a column's identity is made by its type (serial) or by a default.
    internal abstract class IdentityProvider
    {
        public abstract bool IsSerialType(ColumnModel column);
    }

    internal abstract class SequenceGenerator
    {
    }

    /// <summary>
    /// Turns EF6 operations into statements one at a time. A provider supplies quoting and type
    /// mapping, and adjusts the SQL through the virtual Generate methods and
    /// CreateColumnDefinition.
    /// </summary>
    internal abstract class SqlMigrationBase
    {
        private readonly ProviderContext context;
        protected readonly ProviderContext _manifest;
        private readonly List<SqlStatement> statements = new List<SqlStatement>();
        private MigrationHelper helper;

        protected SqlMigrationBase(ProviderContext context, object configuration, object settings, object state, DateTime databaseVersion)
        {
            this.context = context;
            // _manifest and Context hold the same object.
            _manifest = context;
        }

        protected ProviderContext Context
        {
            get { return context; }
        }

        // Statements a step adds before its own.
        protected IList<SqlStatement> Statements
        {
            get { return statements; }
        }

        protected abstract MigrationHelper CreateMigrationHelper();
        protected abstract TypeMappingProvider GetTypeMappingProvider();
        protected abstract QueryGenerator GetQueryGenerator();
        protected abstract DataTypeProvider GetDataTypeProvider();
        protected abstract IdentityProvider GetIdentityProvider();
        protected abstract SequenceGenerator CreateSequenceGenerator();
        protected abstract void Initialize();
        protected abstract string QuoteIdentifier(string text);
        protected abstract string QuoteLiteral(string text);

        // The statements of the operations, in order.
        public IEnumerable<SqlStatement> Generate(IEnumerable<MigrationOperation> operations)
        {
            // Initialize and a new helper run on every call, before any operation, because
            // GenerateCreateIndex needs the helper.
            Initialize();
            helper = CreateMigrationHelper();
            var result = new List<SqlStatement>();
            foreach (MigrationOperation operation in operations)
            {
                // Cleared for each operation, so an operation's added statements come right before
                // its own, in the order they were added.
                statements.Clear();
                SqlStatement statement = Generate(operation);
                result.AddRange(statements);
                result.Add(statement);
            }
            return result;
        }

        /// <summary>
        /// Dispatches by operation type. Any type not listed throws NotSupportedException.
        /// </summary>
        private SqlStatement Generate(MigrationOperation operation)
        {
            if (operation is CreateTableOperation) return GenerateCreateTable((CreateTableOperation)operation);
            if (operation is DropTableOperation) return Raw("DROP TABLE " + Name(((DropTableOperation)operation).Name));
            // In PostgreSQL, RENAME TO takes a bare name and the table keeps its schema, so only
            // the new name is quoted.
            if (operation is RenameTableOperation) return Raw("ALTER TABLE " + Name(((RenameTableOperation)operation).Name) + " RENAME TO " + QuoteIdentifier(((RenameTableOperation)operation).NewName));
            if (operation is AddColumnOperation) return GenerateAddColumn((AddColumnOperation)operation);
            if (operation is AlterColumnOperation) return GenerateAlterColumn((AlterColumnOperation)operation);
            if (operation is DropColumnOperation) return Raw("ALTER TABLE " + Name(((DropColumnOperation)operation).Table) + " DROP COLUMN " + QuoteIdentifier(((DropColumnOperation)operation).Name));
            if (operation is RenameColumnOperation)
            {
                var rename = (RenameColumnOperation)operation;
                return Raw("ALTER TABLE " + Name(rename.Table) + " RENAME COLUMN " + QuoteIdentifier(rename.Name) + " TO " + QuoteIdentifier(rename.NewName));
            }
            if (operation is AddPrimaryKeyOperation)
            {
                var key = (AddPrimaryKeyOperation)operation;
                return Raw("ALTER TABLE " + Name(key.Table) + " ADD CONSTRAINT " + QuoteIdentifier(key.Name) + " PRIMARY KEY (" + string.Join(", ", key.Columns.Select(QuoteIdentifier)) + ")");
            }
            if (operation is DropPrimaryKeyOperation)
            {
                var key = (DropPrimaryKeyOperation)operation;
                return Raw("ALTER TABLE " + Name(key.Table) + " DROP CONSTRAINT " + QuoteIdentifier(key.Name));
            }
            if (operation is AddForeignKeyOperation)
            {
                var key = (AddForeignKeyOperation)operation;
                return Raw("ALTER TABLE " + Name(key.DependentTable) + " ADD CONSTRAINT " + QuoteIdentifier(key.Name) + " FOREIGN KEY (" + string.Join(", ", key.DependentColumns.Select(QuoteIdentifier))
                    + ") REFERENCES " + Name(key.PrincipalTable) + " (" + string.Join(", ", key.PrincipalColumns.Select(QuoteIdentifier)) + ")" + (key.CascadeDelete ? " ON DELETE CASCADE" : ""));
            }
            if (operation is DropForeignKeyOperation)
            {
                var key = (DropForeignKeyOperation)operation;
                return Raw("ALTER TABLE " + Name(key.DependentTable) + " DROP CONSTRAINT " + QuoteIdentifier(key.Name));
            }
            if (operation is CreateIndexOperation) return GenerateCreateIndex((CreateIndexOperation)operation);
            if (operation is DropIndexOperation)
            {
                var index = (DropIndexOperation)operation;
                // PostgreSQL indexes live in their table's schema, and DROP INDEX names no table.
                // So the index name takes the table's schema.
                string schema, table;
                DecomposeName(index.Table, out schema, out table);
                return Raw("DROP INDEX " + ComposeName(schema, QuoteIdentifier(index.Name)));
            }
            // The SQL of an SqlOperation goes out unchanged.
            if (operation is SqlOperation) return Raw(((SqlOperation)operation).Sql);
            throw new NotSupportedException(string.Format("The migration operation '{0}' is not supported.", operation.GetType().Name));
        }

        private static RawSqlStatement Raw(string sql)
        {
            RawSqlStatement statement = StatementFactory.CreateRawSqlStatement();
            statement.Sql = sql;
            return statement;
        }

        // "schema.table" quoted part by part.
        protected string Name(string name)
        {
            // "dbo.Users" gives QuoteIdentifier("dbo") + "." + QuoteIdentifier("Users"). "Users"
            // gives the quoted name alone.
            string schema, table;
            DecomposeName(name, out schema, out table);
            return ComposeName(schema, QuoteIdentifier(table));
        }

        /// <summary>
        /// Splits at the last dot, so "a.b.c" gives schema "a.b" and table "c". A dot at position 0
        /// counts as no schema, so ".t" stays table ".t". A part starting with a double quote loses
        /// every leading and trailing quote. name must not be null.
        /// </summary>
        protected void DecomposeName(string name, out string schema, out string table)
        {
            int dot = name.LastIndexOf('.');
            schema = dot > 0 ? name.Substring(0, dot) : null;
            table = dot > 0 ? name.Substring(dot + 1) : name;
            if (schema != null && schema.StartsWith("\""))
                schema = schema.Trim('"');
            if (table.StartsWith("\""))
                table = table.Trim('"');
        }

        protected string ComposeName(string schema, string quotedName)
        {
            // Without a schema the name is unqualified, and the server resolves it through its
            // search_path.
            return string.IsNullOrEmpty(schema) ? quotedName : QuoteIdentifier(schema) + "." + quotedName;
        }

        // A name cut to the store's identifier length.
        protected string GetMaxLengthName(int maxLength, string name, Version storeVersion)
        {
            // Cuts by characters. A 70-character name with maxLength 63 keeps its first 63, and a
            // shorter name comes back as is.
            return name.Length <= maxLength ? name : name.Substring(0, maxLength);
        }

        private SqlStatement GenerateCreateTable(CreateTableOperation operation)
        {
            // Each column becomes one line of the body. The primary key follows the columns as a
            // table constraint.
            var columns = operation.Columns.Select(c => CreateColumnDefinition(c, false, false, false, false).ToSql()).ToList();
            if (operation.PrimaryKey != null)
                columns.Add("CONSTRAINT " + QuoteIdentifier(operation.PrimaryKey.Name) + " PRIMARY KEY (" + string.Join(", ", operation.PrimaryKey.Columns.Select(QuoteIdentifier)) + ")");
            return Raw("CREATE TABLE " + Name(operation.Name) + " (\n  " + string.Join(",\n  ", columns) + "\n)");
        }

        protected virtual SqlStatement GenerateAddColumn(AddColumnOperation operation)
        {
            return new ColumnAddStatement { TableName = Name(operation.Table), ColumnDefintion = CreateColumnDefinition(operation.Column, false, false, false, false) };
        }

        protected virtual SqlStatement GenerateAlterColumn(AlterColumnOperation operation)
        {
            return new AlterColumnStatement { TableName = Name(operation.Table), ColumnDefintion = CreateColumnDefinition(operation.Column, false, false, true, false) };
        }

        protected virtual SqlStatement GenerateCreateIndex(CreateIndexOperation operation)
        {
            string schema, table;
            DecomposeName(operation.Table, out schema, out table);
            IndexDefinition index = DefinitionFactory.CreateIndexDefinition();
            // The default name is built from the bare table name and the unquoted column names. It
            // is quoted as a whole and then qualified with the table's schema. For example,
            // "dbo.Users" with Email gives QuoteIdentifier("dbo") + "." +
            // QuoteIdentifier("IX_Users_Email").
            index.Name = ComposeName(schema, QuoteIdentifier(operation.HasDefaultName ? helper.IndexName(table, operation.Columns) : operation.Name));
            index.TableName = Name(operation.Table);
            index.IsUnique = operation.IsUnique;
            index.Columns = operation.Columns.Select(QuoteIdentifier).ToList();
            return new CreateIndexStatement { Index = index };
        }

        // The default SQL of a column whose value the store makes (none unless the provider gives one).
        protected virtual string GetColumnType(ColumnDefinition table, ColumnModel columnModel, bool isSerial, bool disableSerial)
        {
            if (columnModel.DefaultValueSql != null)
                return columnModel.DefaultValueSql;
            return null;
        }

        protected virtual ColumnDefinition CreateColumnDefinition(ColumnModel columnModel, bool disableSerial, bool forceNotNull, bool disableInline, bool attachSchemaName)
        {
            // Serial only when the column is an identity, serial is not disabled, and the identity
            // provider accepts the type.
            bool serial = columnModel.IsIdentity && !disableSerial && GetIdentityProvider().IsSerialType(columnModel);
            // An identity column is never nullable. An unset IsNullable (null) counts as nullable
            // unless forceNotNull.
            var column = new ColumnDefinition
            {
                Name = QuoteIdentifier(columnModel.Name),
                TypeName = GetTypeMappingProvider().GetStoreType(columnModel, serial),
                IsIdentity = columnModel.IsIdentity,
                IsNullable = !forceNotNull && columnModel.IsNullable != false && !columnModel.IsIdentity
            };
            // The default comes last so an override sees the column's quoted name and store type.
            column.DefaultValue = GetColumnType(column, columnModel, serial, disableSerial);
            return column;
        }
    }

    internal abstract class SqlMigrationProviderBase
    {
        private DateTime databaseVersion;

        protected SqlMigrationProviderBase(DateTime databaseVersion)
        {
            this.databaseVersion = databaseVersion;
        }

        protected abstract MigrationModelBuilder CreateModelBuilder(ProviderContext context);

        protected abstract SqlMigrationBase CreateMigration(ProviderContext context);

        protected object GetConfiguration() { return null; }
        protected object GetSettings() { return null; }
        protected object GetState() { return null; }

        // The version the statements are written for: the newest the provider knows.
        public DateTime GetMaxSupportedDatabaseVersion()
        {
            return databaseVersion;
        }

        /// <summary>
        /// Every call makes a new migration, so no Statements list is shared between calls.
        /// </summary>
        public IEnumerable<MigrationStatement> Implement(IEnumerable<MigrationOperation> operations, ProviderContext context)
        {
            CreateModelBuilder(context);
            // ToList runs every operation at once, so an unsupported one throws before any
            // statement is returned.
            return CreateMigration(context).Generate(operations).Select(s => new MigrationStatement { Sql = s.ToSql() }).ToList();
        }
    }
}
