using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Devart.Shell
{
    // Lets a handler hide a component from the property browser's object list or rename its type.
    public class SelectableListFilterEventArgs : EventArgs
    {
        public SelectableListFilterEventArgs(IDesignerHost designerHost, IComponent component, string typeName)
        {
            DesignerHost = designerHost;
            Component = component;
            TypeName = typeName;
            Display = true;
        }

        public IDesignerHost DesignerHost { get; private set; }
        public IComponent Component { get; private set; }
        public string TypeName { get; set; }
        public bool Display { get; set; }
    }
}
