/*
 * Modal editor that opens the command editor form on its Parameters tab for a SalesforceCommand
 * and returns that command's Parameters collection once the form is done.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Devart.Data.Salesforce.Design
{
	public class SalesforceCommandParametersEditor : Devart.Common.Design.ModalEditor
	{
    protected override Form CreateForm(object instance)
    {
        SalesforceCommandEditorForm form = new SalesforceCommandEditorForm();
        form.Component = (IComponent)(SalesforceCommand)instance;
        form.SelectParametersTab();
        return form;
    }

    protected override object GetValue()
    {
        return ((SalesforceCommand)((SalesforceCommandEditorForm)form).Component).Parameters;
    }
	}
}
