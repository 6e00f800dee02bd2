// Own code: the part of part 020's SQLiteMigration that its OnGenerationCompleted calls. SQLite's ALTER TABLE
// cannot alter a column, drop one (before 3.35) or add and drop keys: such a table is rebuilt from its definition in
// the migration's target model (a new table, its rows copied, the old one dropped, the new one renamed); the history
// table of an older EntityFramework is rebuilt into the EntityFramework 6 layout. Foreign keys are off during a
// rebuild and on after it.
namespace Devart.Data.SQLite.Entity.Migrations
{
    using System.Collections.Generic;
    using System.Linq;
    using Devart.Common.Entity;
    using Devart.Common.Entity.Migrations;

    internal partial class SQLiteMigration
    {
        private void OptimizeAddAlterDropColumns()
        {
            RebuildHistoryTable();
            var targets = TargetTables as Dictionary<string, ModelTable>;
            if (targets == null)
                return;
            var created = new HashSet<string>(Statements.OfType<CreateTableStatement>().Select(s => s.Table.Name));
            var rebuilt = new List<string>();
            foreach (MigrationStatement2 statement in Statements)
            {
                string table = RebuiltTable(statement);
                if (table != null && !created.Contains(table) && !rebuilt.Contains(table) && targets.ContainsKey(NormalizeIdentifier(table)))
                    rebuilt.Add(table);
            }
            foreach (string table in rebuilt)
            {
                List<MigrationStatement2> changes = Statements.Where(s => RebuiltTable(s) == table || (s is AddColumnStatement && ((AddColumnStatement)s).TableName == table)).ToList();
                var added = new HashSet<string>(changes.OfType<AddColumnStatement>().Select(s => NormalizeIdentifier(s.Column.Name)));
                int index = Statements.IndexOf(changes[0]);
                Statements.RemoveAll(s => changes.Contains(s));
                Statements.InsertRange(index, Rebuild(table, targets[NormalizeIdentifier(table)], added));
            }
        }

        // The table a statement changes in a way SQLite's ALTER TABLE cannot.
        private string RebuiltTable(MigrationStatement2 statement)
        {
            if (statement is AlterColumnStatement)
                return ((AlterColumnStatement)statement).TableName;
            if (statement is DropColumnStatement && !Provider.SupportsDropColumn)
                return ((DropColumnStatement)statement).TableName;
            if (statement is AddPrimaryKeyStatement)
                return ((AddPrimaryKeyStatement)statement).PrimaryKey.TableName;
            if (statement is AddForeignKeyStatement)
                return ((AddForeignKeyStatement)statement).ForeignKey.TableName;
            if (statement is DropPrimaryKeyStatement || statement is DropForeignKeyStatement)
                return ((TargetStatement)statement).TableName;
            return null;
        }

        private List<MigrationStatement2> Rebuild(string table, ModelTable target, HashSet<string> added)
        {
            string temporary = QuoteIdentifier("__" + target.Name + "_new");
            bool identityKey = target.Key.Count == 1 && target.Columns.Any(c => c.Name == target.Key[0] && c.Identity);
            var lines = new List<string>();
            foreach (ModelColumn column in target.Columns)
            {
                if (identityKey && column.Name == target.Key[0])
                    lines.Add(QuoteIdentifier(column.Name) + " INTEGER PRIMARY KEY AUTOINCREMENT");
                else
                    lines.Add(QuoteIdentifier(column.Name) + " " + column.Type + (column.Nullable ? "" : " NOT NULL"));
            }
            if (!identityKey && target.Key.Count > 0)
                lines.Add("PRIMARY KEY (" + string.Join(", ", target.Key.Select(QuoteIdentifier)) + ")");
            foreach (ModelForeignKey key in target.ForeignKeys)
                lines.Add("FOREIGN KEY (" + string.Join(", ", key.Columns.Select(QuoteIdentifier)) + ") REFERENCES " + QuoteIdentifier(key.PrincipalTable)
                    + " (" + string.Join(", ", key.PrincipalColumns.Select(QuoteIdentifier)) + ")" + (key.Cascade ? " ON DELETE CASCADE" : ""));
            string copied = string.Join(", ", target.Columns.Where(c => !added.Contains(c.Name)).Select(c => QuoteIdentifier(c.Name)));
            // Dropping the old table must not fire the cascades of the tables that refer to it: foreign keys are off
            // meanwhile, which SQLite only allows outside a transaction.
            List<MigrationStatement2> rebuild = Sql(
                "PRAGMA foreign_keys = OFF",
                "CREATE TABLE " + temporary + " (\n  " + string.Join(",\n  ", lines) + "\n)",
                "INSERT INTO " + temporary + " (" + copied + ") SELECT " + copied + " FROM " + table,
                "DROP TABLE " + table,
                "ALTER TABLE " + temporary + " RENAME TO " + table,
                "PRAGMA foreign_keys = ON");
            ((SqlStatement)rebuild[0]).SetSuppressTransaction(true);
            ((SqlStatement)rebuild[rebuild.Count - 1]).SetSuppressTransaction(true);
            return rebuild;
        }

        private List<MigrationStatement2> Sql(params string[] sql)
        {
            return sql.Select(text =>
            {
                SqlStatement statement = Factory.GetSql();
                statement.SetSql(text);
                return (MigrationStatement2)statement;
            }).ToList();
        }

        // The key drop, context key change or table rebuild an older history table gets becomes one rebuild into
        // (MigrationId, ContextKey, Model, ProductVersion) keyed by MigrationId and ContextKey.
        private void RebuildHistoryTable()
        {
            int index = -1;
            string table = null;
            if (!TryTakeHistoryTableRebuild(ref index, ref table) && !TryTakeHistoryPrimaryKeyDrop(ref index, ref table) && !TryTakeHistoryColumnFragment(ref index, ref table))
                return;
            string history = QualifyWithSchema(null, NormalizeIdentifier(table));
            Statements.RemoveAll(s => s is AddPrimaryKeyStatement && NormalizeIdentifier(((AddPrimaryKeyStatement)s).PrimaryKey.TableName) == NormalizeIdentifier(table));
            Statements.RemoveAll(s => s is AlterColumnStatement && NormalizeIdentifier(((AlterColumnStatement)s).TableName) == NormalizeIdentifier(table));
            string temporary = QuoteIdentifier("__" + HistoryConstants.TableName + "_new");
            string columns = string.Join(", ", new[] { HistoryConstants.MigrationIdColumn, HistoryConstants.ContextKeyColumn, HistoryConstants.ModelColumn, HistoryConstants.ProductVersionColumn }.Select(QuoteIdentifier));
            Statements.InsertRange(System.Math.Min(index, Statements.Count), Sql(
                "CREATE TABLE " + temporary + " (\n  " + QuoteIdentifier(HistoryConstants.MigrationIdColumn) + " varchar(150) NOT NULL,\n  " + QuoteIdentifier(HistoryConstants.ContextKeyColumn) + " varchar(300) NOT NULL,\n  "
                    + QuoteIdentifier(HistoryConstants.ModelColumn) + " blob NOT NULL,\n  " + QuoteIdentifier(HistoryConstants.ProductVersionColumn) + " varchar(32) NOT NULL,\n  PRIMARY KEY ("
                    + QuoteIdentifier(HistoryConstants.MigrationIdColumn) + ", " + QuoteIdentifier(HistoryConstants.ContextKeyColumn) + ")\n)",
                "INSERT INTO " + temporary + " (" + columns + ") SELECT " + columns + " FROM " + history,
                "DROP TABLE " + history,
                "ALTER TABLE " + temporary + " RENAME TO " + history));
        }
    }
}
