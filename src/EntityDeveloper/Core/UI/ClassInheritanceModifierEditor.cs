using System;
using System.Collections.Generic;
using System.Linq;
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
    // The classes being edited (several when more are selected in the property grid).
    protected List<Class> parents = new List<Class>();

    // Applies the chosen modifier; the property grid sets it when this does nothing, an ORM applies
    // it through its action provider.
    public virtual void SetValue(object value)
    {
    }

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
      object selected = list.SelectedItem ?? value;
      object[] instances = context != null ? (context.Instance as object[] ?? new[] { context.Instance }) : new object[0];
      parents = instances.OfType<Class>().ToList();
      if (!Equals(selected, value))
        SetValue(selected);
      return selected;
    }
  }
}
