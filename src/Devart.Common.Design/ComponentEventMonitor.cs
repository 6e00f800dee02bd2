using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;

namespace Devart.Common.Design
{
    // Watches changes of the given properties on components of one type (or also of derived types) and refreshes their
    // property descriptions, so that the property grid shows the new value's own properties (a new command, a new connection).
    public class ComponentEventMonitor
    {
        private readonly Type componentType;
        private readonly bool includeDerived;
        private readonly PropertyInfo[] properties;

        private ComponentEventMonitor(Type componentType, bool includeDerived, PropertyInfo[] properties)
        {
            this.componentType = componentType;
            this.includeDerived = includeDerived;
            this.properties = properties;
        }

        public static ComponentEventMonitor RegisterEvent(IComponentChangeService changeService, Type componentType, bool includeDerived, params PropertyInfo[] properties)
        {
            ComponentEventMonitor monitor = new ComponentEventMonitor(componentType, includeDerived, properties);
            if (changeService != null)
                changeService.ComponentChanged += monitor.OnComponentChanged;
            return monitor;
        }

        private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e.Component == null || e.Member == null)
                return;
            Type type = e.Component.GetType();
            if (type != componentType && !(includeDerived && componentType.IsAssignableFrom(type)))
                return;
            foreach (PropertyInfo property in properties)
                if (property != null && property.Name == e.Member.Name)
                {
                    TypeDescriptor.Refresh(e.Component);
                    return;
                }
        }
    }
}
