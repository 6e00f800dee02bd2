/*
 * Property editor for the builder's updating-fields list. The base fields editor asks which items
 * start checked, and this override answers from the builder's own value.
 */
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Design;
using System.Windows.Forms;
using System.Data.Common;
using Devart.Common;
using Devart.Common.Design;

namespace Devart.Data.Salesforce.Design
{
  /// <summary>
  /// UITypeEditor for the SalesforceCommandBuilder.UpdatingFields property.
  /// </summary>
  public class SalesforceCommandBuilderUpdatingFieldsEditor : CommandBuilderFieldsEditor
  {
    /// <summary>
    /// The cast requires instance to be a SalesforceCommandBuilder. The UpdatingFields string is
    /// split into separate item names.
    /// </summary>
    protected override string[] GetCheckedItems(object instance)
    {
      return Utils.SplitItems(((SalesforceCommandBuilder)instance).UpdatingFields, null);
    }
  }
}
