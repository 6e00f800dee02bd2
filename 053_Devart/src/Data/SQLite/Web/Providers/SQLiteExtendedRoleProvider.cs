using System.Configuration.Provider;
using System.Security.Principal;

using Devart.Common.Web.Providers;

namespace Devart.Data.SQLite.Web.Providers
{
  ///<summary>
  /// The SQLiteExtendedRoleProvider type provides a way to use the dotConnect for SQLite roles service with applications based on the ASP.NET Web Pages framework.
  ///</summary>
  public class SQLiteExtendedRoleProvider : DbExtendedRoleProvider
  {
    /// <remarks/>
    public SQLiteExtendedRoleProvider()
      : this(null)
    {
    }

    ///<summary>
    /// Constructs an instance of the <see cref="SQLiteExtendedRoleProvider"/> class.
    ///</summary>
    ///<param name="previousProvider">
    /// An object of type <see cref="DbExtendedRoleProvider"/> which was used before this
    /// extended role provider.
    ///</param>
    public SQLiteExtendedRoleProvider(DbExtendedRoleProvider previousProvider)
      : base("SQLiteExtendedRoleProvider", "dotConnect for SQLite Extended Role provider", previousProvider)
    { }

    private DbDatabaseManager db;

    ///<remarks/>
    protected override DbDatabaseManager CreateDatabaseManager()
    {
      return new SQLiteDatabaseManager(connectionString);
    }

    ///<remarks/>
    protected override string RoleTableSql
    {
      get
      {
        return
          "CREATE TABLE webpages_Roles (RoleId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL,  RoleName VARCHAR(254) NOT NULL UNIQUE );";
      }
    }


    ///<remarks/>
    protected override string UsersInRoleTableSql
    {
      get
      {
        // The format arguments are swapped on purpose: {1} is the table and {0} is the id column.
        return
          string.Format(
            "CREATE TABLE webpages_UsersInRoles ( RoleId INTEGER NOT NULL,  UserId INTEGER NOT NULL, FOREIGN KEY (RoleId) REFERENCES webpages_Roles (RoleId), FOREIGN KEY (UserId) REFERENCES {1} ({0}) );",
            UserIdColumn, UserTableName);
      }
    }

  }
}
