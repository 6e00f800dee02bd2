using System;
using Devart.Shell.Utils;
using System.Reflection;

namespace Devart.Shell
{
  /// <summary>
  /// Load settings, state and failures of one module. Module is non-null once the module is loaded.
  /// </summary>
  internal sealed class ModuleEntry : IModuleInfo
  {
    private string name;
    private string assemblyName;
    private string codeBase;

    #region Fields
    // Object id.
    public Guid ModuleId = Guid.Empty;
    // Object class name.
    public string ClassName;
    public string DescriptionResource;
    private string description;

    // Load Behavior.
    public int LoadBehavior = 0;
    // Load skipping parameter.
    public bool SkipLoading;
    // Object instance. If this value is not null, the object is loaded.
    public IModule Module;
    // Object assembly.
    public Assembly Assembly;
    // Indication of assembly loading failure.
    public bool AssemblyLoadingFailed;
    // Indication of object loading failure.
    public bool ModuleLoadingFailed;
    // Loading failure exception.
    public Exception LoadingFailedException;
    // Indication of object existence in objects commands.
    public bool Attached;
    // The order that the module is loaded.
    public int LoadPriority;

    #endregion

    public ModuleEntry(Guid id)
    {
      this.ModuleId = id;
    }

    #region IModuleInfo Members

    public Guid Id
    {
      get { return ModuleId; }
    }

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public string Description
    {
      get
      {
        // Loaded lazily, and only when a resource name is set. Reading it may load the module
        // assembly.
        if ((description == null) && (!string.IsNullOrEmpty(this.DescriptionResource)))
        {
          ((ModuleManager)ServiceManager.Modules).LoadModuleAssembly(this);
          // If the assembly did not load, the description stays null and the next read tries
          // again.
          if (this.Assembly != null)
            this.description = MiscUtils.GetStringResource(this.assemblyName, this.DescriptionResource);
        }

        return this.description;
      }
    }

    public string AssemblyName
    {
      get { return assemblyName; }
      set { assemblyName = value; }
    }

    public string CodeBase
    {
      get { return codeBase; }
      set { codeBase = value; }
    }

    #endregion
  }

}
