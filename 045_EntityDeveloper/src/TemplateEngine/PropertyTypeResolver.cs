/*
 * Finds a Type by name. It first tries Type.GetType, then scans the types of a preloaded set of
 * assemblies for a simple-name match inside one of the given namespaces.
 */
using System;
using System.Collections.Generic;

namespace EntityDeveloper.TemplateEngine
{
    /// <summary>
    /// Resolves type names against referenced assemblies and imported namespaces.
    /// </summary>
    public class PropertyTypeResolver
    {
        private List<string> namespaces;
        private List<System.Reflection.Assembly> references = new List<System.Reflection.Assembly>();

        /// <summary>
        /// Initializes a new instance of the PropertyTypeResolver class.
        /// </summary>
        public PropertyTypeResolver(List<string> references, List<string> namespaces)
        {
            foreach (string refEntry in references)
            {
                // References for which TryLoadAssembly returns null are dropped without notice.
                // The namespaces list is stored as given, so later changes to it affect lookups.
                System.Reflection.Assembly assembly = StartupInfo.TryLoadAssembly(refEntry);
                if (assembly != null)
                    this.references.Add(assembly);
            }
            this.namespaces = namespaces;
        }

        public System.Type GetType(string name)
        {
            Type type = Type.GetType(name);
            if (type != null)
                return type;

            List<Type> types = new List<Type>();
            foreach (var assembly in references)
            {
                try
                {
                    // If GetTypes throws, the empty catch skips that assembly and the search goes
                    // on with the next one.
                    Type[] result = assembly.GetTypes(); 
                    foreach (Type entry in result) 
                    {
                        if (entry.Name == name && namespaces.Contains(entry.Namespace) && !types.Contains(entry))
                        {
                            types.Add(entry);
                        }
                    }
                }
                catch 
                {
                }
            }
            // Only a unique match is returned. A name found in two listed namespaces gives a Count
            // of 2 and so returns null, just as no match does.
            if (types.Count == 1)
                return types[0];
            return null;
        }
    }
}
