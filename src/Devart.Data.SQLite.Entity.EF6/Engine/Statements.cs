// Own code: the migration statements part 020's MigrationStatementGenerator makes through a StatementFactory, each
// writing its SQL; a provider's factory hands out its own kinds where its server's DDL differs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Devart.Common.Entity.Migrations
{
    /// <summary>
    /// One value per statement class below, passed to the base constructor.
    /// </summary>
    internal enum FragmentKind
    {
        CreateTable, DropTable, RenameTable, AddColumn, AlterColumn, DropColumn, RenameColumn,
        CreateIndex, DropIndex, AddPrimaryKey, DropPrimaryKey, AddForeignKey, DropForeignKey, Sql
    }

    // The history rows a statement belongs to.
    internal class HistoryRecorder
    {
    }

    internal class HistoryContext : HistoryRecorder
    {
    }

    /// <summary>
    /// Base of every migration statement. Kind is fixed by the constructor, and HistoryContext
    /// stays null until SetHistoryContext is called.
    /// </summary>
    internal abstract class MigrationStatement2
    {
        protected MigrationStatement2(FragmentKind kind)
        {
            Kind = kind;
        }

        public FragmentKind Kind { get; private set; }
        public HistoryContext HistoryContext { get; private set; }
        public bool SuppressTransaction { get; protected set; }

        public void SetHistoryContext(HistoryContext context)
        {
            HistoryContext = context;
        }

        public abstract string ToSql();

        /// <summary>
        /// Joins names with ", ": ["A", "B"] gives "A, B". An empty list gives "", so the
        /// surrounding parentheses come out empty.
        /// </summary>
        protected static string List(IEnumerable<string> names)
        {
            return string.Join(", ", names);
        }
    }

    internal class CreateTableStatement : MigrationStatement2
    {
        public CreateTableStatement() : base(FragmentKind.CreateTable) { }

        public TableDefinition Table { get; private set; }

        public void Add(TableDefinition table)
        {
            Table = table;
        }

        /// <summary>
        /// Add must be called first; with Table still null this throws NullReferenceException.
        /// </summary>
        public override string ToSql()
        {
            var lines = Table.Columns.Select(c => c.ToSql()).ToList();
            // Table constraints come after all column definitions, as SQL requires. A key named
            // PK_T on Id adds "CONSTRAINT PK_T PRIMARY KEY (Id)"; a null name writes the bare
            // PRIMARY KEY clause.
            if (Table.PrimaryKey != null)
                lines.Add((Table.PrimaryKey.Name != null ? "CONSTRAINT " + Table.PrimaryKey.Name + " " : "") + "PRIMARY KEY (" + List(Table.PrimaryKey.Columns) + ")");
            if (Table.ForeignKeys != null)
                lines.AddRange(Table.ForeignKeys.Select(ForeignKeyClause));
            return "CREATE TABLE " + Table.Name + " (\n  " + string.Join(",\n  ", lines) + "\n)";
        }

        public static string ForeignKeyClause(ForeignKeyDefinition key)
        {
            return "FOREIGN KEY (" + List(key.Columns) + ") " + References(key);
        }

        public static string References(ForeignKeyDefinition key)
        {
            // Only Cascade writes an ON DELETE clause. Any other action writes none, which leaves
            // SQLite's default of NO ACTION.
            return "REFERENCES " + key.ReferenceTable + " (" + List(key.ReferenceColumns) + ")" + (key.OnDelete == ForeignKeyAction.Cascade ? " ON DELETE CASCADE" : "");
        }
    }

    /// <summary>
    /// Base of the statements that name an existing object. Their ToSql reads Name and TableName,
    /// which are filled through the capture interfaces.
    /// </summary>
    internal abstract class TargetStatement : MigrationStatement2, IDropTarget, INameCapture, IDefaultNameTarget
    {
        protected TargetStatement(FragmentKind kind) : base(kind) { }

        public string Name { get; private set; }
        public string TableName { get; private set; }
        public string LocalName { get; private set; }
        public bool IsDefault { get; private set; }

        public void SetObjectName(string name) { Name = name; }
        public void SetQuotedSchema(string schema) { }
        public void SetSchema(string schema) { }
        public void SetBaseName(string name) { LocalName = name; }
        public void SetTable(string table) { TableName = table; }
        public void SetDefault(bool isDefault) { IsDefault = isDefault; }
    }

    internal class DropTableStatement : TargetStatement
    {
        public DropTableStatement() : base(FragmentKind.DropTable) { }

        public override string ToSql()
        {
            return "DROP TABLE " + Name;
        }
    }

    internal class RenameTableStatement : MigrationStatement2, IRenameTarget
    {
        public RenameTableStatement() : base(FragmentKind.RenameTable) { }

        public string TableName { get; private set; }
        public string NewName { get; private set; }
        public void SetName(string name) { TableName = name; }
        public void SetNewName(string name) { NewName = name; }

        public override string ToSql()
        {
            return "ALTER TABLE " + TableName + " RENAME TO " + NewName;
        }
    }

    internal abstract class ColumnStatement : MigrationStatement2, ITableColumnTarget
    {
        protected ColumnStatement(FragmentKind kind) : base(kind) { }

        public string TableName { get; private set; }
        public ColumnDefinition Column { get; private set; }
        public void SetTable(string table) { TableName = table; }
        public void SetColumn(ColumnDefinition column) { Column = column; }
    }

    internal class AddColumnStatement : ColumnStatement
    {
        public AddColumnStatement() : base(FragmentKind.AddColumn) { }

        public override string ToSql()
        {
            return "ALTER TABLE " + TableName + " ADD COLUMN " + Column.ToSql();
        }
    }

    /// <summary>
    /// This kind, and the add and drop key kinds below, always throw from ToSql. SQLite's ALTER
    /// TABLE has no form for these changes, so supporting them takes a kind of its own from a
    /// provider's factory.
    /// </summary>
    internal class AlterColumnStatement : ColumnStatement
    {
        public AlterColumnStatement() : base(FragmentKind.AlterColumn) { }

        public override string ToSql()
        {
            throw new NotSupportedException(string.Format("SQLite does not support altering a column ({0}.{1}) without the table's target definition.", TableName, Column.Name));
        }
    }

    internal class DropColumnStatement : TargetStatement
    {
        public DropColumnStatement() : base(FragmentKind.DropColumn) { }

        public override string ToSql()
        {
            // Written with no version check. SQLite accepts DROP COLUMN only from 3.35 and RENAME
            // COLUMN only from 3.25, the thresholds SQLiteConnectionSettings reports.
            return "ALTER TABLE " + TableName + " DROP COLUMN " + Name;
        }
    }

    internal class RenameColumnStatement : MigrationStatement2, IRenameTarget
    {
        public RenameColumnStatement() : base(FragmentKind.RenameColumn) { }

        public string TableName { get; private set; }
        public string Name { get; private set; }
        public string NewName { get; private set; }
        public void SetTable(string table) { TableName = table; }
        public void SetName(string name) { Name = name; }
        public void SetNewName(string name) { NewName = name; }

        public override string ToSql()
        {
            return "ALTER TABLE " + TableName + " RENAME COLUMN " + Name + " TO " + NewName;
        }
    }

    internal class CreateIndexStatement : MigrationStatement2
    {
        public CreateIndexStatement() : base(FragmentKind.CreateIndex) { }

        public IndexDefinition Index { get; private set; }

        public void AddItemDef(IndexDefinition index)
        {
            Index = index;
        }

        public override string ToSql()
        {
            return "CREATE " + (Index.IsUnique ? "UNIQUE " : "") + "INDEX " + Index.Name + " ON " + Index.TableName + " (" + List(Index.Columns) + ")";
        }
    }

    internal class DropIndexStatement : TargetStatement
    {
        public DropIndexStatement() : base(FragmentKind.DropIndex) { }

        public List<string> Columns { get; private set; }
        public void SetColumns(List<string> columns) { Columns = columns; }

        /// <summary>
        /// SQLite index names are unique per database, so only Name is needed here. Columns is
        /// carried along but never written.
        /// </summary>
        public override string ToSql()
        {
            return "DROP INDEX " + Name;
        }
    }

    internal class AddPrimaryKeyStatement : MigrationStatement2
    {
        public AddPrimaryKeyStatement() : base(FragmentKind.AddPrimaryKey) { }

        public PrimaryKeyDefinition PrimaryKey { get; private set; }

        public void AddItemDef(PrimaryKeyDefinition key)
        {
            PrimaryKey = key;
        }

        public override string ToSql()
        {
            throw new NotSupportedException("SQLite does not support adding a constraint to an existing table without the table's target definition.");
        }
    }

    internal class DropPrimaryKeyStatement : TargetStatement
    {
        public DropPrimaryKeyStatement() : base(FragmentKind.DropPrimaryKey) { }

        public override string ToSql()
        {
            throw new NotSupportedException("SQLite does not support dropping a constraint without the table's target definition.");
        }
    }

    internal class AddForeignKeyStatement : MigrationStatement2
    {
        public AddForeignKeyStatement() : base(FragmentKind.AddForeignKey) { }

        public ForeignKeyDefinition ForeignKey { get; private set; }

        public void AddItemDef(ForeignKeyDefinition key)
        {
            ForeignKey = key;
        }

        public override string ToSql()
        {
            throw new NotSupportedException("SQLite does not support adding a constraint to an existing table without the table's target definition.");
        }
    }

    internal class DropForeignKeyStatement : TargetStatement
    {
        public DropForeignKeyStatement() : base(FragmentKind.DropForeignKey) { }

        public List<string> Columns { get; private set; }
        public void SetColumns(List<string> columns) { Columns = columns; }

        public override string ToSql()
        {
            throw new NotSupportedException("SQLite does not support dropping a constraint without the table's target definition.");
        }
    }

    /// <summary>
    /// The only statement kind in these files that sets SuppressTransaction. ToSql returns the text
    /// unchanged, or null if SetSql was never called.
    /// </summary>
    internal class SqlStatement : MigrationStatement2
    {
        private string sql;

        public SqlStatement() : base(FragmentKind.Sql) { }

        public void SetSql(string value) { sql = value; }
        public void SetSuppressTransaction(bool value) { SuppressTransaction = value; }

        public override string ToSql()
        {
            return sql;
        }
    }

    /// <summary>
    /// Every call returns a new statement. No member is abstract: a provider subclasses this and
    /// overrides only the kinds whose SQL differs, as SQLiteStatementFactory does for CreateTable.
    /// </summary>
    internal abstract class StatementFactory
    {
        public virtual CreateTableStatement GetCreateTable() { return new CreateTableStatement(); }
        public virtual DropTableStatement GetDropTable() { return new DropTableStatement(); }
        public virtual RenameTableStatement GetRenameTable() { return new RenameTableStatement(); }
        public virtual AddColumnStatement GetAddColumn() { return new AddColumnStatement(); }
        public virtual AlterColumnStatement GetAlterColumn() { return new AlterColumnStatement(); }
        public virtual DropColumnStatement GetDropColumn() { return new DropColumnStatement(); }
        public virtual RenameColumnStatement GetRenameColumn() { return new RenameColumnStatement(); }
        public virtual CreateIndexStatement GetCreateIndex() { return new CreateIndexStatement(); }
        public virtual DropIndexStatement GetDropIndex() { return new DropIndexStatement(); }
        public virtual AddPrimaryKeyStatement GetAddPrimaryKey() { return new AddPrimaryKeyStatement(); }
        public virtual DropPrimaryKeyStatement GetDropPrimaryKey() { return new DropPrimaryKeyStatement(); }
        public virtual AddForeignKeyStatement GetAddForeignKey() { return new AddForeignKeyStatement(); }
        public virtual DropForeignKeyStatement GetDropForeignKey() { return new DropForeignKeyStatement(); }
        public virtual SqlStatement GetSql() { return new SqlStatement(); }
    }
}
