/*
 * Sets up the application's current membership and role providers against a user table, once, from
 * startup code. A provider is only set up if it is one of the extended Db types, and any other
 * provider is left untouched. For membership, the schema is created or checked. For roles, it is
 * created only when asked. Initialized is set once this runs, even if neither provider matched.
 */
using System;
using System.Web.Security;

namespace Devart.Common.Web
{
  public static class WebSecurity
  {
    private static bool _initialized;

    public static bool Initialized
    {
      get { return _initialized; }
      private set { _initialized = value; }
    }

    public static void InitializeDatabaseConnection(string connectionStringName, string userTableName,
      string userIdColumn, string userNameColumn, bool autoCreateTables)
    {
      InitializeProviders(connectionStringName, userTableName, userIdColumn, userNameColumn,
        autoCreateTables);
    }

    private static void InitializeProviders(string connectionStringName, string userTableName,
      string userIdColumn, string userNameColumn, bool autoCreateTables)
    {
      // A null result from "as" means the configured provider is of another type, so that provider
      // is skipped without an error.
      Providers.DbExtendedMembershipProvider membershipProvider = Membership.Provider as Providers.DbExtendedMembershipProvider;
      if (membershipProvider != null)
      {
        InitializeMembershipProvider(connectionStringName, membershipProvider, userTableName,
          userIdColumn, userNameColumn, autoCreateTables);
      }
      Providers.DbExtendedRoleProvider roleProvider = Roles.Provider as Providers.DbExtendedRoleProvider;
      if (roleProvider != null)
      {
        InitializeRoleProvider(connectionStringName, roleProvider, userTableName, userIdColumn, userNameColumn, autoCreateTables);
      }
      Initialized = true;
    }

    internal static void InitializeMembershipProvider(string connectionString,
      Providers.DbExtendedMembershipProvider provider, string userTableName,
      string userIdColumn, string userNameColumn, bool autoCreateTables)
    {
      // A second call throws only when both flags are already set.
      if (provider.InitializeCalled && provider.Initialized)
      {
        throw new InvalidOperationException("ExtendedMembershipProvider : Initialize already called");
      }
      provider.ConnectionString = connectionString;
      provider.UserIdColumn = userIdColumn;
      provider.UserNameColumn = userNameColumn;
      provider.UserTableName = userTableName;

      // With autoCreateTables off, the existing schema is checked through EnsureSchema instead.
      if (autoCreateTables)
      {
        provider.CreateDefaultSchema();
      }
      else
      {
        provider.EnsureSchema();
      }
      // The flags are set only after the schema step succeeds. If that step throws, they stay
      // unset, and a later call may try again.
      provider.InitializeCalled = true;
      provider.Initialized = true;
    }

    internal static void InitializeRoleProvider(string connectionString,
      Providers.DbExtendedRoleProvider provider,
      string userTableName, string userIdColumn, string userNameColumn, bool autoCreateTables)
    {
      if (provider.InitializeCalled && provider.Initialized)
      {
        throw new InvalidOperationException("ExtendedRoleProvider : Initialize already called");
      }
      provider.ConnectionString = connectionString;
      provider.UserTableName = userTableName;
      provider.UserIdColumn = userIdColumn;
      provider.UserNameColumn = userNameColumn;

      // Unlike membership, the role schema is not checked when autoCreateTables is false.
      if (autoCreateTables)
        provider.CreateDefaultSchema();

      provider.InitializeCalled = true;
      provider.Initialized = true;
    }
  }
}
