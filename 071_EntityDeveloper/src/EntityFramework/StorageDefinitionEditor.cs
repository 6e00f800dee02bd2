/*
 * Modal property editor that opens the defining-query editor for a storage entity or the
 * command-text editor for a storage function. It then returns the text stored on that object, and
 * other instances get the default UITypeEditor behavior.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using EntityDeveloper.EntityFramework.Storage;
using System.ComponentModel;

namespace EntityDeveloper.EntityFramework
{
  class StorageDefinitionEditor : UITypeEditor
  {
    public StorageDefinitionEditor()
      : base()
    {
    }

    public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
    {
      if (context.Instance is StorageEntity)
      {
        StorageEntity funct = context.Instance as StorageEntity;
        (Services.GetDialogProvider(funct.StorageModel.EntityContextModel) as EntityFrameworkDialogProvider).ShowDefiningQueryEditor(funct, true, false);
        return funct.DefiningQuery;
      }
      if (context.Instance is StorageFunction)
      {
        StorageFunction funct = context.Instance as StorageFunction;
        (Services.GetDialogProvider(funct.StorageModel.EntityContextModel) as EntityFrameworkDialogProvider).ShowCommandTextEditor(funct, true, false);
        return funct.CommandText;
      }
      return base.EditValue(context, provider, value);
    }

    public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
    {
      return UITypeEditorEditStyle.Modal;
    }
  }
}
