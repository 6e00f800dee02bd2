/*
 * Writes SQLite DDL for migration actions by overriding the shared generator. Altering columns,
 * moving tables, renaming indexes, schemas, and adding or dropping primary or foreign key
 * constraints all throw NotSupportedException. Column rename and drop are first checked against
 * the storage's SQLite version. Foreign keys appear only inside table and column definitions, and
 * FTS tables get their own CREATE VIRTUAL TABLE statement.
 */
using System;
using System.Collections.Generic;
using Devart.Common;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteEntityDdlGenerator : EntityDdlGenerator
  {
    private Dictionary<string, int> schemaNames = new Dictionary<string, int>();

    internal SQLiteEntityDdlGenerator(SQLiteStorage storage)
      : base(storage)
    {
    }

    #region Visit

    /// <summary>
    /// A NOT NULL column without a default is rejected before any SQL is written, because SQLite
    /// cannot add such a column. A nullable column, or one with any default, passes to the base.
    /// </summary>
    public override void Visit(AddColumnAction action)
    {
      if (!action.Column.IsNullable && action.Column.DefaultValue == null)
        throw new NotSupportedException($"Cannot add column to '{ action.TableName }' for column '{ action.Column.FullName }' because SQLite does not support NOT NULL columns without default values.");

      base.Visit(action);
    }

    public override void Visit(AlterColumnAction action)
    {
      throw new NotSupportedException($"Cannot alter column '{action.Column.FullName}' of table '{action.TableName}'.\r\nSQLite does not support altering metadata." +
        "\r\nHint: Try disabling schema transactions.");
    }

    /// <summary>
    /// Renaming needs the 3.25 flag and dropping the 3.35 flag on the storage. On older versions
    /// the action throws before the base writes anything.
    /// </summary>
    public override void Visit(RenameColumnAction action)
    {
      SQLiteStorage storage = this.GetSQLiteStorage();
      if (!storage.Is_3_25_OrHigher)
        throw new NotSupportedException($"Cannot rename column '{action.OldName}' of table '{action.TableName}' because SQLite version { storage.NormalizedDetailedVersion } " +
          $"does not support column renaming. It is available since SQLite 3.25.0. Current version is {storage.NormalizedDetailedVersion}.\r\nHint: Try upgrading SQLite instance to this or later version.");

      base.Visit(action);
    }

    public override void Visit(DropColumnAction action)
    {
      var storage = this.GetSQLiteStorage();
      if (!storage.Is_3_35_OrHigher)
        throw new NotSupportedException($"Cannot drop column for SQLite version { storage.NormalizedDetailedVersion } " +
          $"because DROP COLUMN is supported since SQLite 3.35. " +
          $"'{action.TableName}' for column '{action.FullName}'.\r\nHint: Try upgrading SQLite instance to this or later version.");

      base.Visit(action);
    }

    #endregion

    #region DDL Generation

    /// <summary>
    /// These keywords go to the base for column add and drop statements. The alter keyword throws,
    /// matching Visit(AlterColumnAction).
    /// </summary>
    protected override string GetAddColumnString()
    {
      return "ADD";
    }

    protected override string GetAlterColumnString()
    {
      throw new NotSupportedException();
    }

    protected override string GetDropColumnString()
    {
      return "DROP";
    }

    /// <summary>
    /// After the base definition, a custom collation name takes precedence over the Collation enum,
    /// which is written as its member name in upper case; None writes nothing. A key attached by
    /// the converter's add-column merge is then appended in column form, such as REFERENCES
    /// Parent(Id) ON DELETE followed by the text from GetDeleteAction.
    /// </summary>
    protected override void WriteColumnDefinition(DbColumn column)
    {
      base.WriteColumnDefinition(column);
      SQLiteColumn sqliteColumn = (SQLiteColumn)column;

      if (!String.IsNullOrEmpty(sqliteColumn.CustomCollationName))
      {
        this.CommandBuilder.Append(" COLLATE ");
        this.CommandBuilder.Append(sqliteColumn.CustomCollationName);
      }
      else if (sqliteColumn.Collation != SQLiteCollation.None)
      {
        this.CommandBuilder.Append(" COLLATE ");
        this.CommandBuilder.Append(sqliteColumn.Collation.ToString().ToUpperInvariant());
      }

      if (sqliteColumn.ForeignKey != null)
        this.WriteForeignKey(sqliteColumn.ForeignKey);
    }

    /// <summary>
    /// Ordinary tables go to the base. Any other table type is written by AppendCreateTableString,
    /// which must end the statement with PushCommand itself because the base is skipped.
    /// </summary>
    public override void Visit(CreateTableAction action)
    {
      SQLiteTable table = (SQLiteTable)action.Table;
      if (table.TableType == SQLiteTableType.None)
      {
        base.Visit(action);
        return;
      }
      this.AppendCreateTableString(table);
    }

    /// <summary>
    /// Only column names are listed, without types or constraints, and a tokenizer other than None
    /// follows as a tokenize option. For example, an Fts4 table Docs with Title, Body and the
    /// Porter tokenizer yields CREATE VIRTUAL TABLE Docs USING fts4(Title, Body, tokenize=porter).
    /// Other table types or tokenizers throw InvalidOperationException.
    /// </summary>
    private void AppendCreateTableString(SQLiteTable table)
    {
      this.CommandBuilder.Append("CREATE VIRTUAL TABLE ");
      this.CommandBuilder.Append(table.FullName);
      this.CommandBuilder.Append(" USING ");

      switch (table.TableType)
      {
        case SQLiteTableType.Fts3:
          this.CommandBuilder.Append("fts3");
          break;
        case SQLiteTableType.Fts4:
          this.CommandBuilder.Append("fts4");
          break;
        default:
          throw new InvalidOperationException();
      }

      this.CommandBuilder.Append("(");
      for (int i = 0; i < table.Columns.Count; i++)
      {
        DbColumn column = table.Columns[i];
        this.CommandBuilder.Append(column.FullName);
        if (i < (table.Columns.Count - 1))
          this.CommandBuilder.Append(", ");
      }
      if (table.FtsTokenizer != SQLiteFtsTokenizer.None)
      {
        this.CommandBuilder.Append(", tokenize=");
        switch (table.FtsTokenizer)
        {
          case SQLiteFtsTokenizer.Simple:
            this.CommandBuilder.Append("simple");
            break;
          case SQLiteFtsTokenizer.Porter:
            this.CommandBuilder.Append("porter");
            break;
          default:
            throw new InvalidOperationException();
        }
      }
      this.CommandBuilder.Append(")");
      this.PushCommand();
    }

    public override void Visit(MoveTableAction action)
    {
      throw new NotSupportedException($"SQLite does not support moving table '{action.TableName}' to other schema.");
    }

    protected override string GetCreateTableString()
    {
      return "CREATE TABLE";
    }

    protected override string GetDropTableString(DropTableAction action)
    {
      return "DROP TABLE";
    }

    public override void Visit(AddPrimaryKeyAction action)
    {
      throw new NotSupportedException("SQLite does not support adding a constraint.");
    }

    public override void Visit(DropPrimaryKeyAction action)
    {
      throw new NotSupportedException("SQLite does not support dropping a constraint.");
    }

    /// <summary>
    /// Stand-alone key changes throw here. The migration converter therefore folds key additions
    /// into table and column definitions and removes key drops for dropped tables.
    /// </summary>
    public override void Visit(AddForeignKeyAction action)
    {
      throw new NotSupportedException("SQLite does not support adding a constraint.");
    }

    public override void Visit(DropForeignKeyAction action)
    {
      throw new NotSupportedException("SQLite does not support dropping a constraint.");
    }

    /// <summary>
    /// The table-level form writes FOREIGN KEY (columns), then the same REFERENCES ... ON DELETE
    /// clause as the column form. The inlineConstraint flag does not change the output.
    /// </summary>
    protected override void WriteForeignKey(DbForeignKey foreignKey, bool inlineConstraint)
    {
      this.CommandBuilder.Append(" FOREIGN KEY (");
      this.CommandBuilder.Append(GetColumnList(foreignKey.Columns));
      this.CommandBuilder.Append(")");
      this.WriteForeignKey(foreignKey);
    }

    private void WriteForeignKey(DbForeignKey foreignKey)
    {
      this.CommandBuilder.Append(" REFERENCES ");
      this.CommandBuilder.Append(foreignKey.ReferencedTableName);
      this.CommandBuilder.Append("(");
      this.CommandBuilder.Append(GetColumnList(foreignKey.ReferencedColumns));
      this.CommandBuilder.Append(")");
      this.CommandBuilder.Append(" ON DELETE ");
      this.CommandBuilder.Append(GetDeleteAction(foreignKey.OnDeleteAction));
    }

    /// <summary>
    /// With ErrorIgnoring set, the statement becomes DROP INDEX IF EXISTS name, so a missing index
    /// raises no error.
    /// </summary>
    protected override void WriteDropIndex(DropIndexAction action)
    {
      this.CommandBuilder.Append("DROP INDEX ");
      if (action.ErrorIgnoring)
        this.CommandBuilder.Append("IF EXISTS ");
      this.CommandBuilder.Append(action.FullName);
    }

    protected override void WriteRenameIndex(RenameIndexAction action)
    {
      throw new NotSupportedException("SQLite does not support renaming an index.");
    }

    #endregion

    #region Helpers

    protected override string GetCreateSchemaString()
    {
      throw new NotSupportedException();
    }

    protected override string GetDropSchemaString()
    {
      throw new NotSupportedException();
    }

    protected override DdlScript CreateDdlScript()
    {
      return new SQLiteDdlScript(this.GetSQLiteStorage());
    }
    #endregion
    #region Helpers

    private SQLiteStorage GetSQLiteStorage()
    {
      return (SQLiteStorage)this.storage;
    }
    #endregion
  }
}
