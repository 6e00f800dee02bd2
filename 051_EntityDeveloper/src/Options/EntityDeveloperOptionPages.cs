/*
 * String keys that identify option pages, in three groups: general and diagram pages,
 * database-specific pages, and service-specific pages. Each value equals its constant name.
 */
using Devart.Shell.Service;
using System.Windows.Forms;
using System.Xml.Serialization;
using EntityDeveloper.NetShell;
using Devart.Shell;

namespace EntityDeveloper.Options
{
    internal static class EntityDeveloperOptionPages
    {
        /// <summary>
        /// The general, NHibernate and diagram pages come first. The four diagram keys all share
        /// the "Diagram" prefix in both name and value.
        /// </summary>
        public const string GeneralOptions = "GeneralOptions";
        public const string NHibernateOptions = "NHibernateOptions";
        public const string DiagramGeneral = "DiagramGeneral";
        public const string DiagramDefaultDocument = "DiagramDefaultDocument";
        public const string DiagramPage = "DiagramPage";
        public const string DiagramPrint = "DiagramPrint";

        /// <summary>
        /// These are the database-specific page keys, one per database family.
        /// </summary>
        public const string OracleOptions = "OracleOptions";
        public const string PgSqlOptions = "PgSqlOptions";
        public const string MySqlOptions = "MySqlOptions";
        public const string SqlOptions = "SqlOptions";
        public const string SQLiteOptions = "SQLiteOptions";
        public const string FirebirdOptions = "FirebirdOptions";
        public const string DB2Options = "DB2Options";

        /// <summary>
        /// These are the service-specific page keys. All the values in this class are distinct, so
        /// no two pages resolve to the same key.
        /// </summary>
        public const string SalesforceOptions = "SalesforceOptions";
        public const string ZohoOptions = "ZohoOptions";
        public const string SugarOptions = "SugarOptions";
        public const string DynamicsOptions = "DynamicsOptions";
        public const string MailChimpOptions = "MailChimpOptions";
        public const string MagentoOptions = "MagentoOptions";
        public const string ExactTargetOptions = "ExactTargetOptions";
        public const string FreshBooksOptions = "FreshBooksOptions";
        public const string QuickBooksOptions = "QuickBooksOptions";
        public const string BigcommerceOptions = "BigcommerceOptions";
    }
}
