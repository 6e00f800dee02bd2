/*
 * Reuses ParentTypeEditor with a TreeViewControl built with true, and sets the parent component
 * type it works with to SalesforceCommand.
 */
namespace Devart.Data.Salesforce.Design
{
	using System.Windows.Forms;
	using System.Windows.Forms.Design;
	using System.ComponentModel.Design;

	using System.Data.Common;
	using Common;
	using Common.Design;

	public class SalesforceCommandEditor : ParentTypeEditor
	{
		public SalesforceCommandEditor() : base(new TreeViewControl(true))
		{
			this.parentComponentType = typeof(SalesforceCommand);
		}
	}
}
