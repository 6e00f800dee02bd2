using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Devart.SSIS.Salesforce.Design
{
  // Edits a host name in the property grid: a drop-down of the login servers the subclass offers.
  internal abstract class DataSourceEditorBase : UITypeEditor
  {
    /// <summary>
    /// The instance is the object whose property is being edited, or null when the grid passes no
    /// context.
    /// </summary>
    protected abstract ArrayList GetLoginServers(object instance);

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      var service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
      // Without the editor service no drop-down can be shown, so the value comes back unchanged.
      if (service == null)
        return value;
      var list = new ListBox { BorderStyle = BorderStyle.None };
      list.Items.AddRange(GetLoginServers(context != null ? context.Instance : null).ToArray());
      // A value that is not in the list leaves nothing selected, so closing without a pick returns
      // the old value.
      list.SelectedItem = value;
      // Clicking an item both selects it and closes the drop-down.
      list.Click += delegate { service.CloseDropDown(); };
      service.DropDownControl(list);
      return list.SelectedItem ?? value;
    }
  }
}
