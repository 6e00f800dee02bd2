/*
 * Finds the Entity Framework provider assembly for an ADO.NET invariant name and EF version,
 * returning null when none can be found. Providers that ProvidersManager.IsDevartProvider accepts
 * are found through their provider factory. Other providers are resolved through the current
 * solution's references first, then by partial name. Only SQL Server, Firebird and MySQL invariant
 * names are known; any other third-party name yields null.
 */
namespace EntityDeveloper.EntityFramework
{
	using System;
	using System.ComponentModel.Design;
	using System.Data.Common;
	using System.Windows.Forms;
	using System.Reflection;

	using Devart.Shell;
	using EntityDeveloper.Common;
	using EntityDeveloper.TemplateEngine;
	using EntityDeveloper.TemplateEngine.Interfaces;
	using EntityDeveloper.ImportWizard.Common.Converters;
	using EntityDeveloper.ImportWizard.Common.Interfaces;
	using EntityDeveloper.ImportWizard.Common;

	static class EntityProviderAssemblyLoader
	{
		public static Assembly GetProviderEfAssembly(string invariantName, EntityFrameworkVersion efVersion)
		{
			if (ProvidersManager.IsDevartProvider(invariantName))
				return GetDevartProviderEfAssembly(invariantName, efVersion);
			return GetThirdPartyProviderEfAssembly(invariantName, efVersion);
		}

		/// <summary>
		/// Any failure along the way, including a throwing GetVendor or a failed Assembly.Load, is
		/// caught and turned into null.
		/// </summary>
		public static Assembly GetDevartProviderEfAssembly(string invariantName, EntityFrameworkVersion efVersion)
		{
			try
			{
				Vendor vendor = ProvidersManager.GetVendor(invariantName, "");
				DbProviderFactory providerFactory = vendor.ProviderFactory;
				if (providerFactory == null)
					return null;
				// Before version 6, the EF services come from the factory as an IServiceProvider
				// asking for DbProviderServices, and the assembly that defines them is returned.
				if (efVersion < EntityFrameworkVersion.Version6)
				{
					IServiceProvider serviceProvider = providerFactory as IServiceProvider;
					if (serviceProvider == null)
						return null;

					object providerServices = serviceProvider.GetService(typeof(DbProviderServices));
					if (providerServices == null)
						return null;

					Assembly assembly = providerServices.GetType().Assembly;
					return assembly;
				}
				else
				{
					AssemblyName assemblyName = providerFactory.GetType().Assembly.GetName();
					assemblyName.Name = assemblyName.Name + ".Entity";
					assemblyName.Version = new Version(assemblyName.Version.Major, assemblyName.Version.Minor, assemblyName.Version.Build, 6);

					string assemblyNameString = assemblyName.ToString();
					Assembly assembly = Assembly.Load(assemblyNameString);
					return assembly;
				}
			}
			catch
			{
				return null;
			}
		}

		public static Assembly GetThirdPartyProviderEfAssembly(string currentInvariantName, EntityFrameworkVersion efVersion)
		{
			ISolutionStructureProvider provider = ServiceManager.GetService<ISolutionStructureProvider>();
			Assembly result = null;
			switch (currentInvariantName)
			{
				case "System.Data.SqlClient":
					// SQL Server uses EntityFramework.SqlServer from version 6, and
					// System.Data.Entity before it.
					if (efVersion >= EntityFrameworkVersion.Version6)
						result = GetAssemblyByShortName("EntityFramework.SqlServer", provider);
					else
						result = GetAssemblyByShortName("System.Data.Entity", provider);
					break;
				// For Firebird, the solution's reference named after the invariant name comes
				// first, then the provider factory's own assembly.
				case "FirebirdSql.Data.FirebirdClient":
					if (provider != null)
						result = provider.ResolveReferencedAssembly(currentInvariantName);
					if (result != null)
						break;

					Vendor vendor = ProvidersManager.GetVendor(currentInvariantName, "");
					DbProviderFactory factory = vendor.ProviderFactory;
					if (factory != null)
						result = factory.GetType().Assembly;
					break;
				case "MySql.Data.MySqlClient":
					string assemblyName;
					// MySQL picks its EF assembly name by version. Versions without a case return
					// null at once.
					switch (efVersion)
					{
						case EntityFrameworkVersion.Version1:
						case EntityFrameworkVersion.Version4:
							assemblyName = "MySql.Data.Entity";
							break;
						case EntityFrameworkVersion.Version5:
							assemblyName = "MySql.Data.Entity.EF5";
							break;
						case EntityFrameworkVersion.Version6:
							assemblyName = "MySql.Data.Entity.EF6";
							break;
						default:
							return null;
					}
					result = GetAssemblyByShortName(assemblyName, provider);
					break;
			}

			return result;
		}

		/// <summary>
		/// The solution structure provider is asked first when present. When it gives nothing,
		/// LoadWithPartialName searches by short name.
		/// </summary>
		private static Assembly GetAssemblyByShortName(string assemblyName, ISolutionStructureProvider structureProvider)
		{
			Assembly result = null;

			if (structureProvider != null)
				result = structureProvider.ResolveReferencedAssembly(assemblyName);

			if (result == null)
				result = Assembly.LoadWithPartialName(assemblyName);

			return result;
		}
	}
}
