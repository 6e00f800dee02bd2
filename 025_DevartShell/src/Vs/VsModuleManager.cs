using System;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
  #region VsModuleManager

  /// <summary>
  /// VsModuleManager class overrides ModuleManager class
  /// to implement additional functionality.
  /// </summary>
  internal sealed class VsModuleManager : ModuleManager
  {
    #region Fields

    public IVsServiceProvider vsServiceProvider;

    #endregion Fields

    #region Ctors

    public VsModuleManager(IVsServiceProvider sp)
    {
      vsServiceProvider = sp;
    }

    #endregion Ctors

    /// <summary>
    /// LoadModule loads a module up to memory.
    /// </summary>
    /// <param name="moduleId">Module id.</param>
    /// <returns>Module that was loaded.</returns>
    public override IModule LoadModule(Guid moduleId)
    {
      if (!IsModuleLoaded(moduleId))
        vsServiceProvider.GetService(moduleId);
      return base.LoadModule(moduleId);
    }
  }

  #endregion
}
