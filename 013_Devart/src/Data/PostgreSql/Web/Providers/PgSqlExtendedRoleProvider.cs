/*
 * The PostgreSQL form of the extended role provider. It creates its database manager over the
 * PgSql connection and supplies the DDL for the roles table and the user-role link table.
 */
using System.Data.Common;
using System.Configuration.Provider;
using System.Security.Cryptography;
using System.Web.Hosting;
using Devart.Common.Web.Providers;
using System.Web.Management;

namespace Devart.Data.PostgreSql.Web.Providers
{
  public class PgSqlExtendedRoleProvider : DbExtendedRoleProvider
  {
    private DbDatabaseManager _manager;

    public PgSqlExtendedRoleProvider()
      : this(null)
    {
    }

    public PgSqlExtendedRoleProvider(DbExtendedRoleProvider previousProvider)
      : base("PostgreSqlExtendedRoleProvider", "dotConnect for PostgreSql Extended Role provider", previousProvider)
    {
    }

    protected override DbDatabaseManager CreateDatabaseManager()
    {
      return new PgSqlDatabaseManager(connectionString);
    }

    protected override string UsersInRoleTableSql
    {
      get
      {
        // {0} is the user id column and {1} is the user table. For example, "users" and "id" give
        // REFERENCES users (id). webpages_Roles must exist first, because of the foreign key on
        // RoleId.
        return string.Format(
          "CREATE TABLE webpages_UsersInRoles ( RoleId INTEGER NOT NULL, UserId INTEGER NOT NULL,  FOREIGN KEY (RoleId) REFERENCES webpages_Roles (RoleId), FOREIGN KEY (UserId) REFERENCES {1} ({0}) );",
          UserIdColumn, UserTableName);
      }
    }

    protected override string RoleTableSql
    {
      get
      {
        // RoleId is SERIAL, so the database numbers roles, and role names must be unique.
        return
          @"CREATE TABLE webpages_Roles (RoleId SERIAL, RoleName VARCHAR(254) NOT NULL UNIQUE,  PRIMARY KEY (RoleId) );";
      }
    }
  }
}
