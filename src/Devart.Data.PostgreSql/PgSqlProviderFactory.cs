using System.Data;
using System.Data.Common;
using Devart.Common;

namespace Devart.Data.PostgreSql
{
    // The provider's factory; DbProviderFactories finds it by the invariant name Devart.Data.PostgreSql.
    public sealed class PgSqlProviderFactory : DbProviderFactory, System.IServiceProvider
    {
        /// <summary>
        /// The single factory; the private constructor keeps callers from making another.
        /// </summary>
        public static readonly PgSqlProviderFactory Instance = new PgSqlProviderFactory();

        private PgSqlProviderFactory()
        {
        }

        public override bool CanCreateDataSourceEnumerator { get { return false; } }
        public override DbConnection CreateConnection() { return new PgSqlConnection(); }
        public override DbCommand CreateCommand() { return new PgSqlCommand(); }
        public override DbParameter CreateParameter() { return new PgSqlParameter(); }
        public override System.Data.Common.DbDataAdapter CreateDataAdapter() { return new PgSqlDataAdapter(); }
        public override DbCommandBuilder CreateCommandBuilder() { return new PgSqlCommandBuilder(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new PgSqlConnectionStringBuilder(); }

        // Entity Framework asks the factory for its provider services: the entity assembly beside this one.
        object System.IServiceProvider.GetService(System.Type serviceType)
        {
            // Types are compared by full name, so this assembly needs no reference to Entity
            // Framework; any other service gives null.
            if (serviceType == null || serviceType.FullName != "System.Data.Common.DbProviderServices")
                return null;
            // The entity assembly is loaded by name at run time; throwOnError false makes its
            // absence return null instead of throwing.
            System.Type services = System.Type.GetType("Devart.Data.PostgreSql.Entity.PgSqlEntityProviderServices, Devart.Data.PostgreSql.Entity", false);
            // The provider services object is read from the type's static Instance field.
            return services == null ? null : services.GetField("Instance").GetValue(null);
        }
    }

    public class PgSqlDataAdapter : Devart.Common.DbDataAdapter
    {
        public PgSqlDataAdapter()
        {
        }

        public PgSqlDataAdapter(PgSqlCommand selectCommand) : base(selectCommand)
        {
        }

        public PgSqlDataAdapter(string selectCommandText, PgSqlConnection connection) : base(new PgSqlCommand(selectCommandText, connection))
        {
        }

        /// <summary>
        /// Creates a new connection from the string for the select command.
        /// </summary>
        public PgSqlDataAdapter(string selectCommandText, string connectionString)
            : this(selectCommandText, new PgSqlConnection(connectionString))
        {
        }

        public new PgSqlCommand SelectCommand
        {
            get { return (PgSqlCommand)base.SelectCommand; }
            set { base.SelectCommand = value; }
        }

        public new PgSqlCommand InsertCommand
        {
            get { return (PgSqlCommand)base.InsertCommand; }
            set { base.InsertCommand = value; }
        }

        public new PgSqlCommand UpdateCommand
        {
            get { return (PgSqlCommand)base.UpdateCommand; }
            set { base.UpdateCommand = value; }
        }

        public new PgSqlCommand DeleteCommand
        {
            get { return (PgSqlCommand)base.DeleteCommand; }
            set { base.DeleteCommand = value; }
        }
    }

    public class PgSqlCommandBuilder : CommandBuilder
    {
        public PgSqlCommandBuilder()
        {
            // Identifiers are quoted with double quotes, the PostgreSQL form.
            QuotePrefix = "\"";
            QuoteSuffix = "\"";
        }

        public PgSqlCommandBuilder(PgSqlDataAdapter adapter) : this()
        {
            DataAdapter = adapter;
        }

        // A builder for a connection's adapters; quoteIdentifiers off leaves names as written.
        internal PgSqlCommandBuilder(DbConnection connection, bool quoteIdentifiers) : this()
        {
            // Empty quote marks make the builder emit identifiers as written.
            if (!quoteIdentifiers)
                QuotePrefix = QuoteSuffix = "";
        }

        public new PgSqlDataAdapter DataAdapter
        {
            get { return (PgSqlDataAdapter)base.DataAdapter; }
            set { base.DataAdapter = value; }
        }

        /// <summary>
        /// Generated commands name parameters as :name.
        /// </summary>
        protected override string ParameterPrefix { get { return ":"; } }

        public override string QuoteIdentifier(string unquotedIdentifier)
        {
            // An already quoted name comes back unchanged.
            return PgSqlUtils.QuoteName(unquotedIdentifier);
        }

        public override string UnquoteIdentifier(string quotedIdentifier)
        {
            return PgSqlUtils.UnQuoteName(quotedIdentifier);
        }

        protected override void SetRowUpdatingHandler(System.Data.Common.DbDataAdapter adapter)
        {
            // Toggles the RowUpdating handler: an adapter that is still DataAdapter loses it, any
            // other adapter gains it. The adapter must be a PgSqlDataAdapter, or the cast throws.
            if (adapter == base.DataAdapter)
                ((PgSqlDataAdapter)adapter).RowUpdating -= RowUpdating;
            else
                ((PgSqlDataAdapter)adapter).RowUpdating += RowUpdating;
        }

        private void RowUpdating(object sender, RowUpdatingEventArgs e)
        {
            RowUpdatingHandler(e);
        }
    }
}
