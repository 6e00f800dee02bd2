/*
 * Modal editor for a SalesforceConnection's connection string. It builds the connection editor
 * form, hands it the component and the DesignConnection of that component's ConnectionDesigner,
 * and returns the edited ConnectionString.
 */
namespace Devart.Data.Salesforce.Design
{
	using System.Windows.Forms;
	using System.ComponentModel;
	using System.ComponentModel.Design;
  using Devart.Common.Design;

	public class SalesforceConnectionStringEditor : ModalEditor 
  {
		protected override Form CreateForm(object instance) 
		{
      SalesforceConnectionEditorForm conneditor = new SalesforceConnectionEditorForm(this.provider.GetService(typeof(IDesignerHost)));
      conneditor.Component = (IComponent)(SalesforceConnection)instance;
      // Expects the host's designer for this component to be a ConnectionDesigner; a designer of
      // any other type makes this cast throw.
      ConnectionDesigner designer = (ConnectionDesigner)((IDesignerHost)this.provider.GetService(typeof(IDesignerHost))).GetDesigner((IComponent)instance);
      conneditor.DesignConnection = designer.DesignConnection;
      return conneditor;
    }

    protected override object GetValue()
    {
        return ((SalesforceConnection)((SalesforceConnectionEditorForm)form).Component).ConnectionString;
    }
  }
}
