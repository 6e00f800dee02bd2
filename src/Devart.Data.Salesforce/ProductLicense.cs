// Own code: the edition check of the loader (SalesforceLoader runs it before loading), written from its call.
// No licence key is installed here, so no edition is licensed: the check refuses as the licence provider does.
using System.ComponentModel;

namespace Devart.Common
{
	internal static class ProductLicense
	{
		// Throws unless a licence of at least the edition is installed.
		internal static void Check(int edition)
		{
			CRLicenseProvider.SingletonInstance.GetLicense(LicenseManager.CurrentContext, typeof(ProductLicense), null, true);
		}
	}
}
