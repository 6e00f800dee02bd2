/*
 * Creates Entity Framework manifest providers from the "entityDeveloper/EntityFramework"
 * configuration section. The public overloads start from a vendor or model-first settings and work
 * out an invariant name and manifest token. They all pass these to the private string overload,
 * which instantiates the configured provider, applies the token and sets the framework version.
 * One shared Instance serves all callers.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using EntityDeveloper.Configuration;
using EntityDeveloper.EntityFramework;

using Devart.Common;

namespace EntityDeveloper {
    public class EfConfiguration : ProviderConfigurationBase {
        private EfConfiguration() : base("entityDeveloper/EntityFramework") { }

        #region Provider Manifests
        private EfManifestProvider GetManifestProvider(Connection connection, EntityFrameworkVersion version) {
            return GetManifestProvider(EdConfiguration.GetDatabaseProvider(connection.ProviderName, connection.ConnectionString), version);
        }

        public EfManifestProvider GetManifestProvider(Vendor vendor, EntityFrameworkVersion version) {
            return GetManifestProvider(vendor.InvariantName, vendor.GetProviderManifestToken(EntityModelSettings.EntityFrameworkVersionToVersion(version)), version);
        }

        public EfManifestProvider GetManifestProvider(ModelFirstSettings modelFirstSettings, EntityFrameworkVersion version) {
            // An empty token keeps the provider's default here; a non-empty target server version
            // then replaces it with the token the provider maps from that version.
            EfManifestProvider provider = GetManifestProvider(modelFirstSettings.TargetProviderName, "", version);
            if (!String.IsNullOrEmpty(modelFirstSettings.TargetServerInfo.TargetVersion))
                provider.ProviderManifestToken = provider.GetProviderManifestTokenByVersion(modelFirstSettings.TargetServerInfo.TargetVersion);
            return provider;
        }

        private EfManifestProvider GetManifestProvider(string invariantName, string providerManifestToken, EntityFrameworkVersion version) {
            EfManifestProvider provider = (EfManifestProvider)FindAndInstaniate(invariantName, Section.Providers);
            // A null or empty token leaves the newly instantiated provider's own token unchanged.
            if (!String.IsNullOrEmpty(providerManifestToken))
                provider.ProviderManifestToken = providerManifestToken;
            provider.EntityFrameworkVersion = version;
            return provider;
        }

        public ICollection<string> GetManifestProviders() {
            // Returns the names of the configured provider elements, in section order, as a new
            // list.
            return Section.Providers.Cast<ProviderConfigurationElement>().Select(element => element.Name).ToList();
        }
        #endregion

        private ProviderConfigurationSection Section {
            get { return (ProviderConfigurationSection)base.Section; }
        }

        /// <summary>
        /// The private constructor makes this the only instance.
        /// </summary>
        public static readonly EfConfiguration Instance = new EfConfiguration();
    }
}
