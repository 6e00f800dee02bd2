/*
 * Before loading a module that isn't loaded yet, asks the Visual Studio service provider for its
 * GUID, then leaves the loading itself to the base manager.
 */
namespace Devart.Shell.Vs
{
  using System;
  using System.Windows.Forms;


  //
  // VsModuleManager.cs
  //
  internal sealed class VsModuleManager : ModuleManager
  {
    /// <summary>
    /// processing of module loading
    /// </summary>
    public IVsServiceProvider vsServiceProvider;

    public VsModuleManager(IVsServiceProvider sp)
    {
      vsServiceProvider = sp;
    }

    public override IModule LoadModule(Guid moduleId)
    {
      if (!IsModuleLoaded(moduleId))
      {
        // The returned service is not used; only the request matters.
        vsServiceProvider.GetService(moduleId);
      }
      return base.LoadModule(moduleId);
    }

  }

}
