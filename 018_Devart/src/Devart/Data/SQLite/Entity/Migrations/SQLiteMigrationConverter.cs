/*
 * Converts EF Core migration operations into SQLite DDL actions by overriding the shared
 * converter. Tables, added columns and column defaults get SQLite-specific settings as each
 * operation is visited. PostprocessActions then rewrites the finished action list: foreign key
 * additions are folded into CREATE TABLE actions or added column definitions, and key drops for
 * dropped tables are removed, because SQLiteEntityDdlGenerator throws for stand-alone foreign key
 * actions. The remaining overrides supply SQLite quoting, the vendor, the factories and a constant
 * generator built on the converter's SQLiteStorage.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Data.Common;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;
using Devart.Data.SQLite.Entity.Configuration;
using DbColumn = Devart.Common.Entity.DbColumn;

namespace Devart.Data.SQLite.Entity.Migrations
{
  internal class SQLiteMigrationConverter : EntityMigrationConverter
  {
    internal SQLiteMigrationConverter(ServerStorage storage, IModel model, IRelationalTypeMappingSource typeMapper, DateTime lastDate)
      : base(storage, model, typeMapper, lastDate)
    {
    }

    /// <summary>
    /// Builds the table action through the base, then adapts it. A single-column key on an identity
    /// Int16, Int32 or Int64 column is cleared from the table, and the table type and FTS tokenizer
    /// are read from the operation's arguments. If the key column name is not among
    /// operation.Columns, First throws InvalidOperationException.
    /// </summary>
    protected override DbAction Visit(CreateTableOperation operation)
    {
      bool hidePrimaryKey = false;
      if (operation.PrimaryKey != null && operation.PrimaryKey.Columns.Count() == 1)
      {
        string pkName = operation.PrimaryKey.Columns.First();
        var pkColumn = this.GetColumnModel(operation.Columns.First(p => p.Name == pkName));
        if (pkColumn.IsIdentity && (pkColumn.Type == PrimitiveTypeKind.Int16 || pkColumn.Type == PrimitiveTypeKind.Int32 || pkColumn.Type == PrimitiveTypeKind.Int64))
          hidePrimaryKey = true;
      }
      CreateTableAction createTableAction = (CreateTableAction)base.Visit(operation);
      SQLiteTable table = (SQLiteTable)createTableAction.Table;

      // Auto increment columns raise "AUTOINCREMENT used on non-INTEGER PRIMARY KEY" error while creating temporary tables during schema alteration with foreign keys
      if (hidePrimaryKey)
        table.PrimaryKey = null;

      SQLiteCreateTableConfiguration configuration = SQLiteCreateTableConfigurationDeserializer.ReadArguments(operation);
      table.TableType = configuration.TableType;
      table.FtsTokenizer = configuration.FtsTokenizer;

      // For a virtual table type, columns named temp or named like the table are dropped, compared
      // case-insensitively after unquoting. For example, table Docs with columns Id, docs and Body
      // keeps Id and Body. The loop runs backwards so that a removal never shifts a column still
      // to be checked.
      if (table.TableType != SQLiteTableType.None)
      {
        for (int i = table.Columns.Count - 1; i >= 0; i--)
        {
          DbColumn column = table.Columns[i];
          string name = this.UnQuote(column.FullName).ToLowerInvariant();
          if (name == "temp" || name == table.UnquotedObjectName.ToLowerInvariant())
            table.Columns.Remove(column);
        }
      }

      return createTableAction;
    }

    protected override DbAction Visit(AddColumnOperation operation)
    {
      // Collation values from the operation's arguments are assigned after the base builds the
      // column, so they overwrite any collation already set there, even when the configured values
      // are empty.
      AddColumnAction addColumnAction = (AddColumnAction)base.Visit(operation);
      this.SetExtensions((SQLiteColumn)addColumnAction.Column, operation);
      return addColumnAction;
    }

    private void SetExtensions(SQLiteColumn column, AddColumnOperation operation)
    {
      SQLiteAddColumnConfiguration conf = SQLiteAddColumnConfigurationDeserializer.ReadArguments(operation);
      column.Collation = conf.Collation;
      column.CustomCollationName = conf.CustomCollationName;
    }

    /// <summary>
    /// Every string column that is neither an identity member nor database-generated by default
    /// gets the provider-wide string collation and custom collation name from
    /// SQLiteEntityProviderConfig. Other columns keep what the base set.
    /// </summary>
    protected override DbColumn ConvertColumn(ColumnModel property, bool isPrimaryKey, bool isKeyProperty, bool isIdentityMember = false, bool defaultDatabaseGenerated = false)
    {
      SQLiteColumn column = (SQLiteColumn)base.ConvertColumn(property, isPrimaryKey, isKeyProperty, isIdentityMember, defaultDatabaseGenerated);

      if (!isIdentityMember && !defaultDatabaseGenerated && property.ClrType == typeof(string))
      {
        column.Collation = SQLiteEntityProviderConfig.Instance.DatabaseScript.Column.StringColumnCollation;
        column.CustomCollationName = SQLiteEntityProviderConfig.Instance.DatabaseScript.Column.StringColumnCustomCollationName;
      }
      return column;
    }

    protected override string GetDefaultByValueForColumn(DbColumn column, PrimitiveTypeKind type, int length, object defaultValue)
    {
      // Date and time defaults are wrapped in parentheses because SQLite accepts a function call
      // as a column default only when it is parenthesised, for example DEFAULT
      // (datetime('2020-01-02 03:04:05')).
      string quotedValue = base.GetDefaultByValueForColumn(column, type, length, defaultValue);
      switch (type)
      {
        case PrimitiveTypeKind.DateTime:
        case PrimitiveTypeKind.Date:
        case PrimitiveTypeKind.Time:
          return "(" + quotedValue + ")";
      }
      return quotedValue;
    }

    /// <summary>
    /// A DateTime column gets CURRENT_TIMESTAMP as its default. Every other kind uses the base
    /// default.
    /// </summary>
    protected override string GetDefaultForAddedColumn(DbColumn column, PrimitiveTypeKind type, int length)
    {
      switch (type)
      {
        case PrimitiveTypeKind.DateTime:
          return "CURRENT_TIMESTAMP";
      }
      return base.GetDefaultForAddedColumn(column, type, length);
    }

    protected override string AutoincrementAnnotationName
    {
      get
      {
        return SQLiteAnnotationNames.Autoincrement;
      }
    }

    /// <summary>
    /// The merges run only when foreign key scripting is enabled, and in this order. Each pass
    /// re-reads this.Actions, so key actions already folded into a created table are not seen by
    /// the add-column pass. A foreign key action still in the list would reach
    /// SQLiteEntityDdlGenerator, whose Visit overloads for both kinds throw NotSupportedException.
    /// </summary>
    protected override void PostprocessActions()
    {
      if (EntityConfig.DatabaseScript.ForeignKey.Enabled)
      {
        this.MergeCreateTableAndAddForeignKeyActions();
        this.MergeAddColumnAndAddForeignKeyActions();
        this.MergeDropTableAndDropForeignKeyActions();
      }
    }

    private void MergeCreateTableAndAddForeignKeyActions()
    {
      // The actions are copied with ToList because RemoveAll changes this.Actions inside the loop.
      // For each table, every AddForeignKeyAction whose TableName equals the table's FullName
      // moves into Table.ForeignKeys, and the list is created when it is null. For example, new
      // table Orders with two such actions gains two keys, and both actions are removed.
      foreach (CreateTableAction createTableAction in this.Actions
        .Where(p => p is CreateTableAction)
        .ToList())
      {
        string tableName = createTableAction.Table.FullName;
        List<AddForeignKeyAction> addForeignKeyActions = this.Actions
          .OfType<AddForeignKeyAction>()
          .Where(p => p.TableName == tableName)
          .ToList();
        if (addForeignKeyActions.Count > 0)
        {
          if (createTableAction.Table.ForeignKeys == null)
            createTableAction.Table.ForeignKeys = new List<DbForeignKey>(addForeignKeyActions.Count);
          createTableAction.Table.ForeignKeys
            .AddRange(addForeignKeyActions
              .Select(p => p.ForeignKey));
          this.Actions.RemoveAll(p => p is AddForeignKeyAction && ((AddForeignKeyAction)p).TableName == tableName);
        }
      }
    }

    private void MergeAddColumnAndAddForeignKeyActions()
    {
      // Only non-destructive key additions are candidates. Each is matched to the first
      // AddColumnAction on the same table whose column name equals the key's first column. If that
      // column has no key yet, the key is attached, WriteColumnDefinition writes it inline, and
      // the action is dropped. A second key on the same column stays a separate action.
      List<AddForeignKeyAction> addForeignKeyActions = this.Actions
        .OfType<AddForeignKeyAction>()
        .Where(p => !p.AddForeignKeyOperation.IsDestructiveChange)
        .ToList();
      if (addForeignKeyActions.Count == 0)
        return;

      List<AddColumnAction> addColumnActions = this.Actions.OfType<AddColumnAction>().ToList();
      if (addColumnActions.Count == 0)
        return;

      foreach (AddForeignKeyAction addForeignKeyAction in addForeignKeyActions)
      {
        DbForeignKey foreignKey = addForeignKeyAction.ForeignKey;
        string columnName = foreignKey.Columns[0];
        AddColumnAction addColumnAction = addColumnActions
          .Where(p => p.TableName == foreignKey.TableName && p.Column.Name == columnName)
          .FirstOrDefault();
        if (addColumnAction != null)
        {
          var column = (SQLiteColumn)addColumnAction.Column;
          if (column.ForeignKey == null)
          {
            column.ForeignKey = foreignKey;
            this.Actions.Remove(addForeignKeyAction);
          }
        }
      }
    }

    private void MergeDropTableAndDropForeignKeyActions()
    {
      // Every DropForeignKeyAction on a table that a DropTableAction removes is deleted from the
      // list. The fetched list only tests whether there is any such action.
      foreach (DropTableAction dropTableAction in this.Actions
        .Where(p => p is DropTableAction)
        .ToList())
      {
        string tableName = dropTableAction.FullName;
        List<DropForeignKeyAction> dropForeignKeyActions = this.Actions
          .OfType<DropForeignKeyAction>()
          .Where(p => p.TableName == tableName)
          .ToList();
        if (dropForeignKeyActions.Count > 0)
          this.Actions.RemoveAll(p => p is DropForeignKeyAction && ((DropForeignKeyAction)p).TableName == tableName);
      }
    }

    protected override string QuoteSingleId(string unquotedObjectName)
    {
      return SQLiteEntityUtils.QuoteIfNeed(unquotedObjectName);
    }

    protected override string UnQuote(string quotedObjectName)
    {
      return SQLiteEntityUtils.UnQuote(quotedObjectName);
    }

    /// <summary>
    /// The constant generator shares this converter's storage, whose NonBinaryGuid flag decides how
    /// Guid values are written.
    /// </summary>
    protected override EntityConstantGenerator CreateConstantGenerator()
    {
      return new SQLiteEntityConstantGenerator(this.GetStorage());
    }

    protected override SqlDdlVendor CreateVendor()
    {
      return SQLiteVendor.Instance;
    }

    protected override DbObjectFactory CreateObjectFactory()
    {
      return SQLiteObjectFactory.Instance;
    }

    protected override DbActionFactory CreateActionFactory()
    {
      return SQLiteActionFactory.Instance;
    }

    protected override IdentifierLengthChecker CreateIdentifierLengthChecker()
    {
      return null; // no limit for object names
    }

    private SQLiteStorage GetStorage()
    {
      return (SQLiteStorage)this.Storage;
    }
  }
}
