using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Devart.Shell.Mpf;
using Devart.Shell.Utils;
using Microsoft.Win32;

namespace Devart.Shell
{
	/// <summary>
	/// Keeps the registered project types in two tables: projectFactories by factory ID, and
	/// factoriesByExtension from an extension to a list of factory IDs in registration order.
	/// </summary>
	public class AbstractProjectService: IProjectService, IService, ICacheable
	{
		#region Fields

		protected IToolWindow window;
		private bool initialized;

		private List<ProjectClosingEventHandler> projectClosingDelegates;

		#endregion

		#region Public Methods

		/// <summary>
		/// Searches the registered extension factories for a factory corresponding to the given file path (by its
		/// extension in the path). If there is no such extension, an empty <see cref="Guid"/> will be returned.
		/// </summary>
		/// <param name="projectPath">A project file path to use for factory lookup.</param>
		/// <returns>ID of the corresponding factory or an empty <see cref="Guid"/> if no factory was found.</returns>
		public Guid SelectProjectFactory(string projectPath)
		{
			Guid result = Guid.Empty;
			// A null or empty path skips the lookup and returns Guid.Empty.
			if (projectPath != null && projectPath.Length > 0)
			{
				string extension = string.Empty;
				try
				{
					extension = Path.GetExtension(projectPath);
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}
				// The key is lower-cased with its leading dots trimmed, e.g. "C:\p\My.PRJX" gives
				// "prjx". When several factories share an extension, the first one registered
				// wins.
				ArrayList factoryIDsForExtension = factoriesByExtension[extension.TrimStart(new char[]{'.'}).ToLowerInvariant()] as ArrayList;
				if (factoryIDsForExtension != null)
					result = (Guid)factoryIDsForExtension[0];
			}
			return result;
		}

		/// <summary>
		/// Returns a filter to use in the Project Manager's Browse dialog;
		/// </summary>
		/// <returns>A filter string specifying types of the project files that will be displayed in the Browse dialog.</returns>
		public string GetOpenDialogFilter()
		{
			string filter = string.Empty;
			string allExtensionsFilter = string.Empty;
			int cnt = 0;

			// DialogFilters and Extensions are read by the same index, so both arrays must be the
			// same length and in the same order.
			foreach (ProjectFactoryInfo info in projectFactories.Values)
			{
				for (int i = 0; i < info.DialogFilters.Length; i++)
				{
					// Example: filters "A|*.a" and "B|*.b" give filter "A|*.a|B|*.b" and
					// allExtensionsFilter "*.a; *.b".
					if (cnt > 0)
					{
						filter += "|";
						allExtensionsFilter += "; ";
					}
					filter += info.DialogFilters[i];
					allExtensionsFilter += "*." + info.Extensions[i];
					cnt++;
				}
			}
			// With no filters the dialog shows any file. With one filter it is used as is. With
			// two or more, a combined entry built from all extensions is added by the format.
			if (cnt == 0)
				filter = GlossaryRes.AnyFileFilter;
			else
				if (cnt > 1)
					filter = string.Format(ProjectsSR.AllProjectsFilterFormat, allExtensionsFilter, filter);
			return filter;
		}

		#endregion

		/// <summary>
		/// Initializes a default project service.
		/// </summary>
		public AbstractProjectService()
		{
		}

		/// <summary>
		/// Returns the factory instance registered with a specified ID.
		/// </summary>
		/// <param name="factoryId">Project factory ID.</param>
		/// <returns>The registered factory instance.</returns>
		protected IProjectFactory GetFactory(Guid factoryId)
		{
			ProjectFactoryInfo info = projectFactories[factoryId] as ProjectFactoryInfo;
			if (info == null)
				return null;
			// The factory instance is created on first use and then kept in info.Factory. The
			// owning module is asked first, then the service manager.
			if (info.Factory == null)
			{
				IModule module = ServiceManager.Modules.LoadModule(info.ModuleId);
				if (info.Factory == null && module != null)
					info.Factory = module.GetService(factoryId) as IProjectFactory;
				if (info.Factory == null)
					info.Factory = ServiceManager.GetService(factoryId) as IProjectFactory;
			}
			return info.Factory;
		}

		/// <summary>
		/// Generates a path for a new project by factory ID.
		/// </summary>
		/// <param name="factoryId">Project factory ID</param>
		/// <returns>Generated name of the new project file.</returns>
		protected virtual string GenerateProjectPath(Guid factoryId)
		{
			return string.Empty;
		}

		#region Events

		/// <summary>
		/// Occurs after a new project has been loaded and added.
		/// </summary>
		public event ProjectEventHandler ProjectAdded;

		/// <summary>
		/// Occurs after a project has been saved and the project dirty flag has been
		/// cleared.
		/// </summary>
		public event ProjectEventHandler ProjectSaved;

		/// <summary>
		/// Occurs when a project is about to close. This event is cancelable.
		/// </summary>
		public event ProjectClosingEventHandler ProjectClosing
		{
		    // Handlers are kept in a list so OnProjectClosing can stop at the first one that
		    // cancels. The list is null whenever it is empty.
		    add {
			    if (projectClosingDelegates == null)
				    projectClosingDelegates = new List<ProjectClosingEventHandler>();
			    projectClosingDelegates.Add(value);
		    }
		    remove {
			    if (projectClosingDelegates == null)
				    return;
            	projectClosingDelegates.Remove(value);
			    if (projectClosingDelegates.Count == 0)
				    projectClosingDelegates = null;
		    }
		}

		/// <summary>
		/// Occurs before a project is removed from the project collection. The event is raised
		/// after the project has been really closed.
		/// </summary>
		public event ProjectEventHandler ProjectRemoved;

		/// <summary>
		/// Occurs after the project manager selects a different project.
		/// </summary>
		public event ProjectEventHandler CurrentProjectChanged;

		protected virtual void OnProjectAdded(IProject project)
		{
			if (ProjectAdded != null)
				ProjectAdded(project);
		}

		protected virtual void OnProjectSaved(IProject project)
		{
			if (ProjectSaved != null)
				ProjectSaved(project);
		}

		/// <summary>
		/// Returns true if any handler cancelled. Handlers after the cancelling one are not called.
		/// </summary>
		protected virtual bool OnProjectClosing(IProject project)
		{
			bool shouldCancel = false;

			if (projectClosingDelegates != null) {
			    foreach (ProjectClosingEventHandler d in projectClosingDelegates.ToArray()) {
    				d(project, ref shouldCancel);
				    if (shouldCancel)
					    break;
			    }
			}
						
			return shouldCancel;
		}

		protected virtual void OnProjectRemoved(IProject project)
		{
			if (ProjectRemoved != null)
				ProjectRemoved(project);
		}

		protected virtual void OnCurrentProjectChanged(IProject project)
		{
			if (CurrentProjectChanged != null)
				CurrentProjectChanged(project);
		}
		#endregion

		#region Custom Methods

		/// <summary>
		/// Initializes the Project Manager.
		/// </summary>
		protected virtual void Initialize()
		{
			if (ServiceManager.UIShell.GUIMode == GUIMode.Windowed)
				window = ServiceManager.Windows.FindToolWindow(ToolWindows.ProjectManager);
		}

		/// <summary>
		/// Reads factories registered under the shell's Projects key. A bad Guid, an unreadable
		/// key, or a module that is not registered skips that entry after logging, and loading goes
		/// on. Only projectFactories is filled here; the extension index is built when the cache is
		/// read back through AddFactoryInfo.
		/// </summary>
		private void LoadRegistryInfo()
		{
			RegistryKey registryRoot = null;
			try
			{
				registryRoot = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + @"Projects", false);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
			if (registryRoot == null)
				return;

			string[] factoryIds = null;
			try
			{
				factoryIds = registryRoot.GetSubKeyNames();
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}

			try
			{
				if (factoryIds != null)
				{
					foreach (string factoryIdString in factoryIds)
					{
						Guid factoryId = Guid.Empty;
						try
						{
							factoryId = new Guid(factoryIdString);
						}
						catch (Exception ex)
						{
							Tracer.WriteException(ex);
						}
						if (factoryId == Guid.Empty) continue;

						RegistryKey factoryInfo = null;
						try
						{
							factoryInfo = registryRoot.OpenSubKey(factoryIdString, false);
						}
						catch (Exception ex)
						{
							Tracer.WriteException(ex);
						}
						if (factoryInfo == null) continue;

						try
						{
							Guid moduleId = Guid.Empty;
							try
							{
								moduleId = new Guid(factoryInfo.GetValue("Module", null) as string);
							}
							catch (Exception ex)
							{
								Tracer.WriteException(ex);
							}
							if (moduleId == Guid.Empty || !ServiceManager.Modules.IsModuleRegistered(moduleId))
								continue;
							string name = factoryInfo.GetValue(null, null) as string;
							string extensions = MiscUtils.GetStringResource(factoryInfo, "Filter", null);

							ProjectFactoryInfo info = new ProjectFactoryInfo(name, factoryId, moduleId, extensions);
							projectFactories.Add(factoryId, info);
						}
						finally
						{
							factoryInfo.Close();
						}
					}
				}
			}
			finally
			{
				registryRoot.Close();
			}
		}

		private void AddFactoryInfo(ProjectFactoryInfo info)
		{
			// An empty ModuleId marks a factory registered in code through RegisterProjectFactory,
			// so no module check applies to it.
			if (info.ModuleId != Guid.Empty && !ServiceManager.Modules.IsModuleRegistered(info.ModuleId))
				return;
			// A duplicate factory ID throws, so each ID is added once.
			if (projectFactories[info.FactoryId] != null)
				throw new ArgumentException("Another factory with the same ID is already registered.");
			projectFactories.Add(info.FactoryId, info);
			foreach (string extension in info.Extensions)
			{
				ArrayList factories = factoriesByExtension[extension] as ArrayList;
				if (factories == null)
				{
					factories = new ArrayList();
					factoriesByExtension[extension] = factories;
				}
				// Keeps each extension's list free of duplicate IDs while preserving the order
				// that decides SelectProjectFactory.
				if (!factories.Contains(info.FactoryId))
					factories.Add(info.FactoryId);
			}
		}
		#endregion

		#region IProjectService Members

		public virtual IProject CurrentProject { get { return null; } }
		public virtual IProjectCollection Projects { get { return projects; } }
		public IToolWindow Window { get { return window; } }

		public string[] GetProjectExtensions(Guid projectFactoryId)
		{
			// Guid.Empty asks for the extensions of all factories together. An unknown ID returns
			// null.
			if (projectFactoryId == Guid.Empty)
			{
				List<string> allExtensions = new List<string>();
				foreach (ProjectFactoryInfo info in projectFactories.Values)
					if (info != null)
						allExtensions.AddRange(info.Extensions);

				string[] result = new string[allExtensions.Count];
				allExtensions.CopyTo(result);
				return result;
			}
			else
			{
				ProjectFactoryInfo info = projectFactories[projectFactoryId] as ProjectFactoryInfo;
				if (info == null)
					return null;
				return info.Extensions;
			}
		}

		/// <summary>
		/// Opens an existing project or creates a new one.
		/// </summary>
		/// <param name="factoryId"></param>
		/// <param name="projectPath">Project file path.</param>
		/// <param name="createNew">True to create a new project, False to open an existing project.</param>
		/// <returns>Newly created project.</returns>
		public IProject CreateProject(Guid factoryId, string projectPath, bool createNew)
		{
			// With no factory given, the type is chosen by the path's extension. If none matches,
			// the abort below follows.
			if (factoryId == Guid.Empty)
				factoryId = SelectProjectFactory(projectPath);

			IProjectFactory factory = GetFactory(factoryId);
			if (factory == null)
				throw new OperationAbortedException();
			// A path is generated only when creating a new project without one; opening always
			// uses the path as given.
			if (String.IsNullOrEmpty(projectPath) & createNew)
				projectPath = GenerateProjectPath(factoryId);
			return factory.CreateProject(projectPath, createNew);
		}
		
		public void RegisterProjectFactory(Guid factoryId, IProjectFactory factory)
		{
			if (factoryId == Guid.Empty)
				throw new ArgumentException("Invalid factory ID.");
			if (factory == null)
				throw new ArgumentException("Factory cannot be null.");
			// A factory already known from the cache gets its instance attached. Otherwise a bare
			// entry without module or extensions is added first.
			ProjectFactoryInfo info = projectFactories[factoryId] as ProjectFactoryInfo;
			if (info == null)
			{
				info = new ProjectFactoryInfo(null, factoryId, Guid.Empty, null);
				AddFactoryInfo(info);
			}
			// A factory instance is set once; a second registration for the same ID throws.
			if (info.Factory != null)
				throw new Exception("Factory instance is already set and cannot be overwritten.");
			info.Factory = factory;
		}

		/// <summary>
		/// Receives notifications about the changed item.
		/// </summary>
		/// <param name="project">A project the item belongs to.</param>
		/// <param name="item">A changed item.</param>
		/// <param name="prevMoniker">Item's moniker before the change.</param>
		public virtual void OnProjectItemChanged(IProject project, INode item, string prevMoniker)
		{
		}

		/// <summary>
		/// Discards the project services for subsequent package shutdown.
		/// </summary>
		public virtual void Unload()
		{
		}
		#endregion

		#region ICacheable Members

		public void DiscardLoadedData()
		{
			// Factory instances are disposed before both tables are cleared, so a later GetFactory
			// reloads them.
			foreach (ProjectFactoryInfo info in projectFactories.Values)
				if (info.Factory is IDisposable)
					((IDisposable)info.Factory).Dispose();
			projectFactories.Clear();
			factoriesByExtension.Clear();
		}

		public void LoadFromCache(Stream stream)
		{
			// Initialize runs only on the first cache load.
			if (!initialized)
			{
				initialized = true;
				Initialize();
			}
			#region Factories

			// Layout, which must match SaveToCache: the factory count, then per factory its ID,
			// module ID, name, the filter count, and each filter followed by its extension.
			int count = StreamHelper.ReadInt(stream);
			for (int i = 0; i < count; i++)
			{
				Guid factoryId = StreamHelper.ReadGuid(stream);
				Guid moduleId = StreamHelper.ReadGuid(stream);
				string name = StreamHelper.ReadString(stream);
				ProjectFactoryInfo info = new ProjectFactoryInfo(name, factoryId, moduleId, null);
				int filtersCount = StreamHelper.ReadInt(stream);
				info.DialogFilters = new string[filtersCount];
				info.Extensions = new string[filtersCount];
				for (int j = 0; j < filtersCount; j++)
				{
					info.DialogFilters[j] = StreamHelper.ReadString(stream);
					info.Extensions[j] = StreamHelper.ReadString(stream);
				}
				AddFactoryInfo(info);
			}

			#endregion
		}

		public void SaveToCache(Stream stream)
		{
			#region Extensions

			// The registry is read at save time, so the cache reflects the registered factories at
			// that moment.
			LoadRegistryInfo();

			ICollection factories = projectFactories.Values;
			StreamHelper.WriteInt(stream, factories.Count);
			foreach (ProjectFactoryInfo info in factories)
			{
				StreamHelper.WriteGuid(stream, info.FactoryId);
				StreamHelper.WriteGuid(stream, info.ModuleId);
				StreamHelper.WriteString(stream, info.Name);
				StreamHelper.WriteInt(stream, info.DialogFilters.Length);
				for (int i = 0; i < info.DialogFilters.Length; i++)
				{
					StreamHelper.WriteString(stream, info.DialogFilters[i]);
					StreamHelper.WriteString(stream, info.Extensions[i]);
				}
			}

			#endregion
		}

		#region Protected Members

		protected ProjectCollection projects = new ProjectCollection();
		protected Hashtable projectFactories = new Hashtable();
		protected Hashtable factoriesByExtension = new Hashtable();
		#endregion

		#endregion
	}
}
