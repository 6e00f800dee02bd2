/*
 * Finds the assembly that holds an Entity Framework provider for a given provider invariant name
 * and EF version. GetProviderAssembly routes to one of two strategies. Providers that
 * ProvidersManager recognizes are resolved through their DbProviderFactory. A fixed set of
 * standard invariant names is mapped to per-version assembly names and loaded through
 * loadAssemblyType. The throwIfNotFound flag turns most not-found outcomes into exceptions;
 * without it they return null.
 */
namespace EntityDeveloper
{
	using System;
	using System.Data.Common;
	using System.Linq;
	using System.Reflection;
	using EntityDeveloper.Common.GenericProvider;
	using EntityDeveloper.EntityFramework;
	using Microsoft.Win32;
	using System.Windows.Forms;
	using Devart.Shell;

	internal static class ProviderAssemblyLocator
	{
		public static Assembly GetProviderAssembly(string s, EntityFrameworkVersion version, bool throwIfNotFound = false)
		{
			if (ProvidersManager.IsDevartProvider(s))
			{
				return GetDevartProviderAssembly(s, version, throwIfNotFound);
			}
			else
			{
				return GetStandardProviderAssembly(s, version, throwIfNotFound);
			}
		}

		public static Assembly GetDevartProviderAssembly(string s, EntityFrameworkVersion version, bool throwIfNotFound = false)
		{
			Vendor vendor;
			try
			{
				// A GetVendor failure is either rethrown as it is or turned into null, depending
				// on throwIfNotFound.
				vendor = ProvidersManager.GetVendor(s, "");
			}
			catch
			{
				if (throwIfNotFound)
					throw;
				return null;
			}
			DbProviderFactory dbProviderFactory = vendor.ProviderFactory;
			// A null factory returns null even when throwIfNotFound is set, as does a missing
			// IServiceProvider or a missing service below.
			if (dbProviderFactory == null)
				return null;
			// Before version 6, the result is the assembly of whatever object the factory supplies
			// as its DbProviderServices service.
			if (version < EntityFrameworkVersion.Version6)
			{
				IServiceProvider serviceProvider = dbProviderFactory as IServiceProvider;
				if (serviceProvider == null)
					return null;
				object service = serviceProvider.GetService(typeof(DbProviderServices));
				return service == null ? null : service.GetType().Assembly;
			}
			else
			{
				AssemblyName assemblyName = dbProviderFactory.GetType().Assembly.GetName();
				assemblyName.Name += (".Entity.EF6");
				assemblyName.Version = new Version(assemblyName.Version.Major, assemblyName.Version.Minor, assemblyName.Version.Build, 0);
				string assString = assemblyName.ToString();
				try
				{
					return Assembly.Load(assString);
				}
				catch
				{
					// A failed load returns null unless throwIfNotFound is set. In that case the
					// load exception is replaced by an InvalidOperationException that names the
					// expected .dll.
					if (throwIfNotFound)
						throw new InvalidOperationException(string.Format("Can't load provider assembly {0}.dll.", assemblyName.Name));
				}
			}
			return null;
		}

		public static Assembly GetStandardProviderAssembly(string providerFactoryType, EntityFrameworkVersion version, bool throwIfNotFound = false)
		{
			ISolutionStructureProvider structureProvider = ServiceManager.GetService<ISolutionStructureProvider>();
			Assembly providerAssembly = null;
			string providerAssemblyName = null;
			switch (providerFactoryType)
			{
				case "System.Data.SqlClient":
					if (version >= EntityFrameworkVersion.Version6)
						providerAssemblyName = "EntityFramework.SqlServer";
					else
						providerAssemblyName = "System.Data.Entity";
					providerAssembly = loadAssemblyType(providerAssemblyName, structureProvider);
					if (throwIfNotFound && providerAssembly == null)
						throw new InvalidOperationException(string.Format("Can't load provider assembly {0}.dll.", providerAssemblyName));
					break;
				case "FirebirdSql.Data.FirebirdClient":
					// For versions 1, 4 and 5, the provider's own assembly is used: first a
					// solution reference named by the invariant name, then the assembly of the
					// registered factory. This path never checks throwIfNotFound, and GetVendor
					// exceptions propagate. Any version other than 1, 4, 5 or 6 returns null.
					if (version == EntityFrameworkVersion.Version1 || version == EntityFrameworkVersion.Version4 || version == EntityFrameworkVersion.Version5)
					{
						if (structureProvider != null)
							providerAssembly = structureProvider.ResolveReferencedAssembly(providerFactoryType);
						if (providerAssembly == null)
						{
							DbProviderFactory providerFactory = ProvidersManager.GetVendor(providerFactoryType, "").ProviderFactory;
							if (providerFactory != null)
								providerAssembly = providerFactory.GetType().Assembly;
						}
					}
					else if (version == EntityFrameworkVersion.Version6)
					{
						providerAssemblyName = "EntityFramework.Firebird";
						providerAssembly = loadAssemblyType(providerAssemblyName, structureProvider);
						if (throwIfNotFound && providerAssembly == null)
							throw new InvalidOperationException(string.Format("Can't load provider assembly {0}.dll.", providerAssemblyName));
					}
					else
					{
						return null;
					}
					break;
				case "MySql.Data.MySqlClient":
					string fallbackAssemblyName = null;
					if (version == EntityFrameworkVersion.Version1 || version == EntityFrameworkVersion.Version4)
					{
						providerAssemblyName = "MySql.Data.Entity";
					}
					else if (version == EntityFrameworkVersion.Version5)
					{
						providerAssemblyName = "MySql.Data.Entity.EF5";
					}
					else
					{
						// Versions other than 1, 4, 5 and 6 are rejected here before any load is
						// attempted.
						if (version != EntityFrameworkVersion.Version6)
						{
							if (throwIfNotFound)
								throw new InvalidOperationException(string.Format("Provider '{0}' does not support this EntityFramework version.", providerFactoryType));
							return null;
						}
						else
						{
							providerAssemblyName = "MySql.Data.EntityFramework";
							// For version 6, two names are tried in order. If both fail, the
							// exception names the fallback, because providerAssemblyName is
							// overwritten before the second attempt.
							fallbackAssemblyName = "MySql.Data.Entity.EF6";
						}
					}
					providerAssembly = loadAssemblyType(providerAssemblyName, structureProvider);
					if (providerAssembly == null && !string.IsNullOrEmpty(fallbackAssemblyName))
					{
						providerAssemblyName = fallbackAssemblyName;
						providerAssembly = loadAssemblyType(providerAssemblyName, structureProvider);
					}
					if (throwIfNotFound && providerAssembly == null)
						throw new InvalidOperationException(string.Format("Can't load provider assembly {0}.dll.", providerAssemblyName));
					break;
				case "Npgsql":
					// Only versions 5 and 6 have an assembly name here; every other version is
					// rejected.
					if (version == EntityFrameworkVersion.Version5)
						providerAssemblyName = "EntityFramework5.Npgsql";
					else if (version == EntityFrameworkVersion.Version6)
						providerAssemblyName = "EntityFramework6.Npgsql";
					else
					{
						if (throwIfNotFound)
							throw new InvalidOperationException(string.Format("Provider '{0}' does not support this EntityFramework version.", providerFactoryType));
						return null;
					}
					providerAssembly = loadAssemblyType(providerAssemblyName, structureProvider);
					if (throwIfNotFound && providerAssembly == null)
						throw new InvalidOperationException(string.Format("Can't load provider assembly {0}.dll.", providerAssemblyName));
					break;
				case "System.Data.SQLite":
					// Only version 6 is accepted for this invariant name.
					if (version == EntityFrameworkVersion.Version6)
					{
						providerAssemblyName = "System.Data.SQLite.EF6";
					}
					else
					{
						if (throwIfNotFound)
							throw new InvalidOperationException(string.Format("Provider '{0}' does not support this EntityFramework version.", providerFactoryType));
						return null;
					}
					providerAssembly = loadAssemblyType(providerAssemblyName, structureProvider);
					if (throwIfNotFound && providerAssembly == null)
						throw new InvalidOperationException(string.Format("Can't load provider assembly {0}.dll.", providerAssemblyName));
					break;
				default:
					// Unknown invariant names return null without throwing, even when
					// throwIfNotFound is set.
					return null;
			}
			return providerAssembly;
		}
		/// <summary>
		/// The search order is: an assembly already loaded in the current AppDomain with the same
		/// simple name (first match, whatever its version), then a solution reference resolved by
		/// the provider if one exists, then Assembly.LoadWithPartialName, which returns null rather
		/// than throwing when nothing is found. Reusing an assembly that is already loaded avoids
		/// loading a second copy.
		/// </summary>
		private static Assembly loadAssemblyType(string assemblyName, ISolutionStructureProvider provider)
		{
			Assembly providerAssembly = null;
			providerAssembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName);
			if (providerAssembly != null)
			{
				return providerAssembly;
			}
			if (provider != null)
				providerAssembly = provider.ResolveReferencedAssembly(assemblyName);
			if (providerAssembly == null)
			{
				providerAssembly = Assembly.LoadWithPartialName(assemblyName);
			}
			return providerAssembly;
		}
	}
}
