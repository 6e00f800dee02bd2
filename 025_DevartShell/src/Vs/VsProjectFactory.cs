/*
 * Creates Visual Studio projects by either copying a template file to a target location or opening
 * an existing file. Subclasses build the actual project through the abstract CreateVsProject. The
 * COM-facing IVsProjectFactory methods wrap the virtual overloads. The site given to SetSite is
 * remembered and handed to every created project, and it can let a database package veto creation.
 * CreateProject converts the managed project into a pointer for the requested interface.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
/// <summary>
///   Factory of vproject
/// </summary>
public abstract class VsProjectFactory : IDisposable, IVsProjectFactory, IProjectFactory
{
	Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider = null;
	
	public virtual Guid ProjectType
	{
      get { return GetType().GUID; }
	}
	
	/// <summary>
	/// A database package that shows a load error vetoes creation. Otherwise only the clone and
	/// open flags are accepted.
	/// </summary>
	public virtual bool CanCreateProject(string filename, VsCreateProjFlags flags)
	{
		if(serviceProvider is IVsDatabasePackage && ((IVsDatabasePackage)serviceProvider).ShowLoadError(true))
			return false;
		if((flags & (VsCreateProjFlags.CloneFile|VsCreateProjFlags.OpenFile)) != 0)
			return true;
		return false;
	}

	/// <summary>
	/// Cloning copies the file to location plus name, creating the folder first. Any exception,
	/// such as an existing target file, is traced and yields null. If the subclass returns no
	/// project, the copy is deleted, but an opened file is left alone.
	/// </summary>
	public virtual VsProject CreateVsProjectEx(string filename, string location, string name, VsCreateProjFlags flags, out bool canceled)
	{
		canceled = false;
		string path;
		bool isOpen;
		try
		{
			if((flags & VsCreateProjFlags.CloneFile) != 0)
			{
				isOpen = false;
				path = Path.Combine(location, name);
				if(!Directory.Exists(location))
					Directory.CreateDirectory(location);
				File.Copy(filename, path);
			}
			else if((flags & VsCreateProjFlags.OpenFile) != 0)
			{
				isOpen = true;
				path = filename;
			}
			else
				return null;
		}
		catch(Exception e)
		{
			ServiceManager.TraceException(this, e);
			return null;
		}
		VsProject project = CreateVsProject(path, isOpen);
		if(project == null)
		{
			if(!isOpen)
				File.Delete(path);
			return null;
		}
		project.SetSite(serviceProvider);
		return project;
	}
	
	#region IVsProjectFactory implementation
	int IVsProjectFactory.CanCreateProject(string pszFilename, uint grfCreateFlags, out int pfCanCreate)
	{
		if(CanCreateProject(pszFilename, (VsCreateProjFlags)grfCreateFlags))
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

	/// <summary>
	/// A null project with the cancel flag set returns S_OK and marks the call as canceled. Any
	/// other null result reports OLE_E_PROMPTSAVECANCELLED.
	/// </summary>
	int IVsProjectFactory.CreateProject(string pszFilename, string pszLocation, string pszName, uint grfCreateFlags, ref Guid iidProject, out IntPtr ppvProject, out int pfCanceled)
	{
		ppvProject = IntPtr.Zero;
		pfCanceled = 0;
		bool isCanceled = false;
		VsProject project = null;
		try
		{
			project = CreateVsProjectEx(pszFilename, pszLocation, pszName, (VsCreateProjFlags) grfCreateFlags, out isCanceled);
		}
		catch(Exception e)
		{
			ServiceManager.HandleException(this, e);
		}
		if(project == null)
		{
			if(isCanceled)
			{
				pfCanceled = 1;
				return VSConstants.S_OK;
			}
			return VSConstants.OLE_E_PROMPTSAVECANCELLED;
		}
		// The IUnknown reference is only a temporary step toward the requested interface, so it is
		// released after QueryInterface. A zero pointer means the project does not support that
		// interface.
		ppvProject = Marshal.GetIUnknownForObject(project);
		IntPtr upIface;
		Marshal.QueryInterface(ppvProject, ref iidProject, out upIface);
		Marshal.Release(ppvProject);
		ppvProject = upIface;
		if(ppvProject == IntPtr.Zero)
			return VSConstants.E_FAIL;				
		return VSConstants.S_OK;
	}

	/// <summary>
	/// A null site is ignored, so the previous provider stays in place.
	/// </summary>
	int IVsProjectFactory.SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp)
	{
		if(psp != null)
			serviceProvider = psp;
		return VSConstants.S_OK;
    }
	#endregion
	
	#region IProjectFactory implementation
	public virtual string Extension
	{
		get { return string.Empty; }
	}

	public virtual string Filter
	{
		get { return string.Empty; }
	}
	
	public virtual IProject CreateProject(string projectPath, bool isNew)
	{
		return ServiceManager.Projects.CreateProject(Guid.Empty, projectPath, isNew);
	}
#endregion
	
	public void Dispose()
	{
		serviceProvider = null;
	}

	/// <summary>
	/// Builds the project for the given path. The load flag is true when an existing file is opened
	/// and false for a fresh copy.
	/// </summary>
	public abstract VsProject CreateVsProject(string filename, bool load);
}
}
