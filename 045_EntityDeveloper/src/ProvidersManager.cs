/*
 * Maps ADO.NET provider invariant names to server types and display names, and resolves a vendor
 * object from a provider name and a connection string. The static constructor fills a
 * name-to-ServerType dictionary and the list of dc-prefixed providers before any member runs.
 * Lookups through GetServerType throw for names outside that dictionary, so every method built on
 * it throws for unknown providers as well. GetVendor first checks the configured provider list,
 * which is read once and cached, and otherwise builds a custom vendor from the server type.
 * Separate checks classify names as SqlClient variants or cloud providers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace EntityDeveloper
{
    public static partial class ProvidersManager
    {
        #region Constants

        /// <summary>
        /// These strings must match registered invariant names exactly, because the servers
        /// dictionary compares keys ordinally and case-sensitively.
        /// </summary>
        public const string dcMySQLInvariantName = "Devart.Data.MySql";
        public const string dcOracleInvariantName = "Devart.Data.Oracle";
        public const string dcPostgreSQLInvariantName = "Devart.Data.PostgreSql";
        public const string dcDB2InvariantName = "Devart.Data.DB2";
        public const string dcSQLiteInvariantName = "Devart.Data.SQLite";
        public const string dcSqlServerInvariantName = "Devart.Data.SqlServer";
        public const string dcSalesforceInvariantName = "Devart.Data.Salesforce";
        public const string dcZohoInvariantName = "Devart.Data.Zoho";
        public const string dcSugarInvariantName = "Devart.Data.Sugar";
        public const string dcDynamicsInvariantName = "Devart.Data.Dynamics";
        public const string dcMailChimpInvariantName = "Devart.Data.MailChimp";
        public const string dcMagentoInvariantName = "Devart.Data.Magento";
        public const string dcExactTargetInvariantName = "Devart.Data.ExactTarget";
        public const string dcFreshBooksInvariantName = "Devart.Data.FreshBooks";
        public const string dcQuickBooksInvariantName = "Devart.Data.QuickBooks";
        public const string dcBigcommerceInvariantName = "Devart.Data.Bigcommerce";

        /// <summary>
        /// Names for the platform's SqlClient and both SQL Server Compact providers; IsSqlServer
        /// compares against these three, ignoring case.
        /// </summary>
        public const string SqlClientInvariantName = "System.Data.SqlClient";
        public const string SqlClientCe35InvariantName = "System.Data.SqlServerCe.3.5";
        public const string SqlClientCe40InvariantName = "System.Data.SqlServerCe.4.0";
        public const string OracleClientInvariantName = "System.Data.OracleClient";

        public const string OracleDPInvariantName = "Oracle.DataAccess.Client";
        public const string OracleDPManagedInvariantName = "Oracle.ManagedDataAccess.Client";
        public const string MySQLConnectorNETInvariantName = "MySql.Data.MySqlClient";
        public const string NPgSQLInvariantName = "Npgsql";
        public const string SQLiteDPInvariantName = "System.Data.SQLite";
        public const string FirebirdInvariantName = "FirebirdSql.Data.FirebirdClient";
        public const string DB2InvariantName = "IBM.Data.DB2";

        #endregion

        #region Static public methods

        /// <summary>
        /// Reads the factory table registered with DbProviderFactories and keeps, in table order,
        /// the rows whose InvariantName is a key of servers; unknown providers are skipped instead
        /// of raising as they would in GetServerType.
        /// </summary>
        public static List<string> GetAllProviders()
        {
            var dtProviders = DbProviderFactories.GetFactoryClasses();
            var providers = new List<string>();

            foreach (DataRow drProvider in dtProviders.Rows)
            {
                // The as cast yields null for a non-string cell, and TryGetValue throws
                // ArgumentNullException for a null key.
                var invariant = drProvider["InvariantName"] as string;
                if (servers.TryGetValue(invariant, out _))
                {
                    providers.Add(invariant);
                }
            }

            return providers;
        }

        private static List<string> supportedProviders;

        /// <summary>
        /// Loads the configured provider list on first access and returns the same list afterwards,
        /// so later configuration changes are not seen through this property.
        /// </summary>
        private static List<string> SupportedProviders
        {
            get
            {
                if (supportedProviders == null)
                    supportedProviders = EdGenericConfiguration.Instance.GetDatabaseProviders();
                return supportedProviders;
            }
        }

        /// <summary>
        /// Rejects a null connection, then passes its provider name and connection string to the
        /// overload below.
        /// </summary>
        public static Vendor GetVendor(Connection connection)
        {
            if (connection == null)
                throw new EDApplicationException("Connection is not initialized properly.");

            return GetVendor(connection.ProviderName, connection.ConnectionString);
        }

        /// <summary>
        /// A null or empty name is rejected first. A name in the configured list gets its vendor
        /// from the configuration; any other name goes to GetCustomVendor, which throws through
        /// GetServerType if the name is not a key of servers.
        /// </summary>
        public static Vendor GetVendor(string providerName, string connectionString)
        {
            if (String.IsNullOrEmpty(providerName))
                throw new EDApplicationException("Provider is not initialized properly.");

            if (SupportedProviders.Contains(providerName))
                return EdGenericConfiguration.Instance.GetDatabaseProvider(providerName, connectionString);

            return GetCustomVendor(providerName, connectionString);
        }

        /// <summary>
        /// The server type is looked up from the name, so the name must be a key of servers or this
        /// throws before any vendor is built.
        /// </summary>
        private static Vendor GetCustomVendor(string providerName, string connectionString)
        {
            return new CustomVendor(providerName, GetServerType(providerName), connectionString);
        }

        #endregion

        /// <summary>
        /// Case-insensitive match against the SqlClient name and both Compact names. A null
        /// argument gives false, because String.Compare orders null before any string. The
        /// dc-prefixed SQL Server name is not among them.
        /// </summary>
        public static bool IsSqlServer(string providerInvariant)
        {
            return String.Compare(providerInvariant, SqlClientInvariantName, StringComparison.InvariantCultureIgnoreCase) == 0
                || String.Compare(providerInvariant, SqlClientCe35InvariantName, StringComparison.InvariantCultureIgnoreCase) == 0
                || String.Compare(providerInvariant, SqlClientCe40InvariantName, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Ordinal, case-sensitive search of DevartProviders; dcSqlServerInvariantName is not in
        /// that array, so it returns false.
        /// </summary>
        public static bool IsDevartProvider(string providerInvariant)
        {
            return DevartProviders.Contains(providerInvariant);
        }

        /// <summary>
        /// True when exactly one provider is configured, or exactly two that both pass IsSqlServer,
        /// such as SqlClient plus the Compact 4.0 name; the first entry is then returned. Any other
        /// count, zero included, gives false and a null name. Reads the configuration directly, not
        /// the cached SupportedProviders.
        /// </summary>
        public static bool OneProviderInstalled(out string providerInvariant)
        {
            List<string> providers = EdGenericConfiguration.Instance.GetDatabaseProviders();
            bool result = (providers.Count == 1);
            if (!result && (providers.Count == 2))
                result = IsSqlServer(providers[0]) && IsSqlServer(providers[1]);
            if (result)
                providerInvariant = providers[0];
            else
                providerInvariant = null;
            return result;
        }

        /// <summary>
        /// Assigned once, in the static constructor.
        /// </summary>
        public static string[] DevartProviders { get; private set; }

        /// <summary>
        /// Keyed by invariant name with the default ordinal comparer; several names can share one
        /// type, for example four names map to Oracle.
        /// </summary>
        static readonly Dictionary<string, ServerType> servers;

        /// <summary>
        /// Runs before any static member is used, so servers and DevartProviders are filled before
        /// anything reads them; indexer assignment overwrites a repeated key instead of throwing.
        /// </summary>
        static ProvidersManager()
        {
            servers = new Dictionary<string, ServerType>();

            servers[dcOracleInvariantName] = ServerType.Oracle;
            servers[dcPostgreSQLInvariantName] = ServerType.PostgreSQL;
            servers[dcMySQLInvariantName] = ServerType.MySQL;
            servers[dcSQLiteInvariantName] = ServerType.SQLite;
            servers[dcDB2InvariantName] = ServerType.DB2;
            servers[dcSqlServerInvariantName] = ServerType.SQLServer;

            // Both Compact versions share SQLServerCE, while plain SqlClient and the dc-prefixed
            // SQL Server name both map to SQLServer.
            servers[SqlClientCe35InvariantName] = ServerType.SQLServerCE;
            servers[SqlClientCe40InvariantName] = ServerType.SQLServerCE;
            servers[SqlClientInvariantName] = ServerType.SQLServer;

            servers[OracleClientInvariantName] = ServerType.Oracle;
            servers[OracleDPInvariantName] = ServerType.Oracle;
            servers[OracleDPManagedInvariantName] = ServerType.Oracle;
            servers[MySQLConnectorNETInvariantName] = ServerType.MySQL;
            servers[NPgSQLInvariantName] = ServerType.PostgreSQL;
            servers[SQLiteDPInvariantName] = ServerType.SQLite;
            servers[FirebirdInvariantName] = ServerType.Firebird;
            servers[DB2InvariantName] = ServerType.DB2;
            servers[dcSalesforceInvariantName] = ServerType.Salesforce;
            servers[dcZohoInvariantName] = ServerType.Zoho;
            servers[dcSugarInvariantName] = ServerType.Sugar;
            servers[dcDynamicsInvariantName] = ServerType.Dynamics;
            servers[dcMailChimpInvariantName] = ServerType.MailChimp;
            servers[dcMagentoInvariantName] = ServerType.Magento;
            servers[dcExactTargetInvariantName] = ServerType.ExactTarget;
            servers[dcFreshBooksInvariantName] = ServerType.FreshBooks;
            servers[dcQuickBooksInvariantName] = ServerType.QuickBooks;
            servers[dcBigcommerceInvariantName] = ServerType.Bigcommerce;

            DevartProviders = new string[]
			{
				dcOracleInvariantName,
				dcMySQLInvariantName,
				dcPostgreSQLInvariantName,
				dcSQLiteInvariantName,
				dcDB2InvariantName,
                dcSalesforceInvariantName,
                dcZohoInvariantName,
                dcSugarInvariantName,
                dcDynamicsInvariantName,
                dcMailChimpInvariantName,
                dcMagentoInvariantName,
                dcExactTargetInvariantName,
                dcFreshBooksInvariantName,
                dcQuickBooksInvariantName,
                dcBigcommerceInvariantName,
			};
        }

        /// <summary>
        /// Exact-match lookup; a name outside servers raises EDApplicationException, and a null
        /// name raises ArgumentNullException from the dictionary.
        /// </summary>
        public static ServerType GetServerType(string providerInvariantName)
        {
            if (servers.TryGetValue(providerInvariantName, out var retVal))
                return retVal;

            throw new EDApplicationException("Provider " + providerInvariantName + " not supported.");
        }

        /// <summary>
        /// Keeps the providers mapped to serverType in their original order. ToList forces the
        /// filter at once, so one unknown name anywhere in the list makes the whole call throw.
        /// </summary>
        public static List<string> GetSupportedProviders(ServerType serverType, List<string> allProviders)
        {
            return allProviders.Where(p => GetServerType(p) == serverType).ToList();
        }

        /// <summary>
        /// Returns each distinct server type in first-seen order: for example, an Oracle-mapped
        /// name, a MySQL-mapped name and another Oracle-mapped name give Oracle, MySQL. Unknown
        /// names throw.
        /// </summary>
        public static List<ServerType> GetSupportedServerList(List<string> providers)
        {
            var retVal = new List<ServerType>();

            foreach (string providerName in providers)
            {
                var server = GetServerType(providerName);
                if (!retVal.Contains(server))
                    retVal.Add(server);
            }

            return retVal;
        }

        /// <summary>
        /// Matches ten cloud server types; the list has to stay in step with IsCloudProvider and
        /// with the servers mappings for those providers.
        /// </summary>
        public static bool IsCloud(ServerType serverType)
        {
            return serverType == ServerType.Salesforce
                || serverType == ServerType.Zoho
                || serverType == ServerType.Sugar
                || serverType == ServerType.Dynamics
                || serverType == ServerType.MailChimp
                || serverType == ServerType.Magento
                || serverType == ServerType.ExactTarget
                || serverType == ServerType.FreshBooks
                || serverType == ServerType.QuickBooks
                || serverType == ServerType.Bigcommerce;
        }

        /// <summary>
        /// Uses == on strings, so unlike IsSqlServer the match is case-sensitive; it covers the ten
        /// providers whose servers entries give the types that IsCloud accepts.
        /// </summary>
        public static bool IsCloudProvider(string invariantName)
        {
            return invariantName == dcSalesforceInvariantName
                || invariantName == dcZohoInvariantName
                || invariantName == dcSugarInvariantName
                || invariantName == dcDynamicsInvariantName
                || invariantName == dcMailChimpInvariantName
                || invariantName == dcMagentoInvariantName
                || invariantName == dcExactTargetInvariantName
                || invariantName == dcFreshBooksInvariantName
                || invariantName == dcQuickBooksInvariantName
                || invariantName == dcBigcommerceInvariantName;
        }

        /// <summary>
        /// Gives a readable label for the dc-prefixed names other than SQL Server and for two other
        /// providers. Any other name, null included, falls to default and is returned unchanged.
        /// </summary>
        public static string GetProviderFullName(string providerInvariantName)
        {
            switch (providerInvariantName)
            {
                case dcOracleInvariantName:
                    return "Devart dotConnect for Oracle";
                case dcMySQLInvariantName:
                    return "Devart dotConnect for MySQL";
                case dcPostgreSQLInvariantName:
                    return "Devart dotConnect for PostgreSQL";
                case dcSQLiteInvariantName:
                    return "Devart dotConnect for SQLite";
                case dcDB2InvariantName:
                    return "Devart dotConnect for DB2";
                case dcSalesforceInvariantName:
                    return "Devart dotConnect for Salesforce";
                case dcZohoInvariantName:
                    return "Devart dotConnect for Zoho";
                case dcSugarInvariantName:
                    return "Devart dotConnect for Sugar";
                case dcDynamicsInvariantName:
                    return "Devart dotConnect for Dynamics";
                case dcMailChimpInvariantName:
                    return "Devart dotConnect for MailChimp";
                case dcMagentoInvariantName:
                    return "Devart dotConnect for Magento";
                case dcExactTargetInvariantName:
                    return "Devart dotConnect for ExactTarget";
                case dcFreshBooksInvariantName:
                    return "Devart dotConnect for FreshBooks";
                case dcQuickBooksInvariantName:
                    return "Devart dotConnect for QuickBooks";
                case dcBigcommerceInvariantName:
                    return "Devart dotConnect for Bigcommerce";
                case MySQLConnectorNETInvariantName:
                    return "MySQL Connector/Net";
                case FirebirdInvariantName:
                    return "FirebirdClient";
                default:
                    return providerInvariantName;
            }
        }
    }
}
