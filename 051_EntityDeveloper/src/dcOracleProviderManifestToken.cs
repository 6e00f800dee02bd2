/*
 * Builds a provider manifest token of the form "Oracle, " plus the version, and accepts tokens
 * starting with "Oracle", ignoring case.
 */
using System;

namespace EntityDeveloper
{
    internal class dcOracleProviderManifestToken : ProviderManifestToken
    {
        public dcOracleProviderManifestToken(Version version)
            : base()
        {
            token = "Oracle, " + version.ToString();
        }

        public static bool IsValidToken(string token)
        {
            return token.StartsWith("Oracle", StringComparison.OrdinalIgnoreCase);
        }
    }
}
