/*
 * A new SalesforceConnectionHelper is built from the editor's serviceProvider and Project on every
 * read of ConnectionHelperService.
 */
namespace Devart.Data.Salesforce.Design
{
	using Common;
	using Common.Design;

	public class SalesforceConnectionEditor : DbConnectionEditor
	{
		public override Devart.Common.Design.ConnectionHelperService ConnectionHelperService
		{
			get { return new SalesforceConnectionHelper(serviceProvider, Project); }
		}
	}
}
