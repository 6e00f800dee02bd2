using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Devart.Common.Design
{
  // Edits a flags enum value in a drop-down check list: each named value is an item, the checked
  // items make up the new value.
  public class EnumListEditor : UITypeEditor
  {
    CheckedListBox listBox;
    Type enumType;

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.DropDown;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      IWindowsFormsEditorService service = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
      enumType = value != null && value.GetType().IsEnum ? value.GetType() : context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.PropertyType : null;
      if (service == null || enumType == null || !enumType.IsEnum)
        return value;
      listBox = new CheckedListBox { BorderStyle = BorderStyle.None, CheckOnClick = true };
      GetItems(context == null ? null : context.Instance, listBox);
      SetCheckedStateOnDroppingDown(ref value);
      service.DropDownControl(listBox);
      long result = 0;
      foreach (object item in listBox.CheckedItems)
        result |= Convert.ToInt64(item);
      return Enum.ToObject(enumType, result);
    }

    // Fills the list with the enum's named values (the zero value, meaning none, is left out).
    protected virtual void GetItems(object instance, CheckedListBox listBox)
    {
      foreach (object item in Enum.GetValues(enumType))
        if (Convert.ToInt64(item) != 0)
          listBox.Items.Add(item);
      listBox.Height = listBox.ItemHeight * Math.Max(1, listBox.Items.Count) + 4;
    }

    // Checks the items that the current value holds.
    protected virtual void SetCheckedStateOnDroppingDown(ref object value)
    {
      long current = value == null ? 0 : Convert.ToInt64(value);
      for (int i = 0; i < listBox.Items.Count; i++)
      {
        long flag = Convert.ToInt64(listBox.Items[i]);
        listBox.SetItemChecked(i, (current & flag) == flag);
      }
    }
  }
}
