using System.Data.Common;
using Devart.Common.Web.Providers;

namespace Devart.Common.Web.Identity
{
    // The database of the ASP.NET Identity stores: a connection string (or its name in <connectionStrings>) and the
    // schema of their tables.
    public abstract class DbDataSource
    {
        protected DbDataSource()
        {
        }

        protected DbDataSource(string nameOrConnectionString, string schemaName)
        {
            ConnectionString = CommonHelper.ResolveConnectionString(nameOrConnectionString);
            SchemaName = schemaName;
        }

        public string ConnectionString { get; set; }

        public string SchemaName { get; set; }

        public abstract DbConnection CreateConnection();

        protected virtual string QuoteIfNeed(string name)
        {
            return name;
        }

        // An open connection to the database.
        public DbConnection OpenConnection()
        {
            DbConnection connection = CreateConnection();
            connection.ConnectionString = ConnectionString;
            connection.Open();
            return connection;
        }

        // A table's name as the SQL of the stores writes it: quoted where needed, with the schema when one is set.
        public string GetTableName(string tableName)
        {
            return string.IsNullOrEmpty(SchemaName) ? QuoteIfNeed(tableName) : QuoteIfNeed(SchemaName) + "." + QuoteIfNeed(tableName);
        }
    }
}
