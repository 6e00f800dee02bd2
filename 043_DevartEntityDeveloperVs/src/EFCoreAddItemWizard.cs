/*
 * Sets up new EF Core models from the active Visual Studio project and, while the model's update
 * wizard runs, decides which NuGet packages the project needs and installs them. SetModelSettings
 * takes the target framework, EF Core version and namespace from the first active project.
 * UpdateWizardStarting attaches two handlers that later read those settings back from the model.
 * OnCheckingForUpdatesStarted fills the event's package list, picking package ids and pinned
 * versions by provider invariant name, EF Core version and project target framework, and sets
 * whether installation is possible. OnInstallingUpdatesStarted passes that same list to
 * NuGetLoader, and UpdateWizardFinished detaches both handlers.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using EnvDTE80;
using Devart.Common.Design;
using AssemblyItem = EntityDeveloper.AssemblyItem;

namespace Devart.EntityDeveloper.Vs
{
	using EntityDeveloper = global::EntityDeveloper;

	internal class EFCoreAddItemWizard : AddItemWizard
	{
		protected override EntityDeveloper.ModelDescriptor GetModelDescriptor()
		{
			return EntityDeveloper.EdConfiguration.GetEFCoreDescriptor();
		}

		/// <summary>
		/// Runs the base settings first and then overrides them from the first active project. The
		/// model is cast to the EF Core EntityContextModel, so a model of any other type throws
		/// here. With no active project, only the base settings apply.
		/// </summary>
		protected override void SetModelSettings(EntityDeveloper.ContextModel model, DTE dte)
		{
			base.SetModelSettings(model, dte);
			var efmodel = (EntityDeveloper.EntityFrameworkCore.EntityContextModel)model;

			Project activeProject = null;
			object[] activeProjects = (object[])dte.ActiveSolutionProjects;
			if (activeProjects.Length > 0)
			{
				string defaultNamespace = string.Empty;
				try
				{
					// Only the first active project is used. The namespace is read before anything
					// else in the try, so it is still applied below if reading the target
					// framework or a later step throws; any such failure is swallowed and leaves
					// the remaining settings unchanged.
					activeProject = (Project)activeProjects[0];
					defaultNamespace = activeProject.Properties.Item("DefaultNamespace").Value as string;
					model.Settings.TargetFramework = activeProject.GetTargetFramework();
					// V3_1 is the default and is kept whenever the chain below assigns nothing,
					// including every target for which IsDotNet() returns true.
					efmodel.Settings.EntityFrameworkCoreVersion = EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V3_1;
					if (!(model.Settings.TargetFramework.IsDotNet()))
					{
						// For these targets the connection string is not stored in app config.
						efmodel.Settings.ConnectionStringInAppConfig = false;
						if (model.Settings.TargetFramework.IsNetCore())
						{
							// Checked newest first, so each target gets the first match:
							// NetCore_3_1 or later gets V8_0, NetCore_3_0 gets V7_0, anything from
							// NET_Core_App_2_1 up to that gets V5_0, and the three older values
							// are matched exactly.
							if (model.Settings.TargetFramework >= EntityDeveloper.TargetFramework.NetCore_3_1)
								efmodel.Settings.EntityFrameworkCoreVersion = EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V8_0;
							else if (model.Settings.TargetFramework >= EntityDeveloper.TargetFramework.NetCore_3_0)
								efmodel.Settings.EntityFrameworkCoreVersion = EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V7_0;
							else if (model.Settings.TargetFramework >= EntityDeveloper.TargetFramework.NET_Core_App_2_1)
								efmodel.Settings.EntityFrameworkCoreVersion = EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V5_0;
							else if (model.Settings.TargetFramework == EntityDeveloper.TargetFramework.NET_Core_App_2_0)
								efmodel.Settings.EntityFrameworkCoreVersion = EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V3_1;
							else if (model.Settings.TargetFramework == EntityDeveloper.TargetFramework.NETCOre_21)
								efmodel.Settings.EntityFrameworkCoreVersion = EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V2_2;
							else if (model.Settings.TargetFramework == EntityDeveloper.TargetFramework.NET_Core_1)
								efmodel.Settings.EntityFrameworkCoreVersion = EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V1_1;
						}
					}
				}
				catch
				{
				}

				// The project namespace goes through NamesValidator before it is stored; an empty
				// or unreadable namespace leaves the model's DefaultNamespace unchanged.
				if (!string.IsNullOrEmpty(defaultNamespace))
					efmodel.DefaultNamespace = EntityDeveloper.NamesValidator.GetValidIdentifier(defaultNamespace);
			}
		}

		/// <summary>
		/// Both delegates are kept in fields so that UpdateWizardFinished removes the same
		/// instances that UpdateWizardStarting attached.
		/// </summary>
		EntityDeveloper.UpdateWizardEventHandler checkingForUpdatesHandler;
		EntityDeveloper.UpdateWizardEventHandler installingUpdatesHandler;
		
		/// <summary>
		/// Must run before UpdateWizardFinished for the same wizard. Each call attaches a new pair
		/// of handlers and overwrites the stored fields.
		/// </summary>
		protected override void UpdateWizardStarting(EntityDeveloper.UpdateWizard wizard)
		{
			checkingForUpdatesHandler = new EntityDeveloper.UpdateWizardEventHandler(this.OnCheckingForUpdatesStarted);
			wizard.CheckingForUpdatesStarted += this.checkingForUpdatesHandler;
			installingUpdatesHandler = new EntityDeveloper.UpdateWizardEventHandler(this.OnInstallingUpdatesStarted);
			wizard.InstallingUpdatesStarted += this.installingUpdatesHandler;
		}

		protected override void UpdateWizardFinished(EntityDeveloper.UpdateWizard wizard)
		{
			wizard.CheckingForUpdatesStarted -= this.checkingForUpdatesHandler;
			wizard.InstallingUpdatesStarted -= this.installingUpdatesHandler;
		}

		private void OnCheckingForUpdatesStarted(object sender, EntityDeveloper.UpdateWizardEventArgs e)
		{
			// Nothing is added to e.Packages and CanInstall is not touched when there is no active
			// project.
			Project activeProject = this.GetActiveProject();
			if (activeProject == null)
				return;

			var model = (EntityDeveloper.EntityFrameworkCore.EntityContextModel)e.Model;
			string invariantName = model.GetProviderName();

			bool finSupportNetTargeting = Devart.Common.Vs.ProjectHelper.SupportNetTargeting(activeProject);
			var finTargetFramework = Devart.Common.Design.Converter.GetTargetFramework(System.Convert.ToInt32(activeProject.Properties.Item("TargetFramework").Value));
			// Lower framework bound used below to separate legacy projects; it takes one value
			// when Converter reports VsVersion.v15 and another otherwise.
			Version tfminVersion = (Converter.GetCurrentVersion() == VsVersion.v15) ? new Version(0, 4, 6, 2) : new Version(0, 4, 6, 1);
			bool finCanAddDlls;
			bool finAddSystemPackage = false;

			// finQProvider is the EF Core provider package and finQProxies the lazy-loading
			// proxies package. Their names and versions are filled in below, and a branch can set
			// the proxies name to null, which keeps it out of e.Packages.
			AssemblyItem finQProvider = new AssemblyItem();
			AssemblyItem finQProxies = new AssemblyItem();
			finQProxies.AssemblyName = "Microsoft.EntityFrameworkCore.Proxies";
			// Extra packages, appended after the provider and the proxies in the order they are
			// added.
			List<AssemblyItem> configurationPackages = new List<AssemblyItem>();

			// Devart providers take versions from the shared configuration file; every other
			// provider goes through the fixed tables in the else branch.
			if (EntityDeveloper.ProvidersManager.IsDevartProvider(invariantName))
			{
				var supportSpatialSQLite = false;
				if (invariantName == "Devart.Data.Oracle" || invariantName == "Devart.Data.MySql" || invariantName == "Devart.Data.PostgreSql" || invariantName == "Devart.Data.SQLite")
					supportSpatialSQLite = true;
				// Spatial packages apply only to these four Devart providers, with EF Core V3_1 or
				// later, and only when the model contains spatial types.
				var tmpspatial = supportSpatialSQLite && model.Settings.EntityFrameworkCoreVersion >= EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V3_1 && model.HasSpatials;
				// With net targeting support the Devart EFCore package itself is used; for example
				// Devart.Data.MySql with spatials becomes
				// Devart.Data.MySql.EFCore.NetTopologySuite. Without it, Relational is used and
				// spatial support comes from separate packages.
				if (finSupportNetTargeting)
				{
					finQProvider.AssemblyName = invariantName + ".EFCore";
					if (tmpspatial)
						finQProvider.AssemblyName += ".NetTopologySuite";

					// Versions come from the entityDeveloper/EFCore section of the config file
					// opened by ProductInfo. If that section is missing, the provider keeps the
					// version a new AssemblyItem starts with.
					var ecSection = EntityDeveloper.ProductInfo.OpenConfiguration().GetSection("entityDeveloper/EFCore") as EntityDeveloper.EntityFrameworkCore.Configuration.EntityConfigurationSection;
					if (ecSection != null)
					{
						// Only the first four cases also set a package source; an unlisted Devart
						// provider gets a null version.
						switch (invariantName)
						{
							case "Devart.Data.PostgreSql":
								finQProvider.Version = ecSection.PgSqlNugetVersion;
								finQProvider.Source = ecSection.PgSqlNugetSource;
								break;
							case "Devart.Data.MySql":
								finQProvider.Version = ecSection.MySqlNugetVersion;
								finQProvider.Source = ecSection.MySqlNugetSource;
								break;
							case "Devart.Data.Oracle":
								finQProvider.Version = ecSection.OracleNugetVersion;
								finQProvider.Source = ecSection.OracleNugetSource;
								break;
							case "Devart.Data.SQLite":
								finQProvider.Version = ecSection.SQLiteNugetVersion;
								finQProvider.Source = ecSection.SQLiteNugetSource;
								break;
							case "Devart.Data.DB2":
								finQProvider.Version = ecSection.Db2NugetVersion;
								break;
							case "Devart.Data.Salesforce":
								finQProvider.Version = ecSection.SalesforceNugetVersion;
								break;
							case "Devart.Data.Bigcommerce":
								finQProvider.Version = ecSection.BigcommerceNugetVersion;
								break;
							case "Devart.Data.Dynamics":
								finQProvider.Version = ecSection.DynamicsNugetVersion;
								break;
							case "Devart.Data.ExactTarget":
								finQProvider.Version = ecSection.ExactTargetNugetVersion;
								break;
							case "Devart.Data.FreshBooks":
								finQProvider.Version = ecSection.FreshBooksNugetVersion;
								break;
							case "Devart.Data.Magento":
								finQProvider.Version = ecSection.MagentoNugetVersion;
								break;
							case "Devart.Data.MailChimp":
								finQProvider.Version = ecSection.MailChimpNugetVersion;
								break;
							case "Devart.Data.QuickBooks":
								finQProvider.Version = ecSection.QuickBooksNugetVersion;
								break;
							case "Devart.Data.Sugar":
								finQProvider.Version = ecSection.SugarNugetVersion;
								break;
							case "Devart.Data.Zoho":
								finQProvider.Version = ecSection.ZohoNugetVersion;
								break;
							default:
								finQProvider.Version = null;
								break;
						}

						// The EF Core major version is appended as a fourth part: a configured
						// x.y.z becomes x.y.z.8 for V8_0 and x.y.z.7 for V7_0, and is left as
						// configured for other versions.
						if (!string.IsNullOrEmpty(finQProvider.Version))
						{
							if (model.Settings.EntityFrameworkCoreVersion == EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V8_0)
								finQProvider.Version += ".8";
							else if (model.Settings.EntityFrameworkCoreVersion == EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V7_0)
								finQProvider.Version += ".7";
						}
					}
					finCanAddDlls = true;

					// Proxies are pinned only for V3_1 and V2_2. For later versions their version
					// stays unset, and for V1_1 the proxies package is dropped.
					if (model.Settings.EntityFrameworkCoreVersion == EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V3_1)
						finQProxies.Version = "3.1.32";

					else if (model.Settings.EntityFrameworkCoreVersion == EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V2_2)
					{
						// For V2_2 the configured Devart package moves to the extra list under the
						// bare invariant name, and the provider slot becomes Relational 2.2.6. The
						// order matters: the configured version is copied before it is
						// overwritten.
						configurationPackages.Add(new AssemblyItem() { AssemblyName = invariantName, Version = finQProvider.Version, Enabled = true });
						finQProvider.AssemblyName = "Microsoft.EntityFrameworkCore.Relational";
						finQProvider.Version = "2.2.6";
						finQProxies.Version = "2.2.6";
					}

					else if (model.Settings.EntityFrameworkCoreVersion == EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V1_1)
						finQProxies.AssemblyName = null;
				}
				else
				{
					// Without net targeting the provider is always Relational, pinned by the
					// project's framework: below tfminVersion it is 1.1.5 with no proxies,
					// otherwise 3.1.32. In each case finCanAddDlls then depends on a further
					// minimum framework.
					finQProvider.AssemblyName = "Microsoft.EntityFrameworkCore.Relational";
					if (finTargetFramework < tfminVersion)
					{
						finQProvider.Version = "1.1.5";
						finQProxies.AssemblyName = null;

						finCanAddDlls = finTargetFramework >= new Version(0, 4, 5, 1);
					}
					else
					{
						finQProvider.Version = "3.1.32";
						finCanAddDlls = finTargetFramework >= new Version(0, 4, 6, 0);
					}

					// Spatial dependencies are added as separate packages here, plus two more for
					// SQLite.
					if (tmpspatial)
					{
						configurationPackages.Add(new AssemblyItem() { AssemblyName = "NetTopologySuite", Version = "2.4.0", Enabled = true });
						if (invariantName == "Devart.Data.SQLite")
						{
							configurationPackages.Add(new AssemblyItem() { AssemblyName = "NetTopologySuite.IO.SpatiaLite", Version = "2.0.0", Enabled = true });
							configurationPackages.Add(new AssemblyItem() { AssemblyName = "mod_spatialite", Version = "4.3.0.1", Enabled = true });
						}
					}
				}
			}
			else
			{
				// Third-party spatial support needs V2_2 or later, a lower floor than the V3_1
				// required for Devart providers.
				var supportSpatial = model.Settings.EntityFrameworkCoreVersion >= EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V2_2 && model.HasSpatials;
				finQProvider.AssemblyName = GetThirdPartyNuGetPackageName(invariantName, supportSpatial, model.Settings.EntityFrameworkCoreVersion);

				// Legacy path, taken for EF Core V1_1, for a framework below tfminVersion without
				// net targeting, or for one below Version(0,2,0,0) with it. The provider is pinned
				// to a 1.x version, the three providers listed together get a null version, and
				// proxies are dropped.
				if (model.Settings.EntityFrameworkCoreVersion == EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V1_1 ||
					!finSupportNetTargeting && finTargetFramework < tfminVersion ||
					finSupportNetTargeting && finTargetFramework < new Version(0, 2, 0, 0))
				{
					switch (invariantName)
					{
						case "System.Data.SqlClient":
							finQProvider.Version = "1.1.5";
							break;
						case "System.Data.SqlServerCe.3.5":
						case "System.Data.SqlServerCe.4.0":
							finQProvider.Version = "1.1.0.2";
							break;
						case "Microsoft.Data.SQLite":
						case "System.Data.SQLite":
							finQProvider.Version = "1.1.5";
							break;
						case "Npgsql":
							finQProvider.Version = "1.1.1";
							break;
						case "IBM.Data.DB2":
							finQProvider.Version = "1.1.1.101";
							break;
						case "MySql.Data.MySqlClient":
						case "MySqlConnector":
						case "FirebirdSql.Data.FirebirdClient":
							finQProvider.Version = null;
							break;
						default:
							finQProvider.Version = "1.1.5";
							break;
					}

					// DLLs may be added when the project supports net targeting or its framework
					// reaches Version(0,4,5,1).
					finCanAddDlls = (finSupportNetTargeting || finTargetFramework >= new Version(0, 4, 5, 1));
					finQProxies.AssemblyName = null;
				}
				else if (model.Settings.EntityFrameworkCoreVersion == EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V2_2)
				{
					// Each EF Core version has its own table that pins the provider and the
					// matching proxies package. These switches have no default, so a provider that
					// is not listed, such as the SQL Server Compact ones, keeps the versions a new
					// AssemblyItem starts with, while the name from GetThirdPartyNuGetPackageName
					// still applies.
					switch (invariantName)
					{
						case "System.Data.SqlClient":
							finQProvider.Version = "2.2.6";
							finQProxies.Version = "2.2.6";
							break;
						case "Microsoft.Data.SQLite":
						case "System.Data.SQLite":
							finQProvider.Version = "2.2.6";
							finQProxies.Version = "2.2.6";
							break;
						case "Oracle.DataAccess.Client":
						case "Oracle.ManagedDataAccess.Client":
							finQProvider.Version = "2.19.110";
							finQProxies.Version = "2.1.14";
							break;
						case "MySql.Data.MySqlClient":
							finQProvider.Version = "8.0.19";
							finQProxies.Version = "2.1.2";
							break;
						case "MySqlConnector":
							finQProvider.Version = "2.2.6";
							finQProxies.Version = "2.2.6";
							break;
						case "Npgsql":
							finQProvider.Version = "2.2.4";
							finQProxies.Version = "2.2.4";
							break;
						case "IBM.Data.DB2":
							finQProvider.Version = "2.2.0.100";
							finQProxies.Version = "2.2.6";
							break;
						case "FirebirdSql.Data.FirebirdClient":
							finQProvider.Version = "7.1.1";
							finQProxies.Version = "2.2.3";
							break;
					}
					finCanAddDlls = true;
				}
				else if (model.Settings.EntityFrameworkCoreVersion == EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V3_1)
				{
					// Same layout as the V2_2 table, for V3_1.
					switch (invariantName)
					{
						case "System.Data.SqlClient":
							finQProvider.Version = "3.1.32";
							finQProxies.Version = "3.1.32";
							break;
						case "Microsoft.Data.SQLite":
						case "System.Data.SQLite":
							finQProvider.Version = "3.1.32";
							finQProxies.Version = "3.1.32";
							break;
						case "Oracle.DataAccess.Client":
						case "Oracle.ManagedDataAccess.Client":
							finQProvider.Version = "3.21.90";
							finQProxies.Version = "3.1.26";
							break;
						case "MySql.Data.MySqlClient":
							finQProvider.Version = "3.1.32";
							finQProxies.Version = "3.1.32";
							break;
						case "MySqlConnector":
							finQProvider.Version = "3.2.7";
							finQProxies.Version = "3.1.19";
							break;
						case "Npgsql":
							finQProvider.Version = "3.1.18";
							finQProxies.Version = "3.1.18";
							break;
						case "IBM.Data.DB2":
							finQProvider.Version = "3.1.0.500";
							finQProxies.Version = "3.1.0";
							break;
						case "FirebirdSql.Data.FirebirdClient":
							finQProvider.Version = "7.10.1";
							finQProxies.Version = "3.1.10";
							break;
					}
					finCanAddDlls = true;
				}
				else if (model.Settings.EntityFrameworkCoreVersion == EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V5_0)
				{
					// Same layout, for V5_0.
					switch (invariantName)
					{
						case "System.Data.SqlClient":
							finQProvider.Version = "5.0.17";
							finQProxies.Version = "5.0.17";
							break;
						case "Microsoft.Data.SQLite":
						case "System.Data.SQLite":
							finQProvider.Version = "5.0.17";
							finQProxies.Version = "5.0.17";
							break;
						case "Oracle.DataAccess.Client":
						case "Oracle.ManagedDataAccess.Client":
							finQProvider.Version = "5.21.90";
							finQProxies.Version = "5.0.17";
							break;
						case "MySql.Data.MySqlClient":
							finQProvider.Version = "5.0.17.2";
							finQProxies.Version = "5.0.17";
							break;
						case "MySqlConnector":
							finQProvider.Version = "5.0.4";
							finQProxies.Version = "5.0.10";
							break;
						case "Npgsql":
							finQProvider.Version = "5.0.10";
							finQProxies.Version = "5.0.10";
							break;
						case "IBM.Data.DB2":
							finQProvider.Version = "5.0.0.500";
							finQProxies.Version = "5.0.2";
							break;
						case "FirebirdSql.Data.FirebirdClient":
							finQProvider.Version = "8.5.4";
							finQProxies.Version = "5.0.9";
							break;
					}
					finCanAddDlls = true;
				}
				else if (model.Settings.EntityFrameworkCoreVersion == EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V6_0)
				{
					// Same layout, for V6_0.
					switch (invariantName)
					{
						case "System.Data.SqlClient":
							finQProvider.Version = "6.0.25";
							finQProxies.Version = "6.0.25";
							break;
						case "Microsoft.Data.SQLite":
						case "System.Data.SQLite":
							finQProvider.Version = "6.0.25";
							finQProxies.Version = "6.0.25";
							break;
						case "Oracle.DataAccess.Client":
						case "Oracle.ManagedDataAccess.Client":
							finQProvider.Version = "6.21.90";
							finQProxies.Version = "6.0.6";
							break;
						case "MySql.Data.MySqlClient":
							finQProvider.Version = "6.0.16";
							finQProxies.Version = "6.0.16";
							break;
						case "MySqlConnector":
							finQProvider.Version = "6.0.2";
							finQProxies.Version = "6.0.7";
							break;
						case "Npgsql":
							finQProvider.Version = "6.0.8";
							finQProxies.Version = "6.0.12";
							break;
						case "IBM.Data.DB2":
							finQProvider.Version = "6.0.0.300";
							finQProxies.Version = "6.0.0";
							break;
						case "FirebirdSql.Data.FirebirdClient":
							finQProvider.Version = "9.0.2";
							finQProxies.Version = "6.0.2";
							break;
					}
					finCanAddDlls = true;
				}
				else if (model.Settings.EntityFrameworkCoreVersion == EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V7_0)
				{
					// Same layout, for V7_0.
					switch (invariantName)
					{
						case "System.Data.SqlClient":
							finQProvider.Version = "7.0.14";
							finQProxies.Version = "7.0.14";
							break;
						case "Microsoft.Data.SQLite":
						case "System.Data.SQLite":
							finQProvider.Version = "7.0.14";
							finQProxies.Version = "7.0.14";
							break;
						case "Oracle.DataAccess.Client":
						case "Oracle.ManagedDataAccess.Client":
							finQProvider.Version = "7.21.12";
							finQProxies.Version = "7.0.3";
							break;
						case "MySql.Data.MySqlClient":
							finQProvider.Version = "7.0.10";
							finQProxies.Version = "7.0.10";
							break;
						case "MySqlConnector":
							finQProvider.Version = "7.0.0";
							finQProxies.Version = "7.0.2";
							break;
						case "Npgsql":
							finQProvider.Version = "7.0.11";
							finQProxies.Version = "7.0.11";
							break;
						case "IBM.Data.DB2":
							finQProvider.Version = "7.0.0.200";
							finQProxies.Version = "7.0.1";
							break;
						case "FirebirdSql.Data.FirebirdClient":
							finQProvider.Version = "10.0.0";
							finQProxies.Version = "7.0.10";
							break;
					}
					finCanAddDlls = true;
				}
				else
				{
					// Any other EF Core version, V8_0 included, gets no pinned versions.
					// finAddSystemPackage is set for every provider except SqlClient, the two
					// SQLite names and Npgsql.
					finQProvider.Version = null;
					finQProxies.Version = null;

					finCanAddDlls = (finSupportNetTargeting || finTargetFramework >= new Version(0, 4, 6, 0));

					if (invariantName == "System.Data.SqlClient" ||
						invariantName == "Microsoft.Data.SQLite" || invariantName == "System.Data.SQLite" ||
						invariantName == "Npgsql")
					{
						finAddSystemPackage = false;
					}
					else
						finAddSystemPackage = true;
				}
			}

			// Every branch above assigns finCanAddDlls. It becomes the Enabled flag of the
			// provider here and of the proxies below.
			finQProvider.Enabled = finCanAddDlls;
			finQProvider.AddSystemPackage = finAddSystemPackage;
			if (!string.IsNullOrEmpty(finQProvider.AssemblyName))
				e.Packages.Add(finQProvider);

			// Proxies are added only when the model uses lazy-loading proxies and no branch
			// cleared the package name.
			if (model.Settings.UseLazyLoadingProxies && !string.IsNullOrEmpty(finQProxies.AssemblyName))
			{
				finQProxies.Enabled = finCanAddDlls;
				e.Packages.Add(finQProxies);
			}

			if (configurationPackages != null)
				e.Packages.AddRange(configurationPackages);

			// These helpers append further packages after the ones built above.
			AddConfigurationPackageIfNeed(e, finSupportNetTargeting, finTargetFramework);
			AddValidationPackageIfNeed(e);
			AddInstallNugetHandleIfNeed(e, invariantName);

			// The single & evaluates both sides, so NuGetLoader.IsAvailable is always queried.
			// Installation is possible only when NuGet is registered and finCanAddDlls is true.
			e.CanInstall = NuGetLoader.IsAvailable(this.dte) & finCanAddDlls;
		}

		/// <summary>
		/// Installs the list built by OnCheckingForUpdatesStarted into the active project. It does
		/// so only when the user chose to install packages, a project is active and NuGet is
		/// registered; otherwise it returns without doing anything.
		/// </summary>
		private void OnInstallingUpdatesStarted(object sender, EntityDeveloper.UpdateWizardEventArgs e)
		{
			if (!e.InstallPackages)
				return;

			Project activeProject = this.GetActiveProject();
			if (activeProject == null)
				return;

			if (NuGetLoader.IsAvailable(this.dte))
			{
				string projectName = activeProject.Name;
				NuGetLoader.InstallPackage(this.dte, e.Packages, projectName, null);
			}
		}

		/// <summary>
		/// Maps a third-party provider invariant name to its EF Core NuGet package id. A
		/// NetTopologySuite variant is returned only for SqlClient, the SQLite names, Npgsql and
		/// MySqlConnector. For MySql.Data the id depends on efVersion instead. An unknown name
		/// falls back to Microsoft.EntityFrameworkCore.Relational, so the result is never null.
		/// </summary>
		public static string GetThirdPartyNuGetPackageName(string currentInvariantName, bool useNetTopologySuite, EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion efVersion)
		{
			switch (currentInvariantName)
			{
				case "System.Data.SqlClient":
					if (useNetTopologySuite) return "Microsoft.EntityFrameworkCore.SqlServer.NetTopologySuite";
					return "Microsoft.EntityFrameworkCore.SqlServer";
				case "System.Data.SqlServerCe.3.5":
					return "EntityFrameworkCore.SqlServerCompact35";
				case "System.Data.SqlServerCe.4.0":
					return "EntityFrameworkCore.SqlServerCompact40";
				case "Microsoft.Data.SQLite":
				case "System.Data.SQLite":
					if (useNetTopologySuite) return "Microsoft.EntityFrameworkCore.Sqlite.NetTopologySuite";
					return "Microsoft.EntityFrameworkCore.SQLite";
				case "Npgsql":
					if (useNetTopologySuite) return "Npgsql.EntityFrameworkCore.PostgreSQL.NetTopologySuite";
					return "NpgSql.EntityFrameworkCore.PostgreSQL";
				case "IBM.Data.DB2":
					return "IBM.EntityFrameworkCore";
				case "MySql.Data.MySqlClient":
					if (efVersion >= EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V3_1)
						return "MySql.EntityFrameworkCore";
					return "MySql.Data.EntityFrameworkCore";
				case "MySqlConnector":
					if (useNetTopologySuite) return "Pomelo.EntityFrameworkCore.MySql.NetTopologySuite";
					return "Pomelo.EntityFrameworkCore.MySql";
				case "Oracle.ManagedDataAccess.Client":
				case "Oracle.DataAccess.Client":
					return "Oracle.EntityFrameworkCore";
				case "FirebirdSql.Data.FirebirdClient":
					return "FirebirdSql.EntityFrameworkCore.Firebird";

				default:
					return "Microsoft.EntityFrameworkCore.Relational";
			}
		}

		/// <summary>
		/// Adds the HierarchyId package only for SqlClient, with EF Core V3_1 or later, when the
		/// model uses hierarchy ids. Its version is pinned to 1.2.0 for V3_1 and left unset for
		/// later versions.
		/// </summary>
		private void AddInstallNugetHandleIfNeed(EntityDeveloper.UpdateWizardEventArgs args, string invariantName)
		{
			if (invariantName == "System.Data.SqlClient")
			{
				var model = (EntityDeveloper.EntityFrameworkCore.EntityContextModel)args.Model;
				if (model.Settings.EntityFrameworkCoreVersion >= EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V3_1 && model.HasHierarchyId)
				{
					var item = new AssemblyItem();
					item.AssemblyName = "EntityFrameworkCore.SqlServer.HierarchyId";
					item.Enabled = true;
					if (model.Settings.EntityFrameworkCoreVersion == EntityDeveloper.EntityFrameworkCore.EntityFrameworkCoreVersion.V3_1)
						item.Version = "1.2.0";

					args.Packages.Add(item);
				}
			}
		}
	}
}
