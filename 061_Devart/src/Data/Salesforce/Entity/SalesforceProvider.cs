/*
 * Exposes a single Salesforce manifest through the static Instance field, created once by the
 * static constructor with the provider name Salesforce.
 */
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using Devart.Common.Entity;


namespace Devart.Data.Salesforce.Entity
{
	internal class SalesforceProvider: TokenProviderManifest
	{
		public static SalesforceProvider Instance;

		public const string ProviderName = "Salesforce";

		private SalesforceProvider()
			: base(ProviderName)
		{
		}

		static SalesforceProvider()
		{
			Instance = new SalesforceProvider();
		}

	}
}
