/*
 * Drop-down editor that offers only Text and TableDirect as command types, in a list the user
 * cannot resize.
 */
using System.Collections;
using Devart.Common.Design;

namespace Devart.Data.Salesforce.Design
 {
	public class SalesforceCommandTypeEditor : ListEditor
  {
    public override bool IsDropDownResizable
    {
      get { return false; }
    }

    protected override void GetValues(object instance, IList values)
    {
      values.Add(System.Data.CommandType.Text);
	  values.Add(System.Data.CommandType.TableDirect);
    }
  }
}
