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
        // The objects listed for the instance; a provider's editor overrides one of the two (allSchemas: the CheckText
        // box, when there is one, is checked).
        protected virtual IList GetItems(object instance)
        {
            return GetItems(false, instance);
        }

        protected virtual IList GetItems(bool allSchemas, object instance)
        {
            return new ArrayList();
        }

        // The text of a check box that lists the objects of all schemas; none by default.
        protected virtual string CheckText
        {
            get { return null; }
        }

        // Whether the list is read again each time it drops down (it is: the items are read on each EditValue).
        protected bool DynamicValueList { get; set; }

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
