/*
 * GetOAuthLink returns a link and outputs parameters that can be passed on, with a query, to
 * OAuthQueryToConnectionString to build a connection string.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace EntityDeveloper
{
	public interface IOAuthVendor
	{
		string GetOAuthLink(DbConnectionStringBuilder strBuilder, out Dictionary<string, string> parameters);
		string OAuthDestinationHost { get; }
		string OAuthQueryToConnectionString(DbConnectionStringBuilder strBuilder, string query, Dictionary<string, string> parameters);
	}
}
