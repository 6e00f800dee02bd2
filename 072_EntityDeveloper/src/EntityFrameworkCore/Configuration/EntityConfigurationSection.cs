/*
 * Exposes optional string attributes of an application configuration section as read-only
 * properties, and each getter reads the base ConfigurationElement indexer with the same key that
 * its ConfigurationProperty attribute declares. In this document only AssembliesPath is read. The
 * executor reads it after loading the section from the path entityDeveloper/EFCore.
 */
using System.Configuration;
using EntityDeveloper.Configuration;

namespace EntityDeveloper.EntityFrameworkCore.Configuration
{
	public class EntityConfigurationSection : ProviderConfigurationSection
	{
		/// <summary>
		/// This is the folder the executor joins with each required assembly name plus .dll when it
		/// is not resolving through the solution, and that AssemblyResolveHandler searches for
		/// unresolved assemblies. The executor turns null into an empty string, so Path.Combine
		/// then yields a bare file name such as Foo.dll, which File.Exists checks against the
		/// current directory.
		/// </summary>
		[ConfigurationProperty("core-assemblies-path", IsRequired = false)]
		public string AssembliesPath
		{
			get { return (string)this["core-assemblies-path"]; }
		}
		/// <summary>
		/// Each key string appears twice, in the attribute and in the getter. Both must be changed
		/// together, otherwise the getter no longer reads the declared attribute. The keys from
		/// here on are per-provider version settings; none is required, so an absent attribute is
		/// not an error.
		/// </summary>
		[ConfigurationProperty("mysql_nuget_version", IsRequired = false)]
		public string MySqlNugetVersion
		{
			get { return (string)this["mysql_nuget_version"]; }
		}
		[ConfigurationProperty("pgsql_nuget_version", IsRequired = false)]
		public string PgSqlNugetVersion
		{
			get { return (string)this["pgsql_nuget_version"]; }
		}
		[ConfigurationProperty("oracle_nuget_version", IsRequired = false)]
		public string OracleNugetVersion
		{
			get { return (string)this["oracle_nuget_version"]; }
		}
		[ConfigurationProperty("sqlite_nuget_version", IsRequired = false)]
		public string SQLiteNugetVersion
		{
			get { return (string)this["sqlite_nuget_version"]; }
		}
		[ConfigurationProperty("db2_nuget_version", IsRequired = false)]
		public string Db2NugetVersion
		{
			get { return (string)this["db2_nuget_version"]; }
		}
		[ConfigurationProperty("salesforce_nuget_version", IsRequired = false)]
		public string SalesforceNugetVersion
		{
			get { return (string)this["salesforce_nuget_version"]; }
		}
		[ConfigurationProperty("bigcommerce_nuget_version", IsRequired = false)]
		public string BigcommerceNugetVersion
		{
			get { return (string)this["bigcommerce_nuget_version"]; }
		}
		[ConfigurationProperty("dynamics_nuget_version", IsRequired = false)]
		public string DynamicsNugetVersion
		{
			get { return (string)this["dynamics_nuget_version"]; }
		}
		[ConfigurationProperty("exacttarget_nuget_version", IsRequired = false)]
		public string ExactTargetNugetVersion
		{
			get { return (string)this["exacttarget_nuget_version"]; }
		}
		[ConfigurationProperty("freshbooks_nuget_version", IsRequired = false)]
		public string FreshBooksNugetVersion
		{
			get { return (string)this["freshbooks_nuget_version"]; }
		}
		[ConfigurationProperty("magento_nuget_version", IsRequired = false)]
		public string MagentoNugetVersion
		{
			get { return (string)this["magento_nuget_version"]; }
		}
		[ConfigurationProperty("mailchimp_nuget_version", IsRequired = false)]
		public string MailChimpNugetVersion
		{
			get { return (string)this["mailchimp_nuget_version"]; }
		}
		[ConfigurationProperty("quickbooks_nuget_version", IsRequired = false)]
		public string QuickBooksNugetVersion
		{
			get { return (string)this["quickbooks_nuget_version"]; }
		}
		[ConfigurationProperty("sugar_nuget_version", IsRequired = false)]
		public string SugarNugetVersion
		{
			get { return (string)this["sugar_nuget_version"]; }
		}
		[ConfigurationProperty("zoho_nuget_version", IsRequired = false)]
		public string ZohoNugetVersion
		{
			get { return (string)this["zoho_nuget_version"]; }
		}

		/// <summary>
		/// Source keys exist for only four of the providers that have version keys above. Like
		/// every property here, they are optional and have only a getter.
		/// </summary>
		[ConfigurationProperty("mysql_nuget_source", IsRequired = false)]
		public string MySqlNugetSource
		{
			get { return (string)this["mysql_nuget_source"]; }
		}
		[ConfigurationProperty("oracle_nuget_source", IsRequired = false)]
		public string OracleNugetSource
		{
			get { return (string)this["oracle_nuget_source"]; }
		}
		[ConfigurationProperty("pgsql_nuget_source", IsRequired = false)]
		public string PgSqlNugetSource
		{
			get { return (string)this["pgsql_nuget_source"]; }
		}
		[ConfigurationProperty("sqlite_nuget_source", IsRequired = false)]
		public string SQLiteNugetSource
		{
			get { return (string)this["sqlite_nuget_source"]; }
		}
	}
}
