/*
 * The PostgreSQL form of the users provider. It uses the shared Guid-to-Uuid and Binary-to-Text
 * parameter mapping, and it checks for tables through the pg_tables catalog.
 */
using System;
using System.Data;
using System.Data.Common;

using Devart.Common.Web.Providers;

namespace Devart.Data.PostgreSql.Web.Providers
{
    public class PgSqlUsersProvider : DbUsersProvider
    {
        public PgSqlUsersProvider(System.Configuration.Provider.ProviderBase owner, DbProviderFactory provider, string applicationName)
            : base(owner, provider, applicationName)
        {
        }

      /// <summary>
      /// Guid columns are read through GetGuid; all other types come back from GetValue.
      /// </summary>
      protected override object ReadField(IDataReader reader, int i, DbType dbType)
        {
            switch (dbType)
            {
                case DbType.Guid:
                    return reader.GetGuid(i);
                default:
                    return reader.GetValue(i);
            }
        }

        protected override void ApplyParameterInfo(DbParameter parameter, DbType dbType,
            object value)
        {
            var sqlParameter = (PgSqlParameter)parameter;

            switch (dbType)
            {
                case DbType.Binary:
                    sqlParameter.PgSqlType = PgSqlType.Text;
                    break;
                case DbType.Guid:
                    sqlParameter.PgSqlType = PgSqlType.Uuid;
                    break;
                default:
                    sqlParameter.DbType = dbType;
                    break;
            }

            // Value is assigned even when null.
            sqlParameter.Value = value;
        }

        protected override bool TableExists(string tableName, DbConnection conn)
        {
            // Only the session's current_schema() is searched, and tablename is compared exactly.
            // PostgreSQL stores unquoted names in lower case, so "Users" only matches a table
            // created with a quoted mixed-case name.
            IDbCommand cmd = CreateCommand("SELECT count(*) FROM pg_tables WHERE schemaname = current_schema() and tablename = :p1", conn);
            cmd.Parameters.Add(CreateParameter("p1", DbType.String, tableName));

            try
            {
                IDataReader reader = cmd.ExecuteReader();
                try
                {
                    // A count above zero means the table exists. The reader is closed in finally
                    // on every path.
                    if (reader.Read())
                        return reader.GetInt32(0) > 0;
                }
                finally
                {
                    reader.Close();
                }
            }
            catch
            {
            }

            // Reached when no row is read or any exception was swallowed above, so a query failure
            // reports the table as missing.
            return false;
        }
    }
}
