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

        // A table or column name as the SQL of the stores writes it.
        protected virtual string QuoteIfNeed(string name)
        {
            return name;
        }
    }
}
