/*
 * Holds process-wide defaults for migrations and probes the environment for Entity Framework. The
 * static constructor assigns the schema and history-table names and then calls Initialize, which
 * sets the three private flags to true; only Initialize sets them, so after type initialization
 * IsConfigured, IsEntityFrameworkLoaded and IsTypeDiscoveryEnabled all return true. The
 * HasEntityFramework probes and IsMigrationsToolingFacade read configuration, loaded assemblies or
 * the application domain name on every call and cache nothing.
 */
using System;
using System.Configuration;
using System.Reflection;

namespace Devart.Common.Entity
{
    internal static class MigrationDefaults
    {
        private static bool isConfigured;
        private static bool isEntityFrameworkLoaded;
        private static bool isTypeDiscoveryEnabled;

        public static string ProductName;
        public static string DefaultSchema;
        public static string DefaultSchemaPrefix;
        public static string MigrationsHistoryTable;
        public static string MigrationsHistoryAlias;

        static MigrationDefaults()
        {
            ProductName = "EntityFramework";
            DefaultSchema = "dbo";
            DefaultSchemaPrefix = "dbo.";
            MigrationsHistoryTable = "__EFMigrationsHistory";
            // SchemaFilterBase.AddTableName stores this name in place of MigrationsHistoryTable
            // when caching is enabled.
            MigrationsHistoryAlias = "EFMigrationsHistory__";
            Initialize();
        }

        private static void Initialize()
        {
            SetConfigured(true);
            SetEntityFrameworkLoaded(true);
            SetTypeDiscoveryEnabled(true);
        }

        internal static bool HasEntityFrameworkConnectionString()
        {
            foreach (object item in ConfigurationManager.ConnectionStrings)
            {
                // Each entry is cast to ConnectionStringSettings, and the first whose provider
                // name matches exactly ends the scan with true.
                if (((ConnectionStringSettings)item).ProviderName == "System.Data.EntityClient")
                {
                    return true;
                }
            }
            return false;
        }

        internal static bool HasEntityFrameworkAssembly()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (!assembly.GlobalAssemblyCache)
                {
                    AssemblyName assemblyName = assembly.GetName();
                    // Names starting with System, Microsoft or Devart are skipped, so
                    // EntityFramework.SqlServer matches but Microsoft.EntityFrameworkCore does
                    // not.
                    if (!assemblyName.Name.StartsWith("System") && !assemblyName.Name.StartsWith("Microsoft") && !assemblyName.Name.StartsWith("Devart"))
                    {
                        if (assemblyName.Name.StartsWith("EntityFramework"))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        internal static bool IsMigrationsToolingFacade()
        {
            if (!IsEntityFrameworkLoaded())
            {
                return false;
            }
            string friendlyName;
            try
            {
                friendlyName = AppDomain.CurrentDomain.FriendlyName;
            }
            catch
            {
                return false;
            }
            return friendlyName.StartsWith("MigrationsToolingFacade");
        }

        public static bool IsConfigured()
        {
            return isConfigured;
        }

        private static void SetConfigured(bool value)
        {
            isConfigured = value;
        }

        public static bool IsEntityFrameworkLoaded()
        {
            return isEntityFrameworkLoaded;
        }

        private static void SetEntityFrameworkLoaded(bool value)
        {
            isEntityFrameworkLoaded = value;
        }

        public static bool IsTypeDiscoveryEnabled()
        {
            return isTypeDiscoveryEnabled;
        }

        private static void SetTypeDiscoveryEnabled(bool value)
        {
            isTypeDiscoveryEnabled = value;
        }
    }
}
