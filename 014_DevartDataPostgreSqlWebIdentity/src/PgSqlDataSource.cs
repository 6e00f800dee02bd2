/*
 * Adapts the shared DbDataSource base to PostgreSQL by creating a new PgSqlConnection on each call
 * and passing identifier quoting to PgSqlUtils.
 */
using System.Data.Common;
using Devart.Common.Web;
using Devart.Common.Web.Identity;

namespace Devart.Data.PostgreSql.Web.Identity
{
  public class PgSqlDataSource : DbDataSource
  {
    public PgSqlDataSource()
    {
    }

    public PgSqlDataSource(string nameOrConnectionString, string schemaName)
      : base(nameOrConnectionString, schemaName)
    {
    }


    public override System.Data.Common.DbConnection CreateConnection()
    {
      // The connection is built without a connection string, so nothing here opens it or points it
      // at a database.
      return new PgSqlConnection();
    }

    protected override string QuoteIfNeed(string name)
    {
      return PgSqlUtils.QuoteIfNeed(name);
    }
  }
}
