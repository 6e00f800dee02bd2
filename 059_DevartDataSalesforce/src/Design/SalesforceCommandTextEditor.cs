/*
 * Modal editor that opens the command editor form on its Text tab for a SalesforceCommand and
 * returns that command's CommandText once the form is done.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace Devart.Data.Salesforce.Design
{
	public class SalesforceCommandTextEditor : Devart.Common.Design.ModalEditor
	{
    protected override Form CreateForm(object instance)
    {
        SalesforceCommandEditorForm form = new SalesforceCommandEditorForm();
        form.Component = (IComponent)(SalesforceCommand)instance;
        form.SelectTextTab();
        return form;
    }

    protected override object GetValue()
    {
        return ((SalesforceCommand)((SalesforceCommandEditorForm)form).Component).CommandText;
    }
	}
}
