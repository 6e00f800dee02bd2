/*
 * Drop-down editor that lists table names from a SalesforceLoader's connection. It marks the list
 * as dynamic and ignores allSchemas.
 */
using System.Windows.Forms;
using System.Collections;
using Devart.Common.Design;


namespace Devart.Data.Salesforce.Design
{
  public class SalesforceTableNameEditor : DropDownDatadaseObjectEditor
  {
    protected override IList GetItems(bool allSchemas, object instance)
    {
      base.DynamicValueList = true;
      return SchemaHelper.GetTableNames(((SalesforceLoader)instance).Connection);
    }

    protected override string CheckText 
    {
      get
      {
        return "All Databases";
      }
    }
  }
}
