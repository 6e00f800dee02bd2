using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace EntityDeveloper
{
  // An assembly (from the GAC by name, or from a file) whose attribute classes the model may put
  // on its objects.
  [DataContract(IsReference = true)]
  public class AttributeAssembly
  {
    [DataMember] private string name;
    [DataMember] private string path;
    [DataMember] private readonly List<AttributeType> types = new List<AttributeType>();

    public AttributeAssembly(AssemblyName assemblyName)
      : this(assemblyName, string.Empty)
    {
    }

    public AttributeAssembly(AssemblyName assemblyName, string path)
    {
      name = assemblyName.Name;
      // A null path is stored as empty, so Load falls back to loading by name.
      this.path = path ?? string.Empty;
    }

    public AttributeAssembly(string path)
    {
      this.path = path;
      // The name comes from the file name, not from the assembly's own metadata.
      name = System.IO.Path.GetFileNameWithoutExtension(path);
    }

    public string Name
    {
      get { return name; }
    }

    public string Path
    {
      get { return path; }
    }

    [DataMember]
    public bool FromGAC { get; set; }

    public List<AttributeType> Types
    {
      get { return types; }
    }

    public AttributeType FindType(string fullName)
    {
      // The first type with that full name, or null when there is none.
      return types.FirstOrDefault(t => t.FullName == fullName);
    }

    public Type GetType(string fullName)
    {
      // Loads the assembly on every call; Assembly.GetType gives null for an unknown name.
      return Load().GetType(fullName);
    }

    private Assembly Load()
    {
      // Each load from bytes is another copy of the assembly, so types from two calls are
      // different Type objects.
      if (FromGAC || string.IsNullOrEmpty(path))
        return Assembly.Load(name);
      return Assembly.Load(File.ReadAllBytes(path));
    }

    // Reads every public attribute class of the assembly into Types.
    public void LoadAllTypes()
    {
      Assembly assembly = Load();
      // Types is cleared only after the load succeeds, so a failed load keeps the old list.
      types.Clear();
      foreach (Type type in assembly.GetExportedTypes())
        if (typeof(Attribute).IsAssignableFrom(type) && !type.IsAbstract)
          types.Add(new AttributeType(this, type));
    }

    public override string ToString()
    {
      return name;
    }
  }
}
