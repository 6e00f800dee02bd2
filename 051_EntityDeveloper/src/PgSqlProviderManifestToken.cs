/*
 * Builds a provider manifest token of the form "PostgreSQL, " plus the version, and accepts tokens
 * starting with "PostgreSQL", ignoring case.
 */
using System;

namespace EntityDeveloper
{
    internal class PgSqlProviderManifestToken : ProviderManifestToken
    {
        public PgSqlProviderManifestToken(Version version)
            : base()
        {
            token = "PostgreSQL, " + version.ToString();
        }

        public static bool IsValidToken(string token)
        {
            return token.StartsWith("PostgreSQL", StringComparison.OrdinalIgnoreCase);
        }
    }
}
