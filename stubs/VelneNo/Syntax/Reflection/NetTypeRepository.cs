// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace VelneNo.Syntax.Reflection
{
  // The assemblies and imported namespaces whose types a .NET parser knows for completion.
  public class NetTypeRepository
  {
    private readonly Dictionary<string, Assembly> assemblies = new Dictionary<string, Assembly>(StringComparer.OrdinalIgnoreCase);
    private readonly List<string> namespaces = new List<string>();

    // Loads the assembly by name (or file); FileNotFoundException when there is none.
    public void AddAssembly(string name)
    {
      if (assemblies.ContainsKey(name))
        return;
      Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => string.Equals(a.GetName().Name, name, StringComparison.OrdinalIgnoreCase));
      if (assembly == null && File.Exists(name))
        assembly = Assembly.LoadFrom(name);
      if (assembly == null)
        assembly = Assembly.Load(name);
      assemblies[name] = assembly;
    }

    public void RemoveAssembly(string name) { assemblies.Remove(name); }
    public void AddNamespace(string name) { if (!namespaces.Contains(name)) namespaces.Add(name); }
    public void RemoveNamespace(string name) { namespaces.Remove(name); }

    // The public type of the name, as written or in one of the imported namespaces.
    public Type FindType(string name)
    {
      foreach (Assembly assembly in assemblies.Values)
      {
        Type type = assembly.GetType(name, false);
        for (int i = 0; type == null && i < namespaces.Count; i++)
          type = assembly.GetType(namespaces[i] + "." + name, false);
        if (type != null && type.IsPublic)
          return type;
      }
      return null;
    }
  }
}
