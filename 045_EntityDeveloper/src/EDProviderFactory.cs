/*
 * Builds the table of ADO.NET providers offered to the designer and resolves a DbProviderFactory
 * from a row of it. A static catalog of ProviderFactoryInfo entries supplies display names,
 * assembly names and factory type names. Each GetFactoryClasses call rebuilds the shared
 * ProvidersTable, starting from the machine registration in DbProviderFactories. Under Visual
 * Studio it then applies add/remove entries from the project configuration file, adds catalog
 * providers whose assemblies the project references, and adds the Microsoft SQLite package from
 * the NuGet cache. Otherwise it adds catalog providers found in the NuGet cache only. GetFactory
 * finds a row by invariant name and reads the public static Instance field of the type the row
 * names.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml;
using Devart.Shell;

namespace EntityDeveloper
{
	/// <summary>
	/// Catalog entry for a provider. When a detected version string sorts below OldTypeTillVersion,
	/// OldTypeName is used as the factory type instead. A positive AssemblyMajorVersion requires
	/// that major version, and HasNuGet false keeps the entry out of NuGet cache lookups.
	/// </summary>
	public class ProviderFactoryInfo
	{
		public ProviderFactoryInfo(string invariantName, string name, string description, string assemblyName, string typeName, bool hasNuGet = true, string oldTypeName = null, string oldTypeTillVersion = null, int assemblyMajorVersion = 0)
		{
			InvariantName = invariantName;
			Name = name;
			Description = description;
			AssemblyName = assemblyName;
			TypeName = typeName;
			HasNuGet = hasNuGet;
			OldTypeName = oldTypeName;
			OldTypeTillVersion = oldTypeTillVersion;
			AssemblyMajorVersion = assemblyMajorVersion;
		}

		public string InvariantName { get; private set; }
		public string Name { get; private set; }
		public string Description { get; private set; }
		public string AssemblyName { get; private set; }
		public string TypeName { get; private set; }
		public string OldTypeName { get; private set; }
		public string OldTypeTillVersion { get; private set; }
		public int AssemblyMajorVersion { get; private set; }
		public bool HasNuGet { get; private set; }
	}

	public static class EDProviderFactory
	{
		/// <summary>
		/// Element name searched for in the project configuration file.
		/// </summary>
		private const string DbProviderFactories = "DbProviderFactories";

		/// <summary>
		/// Lookups take the first entry with a matching invariant name. The two SQL Server Compact
		/// entries share assembly and type names and differ only by invariant name and required
		/// major version.
		/// </summary>
		static EDProviderFactory()
		{
			providers = new List<ProviderFactoryInfo>() 
			{
				new ProviderFactoryInfo("Devart.Data.Oracle", "dotConnect for Oracle", "Devart dotConnect for Oracle", "Devart.Data.Oracle",
					"Devart.Data.Oracle.OracleProviderFactory"),
					new ProviderFactoryInfo("Devart.Data.MySql", "dotConnect for MySQL", "Devart dotConnect for MySQL", "Devart.Data.MySql",
					"Devart.Data.MySql.MySqlProviderFactory"),
					new ProviderFactoryInfo("Devart.Data.PostgreSql", "dotConnect for PostgreSQL", "Devart dotConnect for PostgreSQL", "Devart.Data.PostgreSql",
					"Devart.Data.PostgreSql.PgSqlProviderFactory"),
					new ProviderFactoryInfo("Devart.Data.SQLite", "dotConnect for SQLite", "Devart dotConnect for SQLite", "Devart.Data.SQLite",
					"Devart.Data.SQLite.SQLiteProviderFactory"),
					new ProviderFactoryInfo("Oracle.DataAccess.Client", "ODP.NET, Unmanaged", "Oracle Data Provider for .NET, Unmanaged driver", "Oracle.DataAccess",
					"Oracle.DataAccess.Client.OracleClientFactory"),
					new ProviderFactoryInfo("Oracle.ManagedDataAccess.Client", "ODP.NET, Managed Driver", "Oracle Data Provider for .NET, Managed driver", "Oracle.ManagedDataAccess",
					"Oracle.ManagedDataAccess.Client.OracleClientFactory"),
					new ProviderFactoryInfo("MySql.Data.MySqlClient", "MySQL Data Provider", ".Net Framework Data Provider for MySQL", "MySql.Data",
					"MySql.Data.MySqlClient.MySqlClientFactory"),
					new ProviderFactoryInfo("MySqlConnector", "MySqlConnector", "Async MySQL ADO.NET Connector", "MySqlConnector",
					"MySqlConnector.MySqlConnectorFactory", oldTypeName: "MySql.Data.MySqlClient.MySqlClientFactory", oldTypeTillVersion: "0.99"),
					new ProviderFactoryInfo("Npgsql", "Npgsql Data Provider", ".NET Framework Data Provider for PostgreSQL", "Npgsql",
					"Npgsql.NpgsqlFactory"),
					new ProviderFactoryInfo("System.Data.SQLite", "SQLite Data Provider", ".NET Framework Data Provider for SQLite", "System.Data.SQLite",
					"System.Data.SQLite.SQLiteFactory"),
					new ProviderFactoryInfo("Microsoft.Data.SQLite", "Microsoft SQLite Data Provider", "Microsoft SQLite Data Provider", "Microsoft.Data.Sqlite",
					"Microsoft.Data.Sqlite.SqliteFactory"),
					new ProviderFactoryInfo("FirebirdSql.Data.FirebirdClient", "FirebirdClient", "FirebirdClient", "FirebirdSql.Data.FirebirdClient",
					"FirebirdSql.Data.FirebirdClient.FirebirdClientFactory"),
					new ProviderFactoryInfo("Devart.Data.DB2", "dotConnect for DB2", "Devart dotConnect for DB2", "Devart.Data.DB2",
					"Devart.Data.DB2.DB2ProviderFactory", false),
					new ProviderFactoryInfo("Devart.Data.Salesforce", "dotConnect for Salesforce", "Devart dotConnect for Salesforce", "Devart.Data.Salesforce",
					"Devart.Data.Salesforce.SalesforceProviderFactory", false),
					new ProviderFactoryInfo("Devart.Data.Zoho", "dotConnect for Zoho CRM", "Devart dotConnect for Zoho CRM", "Devart.Data.Zoho",
					"Devart.Data.Zoho.ZohoProviderFactory", false),
					new ProviderFactoryInfo("Devart.Data.Sugar", "dotConnect for SugarCRM", "Devart dotConnect for SugarCRM", "Devart.Data.Sugar",
					"Devart.Data.Sugar.SugarProviderFactory", false),
					new ProviderFactoryInfo("Devart.Data.Dynamics", "dotConnect for Dynamics 365", "Devart dotConnect for Dynamics 365", "Devart.Data.Dynamics",
					"Devart.Data.Dynamics.DynamicsProviderFactory", false),
					new ProviderFactoryInfo("Devart.Data.MailChimp", "dotConnect for Mailchimp", "Devart dotConnect for Mailchimp", "Devart.Data.MailChimp",
					"Devart.Data.MailChimp.MailChimpProviderFactory", false),
					new ProviderFactoryInfo("Devart.Data.Magento", "dotConnect for Magento", "Devart dotConnect for Magento", "Devart.Data.Magento",
					"Devart.Data.Magento.MagentoProviderFactory", false),
					new ProviderFactoryInfo("Devart.Data.ExactTarget", "dotConnect for Salesforce Marketing Cloud", "Devart dotConnect for Salesforce Marketing Cloud", "Devart.Data.ExactTarget",
					"Devart.Data.ExactTarget.ExactTargetProviderFactory", false),
					new ProviderFactoryInfo("Devart.Data.FreshBooks", "dotConnect for FreshBooks", "Devart dotConnect for FreshBooks", "Devart.Data.FreshBooks",
					"Devart.Data.FreshBooks.FreshBooksProviderFactory", false),
					new ProviderFactoryInfo("Devart.Data.QuickBooks", "dotConnect for QuickBooks", "Devart dotConnect for QuickBooks", "Devart.Data.QuickBooks",
					"Devart.Data.QuickBooks.QuickBooksProviderFactory", false),
					new ProviderFactoryInfo("Devart.Data.Bigcommerce", "dotConnect for BigCommerce", "Devart dotConnect for BigCommerce", "Devart.Data.Bigcommerce",
					"Devart.Data.Bigcommerce.BigcommerceProviderFactory", false),
					new ProviderFactoryInfo("Devart.Data.BigQuery", "dotConnect for BigQuery", "Devart dotConnect for BigQuery", "Devart.Data.BigQuery",
					"Devart.Data.BigQuery.BigQueryProviderFactory", false),
					new ProviderFactoryInfo("System.Data.SqlServerCe.3.5", "Microsoft SQL Server Compact Data Provider 3.5", ".NET Framework Data Provider for Microsoft SQL Server Compact", "System.Data.SqlServerCe",
					"System.Data.SqlServerCe.SqlCeProviderFactory", false, assemblyMajorVersion: 3),
					new ProviderFactoryInfo("System.Data.SqlServerCe.4.0", "Microsoft SQL Server Compact Data Provider 4.0", ".NET Framework Data Provider for Microsoft SQL Server Compact", "System.Data.SqlServerCe",
					"System.Data.SqlServerCe.SqlCeProviderFactory", false, assemblyMajorVersion: 4)
			};
		}

		/// <summary>
		/// Searches only the static catalog, not ProvidersTable, and returns null for an unknown
		/// name.
		/// </summary>
		public static ProviderFactoryInfo GetProviderFactoryInfo(string invariantName)
		{
			return providers.FirstOrDefault(p => p.InvariantName == invariantName);
		}

		/// <summary>
		/// Reruns the whole discovery on every call, so the returned table reflects the
		/// configuration and references at call time.
		/// </summary>
		public static DataTable GetFactoryClasses()
		{
			InitProviders();
			return ProvidersTable;
		}

		public static DbProviderFactory GetFactory(string providerInvariantName)
		{
			DataTable factoryTalbe = GetFactoryClasses();
			if (factoryTalbe != null)
			{
				// Find searches by the table's primary key. An unregistered name gives null and
				// falls through to the exception below.
				DataRow row = factoryTalbe.Rows.Find(providerInvariantName);
				if (row != null)
				{
					return GetFactory(row);
				}
			}
			throw CreateException(String.Format("Unable to find the requested .Net Framework Data Provider. It may not be installed. The provider invariant name is '{0}'.", providerInvariantName));
		}

		public static DbProviderFactory GetFactory(DataRow providerRow)
		{
			// If the column is missing or the value empty, control reaches the final exception
			// about the missing assembly qualified name.
			DataColumn typeName = providerRow.Table.Columns["AssemblyQualifiedName"];
			string invName = (string)providerRow["InvariantName"];
			if (typeName != null)
			{
				string assemblyName = providerRow[typeName] as string;
				if (!String.IsNullOrEmpty(assemblyName))
				{
					// The value has the form "Type, Assembly", as built by the helpers below. This
					// overload returns null instead of throwing when the type or assembly cannot
					// be found.
					Type t = Type.GetType(assemblyName);
					if (t == null)
						throw CreateException(String.Format("Failed to find or load the registered .Net Framework Data Provider. The provider invariant name is '{0}'.", invName));

					// Only a public static field named Instance declared on the type itself
					// qualifies. Its declared type must derive from DbProviderFactory, because
					// IsSubclassOf is false for DbProviderFactory itself.
					System.Reflection.FieldInfo field = t.GetField("Instance", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.DeclaredOnly);
					if (field != null && field.FieldType.IsSubclassOf(typeof(DbProviderFactory)))
					{
						object v = null;
						try
						{
							v = field.GetValue(null);
						}
						catch (Exception e)
						{
							string message = e.Message;
							// Walks to the innermost exception, so a failure wrapped by reflection
							// or a type initializer reports its root message.
							while (e.InnerException != null)
							{
								e = e.InnerException;
								message = e.Message;
							}
							throw CreateException(string.Format("Failed to create an instance of a System.Data.Common.DbProviderFactory derived type for the registered .Net Framework Data Provider. The provider invariant name is '{0}'.", invName) + 
								Environment.NewLine + "Inner Error: " + message);
						}
						// A null Instance value also ends in the "does not have an Instance field"
						// exception.
						if (v != null)
							return v as DbProviderFactory;
					}
					throw CreateException(String.Format("The requested .Net Framework Data Provider's implementation does not have an Instance field of a System.Data.Common.DbProviderFactory derived type. The provider invariant name is '{0}'.", invName));
				}
			}
			throw CreateException(String.Format("The missing .Net Framework Data Provider's assembly qualified name is required. The provider invariant name is '{0}'.", invName));
		}

		/// <summary>
		/// Order matters: the machine table comes first, then config entries, which may add,
		/// replace or remove rows. Referenced assemblies fill only invariants still missing, then
		/// NuGet SQLite is added. Exceptions from the first two sources are swallowed so one
		/// failing source does not block the rest.
		/// </summary>
		private static void InitProviders()
		{
			ProvidersTable = System.Data.Common.DbProviderFactories.GetFactoryClasses();
			if (StartupInfo.IsUnderVs)
			{
				try
				{
					InitHintFiles();
				}
				catch { }

				try
				{
					InitReferencedAssemblies();
				}
				catch { }

				// The fixed suffix replaces the versioned NuGet description built by the helper.
				AddProviderToProvidersTableFromNuGet("Microsoft.Data.SQLite", " [NuGet Package]");
			}
			else
			{
				InitProvidersFromNuGetPackagesOnly();
			}
		}

		/// <summary>
		/// Reads the first DbProviderFactories element found anywhere in the project configuration
		/// file. The XmlResolver is set to null so external resources referenced by the file are
		/// not resolved. An add entry needs name, invariant and type, while description may be
		/// empty. An add replaces any row with the same invariant, and a remove deletes it.
		/// </summary>
		private static void InitHintFiles()
		{
			ISolutionStructureProvider solutionStructureProvider = Devart.Shell.ServiceManager.GetService<ISolutionStructureProvider>();
			if (solutionStructureProvider != null)
			{
				string configFilePath = solutionStructureProvider.GetConfigurationFile();
				if (!String.IsNullOrEmpty(configFilePath) && File.Exists(configFilePath))
				{
					System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
					doc.XmlResolver = null;
					doc.Load(configFilePath);

					XmlNode factoriesNode = doc.SelectSingleNode(".//" + DbProviderFactories);
					if (factoriesNode != null && factoriesNode.HasChildNodes)
					{
						foreach (XmlNode node in factoriesNode.ChildNodes)
						{
							// Element names are compared case-sensitively; elements other than add
							// and remove are ignored.
							if (String.Equals(node.LocalName, "add"))
							{
								string name = node.Attributes["name"] != null ? node.Attributes["name"].Value : String.Empty;
								string description = node.Attributes["description"] != null ? node.Attributes["description"].Value : String.Empty;
								string invariant = node.Attributes["invariant"] != null ? node.Attributes["invariant"].Value : String.Empty;
								string type = node.Attributes["type"] != null ? node.Attributes["type"].Value : String.Empty;
								if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(invariant) && !String.IsNullOrEmpty(type))
								{
									AddProviderToProvidersTable(name, description, invariant, type);
								}
							}
							else if (String.Equals(node.LocalName, "remove"))
							{
								string invariant = node.Attributes["invariant"] != null ? node.Attributes["invariant"].Value : String.Empty;
								if (!String.IsNullOrEmpty(invariant))
								{
									RemoveProviderFromProvidersTable(invariant);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// For each catalog provider absent from the table, takes the first referenced assembly
		/// path whose name ends with the catalog assembly name plus ".dll", then registers it with
		/// an assembly qualified name built from the catalog type.
		/// </summary>
		private static void InitReferencedAssemblies()
		{
			ISolutionStructureProvider solutionStructureProvider = Devart.Shell.ServiceManager.GetService<ISolutionStructureProvider>();
			if (solutionStructureProvider == null)
				return;
			string[] referencedPaths = solutionStructureProvider.GetReferencedAssemblyPaths();
			if (ProvidersTable != null)
			{
				foreach (ProviderFactoryInfo providerInfo in providers)
				{
					if (ProvidersTable.Rows.Find(providerInfo.InvariantName) == null)
					{
						string assemblyPath = referencedPaths.Where(p => p.EndsWith(providerInfo.AssemblyName + ".dll")).FirstOrDefault();
						if (!string.IsNullOrEmpty(assemblyPath))
						{
							string assemblyQualifiedName = providerInfo.TypeName + ", " + providerInfo.AssemblyName;
							if (!string.IsNullOrEmpty(providerInfo.OldTypeName) && !string.IsNullOrEmpty(providerInfo.OldTypeTillVersion))
							{
								Version assemblyVersion = SafeAssemblyLoader.GetAssemblyVersion(assemblyPath);
								if (assemblyVersion != null && string.Compare(assemblyVersion.ToString(), providerInfo.OldTypeTillVersion, StringComparison.InvariantCultureIgnoreCase) < 0)
								{
									assemblyQualifiedName = providerInfo.OldTypeName + ", " + providerInfo.AssemblyName;
								}
							}
							// Lets the shared SQL Server Compact assembly register under only the
							// invariant whose major version it has. An unreadable version skips
							// the entry.
							if (providerInfo.AssemblyMajorVersion > 0)
                            {
								Version assemblyVersion = SafeAssemblyLoader.GetAssemblyVersion(assemblyPath);
								if (assemblyVersion == null || assemblyVersion.Major != providerInfo.AssemblyMajorVersion)
                                {
									continue;
                                }
							}
							AddProviderToProvidersTable(providerInfo.Name, providerInfo.Description, providerInfo.InvariantName, assemblyQualifiedName);
						}
					}
				}
			}
		}

		/// <summary>
		/// Adds every catalog provider that has a cached NuGet package and no row yet; entries
		/// default to HasNuGet true.
		/// </summary>
		private static void InitProvidersFromNuGetPackagesOnly()
		{
			if (!NuGetCache.IsAvailable)
				return;
			if (ProvidersTable == null)
				return;
			foreach (ProviderFactoryInfo providerInfo in providers)
			{
				AddProviderToProvidersTableFromNuGet(providerInfo, ProvidersTable);
			}
		}

		/// <summary>
		/// Unknown invariant names are ignored; the given text replaces the versioned description
		/// suffix.
		/// </summary>
		private static void AddProviderToProvidersTableFromNuGet(string invariantName, string description)
		{
			if (!NuGetCache.IsAvailable)
				return;
			if (ProvidersTable == null)
				return;
			ProviderFactoryInfo providerInfo = providers.FirstOrDefault(p => p.InvariantName == invariantName);
			if (providerInfo != null)
			{
				AddProviderToProvidersTableFromNuGet(providerInfo, ProvidersTable, description);
			}
		}

		/// <summary>
		/// The parameters shadow the static fields, but AddProviderToProvidersTable writes to the
		/// static table. Both callers pass that same static table.
		/// </summary>
		private static void AddProviderToProvidersTableFromNuGet(ProviderFactoryInfo ProviderInfo, DataTable ProvidersTable, string additionalDescription = null)
		{
			if (ProviderInfo.HasNuGet && ProvidersTable.Rows.Find(ProviderInfo.InvariantName) == null)
			{
				NuGetCachePackage package = NuGetCache.GetPackageByAssemblyName(ProviderInfo.AssemblyName);
				if (package != null)
				{
					NuGetCacheAssemblyInfo info = package.GetLatestAssembly(true);
					if (!String.IsNullOrEmpty(info.AssemblyPath))
					{
						string assemblyQualifiedName = ProviderInfo.TypeName + ", " + ProviderInfo.AssemblyName;
						// Here the package version string, not the assembly file version, is
						// compared with the threshold.
						if (!string.IsNullOrEmpty(ProviderInfo.OldTypeName) && !string.IsNullOrEmpty(ProviderInfo.OldTypeTillVersion)
							&& string.Compare(info.PackageVersion, ProviderInfo.OldTypeTillVersion, StringComparison.InvariantCultureIgnoreCase) < 0)
						{
							assemblyQualifiedName = ProviderInfo.OldTypeName + ", " + ProviderInfo.AssemblyName;
						}
						// Default suffix example: " [NuGet package 'Npgsql' Version=<package
						// version>]" appended to the catalog description.
						string description = additionalDescription == null ?
							ProviderInfo.Description + string.Format(" [NuGet package '{0}' Version={1}]", ProviderInfo.AssemblyName, info.PackageVersion) : ProviderInfo.Description + additionalDescription;
						AddProviderToProvidersTable(ProviderInfo.Name, description, ProviderInfo.InvariantName, assemblyQualifiedName);
					}
				}
			}
		}

		/// <summary>
		/// Removing first keeps at most one row per invariant name. Values follow the first four
		/// columns of the DbProviderFactories table: Name, Description, InvariantName,
		/// AssemblyQualifiedName.
		/// </summary>
		private static void AddProviderToProvidersTable(string Name, string Description, string InvariantName, string AssemblyQualifiedName)
		{
			RemoveProviderFromProvidersTable(InvariantName);
			ProvidersTable.Rows.Add(new object[] { Name, Description, InvariantName, AssemblyQualifiedName });
		}

		private static void RemoveProviderFromProvidersTable(string InvariantName)
		{
			// Column 2 is InvariantName. A linear scan is used instead of Find, so the lookup does
			// not depend on a primary key.
			DataRow row = ProvidersTable.Rows.Cast<DataRow>().FirstOrDefault(r => r[2] != null && r[2].ToString() == InvariantName);
			if (row != null)
			{
				ProvidersTable.Rows.Remove(row);
			}
		}

		/// <summary>
		/// Callers throw the returned ConfigurationException themselves.
		/// </summary>
		private static Exception CreateException(string exceptionMessage)
		{
			return new ConfigurationException(exceptionMessage);
		}

		/// <summary>
		/// Replaced on every GetFactoryClasses call; all the helpers read and write this shared
		/// field.
		/// </summary>
		private static DataTable ProvidersTable;
		/// <summary>
		/// Filled once in the static constructor and never changed afterward.
		/// </summary>
		private static List<ProviderFactoryInfo> providers;
	}
}
