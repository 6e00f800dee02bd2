// Own code: the one-time start of the provider that SalesforceConnection's static constructor and the provider
// factory run, written from their calls: the Salesforce API is reached over HTTPS with TLS 1.2, which the
// framework's default protocol set may leave out.
using System.Net;

namespace Devart.Data.Salesforce
{
	internal static class SalesforceStartup
	{
		private static readonly object sync = new object();
		private static bool initialized;

		public static void EnsureInitialized()
		{
			lock (sync)
			{
				if (initialized)
					return;
				ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
				initialized = true;
			}
		}

		public static void Initialize()
		{
			EnsureInitialized();
		}
	}
}
