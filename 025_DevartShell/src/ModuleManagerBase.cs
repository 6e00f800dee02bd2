/*
 * Keeps the registry of modules by GUID, loads each module's assembly and creates its instance on
 * demand, attaches it, and detaches loaded modules in reverse load order. A derived class fills
 * modules in DetectModules, which the constructor calls. LoadModule then runs LoadModuleInstance,
 * which runs LoadModuleAssembly and CreateModule and records failures in flags on the ModuleEntry
 * instead of throwing. Each instance that is created or set is appended to moduleLoadSequence,
 * which UnloadAllModules walks backwards. Directories of module assemblies are collected in
 * sharedDirectories, where an AssemblyResolve handler looks for dependencies the runtime could not
 * find; Unload removes that handler.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;
using System.Reflection;
using System.IO;

namespace Devart.Shell
{
    // internal class
    internal abstract class ModuleManagerBase : IModuleManager, IService
    {
        // helper methods
        protected abstract void DetectModules();
        // fields
        protected Dictionary<Guid, ModuleEntry> modules = new Dictionary<Guid, ModuleEntry>();
        /// <summary>
        /// Ids of modules whose loading is in progress, in nesting order; LoadModule uses it to
        /// refuse loading the same module again from inside its own load, and pops the last item
        /// when each load ends.
        /// </summary>
        protected List<Guid> loadingModules = new List<Guid>();
        /// <summary>
        /// Ids in the order their instances were created or set; UnloadModule removes an id, and
        /// UnloadAllModules walks the list from the end so modules loaded later are detached first.
        /// </summary>
        private List<Guid> moduleLoadSequence = new List<Guid>();
        /// <summary>
        /// Lower-cased directories of module assemblies, each stored once; the AssemblyResolve
        /// handler probes them in insertion order.
        /// </summary>
        protected List<string> sharedDirectories = new List<string>();

        // constructors & destructor
        public ModuleManagerBase()
            : base()
        {
            // attach handler for resolving assemblies
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            // detect registered modules
            DetectModules();

            // register shared directory for every module
            foreach (ModuleEntry entry in modules.Values)
                CheckModuleForSharedDirectory(entry);
        }

        // methods
        public void LoadStartupModules()
        {
            // load all modules which need to be loaded on startup
            foreach (ModuleEntry entry in modules.Values)
            {
                // LoadBehavior is a flag set, so only entries with the Startup bit are loaded, in
                // dictionary order; assembly or instance failures go to ReportModuleLoadingError
                // rather than being thrown.
                if ((entry.LoadBehavior & ModuleLoad.Startup) != 0)
                    LoadModule(entry.Id);
            }
        }

        // unload all modules in the LIFO sequence
        internal void UnloadAllModules()
        {
            // Walks backwards by index: UnloadModule removes the current id, which only shifts
            // entries already visited.
            for (int i = moduleLoadSequence.Count - 1; i >= 0; i--)
                UnloadModule(moduleLoadSequence[i]);
            // Also drops ids that UnloadModule left in place because their entry had no instance
            // by then.
            moduleLoadSequence.Clear();
        }

        // module loader helpers
        // notExists = true: module is not registered
        protected virtual void ReportModuleLoadingError(ModuleEntry entry, bool notExists)
        {
        }
        protected void ReportModuleLoadingError(ModuleEntry entry)
        {
            ReportModuleLoadingError(entry, false);
        }
        /// <summary>
        /// Loads the assembly and creates the instance without attaching it, and returns at once
        /// when an instance exists or the entry is marked SkipLoading. Every failure is stored in
        /// ModuleLoadingFailed and LoadingFailedException instead of propagating, and the id enters
        /// moduleLoadSequence only after a successful creation.
        /// </summary>
        protected void LoadModuleInstance(ModuleEntry entry)
        {
            if (entry.Module != null || entry.SkipLoading)
                return;

            try
            {
                // load assembly
                LoadModuleAssembly(entry);
                // LoadModuleAssembly swallows its own errors, so this flag is the only sign that
                // it failed; LoadingFailedException already holds the cause.
                if (entry.AssemblyLoadingFailed)
                    return;

                // create module instance
                entry.Module = CreateModule(entry.Assembly.GetType(entry.ClassName));

                // check result
                if (entry.Module == null)
                    throw new MessageException(String.Format(CultureInfo.CurrentCulture, "Unknown module \"{0}\". Class: \"{1}\" Assembly: \"{2}\"", entry.Name, entry.ClassName, entry.Assembly));

                // Clears the failure state of an earlier attempt, so a retry that succeeds leaves
                // the entry clean.
                entry.ModuleLoadingFailed = false;
                entry.LoadingFailedException = null;

                // Creation order recorded here is what sets the reverse detach order in
                // UnloadAllModules.
                moduleLoadSequence.Add(entry.Id);
            }
            catch (Exception e)
            {
                // Covers a missing type, a throwing constructor and the no-instance
                // MessageException; entry.Module stays null in each case, because it was null on
                // entry and the assignment either never completes or stores null.
                entry.ModuleLoadingFailed = true;
                entry.LoadingFailedException = e;
            }
        }
        // checks whether module resides in shared folder and register it if so
        private void CheckModuleForSharedDirectory(ModuleEntry entry)
        {
            string codeBase = null;

            // An instance handed in through SetModuleInstance has no Assembly yet, so the assembly
            // of its runtime type is used.
            if (entry.Module != null && entry.Assembly == null)
                entry.Assembly = entry.Module.GetType().Assembly; // the module is an ExternalModule

            // A global assembly cache location is not used as a shared directory; for such
            // assemblies, or when none is loaded yet, the registered CodeBase is used instead.
            if (entry.Assembly != null && !entry.Assembly.GlobalAssemblyCache)
                codeBase = entry.Assembly.Location;
            else if (!String.IsNullOrEmpty(entry.CodeBase))
                codeBase = entry.CodeBase;

            if (codeBase == null)
                return;

            // Lower-casing makes paths that differ only in letter case count as one directory.
            string dirName = Path.GetDirectoryName(codeBase).ToLower();

            if (!sharedDirectories.Contains(dirName))
                sharedDirectories.Add(dirName);
        }
        /// <summary>
        /// Finds or loads the entry's assembly, and returns at once when Assembly is already set.
        /// It first searches assemblies already loaded into the AppDomain and only then loads one.
        /// Errors are stored in AssemblyLoadingFailed and LoadingFailedException, not thrown.
        /// </summary>
        internal void LoadModuleAssembly(ModuleEntry entry)
        {
            if (entry.Assembly != null)
                return;

            // Locks on the manager itself rather than on modules, so calls made outside LoadModule
            // are serialized too.
            lock (this)
            {
                try
                {
                    AssemblyName an = new AssemblyName(entry.AssemblyName);

                    // try to find assembly
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        // A loaded assembly matches when its simple name equals the registered
                        // AssemblyName string or its full display name equals the parsed one; the
                        // first match in AppDomain order wins.
                        AssemblyName aan = a.GetName();

                        // prefer the FullName comparison over the assembly name for globally installed in GAC assemblies
                        if (aan.Name == entry.AssemblyName || aan.FullName == an.FullName)
                        {
                            entry.Assembly = a;
                            break;
                        }
                    }

                    // try to load assembly
                    if (entry.Assembly == null)
                    {
                        if (ServiceManager.Shell.IdeType == IdeType.Itegration && File.Exists(entry.AssemblyName))
                            // Integration Mode. We compile assemblies each time they change. Path used during registration becomes invalid if package directory is placed in another folder 
                            // so we always use path to assembly near shell dll
                            entry.Assembly = Assembly.LoadFrom(entry.AssemblyName);
                        else
                        {
                            //Standalone mode, use code base first
                            an.CodeBase = entry.CodeBase;
                            // The parsed name carries the registered CodeBase, so the loader gets
                            // a location as well as the identity.
                            entry.Assembly = Assembly.Load(an);
                        }
                    }

                    if (entry.Assembly == null)
                        throw new Exception(String.Format(CultureInfo.CurrentCulture, "Assembly '{0}' could not be loaded.", entry.AssemblyName));

                    entry.AssemblyLoadingFailed = false;
                    entry.LoadingFailedException = null;

                    // Once the assembly is loaded, its directory becomes a place to probe for its
                    // dependencies.
                    CheckModuleForSharedDirectory(entry);
                }
                catch (Exception e)
                {
                    entry.AssemblyLoadingFailed = true;
                    entry.LoadingFailedException = e;
                }
            }
        }
        // module creation
        private IModule CreateModule(Type type)
        {
            // Reached when Assembly.GetType could not find ClassName; LoadModuleInstance turns the
            // null into a MessageException.
            if (type == null)
                return null;

            // lookup default constructor
            ConstructorInfo constructorInfo = type.GetConstructor(new Type[] { });
            // GetConstructor with an empty type array only finds a public parameterless instance
            // constructor.
            if (constructorInfo != null)
                return (IModule)constructorInfo.Invoke(new object[] { });

            // lookup instance method
            foreach (PropertyInfo propInfo in type.GetProperties())
            {
                MethodInfo accessor = propInfo.GetGetMethod();
                // Without such a constructor, the first public static property in GetProperties
                // order whose type is the class itself supplies the instance.
                if (accessor.IsPublic && accessor.IsStatic && accessor.ReturnType.Equals(type))
                    return (IModule)accessor.Invoke(null, new object[] { });
            }

            // Neither way is available, so LoadModuleInstance treats the null as an unknown
            // module.
            return null;
        }
        // assembly loading
        private System.Reflection.Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly result = null;

            // Nothing has been registered to probe, so the runtime's own failure stands.
            if (sharedDirectories.Count == 0)
                return null;

            string nameOfAssemblyPart = Path.GetDirectoryName(args.Name);
            AssemblyName an = null;

            if (String.IsNullOrEmpty(nameOfAssemblyPart))
            {
                an = new AssemblyName(args.Name);

                foreach (string direcroryPath in sharedDirectories)
                {
                    // With the name Foo and the shared directory c:\app\mods, the candidate is
                    // c:\app\mods\Foo.dll.
                    string fullPathCandidate = Path.Combine(direcroryPath, an.Name + ".dll");

                    // load assembly
                    if (File.Exists(fullPathCandidate) && CanLoadAssemblyFrom(fullPathCandidate, an.Version))
                    {
                        try
                        {
                            // A load failure is traced, and the next directory is tried.
                            result = Assembly.LoadFrom(fullPathCandidate);
                        }
                        catch (Exception ex)
                        {
                            Devart.Shell.Utils.Tracer.WriteException(ex);
                        }
                    }

                    // Stops at the first directory that yields an assembly.
                    if (result != null)
                        break;
                }
            }

            return result;
        }
        private static bool CanLoadAssemblyFrom(string path, Version version)
        {
            if (File.Exists(path))
            {
                if (version == null)
                    return true;                

                Version actualVersion;
                // A product version that is missing or not in dotted numeric form rejects the
                // file.
                if (!Version.TryParse(System.Diagnostics.FileVersionInfo.GetVersionInfo(path).ProductVersion, out actualVersion))
                    return false;

                return actualVersion.Major == version.Major && actualVersion.MajorRevision == version.MajorRevision && actualVersion.Revision == version.Revision;
            }
            
            return false;
        }

        #region IModuleManager Members
        /// <summary>
        /// Copies the keys, in dictionary enumeration order, into a new array that is separate from
        /// the registry.
        /// </summary>
        public Guid[] GetModuleList()
        {
            Dictionary<Guid, ModuleEntry>.KeyCollection keys = modules.Keys;
            Guid[] moduleList = new Guid[keys.Count];
            int i = 0;
            foreach (Guid moduleId in keys)
                moduleList[i++] = moduleId;
            return moduleList;
        }
        public IModuleInfo GetModuleInfo(Guid moduleId)
        {
            ModuleEntry entry;

            // An unregistered id is an error here, while IsModuleLoaded and IsModuleRegistered
            // just answer false.
            if (!modules.TryGetValue(moduleId, out entry))
                throw new ArgumentException(String.Format("The module {0} is not registered.", moduleId.ToString("D")));

            return entry;
        }
        public bool IsModuleLoaded(Guid moduleId)
        {
            ModuleEntry entry;
            // True only for a registered module whose instance exists; a failed load leaves it
            // false. It reads without taking the modules lock.
            return modules.TryGetValue(moduleId, out entry) && entry.Module != null;
        }
        public bool IsModuleRegistered(Guid moduleId)
        {
            return modules.ContainsKey(moduleId);
        }
        /// <summary>
        /// Returns the module instance, creating and attaching it on the first call. An
        /// unregistered id is reported with notExists set and yields null. A registered entry whose
        /// loading fails is reported and also yields null, and the next call tries again. Entries
        /// marked SkipLoading are returned untouched, with whatever Module they hold.
        /// </summary>
        public virtual IModule LoadModule(Guid moduleId)
        {
            // avoid multithread access to non-thread-safe modules internals
            lock (modules)
            {
                ModuleEntry entry;

                if (!modules.TryGetValue(moduleId, out entry))
                {
                    // called keep silent check on entry !!!
                    ReportModuleLoadingError(new ModuleEntry(moduleId), true);
                    return null;
                }

                // Work is done only when no instance exists, so a second call returns the same
                // instance without attaching it again.
                if (entry.Module == null && !entry.SkipLoading)
                {
                    // protect unknown switch to... from recursive module loading & creation
                    if (loadingModules.Contains(moduleId))
                        throw new InvalidOperationException(String.Format(CultureInfo.CurrentCulture, "You cannot recursively loading the same module {0}.", moduleId.ToString("B")));

                    // The C# lock is re-entrant on one thread, so a module whose creation or
                    // Attach asks for itself comes back to the check above instead of blocking;
                    // the id is pushed only after that check passes.
                    loadingModules.Add(moduleId);

                    try
                    {
                        LoadModuleInstance(entry);

                        // Failures go to the virtual hook, which does nothing in this class, and
                        // the method then returns the null instance.
                        if (entry.AssemblyLoadingFailed || entry.ModuleLoadingFailed)
                            ReportModuleLoadingError(entry);
                        else
                        {
                            // Attach runs only after a successful creation, and Attached records
                            // that Detach is owed at unload.
                            entry.Module.Attach();
                            entry.Attached = true;
                        }
                    }
                    catch (Exception)
                    {
                        // LoadModuleInstance keeps its own errors, so this catches what Attach or
                        // the error hook threw; dropping the instance lets a later call create it
                        // anew.
                        entry.Module = null;
                        throw;
                    }
                    finally
                    {
                        // Nested loads finish before the outer one does, so the last item is this
                        // module's id.
                        loadingModules.RemoveAt(loadingModules.Count - 1);
                    }
                }

                return entry.Module;
            }
        }
        /// <summary>
        /// Detaches and drops one module's instance; an unregistered id or an entry without an
        /// instance is ignored.
        /// </summary>
        public void UnloadModule(Guid moduleId)
        {
            lock (modules)
            {
                ModuleEntry entry;
                modules.TryGetValue(moduleId, out entry);

                if (entry != null && entry.Module != null)
                {
                    try
                    {
                        // Detach is called only when Attached is set; SetModuleInstance does not
                        // set Attached, so an instance installed that way is just released.
                        if (entry.Attached)
                        {
                            entry.Module.Detach();
                            entry.Attached = false;
                        }
                    }
                    catch (Exception e)
                    {
                        // A Detach failure is traced and unloading goes on, so the instance is
                        // cleared either way.
                        Devart.Shell.Utils.Tracer.WriteException(e);
                    }

                    entry.Module = null;
                    moduleLoadSequence.Remove(moduleId);
                }
            }
        }
        /// <summary>
        /// Installs an instance created elsewhere for a registered module that has none, clears the
        /// failure flags and records the instance in the load sequence, without calling Attach. An
        /// unknown id, an existing instance or a null module throws before anything changes.
        /// </summary>
        public void SetModuleInstance(Guid moduleId, IModule module)
        {
            lock (modules)
            {
                ModuleEntry entry;
                modules.TryGetValue(moduleId, out entry);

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

                // Adds the assembly directory of the instance's type for dependency probing, since
                // the entry may have no Assembly of its own.
                CheckModuleForSharedDirectory(entry);
            }
        }
        #endregion
        // IService implementation
        public void Unload()
        {
            // Only unhooks the resolve handler; loaded modules stay loaded.
            AppDomain.CurrentDomain.AssemblyResolve -= CurrentDomain_AssemblyResolve;
        }
    }
}
