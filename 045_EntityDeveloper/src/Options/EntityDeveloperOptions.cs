/*
 * Holds string names for stored options: group names in one class, and option keys in the other,
 * both general and per data source. They are const, so their values are compiled into every
 * caller, and changing one needs those callers rebuilt to match.
 */
namespace EntityDeveloper.Options
{
	public static class EntityDeveloperOptionGroups
	{
		public const string GeneralOptions = "GeneralOptions";
		/// <summary>
		/// The value is Diagram, not DiagramOptions, so code that compares against the text must
		/// use this constant rather than the member name.
		/// </summary>
		public const string DiagramOptions = "Diagram";
		public const string ServersOptions = "ServersOptions";
		public const string NHibernateOptions = "NHibernateOptions";
	}

	public static class EntityDeveloperOptions
	{
		/// <summary>
		/// General settings: startup, NHibernate assembly location, update checks and refactoring
		/// renames.
		/// </summary>
		public const string StartupAction = "StartupAction";
		public const string NHibernateAssembliesPath = "NHibernateAssembliesPath";
		public const string LastCheckUpdates = "LastCheckUpdates";
		public const string CheckUpdatesOnStartup = "CheckUpdatesOnStartup";
		public const string RefactoringRenamedObjects = "RefactoringRenamedObjects";

		/// <summary>
		/// One key per data source, each spelled as its source name followed by Options.
		/// </summary>
		public const string MySqlOptions = "MySqlOptions";
		public const string PgSqlOptions = "PgSqlOptions";
		public const string OracleOptions = "OracleOptions";
		public const string SqlServerOptions = "SqlServerOptions";
		public const string SQLiteOptions = "SQLiteOptions";
		public const string FirebirdOptions = "FirebirdOptions";
		public const string DB2Options = "DB2Options";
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
