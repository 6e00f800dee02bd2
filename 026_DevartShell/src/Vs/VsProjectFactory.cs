/*
 * Serves as the base for project factories exposed to Visual Studio, with the IVsProjectFactory
 * methods forwarding to virtual members that subclasses can override. Creation either opens the
 * given file in place or copies it to location under name, then calls the abstract
 * CreateVsProject. The new project is sited with the provider stored by SetSite, and the caller
 * receives a pointer for the interface it requested. Close and Dispose drop the stored provider.
 */
using System;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using System.IO;

namespace Devart.Shell.Vs
{
  public abstract class VsProjectFactory : IDisposable, IVsProjectFactory, IProjectFactory
  {
    private Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider = null;

    public VsProjectFactory()
    { }

    public virtual Guid ProjectType
    {
      get { return GetType().GUID; }
    }

    public virtual bool CanCreateProject(string filename, VsCreateProjFlags flags)
    {
      // When the site is a database package whose ShowLoadError(true) returns true, creation is
      // refused.
      if ( serviceProvider is IVsDatabasePackage)
      {
        if (((IVsDatabasePackage) serviceProvider).ShowLoadError(true))
          return false;
      }

      // Only clone and open requests are accepted; flags with neither CloneFile nor OpenFile give
      // false.
      if ((flags & (VsCreateProjFlags.CloneFile | VsCreateProjFlags.OpenFile)) != 0)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Creates the project for the specified file, sets its site and returns the project.
    /// </summary>
    public virtual VsProject CreateVsProjectEx(string filename, string location, string name, VsCreateProjFlags flags, out bool canceled)
    {
      canceled = false;
      string fullName;
      bool fOpen;
      VsProject proj;

      try
      {
        // CloneFile is checked first, so it takes precedence when both flags are set.
        if ((flags & VsCreateProjFlags.CloneFile) != 0)
        {
          fOpen = false;
          fullName = Path.Combine(location, name);
          // The folder is created if missing. File.Copy throws if the target already exists, and
          // that exception, like any other here, is traced and turns into a null result.
          if (!Directory.Exists(location))
            Directory.CreateDirectory(location);
          File.Copy(filename, fullName);
        }
        else if ((flags & VsCreateProjFlags.OpenFile) != 0)
        {
          fOpen = true;
          fullName = filename;
        }
        else
          return null;
      }
      catch (Exception e)
      {
        ServiceManager.TraceException(this, e);
        return null;
      }

      proj = CreateVsProject(fullName, fOpen);
      if (proj == null)
      {
        // A copy made for a clone is deleted when the subclass returns no project, while a file
        // opened in place is left untouched.
        if (!fOpen)
          File.Delete(fullName);
        return null;
      }
      proj.SetSite(serviceProvider);
      return proj;
    }

    #region IVsProjectFactory Members

    int IVsProjectFactory.CanCreateProject(string pszFilename, uint grfCreateFlags, out int pfCanCreate)
    {
      if (CanCreateProject(pszFilename, (VsCreateProjFlags)grfCreateFlags))
        pfCanCreate = 1;
      else
        pfCanCreate = 0;
      return VSConstants.S_OK;
    }

    int IVsProjectFactory.Close()
    {
      Dispose();
      return VSConstants.S_OK;
    }

    int IVsProjectFactory.CreateProject(string pszFilename, string pszLocation, string pszName, uint grfCreateFlags, ref Guid iidProject, out IntPtr ppvProject, out int pfCanceled)
    {
      ppvProject = IntPtr.Zero;
      pfCanceled = 0;
      bool canceled = false;

      VsProject proj = null;
      IntPtr project;

      try {
        proj = CreateVsProjectEx(pszFilename, pszLocation, pszName, (VsCreateProjFlags)grfCreateFlags, out canceled);
      }
      catch (Exception e)
      {
        // An exception during creation is handled and leaves proj null, so it is reported as a
        // failure.
        ServiceManager.HandleException(this, e);
      }

      // Without a project, a cancel is reported as S_OK with pfCanceled set to 1; any other
      // failure returns OLE_E_PROMPTSAVECANCELLED.
      if (proj == null)
      {
        if (canceled)
        {
          pfCanceled = 1;
          return VSConstants.S_OK;
        }
        else
          return VSConstants.OLE_E_PROMPTSAVECANCELLED;
      }

      // Takes the object's IUnknown and queries the interface the caller asked for, then releases
      // the IUnknown so the caller owns only the queried pointer. If the query fails, the pointer
      // is IntPtr.Zero and E_FAIL is returned.
      ppvProject = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(proj);

      System.Runtime.InteropServices.Marshal.QueryInterface(ppvProject, ref iidProject, out project);
      System.Runtime.InteropServices.Marshal.Release(ppvProject);
      ppvProject = project;
      if (ppvProject == IntPtr.Zero)
        return VSConstants.E_FAIL;

      return VSConstants.S_OK;
    }

    int IVsProjectFactory.SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp)
    {
      // A null site keeps the previously stored provider.
      if (psp != null)
        serviceProvider = psp;
      return VSConstants.S_OK;
    }

    #endregion

    public virtual string Extension
    {
      get { return string.Empty; }
    }

    public virtual string Filter
    {
      get { return string.Empty; }
    }

    public abstract VsProject CreateVsProject(string filename, bool load);

    public virtual IProject CreateProject(string projectPath, bool isNew)
    {
      // Delegates to the shell's project service with an empty project-type GUID.
      return ServiceManager.Projects.CreateProject(Guid.Empty, projectPath, isNew);
    }

    public void Dispose()
    {
      serviceProvider = null;
    }
  }
}
