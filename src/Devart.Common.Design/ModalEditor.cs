using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace Devart.Common.Design
{
    // A property editor that opens a dialog (made by the provider's editor for the edited instance); on OK the
    // property takes the value the editor reads from the dialog.
    public abstract class ModalEditor : UITypeEditor
    {
        protected IServiceProvider provider;
        protected Form form;

        protected abstract Form CreateForm(object instance);

        protected abstract object GetValue();

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            this.provider = provider;
            using (form = CreateForm(context == null ? null : context.Instance))
                if (DesignDialogs.Show(provider, form) == DialogResult.OK)
                    return GetValue();
            return value;
        }
    }
}
