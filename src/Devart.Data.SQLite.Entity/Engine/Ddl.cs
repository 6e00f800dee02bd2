// Own code: the DDL model and writer part 016's SQLiteMigrationSqlGenerator, SQLiteDdlFactory,
// SQLiteVirtualTable, SQLiteColumnDefinition and SQLiteProviderInformation extend: table and column definitions
// made by a provider's DdlFactory, the schema operations, and MigrationSqlGenerator that writes one SQL command per
// operation (EndCommand closes a command).
using System;
using System.Collections.Generic;
using System.Text;

namespace Devart.Common.Entity
{
    internal enum ForeignKeyAction
    {
        NoAction,
        Restrict,
        Cascade,
        SetNull
    }

    internal class ColumnDefinition
    {
        public string Name { get; set; }
        public string DataType { get; set; }
        /// <summary>
        /// Columns are nullable unless set otherwise. NOT NULL is written only when this is false.
        /// </summary>
        public bool IsNullable { get; set; } = true;
        public string DefaultValue { get; set; }
        // The column is the table's rowid, numbered by the server (INTEGER PRIMARY KEY AUTOINCREMENT).
        public bool IsIdentity { get; set; }
    }

    internal class TableDefinition
    {
        public string FullName { get; set; }
        public List<ColumnDefinition> Columns { get; } = new List<ColumnDefinition>();
        public List<string> PrimaryKeyColumns { get; } = new List<string>();
        public List<ForeignKey> ForeignKeys { get; } = new List<ForeignKey>();
    }

    internal class ForeignKey
    {
        public string Name { get; set; }
        public List<string> Columns { get; } = new List<string>();
        public string PrimaryTable { get; set; }
        public List<string> PrimaryKeyColumns { get; } = new List<string>();
        public ForeignKeyAction ActionDelete { get; set; }
    }

    internal abstract class DdlFactory
    {
        internal abstract TableDefinition CreateTableDefinition();

        internal abstract ColumnDefinition CreateColumnDefinition();
    }

    internal class CreateTableOperation
    {
        public CreateTableOperation(TableDefinition table) { Table = table; }
        public TableDefinition Table { get; private set; }
    }

    internal class DropTableOperation
    {
        public string FullTableName { get; set; }
    }

    internal class MoveTableOperation
    {
        public string Source { get; set; }
    }

    internal class AddColumnOperation
    {
        public string TableName { get; set; }
        public ColumnDefinition Column { get; set; }
    }

    internal class AlterColumnOperation : AddColumnOperation
    {
    }

    internal class RenameColumnOperation
    {
        public string TableName { get; set; }
        public string CurrentColumnName { get; set; }
        public string NewColumnName { get; set; }
    }

    internal class DropColumnOperation
    {
        public string TableName { get; set; }
        public string ColumnName { get; set; }
    }

    internal class AddForeignKeyOperation
    {
        public string TableName { get; set; }
        public ForeignKey ForeignKey { get; set; }
    }

    internal class DropForeignKeyOperation
    {
        public string TableName { get; set; }
        public string Name { get; set; }
    }

    internal class AddCheckConstraintOperation
    {
        public string TableName { get; set; }
        public string Name { get; set; }
        public string Condition { get; set; }
    }

    internal class DropCheckConstraintOperation
    {
        public string TableName { get; set; }
        public string Name { get; set; }
    }

    internal class DropIndexOperation
    {
        public string Name { get; set; }
        public bool IsDropIfExists { get; set; }
    }

    internal class RenameIndexOperation
    {
        public string Name { get; set; }
        public string NewName { get; set; }
    }

    // The provider's name and version.
    internal abstract class ProviderInformation
    {
        protected ProviderInformation(ConnectionSettings settings)
        {
        }

        protected abstract string ProviderName { get; }

        protected abstract string ProviderVersion { get; }
    }

    /// <summary>
    /// Every public operation appends to Builder and then calls EndCommand once, so Commands gets
    /// one SQL string per operation, in call order. Builder is shared, so text left in it without
    /// an EndCommand becomes the start of the next command.
    /// </summary>
    internal abstract class MigrationSqlGenerator
    {
        protected readonly ConnectionSettings connectionSettings;
        private readonly List<string> commands = new List<string>();

        protected MigrationSqlGenerator(ConnectionSettings settings)
        {
            connectionSettings = settings;
            Builder = new StringBuilder();
        }

        protected StringBuilder Builder { get; private set; }

        public List<string> Commands
        {
            get { return commands; }
        }

        /// <summary>
        /// Takes the built text as one command and empties Builder for the next one. No terminating
        /// semicolon is added.
        /// </summary>
        protected void EndCommand()
        {
            commands.Add(Builder.ToString());
            Builder.Clear();
        }

        /// <summary>
        /// AddKeyword and DropKeyword are written directly before "COLUMN ", "CONSTRAINT " or a
        /// foreign key clause, so each must end with its own space or be empty.
        /// </summary>
        protected abstract string AddKeyword { get; }
        protected abstract string CreateKeyword { get; }
        protected abstract string DropKeyword { get; }
        protected virtual string CreateTableKeyword { get { return "CREATE TABLE"; } }

        protected virtual string DropTableKeyword(DropTableOperation table)
        {
            return "DROP TABLE";
        }

        protected abstract ProviderInformation CreateIndexGenerator();

        /// <summary>
        /// Writes one CREATE TABLE command. For example, an identity column Id INTEGER and a
        /// non-nullable Name TEXT, with no key list, give the lines "CREATE TABLE T (", "  Id
        /// INTEGER PRIMARY KEY AUTOINCREMENT,", "  Name TEXT NOT NULL" and ")".
        /// </summary>
        public virtual void CreateTable(CreateTableOperation table)
        {
            TableDefinition definition = table.Table;
            Builder.Append(CreateTableKeyword).Append(' ').Append(definition.FullName).Append(" (");
            for (int i = 0; i < definition.Columns.Count; i++)
            {
                // The first column opens the list without a comma, and every later clause begins
                // with one, so the table is expected to have at least one column.
                Builder.Append(i == 0 ? "\n  " : ",\n  ");
                AppendColumn(definition.Columns[i]);
            }
            // The table-level PRIMARY KEY clause is written only when key columns are listed.
            if (definition.PrimaryKeyColumns.Count > 0)
                Builder.Append(",\n  PRIMARY KEY (").Append(GetPropertyListString(definition.PrimaryKeyColumns)).Append(')');
            foreach (ForeignKey key in definition.ForeignKeys)
            {
                Builder.Append(",\n  ");
                WriteForeignKey(key, true);
            }
            Builder.Append("\n)");
            EndCommand();
        }

        public virtual void DropTable(DropTableOperation table)
        {
            Builder.Append(DropTableKeyword(table)).Append(' ').Append(table.FullTableName);
            EndCommand();
        }

        public virtual void MoveTable(MoveTableOperation moveTable)
        {
            // Always throws here, so only an override can carry out this operation.
            throw new NotSupportedException();
        }

        public virtual void AddColumn(AddColumnOperation column)
        {
            // With AddKeyword "ADD " this gives "ALTER TABLE T ADD COLUMN C TEXT".
            Builder.Append("ALTER TABLE ").Append(column.TableName).Append(' ').Append(AddKeyword).Append("COLUMN ");
            AppendColumn(column.Column);
            EndCommand();
        }

        public virtual void AlterColumn(AlterColumnOperation column)
        {
            Builder.Append("ALTER TABLE ").Append(column.TableName).Append(" ALTER COLUMN ");
            AppendColumn(column.Column);
            EndCommand();
        }

        public virtual void RenameColumn(RenameColumnOperation renameColumn)
        {
            Builder.Append("ALTER TABLE ").Append(renameColumn.TableName).Append(" RENAME COLUMN ").Append(renameColumn.CurrentColumnName).Append(" TO ").Append(renameColumn.NewColumnName);
            EndCommand();
        }

        public virtual void DropColumn(DropColumnOperation dropColumn)
        {
            Builder.Append("ALTER TABLE ").Append(dropColumn.TableName).Append(' ').Append(DropKeyword).Append("COLUMN ").Append(dropColumn.ColumnName);
            EndCommand();
        }

        public virtual void AddForeignKey(AddForeignKeyOperation foreignKey)
        {
            Builder.Append("ALTER TABLE ").Append(foreignKey.TableName).Append(' ').Append(AddKeyword);
            WriteForeignKey(foreignKey.ForeignKey, true);
            EndCommand();
        }

        public virtual void DropForeignKey(DropForeignKeyOperation foreignKey)
        {
            Builder.Append("ALTER TABLE ").Append(foreignKey.TableName).Append(' ').Append(DropKeyword).Append("CONSTRAINT ").Append(foreignKey.Name);
            EndCommand();
        }

        public virtual void CreateCheckConstraint(AddCheckConstraintOperation check)
        {
            Builder.Append("ALTER TABLE ").Append(check.TableName).Append(' ').Append(AddKeyword).Append("CONSTRAINT ").Append(check.Name).Append(" CHECK (").Append(check.Condition).Append(')');
            EndCommand();
        }

        public virtual void DropCheckConstraint(DropCheckConstraintOperation check)
        {
            Builder.Append("ALTER TABLE ").Append(check.TableName).Append(' ').Append(DropKeyword).Append("CONSTRAINT ").Append(check.Name);
            EndCommand();
        }

        /// <summary>
        /// Not virtual: a provider changes only DropIndexSql, and EndCommand always follows it.
        /// </summary>
        public void DropIndex(DropIndexOperation index)
        {
            DropIndexSql(index);
            EndCommand();
        }

        /// <summary>
        /// Not virtual for the same reason: providers change RenameTableIndexSql, and EndCommand
        /// always follows.
        /// </summary>
        public void RenameIndex(RenameIndexOperation index)
        {
            RenameTableIndexSql(index);
            EndCommand();
        }

        protected virtual void DropIndexSql(DropIndexOperation index)
        {
            Builder.Append("DROP INDEX ").Append(index.Name);
        }

        protected virtual void RenameTableIndexSql(RenameIndexOperation renameIndex)
        {
            Builder.Append("ALTER INDEX ").Append(renameIndex.Name).Append(" RENAME TO ").Append(renameIndex.NewName);
        }

        private void AppendColumn(ColumnDefinition column)
        {
            Builder.Append(column.Name).Append(' ').Append(column.DataType);
            AppendColumnAttributes(column);
        }

        // [PRIMARY KEY AUTOINCREMENT] [NOT NULL] [DEFAULT value]
        protected virtual void AppendColumnAttributes(ColumnDefinition column)
        {
            // An identity column gets no NOT NULL even when IsNullable is false. DEFAULT is
            // written in either case.
            if (column.IsIdentity)
                Builder.Append(" PRIMARY KEY AUTOINCREMENT");
            else if (!column.IsNullable)
                Builder.Append(" NOT NULL");
            if (column.DefaultValue != null)
                Builder.Append(" DEFAULT ").Append(column.DefaultValue);
        }

        protected virtual void WriteForeignKey(ForeignKey foreignKey, bool addName)
        {
            // The CONSTRAINT prefix is left out when addName is false or the key has no name. Both
            // callers here pass true.
            if (addName && !string.IsNullOrEmpty(foreignKey.Name))
                Builder.Append("CONSTRAINT ").Append(foreignKey.Name).Append(' ');
            // ON DELETE is always written, even for NO ACTION.
            Builder.Append("FOREIGN KEY (").Append(GetPropertyListString(foreignKey.Columns)).Append(") REFERENCES ").Append(foreignKey.PrimaryTable)
                .Append(" (").Append(GetPropertyListString(foreignKey.PrimaryKeyColumns)).Append(") ON DELETE ").Append(GetFKActionString(foreignKey.ActionDelete));
        }

        protected static string GetPropertyListString(IEnumerable<string> names)
        {
            // Names are joined as given, without quoting. For example, ["A", "B"] gives "A, B",
            // and an empty list gives an empty string.
            return string.Join(", ", names);
        }

        protected static string GetFKActionString(ForeignKeyAction action)
        {
            // NoAction and any value outside the enum both give NO ACTION.
            switch (action)
            {
                case ForeignKeyAction.Cascade: return "CASCADE";
                case ForeignKeyAction.Restrict: return "RESTRICT";
                case ForeignKeyAction.SetNull: return "SET NULL";
                default: return "NO ACTION";
            }
        }
    }
}

namespace Devart.Data.SQLite.Entity
{
    internal enum SQLiteCollation
    {
        Default,
        Binary,
        NoCase,
        RTrim
    }

    internal enum SQLiteTableType
    {
        Normal,
        Fts3,
        Fts4
    }

    internal enum SQLiteFtsTokenizer
    {
        Default,
        Simple,
        Porter
    }
}
