// Own code: adding a parameter by name and Salesforce type, as the EF6 provider (061,
// SalesforceEntityProviderServices.CreateCommand) adds the parameters of a translated command tree.
namespace Devart.Data.Salesforce
{
	internal static class SalesforceParameterCollectionTyped
	{
		internal static SalesforceParameter Add(this SalesforceParameterCollection parameters, string parameterName, SalesforceType type)
		{
			SalesforceParameter parameter = new SalesforceParameter(parameterName, type);
			parameters.Add(parameter);
			return parameter;
		}
	}
}
