// Own code: the parsed options of a Salesforce connection string, written from their users (SalesforceConnection,
// SalesforceConnection2, SalesforceLoader) and the keywords of SalesforceConnectionStringBuilder; some users give a
// setting another name (User, UserId and UserName; ProxyHost and ProxyAddress; ConnectTimeout and Timeout).
using System;
using System.Data.Common;
using System.Globalization;
using System.IO;
using Devart.Common;

namespace Devart.Data.Salesforce
{
	internal sealed class ConnectionSettings : ConnectionOptions
	{
		private readonly DbConnectionStringBuilder values;

		internal ConnectionSettings(string connectionString)
			: base(connectionString)
		{
			values = new DbConnectionStringBuilder();
			values.ConnectionString = connectionString ?? "";
			HeaderOptions = new HeaderOptions();
			HeaderOptions.BatchSize = Int("Batch Size", HeaderOptions.DefaultBatchSize);
			HeaderOptions.UpdateMru = Bool("Update MRU", false);
			HeaderOptions.TriggerAutoResponseEmail = Bool("Trigger AutoResponse Email", false);
			HeaderOptions.TriggerOtherEmail = Bool("Trigger Other Email", false);
			HeaderOptions.TriggerUserEmail = Bool("Trigger User Email", false);
			HeaderOptions.UseAssignmentRules = Bool("Use Assignment Rules", false);
		}

		internal ConnectionSettings Clone()
		{
			return new ConnectionSettings(ConnectionString);
		}

		// The first of the keywords the string holds.
		private string Text(params string[] keys)
		{
			foreach (string key in keys)
			{
				object value;
				if (values.TryGetValue(key, out value) && value != null)
					return value.ToString();
			}
			return null;
		}

		private int Int(string key, int defaultValue)
		{
			string text = Text(key);
			return string.IsNullOrEmpty(text) ? defaultValue : int.Parse(text, CultureInfo.InvariantCulture);
		}

		private bool Bool(string key, bool defaultValue)
		{
			string text = Text(key);
			if (string.IsNullOrEmpty(text))
				return defaultValue;
			return string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase);
		}

		internal string Host { get { return Text("Host", "Server", "Data Source") ?? ""; } }
		internal string DataSource { get { return Host; } }

		// The server address with its scheme: a host given without one is reached over https.
		internal string InstanceUrl
		{
			get
			{
				string host = Host.TrimEnd('/');
				return host.IndexOf("://", StringComparison.Ordinal) >= 0 ? host : "https://" + host;
			}
		}

		// The partner SOAP endpoint below the instance, for a session that is given by its id.
		internal string ServiceUrl { get { return "services/Soap/u/59.0"; } }

		internal bool UseSandboxEnvironment
		{
			get { return Host.IndexOf("test.salesforce.com", StringComparison.OrdinalIgnoreCase) >= 0; }
		}

		internal string UserId { get { return Text("User Id", "User", "Uid", "UserId") ?? ""; } }
		internal string User { get { return UserId; } }
		internal string UserName { get { return UserId; } }
		internal string Password { get { return Text("Password", "Pwd") ?? ""; } }
		internal string SecurityToken { get { return Text("Security Token", "SecurityToken", "Token") ?? ""; } }

		internal AuthenticationType AuthType
		{
			get
			{
				string text = Text("Authentication Type", "AuthenticationType");
				if (string.IsNullOrEmpty(text))
					return AuthenticationType.UserNamePassword;
				return (AuthenticationType)Enum.Parse(typeof(AuthenticationType), text, true);
			}
		}

		// Direct mode ("Direct=true": data fetched in real time, no metadata or data cache), as SalesforceConnection2 reads it.
		internal bool UseOAuth { get { return Bool("Direct", false); } }
		internal string SessionId { get { return Text("Session Id", "SessionId") ?? ""; } }
		internal string RefreshToken { get { return Text("Refresh Token", "RefreshToken") ?? ""; } }
		internal string ClientId { get { return Text("Client Id", "ClientId") ?? ""; } }
		internal string ClientSecret { get { return Text("Client Secret", "ClientSecret") ?? ""; } }
		internal string Namespace { get { return Text("Organization Id", "OrganizationId"); } }

		internal int ConnectTimeout { get { return Int(Text("Connection Timeout") != null ? "Connection Timeout" : "Connect Timeout", 15); } }
		internal int Timeout { get { return ConnectTimeout; } }
		internal int DefaultCommandTimeout { get { return Int("Default Command Timeout", 0); } }

		internal bool UtcDates { get { return Bool("UTC Dates", false); } }
		internal bool SystemObjects { get { return Bool("System Objects", false); } }
		internal bool ReadOnlyCache { get { return Bool("Readonly", false); } }

		internal bool IsReadOnly()
		{
			return ReadOnlyCache;
		}

		// "Data Cache" names the file of the local data cache; without it no data is cached.
		internal string CacheFileName { get { return Text("Data Cache", "DataCache"); } }
		internal string MetadataFileName { get { return Text("Metadata Cache", "MetadataCache"); } }
		internal bool EnableCache { get { return !string.IsNullOrEmpty(CacheFileName); } }
		internal bool UseCache { get { return EnableCache; } }
		internal bool UseCacheFullLoad { get { return Bool("Cache All", false); } }
		internal bool ForceCaching { get { return Bool("Cache All", false); } }
		internal int ForceCachingInterval { get { return Int("Default Refresh Interval", 0); } }
		internal bool EnableMetaDataUpdates { get { return Bool("Refresh Metadata", false); } }

		internal HeaderOptions HeaderOptions { get; private set; }

		internal HeaderOptions GetOptions()
		{
			return HeaderOptions;
		}

		internal string ProxyHost { get { return Text("Proxy Host") ?? ""; } }
		internal string ProxyAddress { get { return ProxyHost; } }
		internal int ProxyPort { get { return Int("Proxy Port", 3128); } }
		internal string ProxyUser { get { return Text("Proxy User") ?? ""; } }
		internal string ProxyLogin { get { return ProxyUser; } }
		internal string ProxyPassword { get { return Text("Proxy Password") ?? ""; } }
	}
}
