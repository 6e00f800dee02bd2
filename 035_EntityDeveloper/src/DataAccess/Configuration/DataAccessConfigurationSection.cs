/*
 * Configuration section that adds two optional string attributes, assemblies-path and
 * enhancer-path, to the provider section and reads them through the base indexer.
 */
using System.Configuration;

namespace EntityDeveloper.DataAccess.Configuration
{
	public class DataAccessConfigurationSection : EntityDeveloper.Configuration.ProviderConfigurationSection
	{
		#region Properties

		[ConfigurationProperty("assemblies-path", IsRequired = false)]
		public string AssembliesPath
		{
			get { return (string) base["assemblies-path"]; }
		}

		[ConfigurationProperty("enhancer-path", IsRequired = false)]
		public string EnhancerPath
		{
			get { return (string) base["enhancer-path"]; }
		}

		#endregion
	}
}
