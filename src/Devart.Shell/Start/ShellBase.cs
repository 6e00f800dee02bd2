using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Devart.Shell.Utils;

namespace Devart.Shell
{
    /// Base of every shell: answers IShell from the init parameters, registers itself and the core
    /// services with ServiceManager, and is the shell's own module (id Constants.ModuleIdShell, the
    /// module of the "Standard" command group) and command target.
    [Guid("011FC400-086D-48E2-A9C1-C015EA7FD660")]
    public abstract class ShellBase : IShell, ICommandTarget, IFilterCommands, IModule, IOptionProvider
    {
        private readonly ShellInitParameters initParameters;
        private readonly CommandTargetHelper commandTarget = new CommandTargetHelper();

        protected ShellBase(ShellInitParameters parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");
            initParameters = parameters;
        }

        public event IdeClosingEventHandler IdeClosing;
        public event ModulesUnloadingEventHandler ModulesUnloading;

        public ShellInitParameters InitParameters { get { return initParameters; } }
        public IProductInfo ProductInfo { get { return initParameters.ProductInfo; } }
        public IdeType IdeType { get { return initParameters.IdeType; } }
        public Version IdeVersion { get { return initParameters.IdeVersion; } }
        public string RegistryRoot { get { return initParameters.RegistryRoot; } }
        public virtual string ApplicationName { get { return ProductInfo.GetString(ProductInfoString.ProductName); } }
        public CultureInfo LocaleInfo { get { return ServiceManager.CultureInfo; } }
        public string ProductID { get { return ProductInfo.GetString(ProductInfoString.ID); } }
        public abstract string ConfigFolder { get; }

        #region Start, stop

        /// A shell starting (again, in the same process) is not unloading.
        public virtual void InitializeCore()
        {
            ServiceManager.IsUnloading = false;
            RegisterCoreServices();
        }

        /// Core settings the services rely on; here: exceptions traced by services go to the log.
        public virtual void InitializeCoreSettings()
        {
            if (ServiceManager.TraceExceptionDelegate == null)
                ServiceManager.TraceExceptionDelegate = delegate(object sender, Exception ex) { Tracer.WriteException(ex); };
        }

        public abstract void Start();

        /// Asks the IdeClosing listeners; true when none of them cancels.
        protected bool CanClose()
        {
            bool cancel = false;
            IdeClosingEventHandler handler = IdeClosing;
            if (handler != null)
                handler(ref cancel);
            return !cancel;
        }

        /// Tells ModulesUnloading listeners, unloads the modules, unloads and removes all services.
        public virtual void Dispose()
        {
            ModulesUnloadingEventHandler handler = ModulesUnloading;
            if (handler != null)
                handler();
            ServiceManager.IsUnloading = true;
            if (ServiceManager.IsServiceLoaded(typeof(IModuleManager)))
                ((ModuleManager)ServiceManager.Modules).UnloadAllModules();
            foreach (Guid serviceId in ServiceManager.ListLoadedServices())
            {
                IService service = ServiceManager.GetService(serviceId) as IService;
                if (service != null && service != this)
                    try { service.Unload(); }
                    catch (Exception ex) { Tracer.WriteException(ex); }
            }
            ServiceManager.RemoveAllServices();
            Tracer.Close();
        }

        #endregion

        #region Services

        protected virtual void RegisterCoreServices()
        {
            ServiceManager.AddService(typeof(IShell).GUID, this);
            RegisterObjectsWithGuid();
        }

        protected virtual void RegisterObjectsWithGuid()
        {
            RegisterObjectWithGuid(typeof(IModuleManager).GUID, new ObjectCreator(CreateModules));
            // The shared images, whatever the host (a host may register its own).
            RegisterObjectWithGuid(typeof(IImageRepository).GUID, delegate { return new ImageRepository(new System.Drawing.Size(16, 16)); });
        }

        protected void RegisterObjectWithGuid(Guid serviceId, ObjectCreator creator)
        {
            ServiceManager.RegisterService(serviceId, delegate(Guid id) { return creator(); });
        }

        protected virtual object CreateModuleManager()
        {
            return new ModuleManager();
        }

        /// The shell is its own module: once the module manager knows the shell's module id, it is
        /// handed this instance instead of creating one.
        private object CreateModules()
        {
            IModuleManager modules = (IModuleManager)CreateModuleManager();
            Guid shellId = typeof(ShellBase).GUID;
            if (modules.IsModuleRegistered(shellId))
                modules.SetModuleInstance(shellId, this);
            return modules;
        }

        #endregion

        #region ICommandTarget, IFilterCommands

        public virtual string ShortcutContext { get { return null; } }

        public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
        {
            commandTarget.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
        }

        public virtual CommandStatus UpdateCommand(ICommand command, object instance)
        {
            return commandTarget.UpdateCommand(command, instance);
        }

        public virtual CommandStatus InvokeCommand(ICommand command, object instance)
        {
            return commandTarget.InvokeCommand(command, instance);
        }

        public void AddCommandsFilter(ICommandTarget target)
        {
            commandTarget.AddCommandsFilter(target);
        }

        public void RemoveCommandsFilter(ICommandTarget target)
        {
            commandTarget.RemoveCommandsFilter(target);
        }

        #endregion

        #region IModule, IOptionProvider

        public virtual void Attach() { }
        public virtual void Detach() { }
        public virtual void SetupUI() { }
        public virtual object GetService(Guid serviceId) { return null; }
        public virtual IToolWindowControl CreateToolWindowControl(Guid id) { return null; }
        public virtual IOptionGroup CreateOptionGroup(string id) { return null; }
        public virtual IOptionPage CreateOptionPage(string pageId) { return null; }

        #endregion
    }
}
