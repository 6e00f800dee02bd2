/*
 * Supplies the MySQL database manager and the InnoDB CREATE TABLE statements for the extended role
 * provider's role table and its user-to-role link table.
 */
using System.Data.Common;
using System.Configuration.Provider;
using Devart.Common.Web.Providers;

namespace Devart.Data.MySql.Web.Providers
{
  public class MySqlExtendedRoleProvider : DbExtendedRoleProvider
  {
    public MySqlExtendedRoleProvider(DbExtendedRoleProvider previousProvider)
      : base("MySqlExtendedRoleProvider", "dotConnect for MySQL Extended Role provider", previousProvider)
    {
    }

    public MySqlExtendedRoleProvider()
      : this(null)
    {
    }

    protected override DbDatabaseManager CreateDatabaseManager()
    {
      return new MySqlDatabaseManager(connectionString);
    }

    protected override string RoleTableSql
    {
      get
      {
        return "CREATE TABLE webpages_Roles ( RoleId INTEGER AUTO_INCREMENT NOT NULL, RoleName VARCHAR(254) NOT NULL UNIQUE, PRIMARY KEY (RoleId)) ENGINE = INNODB;";
      }
    }

    protected override string UsersInRoleTableSql
    {
      get
      {
        // The arguments are numbered in reverse of their use: {1} is UserTableName and {0} is
        // UserIdColumn. Names UserProfile and UserId give REFERENCES UserProfile (UserId). Both
        // foreign keys need webpages_Roles and the user table to exist first.
        return string.Format(
          @"CREATE TABLE webpages_UsersInRoles ( RoleId INTEGER NOT NULL, UserId INTEGER NOT NULL,  FOREIGN KEY (RoleId) REFERENCES webpages_Roles (RoleId),  FOREIGN KEY (UserId) REFERENCES {1} ({0}) ) ENGINE = INNODB;",
          UserIdColumn, UserTableName);
      }
    }
  }
}
