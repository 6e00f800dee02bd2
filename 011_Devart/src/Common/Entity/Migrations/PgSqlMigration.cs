/*
 * Turns Entity Framework migration operations into PostgreSQL DDL by overriding steps of a shared
 * SQL migration base. PgSqlMigrationProvider casts its provider context to PgSqlMigrationManifest
 * and builds a fresh PgSqlMigration from the current configuration, settings and state. For add
 * column, alter column and create index, PgSqlMigration takes the statement the base class built
 * and adds PostgreSQL options read from each operation's configuration. Altering a column to
 * serial or bigserial becomes several statements: some are appended to Statements and the last is
 * returned. Type mapping, query, data type and identity services are shared Default instances, and
 * quoting goes through PgSqlUtils.
 */
using System;
using System.Data.Entity.Migrations.Model;
using System.Data.Entity.Migrations.Sql;
using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;
using Devart.Data.PostgreSql.Entity.Migrations;

namespace Devart.Common.Entity.Migrations
{
  internal static class OperationExtensions
  {
    /// <summary>
    /// Each of these overloads returns the same object, upcast by an implicit reference conversion
    /// to the base type shared by its add/drop or create/drop pair.
    /// </summary>
    public static IndexOperation AsIndexOperation(this CreateIndexOperation operation)
    {
      return operation;
    }

    public static IndexOperation AsIndexOperation(this DropIndexOperation operation)
    {
      return operation;
    }

    public static PrimaryKeyOperation AsPrimaryKeyOperation(this AddPrimaryKeyOperation operation)
    {
      return operation;
    }

    public static PrimaryKeyOperation AsPrimaryKeyOperation(this DropPrimaryKeyOperation operation)
    {
      return operation;
    }

    public static ForeignKeyOperation AsForeignKeyOperation(this AddForeignKeyOperation operation)
    {
      return operation;
    }

    public static ForeignKeyOperation AsForeignKeyOperation(this DropForeignKeyOperation operation)
    {
      return operation;
    }
  }

  [System.Reflection.Obfuscation]
  enum OperationKind
  {
    CreateTableOperation,
    DropTableOperation,
    MoveTableOperation,
    RenameTableOperation,
    AddColumnOperation,
    AlterColumnOperation,
    DropColumnOperation,
    RenameColumnOperation,
    AddPrimaryKeyOperation,
    DropPrimaryKeyOperation,
    AddForeignKeyOperation,
    DropForeignKeyOperation,
    CreateIndexOperation,
    DropIndexOperation,
    SqlOperation,
    DeleteHistoryOperation,
    InsertHistoryOperation
  }
}

namespace Devart.Data.PostgreSql.Entity.Migrations
{
  class PgSqlMigrationProvider : SqlMigrationProviderBase
  {
    internal PgSqlMigrationProvider(DateTime databaseVersion)
      : base(databaseVersion)
    {
    }

    protected override MigrationModelBuilder CreateModelBuilder(ProviderContext context)
    {
      // The context is cast directly, so a context that is not a PgSqlMigrationManifest throws
      // InvalidCastException here.
      return new PgSqlMigrationModelBuilder((PgSqlMigrationManifest)context);
    }

    protected override SqlMigrationBase CreateMigration(ProviderContext context)
    {
      return new PgSqlMigration(context, GetConfiguration(), GetSettings(), GetState(), GetMaxSupportedDatabaseVersion());
    }
  }

  class PgSqlMigration : SqlMigrationBase
  {
    internal PgSqlMigration(ProviderContext context, object configuration, object settings, object state, DateTime databaseVersion)
      : base(context, configuration, settings, state, databaseVersion)
    {
    }

    protected override SqlStatement GenerateAddColumn(AddColumnOperation addColumnOperation)
    {
      // The base class builds the statement, and the cast requires it to be a ColumnAddStatement;
      // the constraint options are then written onto its column definition in place.
      ColumnAddStatement ret = (ColumnAddStatement)base.GenerateAddColumn(addColumnOperation);
      ProcessColumnDefionition(ret.ColumnDefintion, addColumnOperation);
      return ret;
    }

    protected override SqlStatement GenerateAlterColumn(AlterColumnOperation alterColumnOperation)
    {
      AlterColumnStatement ret = (AlterColumnStatement)base.GenerateAlterColumn(alterColumnOperation);
      ColumnDefinition columnDefinition = ret.ColumnDefintion;
      ProcessColumnDefionition(columnDefinition, alterColumnOperation);

      String sequenceName = null;
      // Only an identity column whose type resolved to serial or bigserial takes the sequence
      // path; any other alter returns the base statement with only the constraint options applied.
      if (columnDefinition.IsIdentity && (columnDefinition.TypeName == "serial" || columnDefinition.TypeName == "bigserial"))
      {
        // Changing a column to an auto-increment type: a sequence is created and synchronized with the existing values,
        // the column type is changed to int/bigint with the sequence as its default, and the sequence is attached
        // to the column with OWNED BY.

        sequenceName = GetSequenceName(ret.TableName);
        SequenceDefinition sequence = DefinitionFactory.CreateSequenceDefinition();
        sequence.Name = sequenceName;
        CreateSequenceStatement sequenceScript = StatementFactory.CreateCreateSequenceStatement();
        sequenceScript.Sequence = sequence;

        // The statements keep this order: create the sequence, set it from the data, alter the
        // column (added below), then attach OWNED BY, which is returned so the caller places it
        // last; the sequence must exist before setval and before the default that calls nextval.
        Statements.Add(sequenceScript);
        RawSqlStatement sequenceSynchronizationScript = StatementFactory.CreateRawSqlStatement();
        // setval marks the value as used, so with MAX(id) = 42 the first nextval after the change
        // yields 43 and cannot collide with existing rows.
        sequenceSynchronizationScript.Sql = String.Format("SELECT SETVAL('{0}', MAX({1})) FROM {2}",
          sequenceName, columnDefinition.Name, ret.TableName);
        Statements.Add(sequenceSynchronizationScript);

        columnDefinition.DefaultValue = String.Format("nextval('{0}')", sequenceName);
        // serial and bigserial are not real PostgreSQL types and cannot be the target of ALTER
        // COLUMN TYPE, so the column is altered to the underlying int or bigint, with the sequence
        // supplying its default.
        if (columnDefinition.TypeName == "serial")
        {
          columnDefinition.TypeName = "int";
        }
        else if (columnDefinition.TypeName == "bigserial")
        {
          columnDefinition.TypeName = "bigint";
        }
        else
          throw new InvalidOperationException();

        Statements.Add(ret);
        RawSqlStatement sequenceOwnedByScript = StatementFactory.CreateRawSqlStatement();
        sequenceOwnedByScript.Sql = String.Format("ALTER SEQUENCE {0} OWNED BY {1}.{2}", sequenceName, ret.TableName, columnDefinition.Name);
        return sequenceOwnedByScript;
      }
      else
      {
        return ret;
      }
    }


    /// <summary>
    /// The argument is the table name, which may carry a schema. For sales.orders the schema stays
    /// sales, the name becomes orders plus AutoSequenceSuffix, is cut to the maximum identifier
    /// length for the store version, and only that part is quoted before the schema is put back.
    /// </summary>
    private string GetSequenceName(String defaultText)
    {
      String schemaName;
      String sequenceName;
      DecomposeName(defaultText, out schemaName, out sequenceName);

      String defaultSequenceFormat = sequenceName + SqlSymbols.AutoSequenceSuffix;
      defaultSequenceFormat = GetMaxLengthName(SqlSymbols.MaxIdentifierLength, defaultSequenceFormat, _manifest.GetStoreVersion());

      return this.ComposeName(schemaName, QuoteIdentifier(defaultSequenceFormat));
    }

    protected override String GetColumnType(ColumnDefinition table, ColumnModel columnModel, bool isSerial, bool disableSerial)
    {
      String ret = base.GetColumnType(table, columnModel, isSerial, disableSerial);

      // Use the uuid generation function for identity guid columns if nothing else is specified.
      if (ret == null && table.IsIdentity && columnModel.ClrType == typeof(Guid) && table.TypeName == "uuid")
      {
        ret = PgSqlDefaultValueSqlGenerator.GetUuidV1FunctionScript(ProviderManifest);
      }

      return ret;
    }

    private void ProcessColumnDefionition(ColumnDefinition columnDefinition, MigrationOperation operation)
    {
      // Only add column and alter column operations carry the PostgreSQL column configuration; any
      // other operation type is rejected.
      if (!(operation is AlterColumnOperation || operation is AddColumnOperation))
      {
        throw new InvalidOperationException(String.Format("Unexpected column operation type '{0}'.", operation.GetType().FullName));
      }

      PgSqlAddColumnConfiguration addColumnConfiguration = operation.ToPgSqlAddColumnConfiguration();
      // The not-null constraint name and the check constraint's name, column restriction and
      // expression are copied onto the definition, so the generated column SQL can include them.
      columnDefinition.NotNullConstraintName = addColumnConfiguration.NotNullConstraintName;
      columnDefinition.CheckConstraintName = addColumnConfiguration.CheckConstraintName;
      columnDefinition.CheckConstraintColumnRestriction = addColumnConfiguration.CheckConstraintColumnRestriction;
      columnDefinition.CheckConstraintExpression = addColumnConfiguration.CheckConstraintExpression;
    }

    protected override ColumnDefinition CreateColumnDefinition(ColumnModel columnModel, bool disableSerial, bool forceNotNull, bool disableInline, bool attachSchemaName)
    {
      // Force identity field to be not null
      if (disableInline)
        if (!forceNotNull)
          if (columnModel.IsIdentity)
            if (String.IsNullOrEmpty(columnModel.StoreType))
              forceNotNull = true;
      return base.CreateColumnDefinition(columnModel, disableSerial, forceNotNull, disableInline, attachSchemaName);
    }

    protected override SqlStatement GenerateCreateIndex(CreateIndexOperation createIndexOperation)
    {
      var ret = (CreateIndexStatement)base.GenerateCreateIndex(createIndexOperation);
      var index = (PgSqlIndexDefinition)ret.Index;

      // A schema prefix is removed only when the name holds exactly one dot that is neither its
      // first nor its last character. For example, dbo.IX_A becomes IX_A, while .IX_A, IX_A. and
      // a.b.c stay unchanged. PostgreSQL creates an index in its table's schema and does not
      // accept a qualified index name.
      int dotPosition = index.Name.IndexOf(".");
      if (dotPosition > 0 && dotPosition + 1 < index.Name.Length && dotPosition == index.Name.LastIndexOf("."))
        index.Name = index.Name.Substring(dotPosition + 1);

      // Index method, expression and full-text settings come from the operation's PostgreSQL
      // configuration and override whatever the base class set on the index.
      var pgSqlIndexConfiguration = createIndexOperation.ToPgSqlCreateIndexConfiguration();
      index.Type = pgSqlIndexConfiguration.IndexType;
      index.Expression = pgSqlIndexConfiguration.Expression;
      index.UseToTsVectorFunction = pgSqlIndexConfiguration.UseToTsVectorFunction;
      index.ToTsVectorConfigName = pgSqlIndexConfiguration.ToTsVectorConfigName;
      return ret;
    }

    protected override MigrationHelper CreateMigrationHelper()
    {
      return new PgSqlMigrationHelper(ProviderManifest);
    }

    protected override TypeMappingProvider GetTypeMappingProvider()
    {
      return PgSqlTypeMappingProvider.Default;
    }

    protected override QueryGenerator GetQueryGenerator()
    {
      return PgSqlQueryGenerator.Default;
    }

    protected override DataTypeProvider GetDataTypeProvider()
    {
      return PgSqlDataTypeProvider.Default;
    }

    protected override IdentityProvider GetIdentityProvider()
    {
      return PgSqlIdentityProvider.Default;
    }

    protected override SequenceGenerator CreateSequenceGenerator()
    {
      // The sequence generator requires the stored manifest to be a PgSqlSchemaManifest; any other
      // manifest type fails the cast.
      return new PgSqlSequenceGenerator((PgSqlSchemaManifest)_manifest);
    }

    protected override void Initialize()
    {
    }

    protected override String QuoteIdentifier(String text)
    {
      return PgSqlUtils.QuoteIdentifier(text);
    }

    protected override String QuoteLiteral(String text)
    {
      return PgSqlUtils.QuoteLiteral(text);
    }

    private PgSqlMigrationManifest ProviderManifest
    {
      // The context is cast again on each access rather than cached, so this property is only as
      // valid as Context.
      get
      {
        return (PgSqlMigrationManifest)Context;
      }
    }
  }
}
