using System;
using System.Data;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.MySql
{
    // The provider's factory; DbProviderFactories finds it by the invariant name Devart.Data.MySql.
    public sealed class MySqlProviderFactory : DbProviderFactory, IServiceProvider
    {
        /// <summary>
        /// DbProviderFactories reads this public static Instance field; the private constructor
        /// keeps it the only instance.
        /// </summary>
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
            // The type is matched by name, so this assembly needs no reference to Entity
            // Framework.
            if (serviceType == null || serviceType.FullName != "System.Data.Common.DbProviderServices")
                return null;
            // Loaded late and without throwing. When the entity assembly is absent, the service is
            // null.
            Type services = Type.GetType("Devart.Data.MySql.Entity.MySqlEntityProviderServices, Devart.Data.MySql.Entity", false);
            return services == null ? null : services.GetField("Instance").GetValue(null);
        }
    }

    /// <summary>
    /// The designer is named by string so it is loaded only at design time.
    /// </summary>
    [System.ComponentModel.Designer("Devart.Data.MySql.Design.MySqlDataAdapterDesigner, Devart.Data.MySql.Design")]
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

        // Fills a stored procedure's parameters (name, direction, type, size) from the server's information_schema; the
        // procedure is named by the command text, in the connection's database unless qualified.
        public static void DeriveParameters(MySqlCommand command)
        {
            // "db.proc" gives schema db; "proc" alone gives a null schema, which COALESCE turns
            // into DATABASE(). Only the first and last parts are used.
            string[] name = command.CommandText.Split('.');
            MySqlConnection connection = command.Connection;
            // The connection is opened only if it was closed, and the finally returns it to that
            // state.
            bool opened = connection.State == ConnectionState.Open;
            if (!opened)
                connection.Open();
            try
            {
                // ordinal_position 0 is a function's return value, so only real parameters are
                // listed. The :schema and :name marks become @ form in PrepareCommandText.
                var query = new MySqlCommand("SELECT parameter_name, parameter_mode, data_type, character_maximum_length FROM information_schema.parameters " +
                    "WHERE specific_schema = COALESCE(:schema, DATABASE()) AND specific_name = :name AND ordinal_position > 0 ORDER BY ordinal_position", connection);
                query.Parameters.Add("schema", name.Length > 1 ? (object)MySqlUtils.UnQuoteName(name[0]) : DBNull.Value);
                query.Parameters.Add("name", MySqlUtils.UnQuoteName(name[name.Length - 1]));
                // Cleared before the query reads anything, so a failing query leaves the command
                // with no or partial parameters.
                command.Parameters.Clear();
                using (MySqlDataReader reader = query.ExecuteReader())
                    while (reader.Read())
                    {
                        MySqlType type;
                        // data_type names that match a MySqlType member in any case, such as "int"
                        // or "bigint", get that type. Others stay Unknown and leave the type
                        // unset.
                        if (!Enum.TryParse(reader.GetString(2), true, out type))
                            type = MySqlType.Unknown;
                        var parameter = new MySqlParameter(reader.GetString(0), type);
                        string mode = reader.GetString(1);
                        // Any mode other than OUT and INOUT, such as IN, becomes Input.
                        parameter.Direction = mode == "OUT" ? ParameterDirection.Output : mode == "INOUT" ? ParameterDirection.InputOutput : ParameterDirection.Input;
                        if (!reader.IsDBNull(3))
                            parameter.Size = (int)Math.Min(Convert.ToInt64(reader.GetValue(3)), int.MaxValue);
                        command.Parameters.Add(parameter);
                    }
            }
            finally
            {
                if (!opened)
                    connection.Close();
            }
        }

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
            // Called with the adapter now held to detach, and with any other adapter to attach.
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
            // Missing or non-numeric parts count as 0: "8.0" gives 80000. Each part is taken as
            // below 100.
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
            // Inner backticks are doubled: a`b becomes `a``b`. A name already wrapped in backticks
            // is returned as it is.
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
            // A lone "`" does not count as quoted; at least two characters are needed.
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
