// Own code: the outcome of one record of a bulk load, as SalesforceLoader.GetResults fills it.
namespace Devart.Data.Salesforce
{
	public sealed class SalesforceLoaderResult
	{
		public string Id { get; set; }
		public bool Success { get; set; }
		public string ErrorText { get; set; }
	}
}
