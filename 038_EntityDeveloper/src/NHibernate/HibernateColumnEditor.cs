/*
 * Property-grid editor that opens a modal column frame for a HibernateColumn whose owner can reach
 * its model, so the column is edited in place. Any other owner or value falls back to the base
 * UITypeEditor behaviour.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using EntityDeveloper.EditorDialogs;
using EntityDeveloper.Dialogs;
using EntityDeveloper.NHibernate.Dialogs;

namespace EntityDeveloper.NHibernate
{
    /// <summary>
    /// This class allows you to handle the ShowDialog method for the given type
    /// </summary>
    internal class HibernateColumnEditor : UITypeEditor
    {
        public HibernateColumnEditor() : base()
        { }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if(context.Instance is IModelAccessor && value is HibernateColumn)
            {
                ModelDialogProvider dialogProvider = Services.GetDialogProvider(((IModelAccessor)context.Instance).Model);

                HibernateColumnFrame frame = new HibernateColumnFrame();
                frame.Model = ((IModelAccessor)context.Instance).Model;
                // Only a Property owner supplies a not-null default; other owners leave the
                // frame's own default.
                if(context.Instance is Property)
                {
                    frame.DefaultNotNull = !((Property)context.Instance).Nullable;
                }
                frame.Column = value as HibernateColumn;
                dialogProvider.ShowDialog(frame, "Column edit", true);

                // The same column object is returned, so any changes the frame makes are to that
                // object.
                return value;
            }
            
            return base.EditValue(context, provider, value);
        }

        /// <summary>
        /// The modal button appears whenever the owner is an IModelAccessor, although EditValue
        /// also requires a HibernateColumn value.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            if(context.Instance is IModelAccessor)
            {
                return UITypeEditorEditStyle.Modal;
            }

            return UITypeEditorEditStyle.None;
        }
    }
}
