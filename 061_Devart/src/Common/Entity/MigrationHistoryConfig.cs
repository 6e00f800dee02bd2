/*
 * Process-wide migration-history settings: public static names for the history table and its
 * columns, and flags set once by the static constructor. It also has probes that inspect
 * configured connection strings, loaded assemblies and the app domain name. The probes read live
 * process state on every call and cache nothing.
 */
using System;
using System.Configuration;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Reflection;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Migration history settings shared by all providers
  /// </summary>
  internal static class MigrationHistoryConfig
  {
    private static bool _isInitialized;
    private static bool _isDesignTime;
    private static bool _isTestMode;

    /// <summary>
    /// Public mutable statics; a change reaches every reader in the process, for example
    /// GetSchemaName comparing against DefaultSchema.
    /// </summary>
    public static string EntityFrameworkName = "EntityFramework";
    public static string DefaultSchema = "dbo";
    public static string DefaultSchemaPrefix = "dbo.";
    public static string MigrationTableName = "__MigrationHistory";
    public static string LegacyTablePrefix = "MigrationHistory__";
    public static string MigrationIdColumn = "MigrationId";
    public static string CreatedOnColumn = "CreatedOn";
    public static string ContextKeyColumn = "ContextKey";
    public static string ModelColumn = "Model";
    public static string ProductVersionColumn = "ProductVersion";

    static MigrationHistoryConfig()
    {
      Initialize();
    }

    private static void Initialize()
    {
      IsInitialized = true;
      IsDesignTime = true;
      IsTestMode = true;
    }

    /// <summary>
    /// Returns true on the first configured connection string whose provider name is the Entity
    /// client; the comparison is ordinal and case-sensitive.
    /// </summary>
    internal static bool HasEntityConnection()
    {
      foreach (object item in ConfigurationManager.ConnectionStrings)
      {
        if (((ConnectionStringSettings)item).ProviderName == "System.Data.EntityClient")
          return true;
      }
      return false;
    }

    /// <summary>
    /// Skips GAC assemblies and names starting with any listed prefix, then returns true for the
    /// first remaining assembly carrying EdmSchemaAttribute.
    /// </summary>
    internal static bool HasEntityAssembly()
    {
      foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
      {
        if (!assembly.GlobalAssemblyCache)
        {
          AssemblyName name = assembly.GetName();
          if (!name.Name.StartsWith("System") && !name.Name.StartsWith("Microsoft") && !name.Name.StartsWith("Devart") && !name.Name.StartsWith("EntityFramework") &&
              assembly.GetCustomAttributes(typeof(EdmSchemaAttribute), false).Length != 0)
            return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Requires design-time mode; reading the friendly name can throw, and any failure counts as
    /// not running under the tooling.
    /// </summary>
    internal static bool IsMigrationsTooling()
    {
      if (!IsDesignTime)
        return false;
      string domainName;
      try
      {
        domainName = AppDomain.CurrentDomain.FriendlyName;
      }
      catch
      {
        return false;
      }
      return domainName.StartsWith("MigrationsToolingFacade");
    }

    public static bool IsInitialized
    {
      get { return _isInitialized; }
      private set { _isInitialized = value; }
    }

    public static bool IsDesignTime
    {
      get { return _isDesignTime; }
      private set { _isDesignTime = value; }
    }

    public static bool IsTestMode
    {
      get { return _isTestMode; }
      private set { _isTestMode = value; }
    }
  }
}
