/*
 * Modal property editor that opens a table-mapping form for a DbDataTable and, once the form is
 * done, returns that table's TableMapping as the new property value.
 */
using System.Windows.Forms;
using System.ComponentModel.Design;
using Devart.Common.Design;
using Devart.Common;

namespace Devart.Data.Salesforce.Design
{
	public class DataTableMapppingEditor : Devart.Common.Design.ModalEditor
	{
		protected override Form CreateForm(object instance)
		{
			return new DataTableMappingEditorForm(this.provider.GetService(
				typeof(IDesignerHost)) as IDesignerHost, (DbDataTable)instance, this);
		}

		protected override object GetValue()
		{
      return ((DataTableMappingEditorForm)form).GetDataTable().TableMapping;
		}
	}
}
