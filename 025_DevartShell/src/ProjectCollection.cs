/*
 * Keeps the list of open projects and a registry of project factories, and turns a path or a
 * factory GUID into a created project. Factory descriptions go into projectFactories (factory GUID
 * to ProjectFactoryInfo) and, through AddFactoryInfo, into factoriesByExtension (extension to a
 * list of factory GUIDs). They come from the HKLM registry when SaveToCache runs, from a cache
 * stream in LoadFromCache, or from RegisterProjectFactory. CreateProject picks a factory by GUID
 * or by the path's extension, and GetFactory loads the factory lazily and stores it in its info.
 * Subclasses raise project events through the protected On methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Devart.Shell.Utils;
using Microsoft.Win32;

namespace Devart.Shell
{
	public sealed class ProjectCollection : List<IProject>, IProjectCollection
	{
		public ProjectCollection()
		{
		}

		/// <summary>
		/// Finds a project by project GUID
		/// </summary>
		public IProject this[Guid guid]
		{
			get
			{
				// A linear scan in list order: with duplicate GUIDs the earliest project wins, and
				// null means no match.
				foreach (IProject project in this)
				{
					if (project.Guid == guid)
						return project;
				}
				return null;
			}
		}

		/// <summary>
		/// Finds a project by project path
		/// </summary>
		public IProject this[string moniker]
		{
			get
			{
				foreach (IProject project in this)
				{
					// Compares whole strings, ignoring case under the invariant culture, with no
					// path normalization. "C:\P\a.proj" matches "c:\p\A.PROJ" but not
					// "C:\P\..\P\a.proj".
					if (String.Compare(project.ProjectPath, moniker, StringComparison.InvariantCultureIgnoreCase) == 0)
						return project;
				}

				return null;
			}
		}
 
	}

	public class AbstractProjectService : IProjectService
	{
		#region Event implementations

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

		protected virtual bool OnProjectClosing(IProject project)
		{
			bool cancel = false;

			if (projectClosingDelegates != null)
			{
				// Iterates a snapshot so a handler may unsubscribe during the loop. Each handler
				// sees the shared cancel flag, and the first one to set it stops the rest from
				// running.
				foreach (ProjectClosingEventHandler d in projectClosingDelegates.ToArray())
				{
					d(project, ref cancel);
					if (cancel)
						break;
				}
			}

			return cancel;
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
		#region IProjectService implementation

		public Guid SelectProjectFactory(string projectPath)
		{
			Guid result = Guid.Empty;

			if (!String.IsNullOrEmpty(projectPath))
			{
				string ext = String.Empty;

				try
				{
					ext = Path.GetExtension(projectPath);
				}
				catch (Exception e)
				{
					Tracer.WriteException(e);
				}

				// Normalizes the extension to lowercase without the dot; for example,
				// "D:\w\Demo.PRJ" gives ".PRJ" and then "prj". AddFactoryInfo stores keys as
				// given, so a key only matches if it is already in this form. If GetExtension
				// threw, the empty key is looked up. The first GUID in the list, the earliest
				// registered for that extension, is chosen.
				ArrayList ids = factoriesByExtension[ext.TrimStart(new char[] {'.'}).ToLowerInvariant()] as ArrayList;

				if (ids != null)
					result = (Guid)ids[0];
			}

			return result;
		}

		public virtual IProject CurrentProject
		{
			get { return null; }
		}

		public virtual IProjectCollection Projects
		{
			get { return projects; }
		}

		public IToolWindow Window
		{
			get { return window; }
		}

		public string[] GetProjectExtensions(Guid projectFactoryId)
		{
			// Guid.Empty means all factories: every info's extensions are concatenated in
			// Hashtable enumeration order, which is unspecified.
			if (projectFactoryId == Guid.Empty)
			{
				List<string> extensions = new List<string>();
				
				foreach (ProjectFactoryInfo info in projectFactories.Values)
				{
					if (info != null)
						extensions.AddRange(info.Extensions);
				}

				string[] resultArr = new string[extensions.Count];
				extensions.CopyTo(resultArr);

				return resultArr;
			}
			else
			{
				ProjectFactoryInfo factoryInfo = projectFactories[projectFactoryId] as ProjectFactoryInfo;
				if (factoryInfo == null) 
					return null;

				return factoryInfo.Extensions;
			}
		}

		public string GetOpenDialogFilter()
		{
			string filter = String.Empty;
			string filterExt = String.Empty;

			int count = 0;
			
			foreach (ProjectFactoryInfo info in projectFactories.Values)
			{
				// Relies on DialogFilters and Extensions being parallel arrays, so filter i
				// belongs to extension i.
				for (int i = 0; i < info.DialogFilters.Length; i++)
				{
					if (count != 0)
					{
						filter += "|";
						filterExt += "; ";
					}

					filter += info.DialogFilters[i];
					filterExt += "*." + info.Extensions[i];

					count++;
				}
			}

			// With no entries, the generic any-file filter is used, and with one entry it is
			// returned as is. With two entries for extensions "a" and "b", filterExt is "*.a;
			// *.b", and both strings go into AllProjectsFilterFormat as arguments 0 and 1.
			if (count == 0)
				filter = GlossaryRes.AnyFileFilter;
			else if (count > 1)
				filter = String.Format(ProjectsSR.AllProjectsFilterFormat, filterExt, filter);

			return filter;
		}

		public IProject CreateProject(Guid factoryId, string projectPath, bool createNew)
		{
			// An empty ID falls back to the factory chosen by extension. If no factory is found,
			// GetFactory returns null and the call aborts with OperationAbortedException.
			if (factoryId == Guid.Empty)
				factoryId = SelectProjectFactory(projectPath);

			IProjectFactory factory = GetFactory(factoryId);
			if (factory == null)
				throw new OperationAbortedException();

			// A path is generated only for a new project with no path, and the base
			// GenerateProjectPath returns an empty string.
			if (String.IsNullOrEmpty(projectPath) && createNew)
				projectPath = GenerateProjectPath(factoryId);

			return factory.CreateProject(projectPath, createNew);
		}

		public void RegisterProjectFactory(Guid factoryId, IProjectFactory factory)
		{
			if (factoryId == Guid.Empty)
				throw new ArgumentException("Invalid factory ID.");

			if (factory == null)
				throw new ArgumentException("Factory cannot be null.");

			ProjectFactoryInfo info = projectFactories[factoryId] as ProjectFactoryInfo;

			// An unknown ID gets a placeholder info with no name, module or filter. Its empty
			// module ID lets AddFactoryInfo skip the module-registration check.
			if (info == null)
			{
				info = new ProjectFactoryInfo(null, factoryId, Guid.Empty, null);
		 		AddFactoryInfo(info);
			}

			// A factory instance can be set only once per ID, whether it is set here or by the
			// lazy load in GetFactory.
			if (info.Factory != null)
				throw new Exception("Factory instance is already set and cannot be overwritten.");

			info.Factory = factory;
		}

	    public virtual void OnProjectItemChanged(IProject project, INode item, string prevMoniker)
		{
		
		}

		public virtual void Unload()
		{
		}

		public event ProjectEventHandler CurrentProjectChanged;
		public event ProjectEventHandler ProjectAdded;
		public event ProjectEventHandler ProjectRemoved;
		public event ProjectEventHandler ProjectSaved;

		public event ProjectClosingEventHandler ProjectClosing
		{
			add
			{
				// The handler list is created on the first subscription and dropped when the last
				// handler leaves, so the null check in OnProjectClosing also covers the emptied
				// case.
				if (projectClosingDelegates == null)
					projectClosingDelegates = new List<ProjectClosingEventHandler>();
				
				projectClosingDelegates.Add(value);
			}
			remove
			{
				if (projectClosingDelegates == null)
					return;

				projectClosingDelegates.Remove(value);

				if (projectClosingDelegates.Count == 0)
					projectClosingDelegates = null;
			}
		}

		#endregion
		#region CacheableService implementation

		public void DiscardLoadedData()
		{
			foreach (ProjectFactoryInfo info in projectFactories.Values)
			{
				// Factories are disposed before both tables are cleared. The initialized flag
				// stays true, so a later LoadFromCache does not call Initialize again.
				if (info.Factory is IDisposable)
					((IDisposable)info.Factory).Dispose();
			}

			projectFactories.Clear();
			factoriesByExtension.Clear();
		}

		public void LoadFromCache(Stream stream)
		{
			if (!initialized)
			{
				initialized = true;
				Initialize();
			}

			int i;
			// Reads the layout that SaveToCache writes: an entry count, then for each entry the
			// factory GUID, module GUID, name, pair count and that many filter/extension string
			// pairs. AddFactoryInfo drops entries whose module is not registered and throws on a
			// repeated factory ID.
			int infoCount = StreamHelper.ReadInt(stream);

			for (i = 0; i < infoCount; i++)
			{
				Guid factId = StreamHelper.ReadGuid(stream);
				Guid moduleId = StreamHelper.ReadGuid(stream);

				ProjectFactoryInfo info = new ProjectFactoryInfo(
					StreamHelper.ReadString(stream),
					factId,
					moduleId,
					null);

				int extCount = StreamHelper.ReadInt(stream);

				info.DialogFilters = new string[extCount];
				info.Extensions = new string[extCount];

				for (int k = 0; k < extCount; k++)
				{
					info.DialogFilters[k] = StreamHelper.ReadString(stream);
					info.Extensions[k] = StreamHelper.ReadString(stream);
				}

				AddFactoryInfo(info);
			}

		}

		public void SaveToCache(Stream stream)
		{
			// Registry data is read into projectFactories first, so the cache holds registry
			// entries together with any entries already present.
			LoadRegistryInfo();

			ICollection vals = projectFactories.Values;

			StreamHelper.WriteInt(stream, vals.Count);

			foreach (ProjectFactoryInfo info in vals)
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
		}

		#endregion
		#region Implementation

		protected IProjectFactory GetFactory(Guid factoryId)
		{
			ProjectFactoryInfo info = projectFactories[factoryId] as ProjectFactoryInfo;
				
			if (info == null)
				return null;

			if (info.Factory == null)
			{
				// Loads the module first. The recheck keeps a factory that was set while the
				// module loaded, since RegisterProjectFactory writes this same field. Next the
				// module is asked for a service with the factory's own GUID, and if that fails the
				// service manager is asked. A null result is not stored, so the next call tries
				// again.
				IModule module = ServiceManager.Modules.LoadModule(info.ModuleId);

				if (info.Factory == null && module != null)
					info.Factory = module.GetService(factoryId) as IProjectFactory;

				if (info.Factory == null)
					info.Factory = ServiceManager.GetService(factoryId) as IProjectFactory;
			}

			return info.Factory;
		}

		protected virtual string GenerateProjectPath(Guid factoryId)
		{
			return string.Empty;
		}

		protected virtual void Initialize()
		{
			// Outside NonConsole mode the window stays null, and Window returns null.
			if (ServiceManager.UIShell.GUIMode == GUIMode.NonConsole)
				window = ServiceManager.Windows.FindToolWindow(ToolWindows.ProjectManager);
		}

		private void LoadRegistryInfo()
		{
			RegistryKey root = null;

			try
			{
				// Opens the Projects key under the shell's registry root in HKLM as read-only.
				// Failures are traced and leave nothing loaded.
				root = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Projects", false);
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
			}

			if (root == null)
				return;

			string[] guids = null;

			try
			{
				guids = root.GetSubKeyNames();
			}
			catch (Exception e)
			{
				Tracer.WriteException(e);
			}

			try
			{
				if (guids != null)
				{
					foreach (string keystr in guids)
					{
						Guid guid = Guid.Empty;

						try
						{
							// Each subkey name must parse as a GUID. Names that don't are traced
							// and skipped.
							guid = new Guid(keystr);
						}
						catch (Exception e)
						{
							Tracer.WriteException(e);
						}

						if (guid == Guid.Empty)
							continue;

						RegistryKey key = null;

						try
						{
							key = root.OpenSubKey(keystr, false);
						}
						catch (Exception e)
						{
							Tracer.WriteException(e);
						}

						if (key == null)
							continue;

						try
						{
							Guid moduleId = Guid.Empty;

							try
							{
								// A missing Module value gives new Guid(null), which throws and is
								// traced. Such keys, and keys whose module is not registered, are
								// skipped.
								moduleId = new Guid(key.GetValue(@"Module", null) as string);
							}
							catch (Exception e)
							{
								Tracer.WriteException(e);
							}

							if (moduleId == Guid.Empty || !ServiceManager.Modules.IsModuleRegistered(moduleId))
								continue;

							// The key's default value is the factory name.
							string name = key.GetValue(null, null) as string;
							string filter = MiscUtils.GetStringResource(key, "Filter", null);

							ProjectFactoryInfo info = new ProjectFactoryInfo(name, guid, moduleId, filter);

							// Entries go straight into projectFactories rather than through
							// AddFactoryInfo, so factoriesByExtension is not updated here.
							// Hashtable.Add throws on a GUID that is already present.
							projectFactories.Add(guid, info);
						}
						finally
						{
							key.Close();
						}
					}
				}
			}
			finally
			{
				root.Close();
			}
		}

		private void AddFactoryInfo(ProjectFactoryInfo info)
		{
			// An info with a module ID is kept only if that module is registered. An empty module
			// ID skips the check.
			if (info.ModuleId != Guid.Empty && !ServiceManager.Modules.IsModuleRegistered(info.ModuleId))
				return;
			
			if (projectFactories[info.FactoryId] != null)
				throw new ArgumentException("Another factory with the same ID is already registered.");

			projectFactories.Add(info.FactoryId, info);

			foreach (string ext in info.Extensions)
			{
				ArrayList ids = factoriesByExtension[ext] as ArrayList;

				if (ids == null)
				{
					ids = new ArrayList();
					factoriesByExtension[ext] = ids;
				}

				// Each extension maps to factory GUIDs in registration order, without repeats.
				// SelectProjectFactory takes the first one.
				if (!ids.Contains(info.FactoryId))
					ids.Add(info.FactoryId);
			}
		}

		#endregion 
		#region Fields and properties

		protected ProjectCollection projects = new ProjectCollection();

		/// <summary>
		/// Maps factory GUIDs to ProjectFactoryInfo. The Hashtable indexer returns null for a
		/// missing key, and the lookups above rely on that.
		/// </summary>
		protected Hashtable projectFactories = new Hashtable();
		protected Hashtable factoriesByExtension = new Hashtable();

		protected IToolWindow window;

		private bool initialized;

		#endregion

		List<ProjectClosingEventHandler> projectClosingDelegates;
	}
}
