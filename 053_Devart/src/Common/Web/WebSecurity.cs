using System;
using System.Web.Security;

using Devart.Common.Web.Providers;

namespace Devart.Common.Web
{
  /// <summary>
  /// Represents a class for named database connections.
  /// </summary>
  public static class WebSecurity
  {
    /// <summary>
    /// Gets, whether <see cref="InitializeDatabaseConnection"/> is called.
    /// </summary>
    public static bool Initialized { get; private set; }

    /// <summary>
    /// This function checks to see whether Security database exist. 
    /// If it does not exist and the databaseExist parameter is false, it will create a new security database. 
    /// Call initialize database connection function in the first page of your website, before any database operation is requested.
    /// </summary>
    /// <param name="connectionStringName">A string that contains the connection string to the web security database.</param>
    /// <param name="userTableName">Name of the table where user information is stored.</param>
    /// <param name="userIdColumn">Name of the user id column in the user table.</param>
    /// <param name="userNameColumn">Name of the user name column in the user table.</param>
    /// <param name="autoCreateTables">Specifies database creation mode.</param>
    /// <remarks>If true - provider will create tables in database.
    /// If false you must be sure that there are all tables required by provider.</remarks>
    public static void InitializeDatabaseConnection(string connectionStringName, string userTableName, string userIdColumn, string userNameColumn, bool autoCreateTables)
    {
      DbInitializeDatabaseConnection(connectionStringName, userTableName, userIdColumn, userNameColumn, autoCreateTables);
    }

    /// <summary>
    /// The connection string name is passed on as the connection string. Only the membership or
    /// role provider of the Db types is configured; other providers are skipped, and Initialized is
    /// set in any case.
    /// </summary>
    private static void DbInitializeDatabaseConnection(string connectionString, string userTableName, string userIdColumn, string userNameColumn, bool autoCreateTables)
    {
      var dbExtendedMembershipProvider = Membership.Provider as DbExtendedMembershipProvider;
      if(dbExtendedMembershipProvider != null)
        FillExtendedMembershipProvider(connectionString, dbExtendedMembershipProvider, userTableName, userIdColumn, userNameColumn, autoCreateTables);
      var dbExtendedRoleProvider = Roles.Provider as DbExtendedRoleProvider;
      if (dbExtendedRoleProvider != null)
        FillExtendedRoleProvider(connectionString, dbExtendedRoleProvider, userTableName, userIdColumn, userNameColumn, autoCreateTables);
      Initialized = true;
    }

    internal static void FillExtendedMembershipProvider(string connectionString, DbExtendedMembershipProvider membership, string usersTableName, string userIdColumn, string userNameColumn, bool autoCreateTables)
    {
      // A second initialization throws only when both flags are set.
      if (membership.InitializeCalled && membership.Initialized)
        throw new InvalidOperationException("ExtendedMembershipProvider : Initialize already called");

      membership.ConnectionString = connectionString;
      membership.UserIdColumn = userIdColumn;
      membership.UserNameColumn = userNameColumn;
      membership.UserTableName = usersTableName;
      // Without automatic creation, membership checks that the tables exist; the role provider
      // does no check at all.
      if (autoCreateTables)
        membership.PrepareDatabase();
      else
        membership.CheckDatabase();
      membership.InitializeCalled = true;
      membership.Initialized = true;
    }

    internal static void FillExtendedRoleProvider(string connectionString, DbExtendedRoleProvider roleProvider, string usersTableName, string userIdColumn, string userNameColumn, bool autoCreateTables)
    {
      // The same guard as for membership. The column settings must be assigned before
      // PrepareDatabase, because the table scripts use them.
      if (roleProvider.InitializeCalled && roleProvider.Initialized)
        throw new InvalidOperationException("ExtendedRoleProvider : Initialize already called");
      roleProvider.ConnectionString = connectionString;
      roleProvider.UserTableName = usersTableName;
      roleProvider.UserIdColumn = userIdColumn;
      roleProvider.UserNameColumn = userNameColumn;
      if (autoCreateTables)
        roleProvider.PrepareDatabase();
      roleProvider.InitializeCalled = true;
      roleProvider.Initialized = true;
    }
  }
}
