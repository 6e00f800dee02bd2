using System.Data.Common;
using Devart.Common;
using Npgsql;

namespace Devart.Data.PostgreSql
{
    internal partial class PgSqlConnectionFactory
    {
        internal static readonly PgSqlConnectionFactory instance;
    }

    // The options of a PostgreSQL connection string, read by the connection-string builder.
    internal class PgSqlConnectionOptions : ConnectionOptions
    {
        internal PgSqlConnectionOptions(string connectionString) : base(connectionString)
        {
            Builder = new PgSqlConnectionStringBuilder(connectionString);
        }

        internal PgSqlConnectionStringBuilder Builder { get; private set; }

        // Whether the connection goes through an SSH tunnel, and where.
        internal bool UsesSsh() { return Builder.SshHost != ""; }
        internal string GetSshHost() { return Builder.SshHost; }
        internal int GetSshPort() { return Builder.SshPort; }
        internal string GetSshUser() { return Builder.SshUser; }
        internal string GetSshPassword() { return Builder.SshPassword; }

        // The Npgsql connection string for these options.
        internal string ToNpgsql()
        {
            // Only the options copied below reach Npgsql; anything else the builder holds does
            // not.
            var builder = new NpgsqlConnectionStringBuilder();
            builder.Host = Builder.Host;
            builder.Port = Builder.Port;
            builder.Username = Builder.UserId;
            builder.Password = Builder.Password;
            // Empty strings leave Npgsql's own default in place instead of setting an empty value.
            if (Builder.Database != "")
                builder.Database = Builder.Database;
            builder.Timeout = Builder.ConnectionTimeout;
            builder.CommandTimeout = Builder.DefaultCommandTimeout;
            builder.Pooling = Builder.Pooling;
            builder.MinPoolSize = Builder.MinPoolSize;
            builder.MaxPoolSize = Builder.MaxPoolSize;
            builder.KeepAlive = Builder.KeepAlive;
            // Enlistment in ambient transactions is always off for the inner connection.
            builder.Enlist = false;
            if (Builder.ApplicationName != "")
                builder.ApplicationName = Builder.ApplicationName;
            // The schema option becomes the server search_path.
            if (Builder.Schema != "")
                builder.SearchPath = Builder.Schema;
            if (Builder.Charset != "")
                builder.ClientEncoding = Builder.Charset;
            // Allow has no mode of its own here and opens as Prefer; Disable and any unlisted
            // value turn SSL off.
            switch (Builder.SslMode)
            {
                case Devart.Data.PostgreSql.SslMode.Require:
                    builder.SslMode = Npgsql.SslMode.Require;
                    // The server certificate is trusted unchecked only when no CA certificate is
                    // given.
                    builder.TrustServerCertificate = Builder.SslCACert == "";
                    break;
                case Devart.Data.PostgreSql.SslMode.Prefer:
                case Devart.Data.PostgreSql.SslMode.Allow:
                    builder.SslMode = Npgsql.SslMode.Prefer;
                    builder.TrustServerCertificate = Builder.SslCACert == "";
                    break;
                default:
                    builder.SslMode = Npgsql.SslMode.Disable;
                    break;
            }
            return builder.ConnectionString;
        }
    }

    // A physical PostgreSQL connection: an Npgsql connection opened with the options; the connection's
    // initialization command runs after each open.
    internal class PgSqlPhysicalConnection : ConnectionContext
    {
        private readonly NpgsqlConnection connection;

        internal PgSqlPhysicalConnection(PgSqlConnectionOptions options, PgSqlConnection owner) : base(options, owner)
        {
            // The Npgsql connection string is built once, here; later changes to the builder do
            // not reach this connection.
            connection = new NpgsqlConnection(options.ToNpgsql());
        }

        internal override DbConnection Inner
        {
            get { return connection; }
        }

        internal override void Open()
        {
            // The initialization command needs an open connection, so it runs after Open, and
            // again on every call.
            connection.Open();
            // Options must be PgSqlConnectionOptions, or the cast throws.
            string initialization = ((PgSqlConnectionOptions)Options).Builder.GetInitializationCommand();
            if (initialization != "")
                using (NpgsqlCommand command = new NpgsqlCommand(initialization, connection))
                    command.ExecuteNonQuery();
        }

        /// <summary>
        /// Only the Open state counts; Connecting, Executing, Fetching and Broken report false.
        /// </summary>
        internal bool IsOpen()
        {
            return connection.State == System.Data.ConnectionState.Open;
        }
    }

    internal static class TraceRegistry
    {
        /// <summary>
        /// One tracer named PgSql, shared by every caller.
        /// </summary>
        private static readonly ProviderTracer tracer = new ProviderTracer("PgSql");

        internal static ProviderTracer GetTracer()
        {
            return tracer;
        }
    }

    internal static class PgSqlFactoryHolder
    {
        /// <summary>
        /// The same object as PgSqlProviderFactory.Instance, not a second factory.
        /// </summary>
        internal static readonly PgSqlProviderFactory Factory = PgSqlProviderFactory.Instance;
    }
}
