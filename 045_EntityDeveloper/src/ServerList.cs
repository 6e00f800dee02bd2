/*
 * Keeps one shared static registry of server descriptors, seeded with singleton instances and
 * extendable at runtime, so later registrations are seen by every lookup.
 */
using System.Collections.Generic;
using System.Linq;

namespace EntityDeveloper
{
    public class ServerList
    {
        /// <summary>
        /// Lookups return the first match, so seeded entries win over later ones sharing a name or
        /// type.
        /// </summary>
        private static List<ServerInfoBase> supportedServers = new List<ServerInfoBase> {
            OracleServerInfo.Instance, SqlServerInfo.Instance, SqlCeServerInfo.Instance, MySqlServerInfo.Instance, PgSqlServerInfo.Instance, SQLiteServerInfo.Instance, FirebirdServerInfo.Instance //rdbms
            , SalesforceServerInfo.Instance, ZohoServerInfo.Instance, SugarServerInfo.Instance, DynamicsServerInfo.Instance, MailChimpServerInfo.Instance, //CRM, 
            MagentoServerInfo.Instance, ExactTargetServerInfo.Instance, FreshBooksServerInfo.Instance, QuickBooksServerInfo.Instance, BigcommerceServerInfo.Instance //etc
        };


        public static void RegisterServer(ServerInfoBase serverInfo)
        {
            // Duplicates are not rejected.
            supportedServers.Add(serverInfo);
        }

        public static ServerInfoBase GetServer(string name)
        {
            // Uses case-sensitive string equality and returns null when nothing matches.
            return supportedServers.FirstOrDefault(s => s.Name == name);
        }

        public static IList<ServerInfoBase> AllServers()
        {
            // The wrapper still shows later registrations.
            return supportedServers.AsReadOnly();
        }

        public static T GetInstance<T>()
        {
            // First throws InvalidOperationException when no entry is a T.
            return supportedServers.OfType<T>().First();
        }
    }
}
