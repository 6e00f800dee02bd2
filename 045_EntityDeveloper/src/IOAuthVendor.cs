using System.Collections.Generic;

namespace EntityDeveloper
{
	public interface IOAuthVendor
	{
		/// <summary>
		/// Returns the sign-in link and fills parameters. The same dictionary is later given to
		/// OAuthQueryToConnectionString.
		/// </summary>
		string GetOAuthLink(out Dictionary<string, string> parameters);
		string OAuthDestinationHost { get; }
		string OAuthQueryToConnectionString(string query, Dictionary<string, string> parameters);
	}
}
