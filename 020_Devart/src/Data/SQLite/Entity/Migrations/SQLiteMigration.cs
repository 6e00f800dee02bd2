/*
 * Turns EF migration operations into SQLite statement fragments by extending the shared statement
 * generator. The overrides fall into three groups. Some adjust single fragments: create table and
 * add column fragments, column definitions, default literals and identifier quoting. The SQLite
 * type-name, literal, option and factory objects are supplied to the base. After every fragment
 * exists, OnGenerationCompleted rewrites the inherited Statements list in place, merging or
 * removing fragments. That pass depends on all fragments already being present in Statements.
 */
namespace Devart.Data.SQLite.Entity.Migrations
{
  using System;
  using System.Collections.Generic;
  using System.Data.Entity.Migrations.Model;
  using System.Linq;

  using Devart.Common.Entity;
  using Devart.Common.Entity.Migrations;
  using Devart.Data.SQLite.Entity;
  using Devart.Data.SQLite.Entity.Configuration;

  using EdmPrimitiveTypeKind = System.Data.Entity.Core.Metadata.Edm.PrimitiveTypeKind;
  using PrimitiveTypeKind = Devart.Common.Entity.PrimitiveTypeKind;
  using Fragment = Devart.Common.Entity.Migrations.MigrationStatement2;
  using CreateTableFragment = Devart.Common.Entity.Migrations.CreateTableStatement;
  using AddColumnFragment = Devart.Common.Entity.Migrations.AddColumnStatement;
  using AlterColumnFragment = Devart.Common.Entity.Migrations.AlterColumnStatement;
  using RenameTableFragment = Devart.Common.Entity.Migrations.RenameTableStatement;
  using DropTableFragment = Devart.Common.Entity.Migrations.DropTableStatement;
  using DropIndexFragment = Devart.Common.Entity.Migrations.DropIndexStatement;
  using AddPrimaryKeyFragment = Devart.Common.Entity.Migrations.AddPrimaryKeyStatement;
  using DropPrimaryKeyFragment = Devart.Common.Entity.Migrations.DropPrimaryKeyStatement;
  using AddForeignKeyFragment = Devart.Common.Entity.Migrations.AddForeignKeyStatement;
  using Column = Devart.Common.Entity.ColumnDefinition;
  using ForeignKey = Devart.Common.Entity.ForeignKeyDefinition;

  /// <summary>
  /// Facilitates generation of SQL parts.
  /// </summary>
  internal partial class SQLiteMigration : MigrationStatementGenerator
  {
    internal SQLiteMigration(SQLiteEntityProvider provider, object schema, object target, object source, DateTime operationTime)
      : base(provider, schema, target, source, operationTime)
    { }

    /// <summary>
    /// The base keeps the provider as Manifest. This property casts it back, and the cast throws if
    /// Manifest holds any other type.
    /// </summary>
    private SQLiteEntityProvider Provider => (SQLiteEntityProvider)Manifest;

    /// <summary>
    /// Generates the fragment that allows to create a table.
    /// </summary>
    /// <param name="operation">The create table operation.</param>
    /// <returns>The generated fragment.</returns>
    protected override Fragment GenerateCreateTable(CreateTableOperation operation)
    {
      // This flag is worked out from the operation before the base builds the fragment, because it
      // is the base fragment that gets changed afterwards.
      bool isAutoincremented = false;

      // Only a single-column primary key can qualify. A composite key, or no key at all, leaves
      // the flag false.
      if (operation.PrimaryKey != null && operation.PrimaryKey.Columns.Count() == 1)
      {
        string columnName = operation.PrimaryKey.Columns.First();
        // First throws if no column in the operation carries the key's column name.
        var column = AsColumn(operation.Columns.First(c => c.Name == columnName));

        if (column.IsIdentity)
        {
          // For example, an identity Int32 "Id" as the sole key sets the flag, while an identity
          // Guid key or a non-identity Int64 key does not.
          if(column.Type == EdmPrimitiveTypeKind.Int16 ||
             column.Type == EdmPrimitiveTypeKind.Int32 ||
             column.Type == EdmPrimitiveTypeKind.Int64)
          {
            isAutoincremented = true;
          }
        }
      }

      CreateTableFragment tableFragment = (CreateTableFragment)base.GenerateCreateTable(operation);
      var sqliteTable = (SQLiteTable)tableFragment.Table;
      if (isAutoincremented)
      {
        // For an autoincremented integer key, the table-level primary key is dropped from the
        // fragment, so no separate table key constraint is generated for that column.
        sqliteTable.PrimaryKey = null;
      }

      // The table type and full-text tokenizer come from SQLite-specific configuration attached to
      // the operation and are copied onto the table fragment.
      SQLiteCreateTableConfiguration configuration = operation.GetSQLiteCreateTableConfiguration();
      sqliteTable.SetTableType(configuration.TableType);
      sqliteTable.SetFtsTokenizer(configuration.FtsTokenizer);

      // For any table type other than Normal, columns named "rowid" or named like the table itself
      // are removed. The comparison uses the normalized local name and ignores case. For example,
      // table "Docs" with columns Id, DOCS and Body keeps only Id and Body. The loop runs
      // backwards so that a removal does not shift the columns still to be checked.
      if (sqliteTable.GetTableType() != SQLiteTableType.Normal)
      {
        for (int i = sqliteTable.Columns.Count - 1; i >= 0; i--)
        {
          Column column = sqliteTable.Columns[i];
          string localName = NormalizeIdentifier(column.Name).ToLowerInvariant();
          if (localName == "rowid" || localName == sqliteTable.LocalName.ToLowerInvariant())
          {
            sqliteTable.Columns.Remove(column);
          }
        }
      }

      return tableFragment;
    }

    /// <summary>
    /// Generates the fragment that allows to add a column.
    /// </summary>
    /// <param name="operation">The add column operation.</param>
    /// <returns>The generated fragment.</returns>
    protected override Fragment GenerateAddColumn(AddColumnOperation operation)
    {
      // The collation from the add-column configuration is applied after the base has built the
      // fragment, so it replaces any collation the column already had.
      AddColumnFragment fragment = (AddColumnFragment)base.GenerateAddColumn(operation);
      SetColumnCollation((SQLiteColumn)fragment.Column, operation);

      return fragment;
    }

    private void SetColumnCollation(SQLiteColumn columnFragment, AddColumnOperation operation)
    {
      SQLiteAddColumnConfiguration configuration = operation.GetSQLiteAddColumnConfiguration();
      columnFragment.SetCollation(configuration.Collation);
      columnFragment.SetCustomCollationName(configuration.CustomCollationName);
    }

    protected override Column CreateColumnDefinition(ColumnModel c, bool isPrimaryKeyColumn, bool isAutoincremented, bool overrideNullability, bool overrideDefaultValue)
    {
      SQLiteColumn sqliteColumn = (SQLiteColumn)base.CreateColumnDefinition(c, isPrimaryKeyColumn, isAutoincremented, overrideNullability, overrideDefaultValue);

      // The configured default string collation applies only to string columns where neither
      // nullability nor the default value is overridden. A string column created with an override
      // keeps whatever the base set.
      if (!overrideNullability &&
          !overrideDefaultValue &&
          c.ClrType == typeof(System.String))
      {
        sqliteColumn.SetCollation(SQLiteEntityProviderConfig.Instance.DatabaseScript.Column.StringColumnCollation);
        sqliteColumn.SetCustomCollationName(SQLiteEntityProviderConfig.Instance.DatabaseScript.Column.StringColumnCustomCollationName);
      }

      return sqliteColumn;
    }

    protected override string FormatLiteral(Column columnFragment, PrimitiveTypeKind columnType, int maxLength, object defaultValue)
    {
      string defaultValueString = base.FormatLiteral(columnFragment, columnType, maxLength, defaultValue);
      // Date and time literals are wrapped in parentheses; a base literal X becomes "(X)".
      // SQLite's DEFAULT clause accepts any expression in that form, and all other types are
      // returned unchanged.
      switch (columnType)
      {
        case PrimitiveTypeKind.DateTime:
        case PrimitiveTypeKind.DateTimeOffset:
        case PrimitiveTypeKind.Time:
          return "(" + defaultValueString + ")";
      }

      return defaultValueString;
    }

    protected override string GetDefaultLiteral(Column columnFragment, PrimitiveTypeKind columnType, int maxLength)
    {
      // DateTime gets a fixed quoted minimum date as its default literal. Every other type falls
      // through to the base.
      if (columnType == PrimitiveTypeKind.DateTime)
      {
        return "'0001-01-01 00:00:00'";
      }

      return base.GetDefaultLiteral(columnFragment, columnType, maxLength);
    }

    protected override void OnGenerationCompleted()
    {
      // The three merges run only when script optimization is enabled. Column optimization always
      // runs, and it runs after them, so it sees the already-reduced list.
      if (MigrationConfig.Script.Optimization.Enabled)
      {
        MergeForeignKeysIntoCreateTable();
        MergeForeignKeysIntoAddColumn();
        RemoveIndexDropsOfDroppedTables();
      }

      OptimizeAddAlterDropColumns();
    }

    private void MergeForeignKeysIntoCreateTable()
    {
      // The list is copied with ToList because Statements is modified inside the loop. A fragment
      // whose Kind is CreateTable is assumed to be a CreateTableStatement, and the cast throws
      // otherwise.
      foreach(CreateTableFragment createTableFragment in Statements.Where(f => f.Kind == FragmentKind.CreateTable).ToList())
      {
        string tableName = createTableFragment.Table.Name;
        // Foreign keys are matched to the table by exact table name. Their definitions move into
        // the CREATE TABLE, and their separate fragments are deleted.
        List<AddForeignKeyFragment> foreignKeyFragments = Statements.OfType<AddForeignKeyFragment>().
            Where(f => f.ForeignKey.TableName == tableName).ToList();

        if(foreignKeyFragments.Count > 0)
        {
          if(createTableFragment.Table.ForeignKeys == null)
            createTableFragment.Table.ForeignKeys = new List<ForeignKey>(foreignKeyFragments.Count);

          createTableFragment.Table.ForeignKeys.AddRange(foreignKeyFragments.Select(f => f.ForeignKey));
          Statements.RemoveAll(f => foreignKeyFragments.Contains(f));
        }
      }
    }

    private void MergeForeignKeysIntoAddColumn()
    {
      // Only single-column foreign keys can be folded into an ADD COLUMN. If there are none, or
      // there are no add-column fragments, the method returns without changes.
      List<AddForeignKeyFragment> foreignKeyFragments = Statements.OfType<AddForeignKeyFragment>().Where(f => f.ForeignKey.Columns.Count == 1).ToList();
      if(foreignKeyFragments.Count == 0)
        return;

      List<AddColumnFragment> addColumnFragments = Statements.OfType<AddColumnFragment>().ToList();
      if(addColumnFragments.Count == 0)
        return;

      foreach(AddForeignKeyFragment foreignKeyFragment in foreignKeyFragments)
      {
        ForeignKey foreignKey = foreignKeyFragment.ForeignKey;
        string columnName = foreignKey.Columns[0];
        // The match needs the same table name and a column name equal to the key's only column. A
        // foreign key with no matching added column stays a separate statement.
        AddColumnFragment addColumnFragment = addColumnFragments.FirstOrDefault(f => f.TableName == foreignKey.TableName && f.Column.Name == columnName);
        if(addColumnFragment == null)
          continue;

        SQLiteColumn column = (SQLiteColumn)addColumnFragment.Column;
        // A column takes at most one foreign key. If a second key targets the same added column,
        // that key keeps its own fragment.
        if(column.GetForeignKey() == null)
        {
          column.SetForeignKey(foreignKey);
          Statements.Remove(foreignKeyFragment);
        }
      }
    }

    private void RemoveIndexDropsOfDroppedTables()
    {
      // Index drops on a table that is itself dropped are discarded, since dropping a table in
      // SQLite also drops its indexes. Matching is by exact table name, and the list is copied
      // because Statements changes inside the loop.
      foreach (DropTableFragment dropTableFragment in Statements.Where(f => f.Kind == FragmentKind.DropTable).ToList())
      {
        string tableName = dropTableFragment.Name;
        List<DropIndexFragment> dropIndexFragments = Statements.OfType<DropIndexFragment>().
          Where(f => f.TableName == tableName).ToList();

        if (dropIndexFragments.Count > 0)
          Statements.RemoveAll(f => dropIndexFragments.Contains(f));
      }
    }

    private bool TryTakeHistoryPrimaryKeyDrop(ref int index, ref string tableName)
    {
      // The history table name is chosen by UseSchema: the schema-qualified name when it is set,
      // the plain name otherwise. SingleOrDefault throws if more than one fragment matches.
      DropPrimaryKeyFragment fragment = Statements.OfType<DropPrimaryKeyFragment>().
        Where(f => (MigrationConfig.HistoryTable.UseSchema && f.TableName == MigrationHistoryNames.SchemaTableName ||
                    !MigrationConfig.HistoryTable.UseSchema && f.TableName == MigrationHistoryNames.TableName) &&
                   f.Name == MigrationHistoryNames.PrimaryKeyName).SingleOrDefault();
      if (fragment == null)
        return false;

      tableName = fragment.TableName;
      // The position is read before removal. The caller therefore gets the slot where the fragment
      // stood, and something else can be inserted there.
      index = Statements.IndexOf(fragment);
      Statements.Remove(fragment);
      return true;
    }

    private bool TryTakeHistoryTableRebuild(ref int index, ref string tableName)
    {
      // This match uses Contains on the table name instead of equality, so a table whose name only
      // includes the history table name also qualifies. SingleOrDefault throws on more than one
      // match.
      AlterColumnFragment columnFragment = Statements.OfType<AlterColumnFragment>().
        Where(f => f.Column.Name == MigrationHistoryNames.ContextKeyColumnName &&
                   (MigrationConfig.HistoryTable.UseSchema && f.TableName.Contains(MigrationHistoryNames.SchemaTableName) ||
                    !MigrationConfig.HistoryTable.UseSchema && f.TableName.Contains(MigrationHistoryNames.TableName))).SingleOrDefault();
      if (columnFragment == null)
        return false;

      tableName = columnFragment.TableName;
      RenameTableFragment tableFragment = Statements.OfType<RenameTableFragment>().
        Where(f => f.TableName == columnFragment.TableName).SingleOrDefault();
      AddPrimaryKeyFragment primaryKeyFragment = Statements.OfType<AddPrimaryKeyFragment>().
        Where(f => f.PrimaryKey.TableName == columnFragment.TableName).SingleOrDefault();
      // A matching alter must come with both a rename and an add-primary-key fragment for the same
      // table. If either is missing, the migration is rejected with an exception.
      if (tableFragment == null || primaryKeyFragment == null)
        throw new InvalidOperationException("Unexpected actions in migration.");

      // The index returned is the rename fragment's position, and both the rename and the
      // primary-key fragments are removed.
      index = Statements.IndexOf(tableFragment);
      Statements.Remove(tableFragment);
      Statements.Remove(primaryKeyFragment);
      return true;
    }

    private bool TryTakeHistoryColumnFragment(ref int index, ref string tableName)
    {
      // Same history-table name rule as the primary-key search, but here the fragment must alter
      // the ContextKey column of a table with exactly that name.
      AlterColumnFragment fragment = Statements.OfType<AlterColumnFragment>().
        Where(f => (MigrationConfig.HistoryTable.UseSchema && f.TableName == MigrationHistoryNames.SchemaTableName ||
                    !MigrationConfig.HistoryTable.UseSchema && f.TableName == MigrationHistoryNames.TableName) &&
                   f.Column.Name == MigrationHistoryNames.ContextKeyColumnName).SingleOrDefault();
      if (fragment == null)
        return false;

      tableName = fragment.TableName;
      index = Statements.IndexOf(fragment);
      Statements.Remove(fragment);
      return true;
    }

    protected override string QuoteIdentifier(string value)
    {
      return SQLiteNamingHelper.QuoteName(value);
    }

    /// <summary>
    /// This yields the table-local form of an identifier. GenerateCreateTable relies on it to
    /// compare column names against "rowid" and the table's local name.
    /// </summary>
    protected override string NormalizeIdentifier(string value)
    {
      return SQLiteNamingHelper.QuoteLocalName(value);
    }

    protected override TypeNameBuilder CreateTypeNameBuilder() => new SQLiteTypeNameBuilder(Provider);

    protected override LiteralFormatter CreateLiteralFormatter() => new SQLiteLiteralFormatter(Provider);

    protected override MigrationOptions CreateOptions() => SQLiteMigrationOptions.Instance;

    protected override DdlFactory CreateDdlFactory() => SQLiteDdlFactory.Instance;

    protected override StatementFactory CreateStatementFactory() => SQLiteStatementFactory.Instance;

    protected override HistoryRecorder CreateHistoryRecorder() => null;
  }
}
