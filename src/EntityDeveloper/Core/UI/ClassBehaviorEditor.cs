using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace EntityDeveloper
{
  // Edits a class's stored procedure mapping (insert, update or delete) in the model's mapping dialog.
  public class ClassBehaviorEditor : UITypeEditor
  {
    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.Modal;
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      ClassMethodMapping mapping = value as ClassMethodMapping;
      if (mapping == null)
        return base.EditValue(context, provider, value);
      Services.GetDialogProvider(mapping.ParentClass.Model).ShowClassMethodMappingDialog(mapping.ParentClass, mapping.Behavior);
      return value;
    }
  }
}
