using System;
using System.Data;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.MySql
{
    // The provider's factory; DbProviderFactories finds it by the invariant name Devart.Data.MySql.
    public sealed class MySqlProviderFactory : DbProviderFactory, IServiceProvider
    {
        public static readonly MySqlProviderFactory Instance = new MySqlProviderFactory();

        private MySqlProviderFactory()
        {
        }

        public override bool CanCreateDataSourceEnumerator { get { return false; } }
        public override DbConnection CreateConnection() { return new MySqlConnection(); }
        public override DbCommand CreateCommand() { return new MySqlCommand(); }
        public override DbParameter CreateParameter() { return new MySqlParameter(); }
        public override System.Data.Common.DbDataAdapter CreateDataAdapter() { return new MySqlDataAdapter(); }
        public override DbCommandBuilder CreateCommandBuilder() { return new MySqlCommandBuilder(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new MySqlConnectionStringBuilder(); }

        // Entity Framework asks the factory for its provider services: the entity assembly beside this one.
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == null || serviceType.FullName != "System.Data.Common.DbProviderServices")
                return null;
            Type services = Type.GetType("Devart.Data.MySql.Entity.MySqlEntityProviderServices, Devart.Data.MySql.Entity", false);
            return services == null ? null : services.GetField("Instance").GetValue(null);
        }
    }

    public class MySqlDataAdapter : Devart.Common.DbDataAdapter
    {
        public MySqlDataAdapter()
        {
        }

        public MySqlDataAdapter(MySqlCommand selectCommand) : base(selectCommand)
        {
        }

        public MySqlDataAdapter(string selectCommandText, MySqlConnection connection) : base(new MySqlCommand(selectCommandText, connection))
        {
        }

        public MySqlDataAdapter(string selectCommandText, string connectionString)
            : this(selectCommandText, new MySqlConnection(connectionString))
        {
        }

        public new MySqlCommand SelectCommand
        {
            get { return (MySqlCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }

        public new MySqlCommand InsertCommand
        {
            get { return (MySqlCommand)base.InsertCommand; }
            set { base.InsertCommand = value; }
        }

        public new MySqlCommand UpdateCommand
        {
            get { return (MySqlCommand)base.UpdateCommand; }
            set { base.UpdateCommand = value; }
        }

        public new MySqlCommand DeleteCommand
        {
            get { return (MySqlCommand)base.DeleteCommand; }
            set { base.DeleteCommand = value; }
        }
    }

    public class MySqlCommandBuilder : CommandBuilder
    {
        public MySqlCommandBuilder()
        {
            QuotePrefix = "`";
            QuoteSuffix = "`";
        }

        public MySqlCommandBuilder(MySqlDataAdapter adapter) : this()
        {
            DataAdapter = adapter;
        }

        public new MySqlDataAdapter DataAdapter
        {
            get { return (MySqlDataAdapter)base.DataAdapter; }
            set { base.DataAdapter = value; }
        }

        protected override string ParameterPrefix { get { return "@"; } }

        public override string QuoteIdentifier(string unquotedIdentifier)
        {
            return MySqlUtils.QuoteName(unquotedIdentifier);
        }

        public override string UnquoteIdentifier(string quotedIdentifier)
        {
            return MySqlUtils.UnQuoteName(quotedIdentifier);
        }

        protected override void SetRowUpdatingHandler(System.Data.Common.DbDataAdapter adapter)
        {
            if (adapter == base.DataAdapter)
                ((MySqlDataAdapter)adapter).RowUpdating -= RowUpdating;
            else
                ((MySqlDataAdapter)adapter).RowUpdating += RowUpdating;
        }

        private void RowUpdating(object sender, RowUpdatingEventArgs e)
        {
            RowUpdatingHandler(e);
        }
    }

    // A table that fills itself through its select command.
    public class MySqlDataTable : DataTable
    {
        public MySqlDataTable()
        {
        }

        public MySqlDataTable(string selectCommandText, MySqlConnection connection)
        {
            SelectCommand = new MySqlCommand(selectCommandText, connection);
        }

        public MySqlCommand SelectCommand { get; set; }

        public void Open()
        {
            Clear();
            new MySqlDataAdapter(SelectCommand).Fill(this);
        }
    }

    public class MySqlMonitor : DbMonitor
    {
    }

    public static class MySqlUtils
    {
        // "5.7.30-log" is 50730.
        public static int ConvertVersionToInteger(string version)
        {
            string[] parts = version.Split('.', '-');
            int result = 0;
            for (int i = 0; i < 3; i++)
            {
                int number = 0;
                if (i < parts.Length)
                    int.TryParse(parts[i], out number);
                result = result * 100 + number;
            }
            return result;
        }

        public static string QuoteName(string name)
        {
            if (IsQuoted(name))
                return name;
            return "`" + name.Replace("`", "``") + "`";
        }

        public static string UnQuoteName(string name)
        {
            if (!IsQuoted(name))
                return name;
            return name.Substring(1, name.Length - 2).Replace("``", "`");
        }

        public static bool IsQuoted(string name)
        {
            return name != null && name.Length >= 2 && name[0] == '`' && name[name.Length - 1] == '`';
        }

        public static string QuoteIfNeed(string name)
        {
            foreach (char c in name)
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '$')
                    return QuoteName(name);
            return name;
        }
    }
}
