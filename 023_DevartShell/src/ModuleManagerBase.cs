/*
 * Keeps a registry of modules keyed by Guid, which the subclass fills in DetectModules, and loads
 * each one on demand. Loading first finds or loads the module's assembly, then creates the class
 * through a parameterless constructor or a static property of its own type, then attaches it. The
 * directories of module assemblies are collected so the AssemblyResolve handler can find their
 * dependencies there. Creation order is recorded so UnloadAllModules can detach modules in
 * reverse, and loadingModules stops a module load from requesting itself recursively.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Devart.Shell.Utils;

namespace Devart.Shell {

	internal abstract class ModuleManagerBase : IModuleManager, IService {

		/// <summary>
		/// Entries stay registered after unloading; only their Module reference is cleared.
		/// </summary>
		protected Dictionary<Guid, ModuleEntry> modules = new Dictionary<Guid, ModuleEntry>();
		/// <summary>
		/// Ids currently inside LoadModule, innermost last, used as a stack.
		/// </summary>
		protected List<Guid> loadingModules = new List<Guid>();
		/// <summary>
		/// Ids in the order their instances were created or set.
		/// </summary>
		private List<Guid> moduleLoadSequence = new List<Guid>();

		/// <summary>
		/// Lower-cased directory paths without duplicates, searched in order by the resolve
		/// handler.
		/// </summary>
		protected List<string> sharedDirectories = new List<string>();

		public ModuleManagerBase() {
			// While sharedDirectories is still empty the handler returns null, so resolution from
			// module directories starts only once the loop below or later loads record them.
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
			DetectModules();
			// Only entries whose Assembly, Module or CodeBase is already known yield a directory
			// now; the others add theirs when their assembly loads.
			foreach (ModuleEntry entry in modules.Values)
				CheckModuleForSharedDirectory(entry);
		}

		public void LoadStartupModules() {
			foreach (ModuleEntry entry in modules.Values)
				if ((entry.LoadBehavior & (int)LoadBehavior.Startup) != 0)
					LoadModule(entry.Id);
		}

		internal void UnloadAllModules() {
			// Going backward from the end means UnloadModule's Remove of the current id never
			// shifts indices still to visit.
			for (int i = moduleLoadSequence.Count - 1; i >= 0; i--)
				UnloadModule(moduleLoadSequence[i]);
			moduleLoadSequence.Clear();
		}

		/// <summary>
		/// Does nothing here; notExists is true when the id is not registered, in which case a
		/// fresh ModuleEntry built from the id is passed.
		/// </summary>
		protected virtual void ReportModuleLoadingError(ModuleEntry entry, bool notExists) {
		}
		protected void ReportModuleLoadingError(ModuleEntry entry) {
			ReportModuleLoadingError(entry, false);
		}

		/// <summary>
		/// Failures are recorded on the entry instead of thrown: AssemblyLoadingFailed by
		/// LoadModuleAssembly, ModuleLoadingFailed here, both with LoadingFailedException, which
		/// LoadModule then checks.
		/// </summary>
		protected void LoadModuleInstance(ModuleEntry entry) {
			if (entry.Module != null || entry.SkipLoading)
				return;
			try {
				LoadModuleAssembly(entry);
				if (entry.AssemblyLoadingFailed)
					return;
				// An unknown class name gives a null type, so CreateModule returns null and the
				// exception below is raised and caught.
				entry.Module = CreateModule(entry.Assembly.GetType(entry.ClassName));
				if (entry.Module == null)
					throw new MessageException(string.Format(CultureInfo.CurrentCulture, "Unknown module \"{0}\". Class: \"{1}\" Assembly: \"{2}\"", entry.Name, entry.ClassName, entry.Assembly));
				entry.ModuleLoadingFailed = false;
				entry.LoadingFailedException = null;
				moduleLoadSequence.Add(entry.Id);
			} catch (Exception ex) {
				entry.ModuleLoadingFailed = true;
				entry.LoadingFailedException = ex;
			}
		}

		private void CheckModuleForSharedDirectory(ModuleEntry entry) {
			string path = null;
			// An instance given through SetModuleInstance supplies its assembly from its own type.
			if ((entry.Module != null) && (entry.Assembly == null))
				entry.Assembly = entry.Module.GetType().Assembly;
			// Assemblies from the global assembly cache do not count; the registered CodeBase is
			// used instead, if any.
			if ((entry.Assembly != null) && !entry.Assembly.GlobalAssemblyCache)
				path = entry.Assembly.Location;
			else if (!string.IsNullOrEmpty(entry.CodeBase))
				path = entry.CodeBase;
			if (path == null)
				return;
			// Lower-casing makes the Contains check treat paths that differ only in case as one.
			path = Path.GetDirectoryName(path).ToLower();
			if (!sharedDirectories.Contains(path))
				sharedDirectories.Add(path);
		}

		internal void LoadModuleAssembly(ModuleEntry entry) {
			if (entry.Assembly == null) {
				lock (this)
					try {
						string nameWithoutExtension = entry.AssemblyName;
						AssemblyName fullName = new AssemblyName(nameWithoutExtension);
						// An already loaded assembly matching by simple name or by full display
						// name is reused, so the same assembly is not loaded twice.
						foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
							AssemblyName name = assembly.GetName();
							if (name.Name == entry.AssemblyName || name.FullName == fullName.FullName) {
								entry.Assembly = assembly;
								break;
							}

						}
						// Under the VSTS IDE an AssemblyName that is an existing file path is
						// loaded from that file; otherwise Assembly.Load runs with CodeBase set as
						// the location hint.
						if (entry.Assembly == null)
							if (ServiceManager.Shell.IdeType == IdeType.VSTS && File.Exists(entry.AssemblyName))
								entry.Assembly = Assembly.LoadFrom(entry.AssemblyName);
							else {
								fullName.CodeBase = entry.CodeBase;
								entry.Assembly = Assembly.Load(fullName);
							}
						if (entry.Assembly == null)
							throw new Exception(string.Format(CultureInfo.CurrentCulture, "Assembly '{0}' could not be loaded.", entry.AssemblyName));
						entry.AssemblyLoadingFailed = false;
						entry.LoadingFailedException = null;
						// The directory of the newly found assembly becomes searchable by the
						// resolve handler.
						CheckModuleForSharedDirectory(entry);
					} catch (Exception ex) {
						entry.AssemblyLoadingFailed = true;
						entry.LoadingFailedException = ex;
					}
			}
		}

		private IModule CreateModule(Type type) {
			if (type == null)
				return null;
			// GetConstructor with an empty type array finds only a public parameterless instance
			// constructor.
			ConstructorInfo ctor = type.GetConstructor(new Type[] { });
			if (ctor != null)
				return (IModule)ctor.Invoke(new object[] { });
			else {
				// Without one, the first public static property returning the module's own type is
				// used as the instance accessor; null is returned if there is none.
				foreach (PropertyInfo info in type.GetProperties()) {
					MethodInfo mi = info.GetGetMethod();
					if (mi.IsPublic && mi.IsStatic && mi.ReturnType.Equals(type))
						return (IModule)mi.Invoke(null, new object[] { });
				}
				return null;
			}
		}

		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args) {
			Assembly result = null;
			if (this.sharedDirectories.Count == 0)
				return null;
			string dir = Path.GetDirectoryName(args.Name);
			AssemblyName shortAssemblyName = null;

			if (string.IsNullOrEmpty(dir)) {
				shortAssemblyName = new AssemblyName(args.Name);
				foreach (string directory in this.sharedDirectories) {
					string path = Path.Combine(directory, shortAssemblyName.Name + ".dll");
					if (File.Exists(path) && CanLoadAssemblyFrom(path, shortAssemblyName.Version))
						try {
							result = Assembly.LoadFrom(path);
						} catch (Exception ex) {
							Tracer.WriteException(ex);
						}
					if (result != null)
						break;
				}
			}
			return result;
		}

		private static bool CanLoadAssemblyFrom(string path, Version version) {
			if (File.Exists(path)) {
				if (version == null)
					return true;
				Version vAssembly;
				try {
					// A ProductVersion that does not parse is logged and rejected; a null
					// requested version accepts any existing file.
					vAssembly = new Version(FileVersionInfo.GetVersionInfo(path).ProductVersion);
				} catch (Exception ex) {
					Tracer.WriteException(ex);
					return false;
				}
				if (vAssembly.CompareTo(version) != 0)
					MessageBox.Show(string.Format("Version invaid: Expected: {0}, Actual: {1}\r\nPath:{2}", version, vAssembly, path));
				return vAssembly.CompareTo(version) == 0;
			}
			return false;
		}

		protected abstract void DetectModules();

		#region IModuleManager Members

		/// <summary>
		/// The ids are copied into a new array in dictionary enumeration order.
		/// </summary>
		public Guid[] GetModuleList() {
			Dictionary<Guid, ModuleEntry>.KeyCollection keys = modules.Keys;
			Guid[] moduleIds = new Guid[keys.Count];
			int index = 0;
			foreach (Guid key in keys)
				moduleIds[index++] = key;
			return moduleIds;
		}

		public IModuleInfo GetModuleInfo(Guid moduleId) {
			ModuleEntry moduleEntry;
			if (!modules.TryGetValue(moduleId, out moduleEntry))
				throw new ArgumentException(String.Format("The module {0} is not registered.", moduleId.ToString("D")));
			return moduleEntry;
		}

		public bool IsModuleLoaded(Guid moduleId) {
			ModuleEntry moduleEntry;
			// An instance existing counts as loaded whether or not it is attached.
			return modules.TryGetValue(moduleId, out moduleEntry) && moduleEntry.Module != null;
		}

		public bool IsModuleRegistered(Guid moduleId) {
			return modules.ContainsKey(moduleId);
		}

		public virtual IModule LoadModule(Guid moduleId) {
			lock (modules) {
				ModuleEntry entry;
				if (!modules.TryGetValue(moduleId, out entry)) {
					ReportModuleLoadingError(new ModuleEntry(moduleId), true);
					return null;
				}
				// Entries already holding an instance or marked SkipLoading are returned
				// unchanged, possibly null.
				if (entry.Module == null && !entry.SkipLoading) {
					// Monitor locks are reentrant, so a same-thread nested call for this id
					// reaches this check and throws instead of recursing.
					if (loadingModules.Contains(moduleId))
						throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "You cannot recursively loading the same module {0}.", moduleId.ToString("B")));
					loadingModules.Add(moduleId);
					try {
						LoadModuleInstance(entry);
						// On failure Module stays null, so the hook is called and null is
						// returned.
						if (entry.AssemblyLoadingFailed || entry.ModuleLoadingFailed)
							ReportModuleLoadingError(entry);
						else {
							entry.Module.Attach();
							entry.Attached = true;
						}
					} catch (Exception) {
						// An exception from Attach clears the instance, so a later call creates a
						// new one.
						entry.Module = null;
						throw;
					} finally {
						// Nested loads push and pop in last-in-first-out order, so the last id is
						// always this call's.
						loadingModules.RemoveAt(loadingModules.Count - 1);
					}
				}
				return entry.Module;
			}
		}

		public void UnloadModule(Guid moduleId) {
			lock (modules) {
				ModuleEntry entry;
				modules.TryGetValue(moduleId, out entry);
				if (entry == null)
					return;
				if (entry.Module != null) {
					try {
						// Detach runs only when Attached is set, which LoadModule does after
						// Attach succeeds; SetModuleInstance leaves it unchanged.
						if (entry.Attached) {
							entry.Module.Detach();
							entry.Attached = false;
						}
					} catch (Exception ex) {
						Tracer.WriteException(ex);
						// log the exception, but all
						// other modules need to unload itself
					}
					// The instance is dropped even when Detach threw.
					entry.Module = null;
					moduleLoadSequence.Remove(moduleId);
				}
			}
		}

		public void SetModuleInstance(Guid moduleId, IModule module) {
			lock (modules) {
				ModuleEntry entry;
				modules.TryGetValue(moduleId, out entry);
				// The checks run in order: an unregistered id, then an existing instance, then a
				// null module; Attach is not called for the given module.
				if (entry == null)
					throw new ArgumentException("Module must be registered.");
				if (entry.Module != null)
					throw new InvalidOperationException("Module instance is already created and cannot be replaced.");
				if (module == null)
					throw new ArgumentException("Parameter 'module' must be a reference to an instance of an object.");
				entry.Module = module;
				entry.AssemblyLoadingFailed = false;
				entry.ModuleLoadingFailed = false;
				entry.LoadingFailedException = null;
				moduleLoadSequence.Add(moduleId);
				CheckModuleForSharedDirectory(entry);
			}
		}

		#endregion

		#region IService Members

		public void Unload() {
			// Removing with a new delegate works because delegates compare equal by target and
			// method; the modules themselves are not unloaded here.
			AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
		}

		#endregion
	}
}
