/*
 * Drop-down editor that offers the same two login hosts as ConnectForm, whatever instance is being
 * edited.
 */
using System.Collections;
using Devart.Common.Design;

namespace Devart.Data.Salesforce.Design
{
	public class SalesforceDataSourceEditor : PopUpEditor
	{
		protected override ArrayList GetValues(object instance)
		{
			return new ArrayList(new object[] {"login.salesforce.com", "login.database.com"});
		}
	}
}
