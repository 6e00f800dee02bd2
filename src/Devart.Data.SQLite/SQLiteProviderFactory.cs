using System;
using System.Data;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.SQLite
{
    // The provider's factory; DbProviderFactories finds it by the invariant name Devart.Data.SQLite.
    public class SQLiteProviderFactory : DbProviderFactory, IServiceProvider
    {
        /// <summary>
        /// DbProviderFactories reads the public static field named Instance. The constructor is
        /// protected, so this field is the way to get the factory.
        /// </summary>
        public static readonly SQLiteProviderFactory Instance = new SQLiteProviderFactory();

        protected SQLiteProviderFactory()
        {
        }

        /// <summary>
        /// No enumerator is offered, so callers that check this flag do not ask for one.
        /// </summary>
        public override bool CanCreateDataSourceEnumerator { get { return false; } }
        public override DbConnection CreateConnection() { return new SQLiteConnection(); }
        public override DbCommand CreateCommand() { return new SQLiteCommand(); }
        public override DbParameter CreateParameter() { return new SQLiteParameter(); }
        public override System.Data.Common.DbDataAdapter CreateDataAdapter() { return new SQLiteDataAdapter(); }
        public override DbCommandBuilder CreateCommandBuilder() { return new SQLiteCommandBuilder(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new SQLiteConnectionStringBuilder(); }

        // Entity Framework asks the factory for its provider services: the entity assembly beside this one.
        object IServiceProvider.GetService(Type serviceType)
        {
            // The type is matched by full name, so this assembly needs no reference to the
            // assembly that defines DbProviderServices. Any other service type, and null, gets
            // null.
            if (serviceType == null || serviceType.FullName != "System.Data.Common.DbProviderServices")
                return null;
            // With throwOnError false, a missing entity assembly gives null instead of an
            // exception. The found type must have a public static field named Instance.
            Type services = Type.GetType("Devart.Data.SQLite.Entity.SQLiteEntityProviderServices, Devart.Data.SQLite.Entity", false);
            return services == null ? null : services.GetField("Instance").GetValue(null);
        }
    }

    public class SQLiteDataAdapter : Devart.Common.DbDataAdapter
    {
        public SQLiteDataAdapter()
        {
        }

        public SQLiteDataAdapter(SQLiteCommand selectCommand) : base(selectCommand)
        {
        }

        public SQLiteDataAdapter(string selectCommandText, SQLiteConnection connection) : base(new SQLiteCommand(selectCommandText, connection))
        {
        }

        public SQLiteDataAdapter(string selectCommandText, string connectionString)
            : this(selectCommandText, new SQLiteConnection(connectionString))
        {
        }

        public new SQLiteCommand SelectCommand
        {
            get { return (SQLiteCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }

        public new SQLiteCommand InsertCommand
        {
            get { return (SQLiteCommand)base.InsertCommand; }
            set { base.InsertCommand = value; }
        }

        public new SQLiteCommand UpdateCommand
        {
            get { return (SQLiteCommand)base.UpdateCommand; }
            set { base.UpdateCommand = value; }
        }

        public new SQLiteCommand DeleteCommand
        {
            get { return (SQLiteCommand)base.DeleteCommand; }
            set { base.DeleteCommand = value; }
        }
    }

    public class SQLiteCommandBuilder : CommandBuilder
    {
        public SQLiteCommandBuilder()
        {
            // Double quotes, the same marks QuoteName adds.
            QuotePrefix = "\"";
            QuoteSuffix = "\"";
        }

        public SQLiteCommandBuilder(SQLiteDataAdapter adapter) : this()
        {
            DataAdapter = adapter;
        }

        public new SQLiteDataAdapter DataAdapter
        {
            get { return (SQLiteDataAdapter)base.DataAdapter; }
            set { base.DataAdapter = value; }
        }

        protected override string ParameterPrefix { get { return ":"; } }

        // SQLite names a table by database (catalog) and name only: the schema column is dropped so that the
        // commands name no third part.
        protected override DataTable GetSchemaTable(DbCommand sourceCommand)
        {
            DataTable table = base.GetSchemaTable(sourceCommand);
            // Without that column the table is returned unchanged.
            DataColumn schema = table.Columns["BaseSchemaName"];
            if (schema != null)
            {
                // The column may come read-only, and writing a read-only column throws. It is
                // unlocked first so the rows can be cleared.
                schema.ReadOnly = false;
                foreach (DataRow row in table.Rows)
                    row[schema] = DBNull.Value;
            }
            return table;
        }

        public override string QuoteIdentifier(string unquotedIdentifier)
        {
            return SQLiteUtils.QuoteName(unquotedIdentifier);
        }

        public override string UnquoteIdentifier(string quotedIdentifier)
        {
            return SQLiteUtils.UnQuoteName(quotedIdentifier);
        }

        protected override void SetRowUpdatingHandler(System.Data.Common.DbDataAdapter adapter)
        {
            // The adapter already in place is detached. Any other adapter is attached, so its
            // RowUpdating events reach RowUpdatingHandler.
            if (adapter == base.DataAdapter)
                ((SQLiteDataAdapter)adapter).RowUpdating -= RowUpdating;
            else
                ((SQLiteDataAdapter)adapter).RowUpdating += RowUpdating;
        }

        private void RowUpdating(object sender, RowUpdatingEventArgs e)
        {
            RowUpdatingHandler(e);
        }
    }

    // A table that fills itself through its select command.
    public class SQLiteDataTable : DataTable
    {
        public SQLiteDataTable()
        {
        }

        public SQLiteDataTable(string selectCommandText, SQLiteConnection connection)
        {
            SelectCommand = new SQLiteCommand(selectCommandText, connection);
        }

        public SQLiteCommand SelectCommand { get; set; }

        public void Open()
        {
            // Rows from an earlier Open are removed first. Columns stay, so a repeated fill goes
            // into the same schema. SelectCommand must be set before this call.
            Clear();
            new SQLiteDataAdapter(SelectCommand).Fill(this);
        }
    }

    public static class SQLiteUtils
    {
        public static bool StringIsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsQuoted(string name)
        {
            // Null, or anything shorter than two characters, is never quoted. Either double quotes
            // or square brackets count.
            return name != null && name.Length >= 2 && ((name[0] == '"' && name[name.Length - 1] == '"') || (name[0] == '[' && name[name.Length - 1] == ']'));
        }

        public static string QuoteName(string name)
        {
            if (IsQuoted(name))
                return name;
            // Embedded double quotes are doubled: a"b becomes "a""b". The name must not be null.
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        public static string UnQuoteName(string name)
        {
            if (!IsQuoted(name))
                return name;
            string inner = name.Substring(1, name.Length - 2);
            // Only a double-quoted name has doubled quotes undone: "a""b" gives a"b. A bracketed
            // name just loses its brackets.
            return name[0] == '"' ? inner.Replace("\"\"", "\"") : inner;
        }

        public static string QuoteIfNeed(string name)
        {
            // Null, empty and already quoted names come back unchanged.
            if (string.IsNullOrEmpty(name) || IsQuoted(name))
                return name;
            foreach (char c in name)
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return QuoteName(name);
            // A name of letters, digits and underscores stays bare unless it starts with a digit.
            // my_col stays as it is, while 1col becomes "1col".
            return char.IsDigit(name[0]) ? QuoteName(name) : name;
        }
    }
}
