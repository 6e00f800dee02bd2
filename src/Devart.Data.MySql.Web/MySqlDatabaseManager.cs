using System.Data;
using System.Data.Common;
using Devart.Common.Web.Providers;

namespace Devart.Data.MySql.Web.Providers
{
    // The database of the MySQL extended providers; booleans go as TINYINT 1 or 0, as the other MySQL web providers write them.
    public class MySqlDatabaseManager : DbDatabaseManager
    {
        public MySqlDatabaseManager(string connectionString)
            : base(connectionString)
        {
        }

        protected override DbProviderFactory providerFactory
        {
            get { return MySqlProviderFactory.Instance; }
        }

        protected override void ApplyParameterInfo(DbParameter parameter, DbType dbType, object value)
        {
            var mySqlParameter = (MySqlParameter)parameter;
            // Booleans are sent as TINYINT 1 or 0 rather than through DbType.
            if (dbType == DbType.Boolean)
            {
                mySqlParameter.MySqlType = MySqlType.TinyInt;
                mySqlParameter.Value = ((bool)value) ? 1 : 0;
                return;
            }
            mySqlParameter.DbType = dbType;
            // Null becomes DBNull, because ADO.NET treats a null Value as a missing value, not as
            // NULL.
            mySqlParameter.Value = value ?? System.DBNull.Value;
        }

        public override string SchemaName
        {
            get { return stringBuilder["Database"] as string; }
        }
    }
}
