/*
 * MySQL dialect of the shared migration SQL generator. The base builds each operation result
 * first, then options are adjusted from the per-operation MySql*Configuration lookups. It also
 * supplies MySQL column defaults and quoting, and plugs in the MySQL providers, mappers and
 * metadata. The context given to the constructor is read back as the provider manifest, so it must
 * be a ProviderManifest for any member that uses Manifest.
 */
using System;
using System.Data.Entity.Migrations.Model;
using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;

namespace Devart.Data.MySql.Entity.Migrations
{
  internal class MySqlMigration : MigrationSqlGeneratorBase
  {
    internal MySqlMigration(MigrationContext context, object firstArgument, object secondArgument, object thirdArgument, DateTime historyGenerationStarted)
      : base(context, firstArgument, secondArgument, thirdArgument, historyGenerationStarted)
    {
    }

    protected override MigrationOperationResult CreateTableSql(CreateTableOperation operation)
    {
      // The base result is cast to CreateTableResult and its options to TableOptions, and the
      // configured storage engine is applied whatever its value.
      CreateTableResult res = (CreateTableResult)base.CreateTableSql(operation);
      TableOptions options = (TableOptions)res.GetOptions();
      MySqlCreateTableConfiguration opConf = MySqlCreateTableConfigurations.Get(operation);
      options.SetStorageEngine(opConf.StorageEngine);
      return res;
    }

    protected override MigrationOperationResult RenameColumnSql(RenameColumnOperation operation)
    {
      RenameColumnResult res = (RenameColumnResult)base.RenameColumnSql(operation);
      // MariaDB skips this block and keeps the base result. For other servers the configured
      // definition is applied, and if the result still has no definition the operation throws
      // rather than emit a rename without one.
      if (!Manifest.IsMariaDb())
      {
        MySqlRenameColumnConfiguration conf = MySqlRenameColumnConfigurations.Get(operation);
        res.SetColumnDefinition(conf.ColumnDefinition);
        if (String.IsNullOrEmpty(res.ColumnDefinition))
          throw new InvalidOperationException("The default RenameColumn operation has an empty column definition. MySQL database does not allow renaming a column without specifying the column definition. You can specify the column definition in the RenameColumn operation using the MySqlRenameColumnConfiguration class (pass a configured instance of MySqlRenameColumnConfiguration as the anonymousArguments parameter of the RenameColumn method). You can also write your own SQL operation with a custom SQL.");
      }
      return res;
    }

    protected override string ColumnDefaultSql(ColumnContext column, ColumnModel columnModel, bool supportsIdentity, bool isIdentity)
    {
      // Only a timestamp-flagged column whose store type is exactly the lowercase string timestamp
      // gets the auto-updating default. Any other column, including a flagged one of another type,
      // falls through to the base.
      if (column.IsTimestamp && column.ColumnType == "timestamp")
        return @"CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP";

      return base.ColumnDefaultSql(column, columnModel, supportsIdentity, isIdentity);
    }

    protected override string PrimitiveDefaultSql(ColumnContext column, PrimitiveTypeKind kind, int precision)
    {
      // Guid columns get no default from this method (null), Time columns get the literal
      // '00:00:00', and every other kind uses the base rule.
      switch (kind)
      {
        case PrimitiveTypeKind.Guid:
          return null;
        case PrimitiveTypeKind.Time:
          return "'00:00:00'";
        default:
          return base.PrimitiveDefaultSql(column, kind, precision);
      }
    }

    protected override MigrationOperationResult CreateIndexSql(CreateIndexOperation operation)
    {
      CreateIndexResult res = (CreateIndexResult)base.CreateIndexSql(operation);
      IndexOptions options = (IndexOptions)res.GetOptions();
      MySqlCreateIndexConfiguration conf = MySqlCreateIndexConfigurations.Get(operation);
      SetCreateIndexOptions(conf, options);
      return res;
    }

    private void SetCreateIndexOptions(MySqlCreateIndexConfiguration conf, IndexOptions options)
    {
      // Both the fulltext flag and the parser are copied unconditionally, even when the
      // configuration leaves them unset.
      options.SetIsFullText(conf.IsFulltext);
      options.SetParser(conf.Parser);
    }

    protected override MigrationOperationResult AddForeignKeySql(AddForeignKeyOperation operation)
    {
      AddForeignKeyResult res = (AddForeignKeyResult)base.AddForeignKeySql(operation);
      ForeignKeyOptions options = res.GetOptions();
      MySqlAddForeignKeyConfiguration opConf = MySqlAddForeignKeyConfigurations.Get(operation);
      // Configured actions override the base only when set. Afterwards a still-unspecified update
      // rule becomes Restrict. For example, OnDelete Cascade with OnUpdate NotSet and no update
      // rule from the base gives cascade on delete and Restrict on update.
      if (opConf.OnDelete != MySqlForeignKeyAction.NotSet)
        options.SetOnDelete(opConf.OnDelete);
      if (opConf.OnUpdate != MySqlForeignKeyAction.NotSet)
        options.SetOnUpdate(opConf.OnUpdate);
      if (options.OnUpdate == ForeignKeyRule.NotSpecified)
        options.SetOnUpdate(ForeignKeyRule.Restrict);
      return res;
    }

    protected override bool SupportsDdlTransactions
    {
      get 
      {
        return true;
      }
    }

    protected override int MaxBatchSize
    {
      get 
      {
          return 1000;
      }
    }

    protected override void OnInitialize()
    {
    }

    protected override string QuoteIdentifier(string identifier)
    {
      return MySqlQuoting.QuoteIdentifier(identifier);
    }

    protected override string QuoteLiteral(string value)
    {
      return MySqlQuoting.QuoteLiteral(value);
    }

    protected override SqlProvider CreateSqlProvider()
    {
      return new MySqlSqlProvider(Manifest);
    }

    protected override MetadataLoader CreateMetadataLoader()
    {
      return new MySqlMetadataLoader(Manifest);
    }

    protected override TypeMapper GetTypeMapper()
    {
      return MySqlTypeMapper.Instance;
    }

    protected override FunctionMapper GetFunctionMapper()
    {
      return MySqlFunctionMapper.Instance;
    }

    protected override StoreMetadata GetStoreMetadata()
    {
      return MySqlStoreMetadata.Instance;
    }

    protected override DataTypeProvider CreateDataTypeProvider()
    {
      // Uses the base's cached type mapper and casts it, so an InvalidCastException is thrown if
      // that mapper is not a MySqlTypeMapper.
      return new MySqlDataTypeProvider((MySqlTypeMapper)GetCachedTypeMapper());
    }

    private ProviderManifest Manifest
    {
      get
      {
        // The cast runs on every access, and a context that is not a ProviderManifest throws here.
        return (ProviderManifest)GetContext();
      }
    }
  }
}
