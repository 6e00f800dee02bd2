/*
 * Builds a provider manifest token of the form "MySQL, " plus the version, and accepts any token
 * that starts with "MySQL", ignoring case.
 */
using System;

namespace EntityDeveloper
{
    internal class MySqlProviderManifestToken : ProviderManifestToken
    {
        public MySqlProviderManifestToken(Version version)
            : base()
        {
            token = "MySQL, " + version.ToString();
        }

        public static bool IsValidToken(string token)
        {
            return token.StartsWith("MySQL", StringComparison.OrdinalIgnoreCase);
        }
    }
}
