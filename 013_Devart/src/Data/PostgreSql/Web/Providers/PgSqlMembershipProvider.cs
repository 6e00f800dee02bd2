/*
 * The PostgreSQL form of the membership provider. It passes the PgSql factory to the base provider
 * and supplies the same Guid and Binary type mapping as the database manager. It also creates a
 * PgSqlUsersProvider for user storage.
 */
using System;
using System.Data;
using System.Data.Common;

using Devart.Common.Web.Providers;

namespace Devart.Data.PostgreSql.Web.Providers
{
  public class PgSqlMembershipProvider : DbMembershipProvider
  {
    public PgSqlMembershipProvider()
      : base("PgSqlMembershipProvider", "dotConnect for PostgreSQL membership provider", PgSqlProviderFactory.Instance)
    {
    }

    public override DbUsersProvider GetUsersProvider()
    {
      // Each call creates a new users provider and captures the ApplicationName current at that
      // moment.
      return new PgSqlUsersProvider(this, PgSqlProviderFactory.Instance, ApplicationName);
    }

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
      // The mapping matches PgSqlDatabaseManager, except that Value is always assigned here, null
      // included.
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

      sqlParameter.Value = value;
    }
  }
}
