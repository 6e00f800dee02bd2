/*
 * Property-grid editor that opens a modal dialog for a StorageEntity's defining query or a
 * StorageFunction's command text. It returns the value read back from the object after the dialog
 * closes, not the incoming value. For any other instance it falls back to the base UITypeEditor
 * behaviour.
 */
using System;
using EntityDeveloper.Common.TypeEditors;
using EntityDeveloper.Common;
using System.ComponentModel;
using EntityDeveloper.Orm.Common;
using EntityDeveloper.EntityFramework.Storage;

namespace EntityDeveloper.EntityFramework
{
    class SqlEditor : System.Drawing.Design.UITypeEditor
    {
        public SqlEditor()
        {
            
        }

        /// <summary>
        /// The dialogs edit the object directly, so reading DefiningQuery or CommandText back
        /// afterwards gives the grid the new value. A null context throws here, and the casts throw
        /// InvalidCastException if the provider is not an EntityFrameworkDialogProvider.
        /// </summary>
        public override object EditValue(ITypeDescriptorContext context, System.IServiceProvider provider,
                                         object value)
        {
            if (context.Instance is StorageEntity)
            {
                StorageEntity entity = context.Instance as StorageEntity;
                ContextModel contextModel = entity.StorageModel.EntityContextModel;
                ModelDialogProvider dialogProvider = Services.GetDialogProvider(contextModel);

                ((EntityFrameworkDialogProvider)dialogProvider).ShowEntityDefiningQueryDialog(entity, true, false);

                return entity.DefiningQuery;
            }
            else if (context.Instance is StorageFunction)
            {
                StorageFunction func = context.Instance as StorageFunction;
                ContextModel contextModel = func.StorageModel.EntityContextModel;
                var dialogProvider = Services.GetDialogProvider(contextModel);

                ((EntityFrameworkDialogProvider)dialogProvider).ShowEntityCommandTextDialog(func, true, false);

                return func.CommandText;
            }
            return base.EditValue(context, provider, value);
        }

        public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Modal makes the property grid show an ellipsis button that calls EditValue.
            return System.Drawing.Design.UITypeEditorEditStyle.Modal;
        }
    }
}
