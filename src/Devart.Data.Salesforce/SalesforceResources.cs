// Own code: the message texts the Salesforce connection string builder formats, written from its uses.
namespace Devart.Data.Salesforce
{
	internal static class SalesforceResources
	{
		internal static string KeywordNotSupported { get { return Devart.Common.MessageResources.GetString("KeywordNotSupported"); } }
	}
}
