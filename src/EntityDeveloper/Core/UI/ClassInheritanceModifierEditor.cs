using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace EntityDeveloper
{
  // Picks a class's inheritance modifier from a drop-down list that shows each value as the
  // property's converter names it.
  public class ClassInheritanceModifierEditor : UITypeEditor
  {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
      if (service == null)
        return value;
      TypeConverter converter = context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.Converter : TypeDescriptor.GetConverter(typeof(ClassInheritanceModifier));
      ListBox list = new ListBox { BorderStyle = BorderStyle.None, IntegralHeight = true };
      list.Format += (s, e) => e.Value = converter.ConvertToString(context, e.ListItem);
      foreach (ClassInheritanceModifier modifier in Enum.GetValues(typeof(ClassInheritanceModifier)))
        list.Items.Add(modifier);
      list.Height = list.ItemHeight * list.Items.Count + 2;
      list.SelectedItem = value;
      list.Click += (s, e) => service.CloseDropDown();
      service.DropDownControl(list);
      return list.SelectedItem ?? value;
    }
  }
}
