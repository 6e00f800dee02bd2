using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Devart.Common.Design
{
    // A property editor that drops down a list of database objects (read for the edited instance each time it opens);
    // the picked name becomes the value.
    public abstract class DropDownDatadaseObjectEditor : UITypeEditor
    {
        protected abstract IList GetItems(object instance);

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editorService = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService == null)
                return value;
            using (ListBox list = new ListBox { Name = "lbItems", BorderStyle = BorderStyle.None, IntegralHeight = true })
            {
                foreach (object item in GetItems(context == null ? null : context.Instance))
                    list.Items.Add(item);
                list.SelectedItem = value;
                list.Click += delegate { editorService.CloseDropDown(); };
                editorService.DropDownControl(list);
                return list.SelectedItem ?? value;
            }
        }
    }
}
