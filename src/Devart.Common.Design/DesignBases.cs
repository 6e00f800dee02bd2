using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Devart.Common.Design
{
    // The command designer as the older design-time parts name it: the parameter prefixes are its markers, and the
    // monitor of the command's connection is kept here.
    public abstract class DbCommandDesignerBase : CommandDesigner
    {
        protected ComponentEventMonitor connectionMonitor;

        protected virtual char[] ParameterPrefixes
        {
            get { return base.ParameterMarkers; }
        }

        protected override char[] ParameterMarkers
        {
            get { return ParameterPrefixes; }
        }
    }

    // Writes a component that refers to others: the referred components (the properties its child serializers name)
    // are written first, then the component itself as the serializer of its base type does.
    public abstract class ReferenceSerializer : DbComponentSerializer
    {
        protected readonly List<ChildSerializer> serializers = new List<ChildSerializer>();

        protected ReferenceSerializer()
        {
            Initialize();
        }

        protected abstract void Initialize();

        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            foreach (ChildSerializer child in serializers)
                child.SerializeReference(manager, value);
            return base.Serialize(manager, value);
        }
    }

    // One property of a component that refers to another component.
    public class ChildSerializer
    {
        private readonly PropertyInfo property;

        public ChildSerializer(PropertyInfo property)
        {
            this.property = property;
        }

        internal void SerializeReference(IDesignerSerializationManager manager, object value)
        {
            IComponent child = property == null ? null : property.GetValue(value, null) as IComponent;
            if (child == null || manager.GetName(child) != null && manager.Context[typeof(ExpressionContext)] == null)
                return;
            CodeDomSerializer serializer = (CodeDomSerializer)manager.GetSerializer(child.GetType(), typeof(CodeDomSerializer));
            if (serializer != null && manager.GetName(child) == null)
                serializer.Serialize(manager, child);
        }
    }

    // Drops down a fixed list of values for a property (the provider's editor gives them).
    public abstract class ListEditor : UITypeEditor
    {
        protected abstract void GetValues(object instance, IList values);

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService editorService = provider == null ? null : (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService == null)
                return value;
            ArrayList values = new ArrayList();
            GetValues(context == null ? null : context.Instance, values);
            using (ListBox list = new ListBox { Name = "lbItems", BorderStyle = BorderStyle.None, IntegralHeight = true })
            {
                foreach (object item in values)
                    list.Items.Add(item);
                list.SelectedItem = value;
                list.Click += delegate { editorService.CloseDropDown(); };
                editorService.DropDownControl(list);
                return list.SelectedItem ?? value;
            }
        }
    }

    // Drops down suggested values for a text property.
    public abstract class PopUpEditor : ListEditor
    {
        protected abstract ArrayList GetValues(object instance);

        protected override void GetValues(object instance, IList values)
        {
            foreach (object value in GetValues(instance))
                values.Add(value);
        }
    }
}

namespace Devart.Common.Design
{
    public enum ViewMode
    {
        Normal,
        Expanded
    }

    public static class DesignUtils
    {
        // The view mode of the IDE's data tools; outside the IDE (no data designer) it is Normal.
        public static ViewMode GetViewMode()
        {
            return ViewMode.Normal;
        }
    }
}
