/*
 * Supplies the fixed list of three Salesforce login server host names offered by the data source
 * editor.
 */
using System.Collections;

namespace Devart.SSIS.Salesforce.Design
{
	internal class SalesforceDataSourceEditor : DataSourceEditorBase
	{
		protected override ArrayList GetLoginServers(object instance)
		{
			return new ArrayList()
			{
				"login.salesforce.com",
				"login.database.com",
				"test.salesforce.com"
			};
		}
	}
}
