/*
 * Turns migration operations into SQLite DDL and rejects with NotSupportedException those that
 * SQLite cannot run here. These are altering columns, moving tables, adding or dropping foreign
 * keys and check constraints, renaming indexes, and adding a NOT NULL column without a default.
 * Column rename and column drop depend on server capability flags in the connection settings.
 * Tables with a non-default SQLiteVirtualTable type are written as CREATE VIRTUAL TABLE ... USING
 * fts3 or fts4. Foreign keys are written inline, either in the create statement or after a
 * column's collation.
 */
using System;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{

  #region SQLiteMigrationSqlGenerator

  internal class SQLiteMigrationSqlGenerator : MigrationSqlGenerator
  {
    /// <summary>
    /// Appended to the NotSupportedException text thrown by AlterColumn.
    /// </summary>
    private const string EFCoreRequiredMessage = " Entity Framework Core 3 or higher is required to run this Code-First Migration operation correctly.";
    private const string AddConstraintNotSupportedMessage = "SQLite does not support adding a constraint. Entity Framework Core 3 or higher is required to run this Code-First Migration operation correctly.";
    private const string DropConstraintNotSupportedMessage = "SQLite does not support dropping a constraint. Entity Framework Core 3 or higher is required to run this Code-First Migration operation correctly.";

    internal SQLiteMigrationSqlGenerator(SQLiteConnectionSettings settings)
      : base(settings)
    {
    }

    public override void AddColumn(AddColumnOperation column)
    {
      // SQLite's ALTER TABLE ADD COLUMN rejects a NOT NULL column whose default is NULL, so the
      // error is raised before any SQL is written.
      if (!column.Column.IsNullable && column.Column.DefaultValue == null)
        throw new System.NotSupportedException(string.Format("SQLite does not support adding a NOT NULL column ({0}.{1}) with the default value NULL.", column.TableName, column.Column.Name));

      base.AddColumn(column);
    }

    public override void AlterColumn(AlterColumnOperation inlineColumn)
    {
      throw new System.NotSupportedException(string.Format("SQLite does not support altering a column ({0}.{1}).", inlineColumn.TableName, inlineColumn.Column.Name) + EFCoreRequiredMessage);
    }

    public override void RenameColumn(RenameColumnOperation renameColumn)
    {
      // SupportsRenameColumn comes from the connection settings; when it is false, the message
      // includes the server version.
      if (!Settings.SupportsRenameColumn)
        throw new System.NotSupportedException(string.Format("SQLite {0} does not support renaming a column ({2}.{3}).", Settings.ServerVersion, renameColumn.CurrentColumnName, renameColumn.TableName, Settings.ServerVersion) + " SQLite 3.25 or higher is required to run this DDL statement correctly.");
      base.RenameColumn(renameColumn);
    }

    public override void DropColumn(DropColumnOperation dropColumn)
    {
      // SupportsDropColumn comes from the connection settings; when it is false, nothing is
      // written and the message includes the server version.
      if (!Settings.SupportsDropColumn)
        throw new System.NotSupportedException(string.Format("SQLite {0} does not support dropping a column ({1}.{2}).", Settings.ServerVersion, dropColumn.TableName, dropColumn.ColumnName) + " SQLite 3.35 or higher is required to run this  DDL statement correctly.");
      base.DropColumn(dropColumn);
    }

    protected override string AddKeyword { get { return "ADD "; } }
    /// <summary>
    /// Reading this keyword throws NotSupportedException, so any base path that uses it fails for
    /// SQLite.
    /// </summary>
    protected override string CreateKeyword { get { throw new System.NotSupportedException(); } }
    protected override string DropKeyword { get { return "DROP "; } }

    /// <summary>
    /// Writes the base attributes first. A non-empty custom collation name wins over the enum, and
    /// the enum is written in upper case only when it is not its default value. For example, a
    /// custom name MyColl gives " COLLATE MyColl" whatever the enum holds.
    /// </summary>
    protected override void AppendColumnAttributes(ColumnDefinition column)
    {
      base.AppendColumnAttributes(column);

      SQLiteColumnDefinition sqliteColumn = (SQLiteColumnDefinition)column;
      if (!String.IsNullOrEmpty(sqliteColumn.CollationName))
      {
        base.Builder.Append(" COLLATE ");
        base.Builder.Append(sqliteColumn.CollationName);
      }
      else if (sqliteColumn.Collation != default(SQLiteCollation))
      {
        base.Builder.Append(" COLLATE ");
        base.Builder.Append(sqliteColumn.Collation.ToString().ToUpperInvariant());
      }

      if (sqliteColumn.ReferenceConstraint != null)
        AppendReferences(sqliteColumn.ReferenceConstraint);
    }

    public override void CreateTable(CreateTableOperation table)
    {
      // The cast holds because SQLiteDdlFactory creates every table as an SQLiteVirtualTable.
      SQLiteVirtualTable sqliteTable = (SQLiteVirtualTable)table.Table;

      // A default table type marks an ordinary table, which the base generator writes.
      if (sqliteTable.TableType == default(SQLiteTableType))
      {
        base.CreateTable(table);
        return;
      }

      CreateVirtualTable(sqliteTable);
    }

    /// <summary>
    /// Writes column names only, with no types or constraints, plus an optional tokenize option.
    /// For example, an Fts4 table Docs with columns Title and Body and the Porter tokenizer gives
    /// CREATE VIRTUAL TABLE Docs USING fts4(Title, Body, tokenize=porter).
    /// </summary>
    private void CreateVirtualTable(SQLiteVirtualTable sqliteTable)
    {
      base.Builder.Append("CREATE VIRTUAL TABLE ");
      base.Builder.Append(sqliteTable.FullName);
      base.Builder.Append(" USING ");

      switch (sqliteTable.TableType)
      {
        case SQLiteTableType.Fts3:
          base.Builder.Append("fts3");
          break;
        case SQLiteTableType.Fts4:
          base.Builder.Append("fts4");
          break;
        default:
          // Any other non-default table type has no SQL form here.
          throw new InvalidOperationException();
      }

      base.Builder.Append("(");
      for (int i = 0; i < sqliteTable.Columns.Count; i++)
      {
        ColumnDefinition column = sqliteTable.Columns[i];
        base.Builder.Append(column.Name);
        if (i < sqliteTable.Columns.Count - 1)
          base.Builder.Append(", ");
      }
      // A default tokenizer writes no tokenize option.
      if (sqliteTable.Tokenizer != default(SQLiteFtsTokenizer))
      {
        base.Builder.Append(", tokenize=");
        switch (sqliteTable.Tokenizer)
        {
          case SQLiteFtsTokenizer.Simple:
            base.Builder.Append("simple");
            break;
          case SQLiteFtsTokenizer.Porter:
            base.Builder.Append("porter");
            break;
          default:
            throw new InvalidOperationException();
        }
      }
      base.Builder.Append(")");
      base.EndCommand();
    }

    public override void MoveTable(MoveTableOperation moveTable)
    {
      throw new System.NotSupportedException(string.Format("SQLite does not support moving a table ({0}) between databases.", moveTable.Source));
    }

    /// <summary>
    /// Creating and dropping tables tolerate an existing or a missing table.
    /// </summary>
    protected override string CreateTableKeyword { get { return "CREATE TABLE IF NOT EXISTS"; } }

    protected override string DropTableKeyword(DropTableOperation table)
    {
      return "DROP TABLE IF EXISTS";
    }

    public override void AddForeignKey(AddForeignKeyOperation foreignKey)
    {
      throw new System.NotSupportedException(AddConstraintNotSupportedMessage);
    }


    public override void DropForeignKey(DropForeignKeyOperation foreignKey)
    {
      throw new System.NotSupportedException(DropConstraintNotSupportedMessage);
    }

    public override void CreateCheckConstraint(AddCheckConstraintOperation check)
    {
      throw new System.NotSupportedException(AddConstraintNotSupportedMessage);
    }

    public override void DropCheckConstraint(DropCheckConstraintOperation check)
    {
      throw new System.NotSupportedException(DropConstraintNotSupportedMessage);
    }

    /// <summary>
    /// Writes an unnamed FOREIGN KEY (columns) clause, followed by the shared REFERENCES text.
    /// </summary>
    protected override void WriteForeignKey(ForeignKey foreignKey, bool addName)
    {
      base.Builder.Append("FOREIGN KEY (");
      base.Builder.Append(GetPropertyListString(foreignKey.Columns));
      base.Builder.Append(")");

      AppendReferences(foreignKey);
    }

    /// <summary>
    /// Produces REFERENCES table (columns) ON DELETE action. No ON UPDATE part is written.
    /// </summary>
    private void AppendReferences(ForeignKey foreignKey)
    {
      base.Builder.Append(" REFERENCES ");
      base.Builder.Append(foreignKey.PrimaryTable);
      base.Builder.Append(" (");
      base.Builder.Append(GetPropertyListString(foreignKey.PrimaryKeyColumns));
      base.Builder.Append(")");

      base.Builder.Append(" ON DELETE ");
      base.Builder.Append(GetFKActionString(foreignKey.ActionDelete));
    }

    protected override void DropIndexSql(DropIndexOperation index)
    {
      base.Builder.Append("DROP INDEX ");
      // IF EXISTS is added only when the operation asks for it.
      if (index.IsDropIfExists)
        base.Builder.Append("IF EXISTS ");
      base.Builder.Append(index.Name);
    }

    protected override void RenameTableIndexSql(RenameIndexOperation renameIndex)
    {
      throw new NotSupportedException("Index renaming is not supported by SQLite. If you need to run this Code-First Migrations with SQLite, rewrite it so that there was deleting and creating of the necessary index instead of index renaming.");
    }

    protected override ProviderInformation CreateIndexGenerator()
    {
      return new SQLiteProviderInformation(this.Settings);
    }

    /// <summary>
    /// Casts the base connectionSettings field; this supplies the server version and the rename and
    /// drop capability flags.
    /// </summary>
    private SQLiteConnectionSettings Settings
    {
      get { return (SQLiteConnectionSettings)connectionSettings; }
    }
  }
  #endregion
}
