using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace Devart.Shell
{
    /// Static registry of the shell services, keyed by the GUID of their interface. A service is
    /// either added as an instance or registered with a creator that runs on first request.
    public static class ServiceManager
    {
        /// <summary>
        /// This one lock guards creators, services, registrationOrder, creating and syncInvoke.
        /// </summary>
        private static readonly object sync = new object();
        private static readonly Dictionary<Guid, ServiceCreatorCallback> creators = new Dictionary<Guid, ServiceCreatorCallback>();
        private static readonly Dictionary<Guid, object> services = new Dictionary<Guid, object>();
        /// <summary>
        /// Holds each id once, in the order it was first registered by either RegisterService or
        /// AddService. ListServices reports ids in this order.
        /// </summary>
        private static readonly List<Guid> registrationOrder = new List<Guid>();
        /// <summary>
        /// Holds the ids whose creator is running. It is shared by all threads, not kept per
        /// thread.
        /// </summary>
        private static readonly HashSet<Guid> creating = new HashSet<Guid>();
        private static readonly ShellGlobals globals = new ShellGlobals();
        /// <summary>
        /// Captured once, when the class is first used, from whichever thread touches it first.
        /// </summary>
        private static readonly CultureInfo originalCulture = Thread.CurrentThread.CurrentCulture;
        private static CultureInfo cultureInfo;
        private static SyncInvokeControl syncInvoke;

        public static event ServiceCreatedEventHandler ServiceCreated;

        public static ExceptionHandler HandleExceptionDelegate;
        public static ExceptionHandler TraceExceptionDelegate;

        public static IWin32Window MainWindow { get; set; }
        public static bool IsUnloading { get; set; }
        public static ShellGlobals Globals { get { return globals; } }
        public static CultureInfo OriginalCulture { get { return originalCulture; } }

        public static CultureInfo CultureInfo
        {
            // Falls back to the calling thread's UI culture while unset, so different threads can
            // read different values. Assigning null restores the fallback.
            get { return cultureInfo ?? Thread.CurrentThread.CurrentUICulture; }
            set { cultureInfo = value; }
        }

        /// Invokes delegates on the thread that first asked for it (the UI thread at startup).
        public static ISynchronizeInvokeEx SyncInvoke
        {
            get
            {
                lock (sync)
                {
                    // Rebuilt when the previous object was disposed or dropped by
                    // RemoveAllServices.
                    if (syncInvoke == null || syncInvoke.IsDisposed)
                    {
                        syncInvoke = new SyncInvokeControl();
                        syncInvoke.CreateControl();
                        // Reading Handle forces the window handle to exist now, on this thread, so
                        // later Invoke calls marshal to this thread.
                        IntPtr handle = syncInvoke.Handle;
                    }
                    return syncInvoke;
                }
            }
        }

        #region Registration

        public static void RegisterService(Guid serviceId, ServiceCreatorCallback creator)
        {
            if (creator == null)
                throw new ArgumentNullException("creator");
            lock (sync)
            {
                // Only a first registration joins the order. Re-registering replaces the creator
                // but keeps its place. A stored instance still wins over any creator.
                if (!creators.ContainsKey(serviceId) && !services.ContainsKey(serviceId))
                    registrationOrder.Add(serviceId);
                creators[serviceId] = creator;
            }
        }

        public static void AddService(Guid serviceId, object service)
        {
            if (service == null)
                throw new ArgumentNullException("service");
            lock (sync)
            {
                if (!creators.ContainsKey(serviceId) && !services.ContainsKey(serviceId))
                    registrationOrder.Add(serviceId);
                // Replaces any earlier instance under this id and takes precedence over a
                // registered creator.
                services[serviceId] = service;
            }
            // Raised outside the lock, so a handler that waits on another thread using
            // ServiceManager can't deadlock on it.
            OnServiceCreated(serviceId, service);
        }

        public static void RemoveService(Guid serviceId)
        {
            lock (sync)
            {
                // The instance is only dropped, not disposed, so the caller keeps ownership of it.
                services.Remove(serviceId);
                creators.Remove(serviceId);
                registrationOrder.Remove(serviceId);
            }
        }

        // Also drops the sync object, which belongs to the thread of the shell being removed; a next
        // shell makes its own on first use.
        public static void RemoveAllServices()
        {
            List<object> loaded;
            SyncInvokeControl oldSyncInvoke;
            lock (sync)
            {
                // Takes a snapshot under the lock and disposes after it, so Dispose code may call
                // back into ServiceManager and finds it empty.
                loaded = new List<object>(services.Values);
                services.Clear();
                creators.Clear();
                registrationOrder.Clear();
                oldSyncInvoke = syncInvoke;
                syncInvoke = null;
            }
            if (oldSyncInvoke != null)
                oldSyncInvoke.Dispose();
            // A failing Dispose is traced and the rest are still disposed. The order follows the
            // dictionary, not registration order.
            foreach (object service in loaded)
            {
                IDisposable disposable = service as IDisposable;
                if (disposable != null)
                    try { disposable.Dispose(); }
                    catch (Exception ex) { TraceException(service, ex); }
            }
        }

        public static Guid[] ListServices()
        {
            lock (sync)
                return registrationOrder.ToArray();
        }

        public static Guid[] ListLoadedServices()
        {
            lock (sync)
                return registrationOrder.FindAll(id => services.ContainsKey(id)).ToArray();
        }

        public static bool IsServiceRegistered(Guid serviceId)
        {
            lock (sync)
                return services.ContainsKey(serviceId) || creators.ContainsKey(serviceId);
        }

        /// <summary>
        /// Type.GUID is the key, so the interface's Guid attribute must match the id it was
        /// registered under.
        /// </summary>
        public static bool IsServiceRegistered(Type serviceType) { return IsServiceRegistered(serviceType.GUID); }
        public static bool IsServiceRegistered<T>() { return IsServiceRegistered(typeof(T).GUID); }

        public static bool IsServiceLoaded(Guid serviceId)
        {
            lock (sync)
                return services.ContainsKey(serviceId);
        }

        public static bool IsServiceLoaded(Type serviceType) { return IsServiceLoaded(serviceType.GUID); }

        #endregion

        #region Lookup

        /// Returns the service, creating it on first request; null when it is not registered.
        public static object GetService(Guid serviceId)
        {
            ServiceCreatorCallback creator;
            lock (sync)
            {
                object service;
                if (services.TryGetValue(serviceId, out service))
                    return service;
                if (!creators.TryGetValue(serviceId, out creator))
                    return null;
                // Because creating is shared, this also throws when another thread is creating the
                // same service at that moment, not only on recursion.
                if (!creating.Add(serviceId))
                    throw new InvalidOperationException("Recursive creation of service " + serviceId + ".");
            }
            object created;
            try
            {
                // Runs outside the lock so the creator can ask for other services.
                created = creator(serviceId);
            }
            finally
            {
                // Cleared even when the creator throws, so a later request tries again.
                lock (sync)
                    creating.Remove(serviceId);
            }
            // Nothing is cached and the creator is kept, so the next request runs it again.
            if (created == null)
                return null;
            lock (sync)
            {
                object existing;
                // Another instance was stored while the creator ran. That one wins, the new object
                // is dropped and ServiceCreated is not raised for it.
                if (services.TryGetValue(serviceId, out existing))
                    return existing;
                services[serviceId] = created;
            }
            OnServiceCreated(serviceId, created);
            return created;
        }

        public static object GetService(Type serviceType) { return GetService(serviceType.GUID); }
        /// <summary>
        /// Null both when nothing is registered and when the stored object is not a T.
        /// </summary>
        public static T GetService<T>() where T : class { return GetService(typeof(T).GUID) as T; }

        /// Like GetService, but a failing creator yields null instead of an exception.
        public static object TryGetService(Guid serviceId)
        {
            // Also swallows the recursive-creation exception and exceptions from ServiceCreated
            // handlers. The sender passed to TraceException is null.
            try { return GetService(serviceId); }
            catch (Exception ex)
            {
                TraceException(null, ex);
                return null;
            }
        }

        public static object TryGetService(Type serviceType) { return TryGetService(serviceType.GUID); }
        public static T TryGetService<T>() where T : class { return TryGetService(typeof(T).GUID) as T; }

        private static void OnServiceCreated(Guid serviceId, object service)
        {
            // Copied to a local so an unsubscribe between the check and the call can't leave it
            // null. A handler exception reaches the caller after the instance is already stored.
            ServiceCreatedEventHandler handler = ServiceCreated;
            if (handler != null)
                handler(serviceId, service);
        }

        #endregion

        #region Exceptions

        public static void HandleException(object sender, Exception ex)
        {
            ExceptionHandler handler = HandleExceptionDelegate;
            // Without a delegate, the exception is only written as a trace line in the "Unhandled"
            // category.
            if (handler != null)
                handler(sender, ex);
            else
                Trace.WriteLine(ex.ToString(), "Unhandled");
        }

        public static void TraceException(object sender, Exception ex)
        {
            ExceptionHandler handler = TraceExceptionDelegate;
            if (handler != null)
                handler(sender, ex);
            else
                Trace.WriteLine(ex.ToString(), "Exception");
        }

        #endregion

        #region Services

        /// <summary>
        /// Each access does a lookup and may run the creator. It is null when the service isn't
        /// registered.
        /// </summary>
        public static IShell Shell { get { return GetService<IShell>(); } }
        public static IUIShell UIShell { get { return GetService<IUIShell>(); } }
        public static IWindowService Windows { get { return GetService<IWindowService>(); } }
        public static IImageRepository Images { get { return GetService<IImageRepository>(); } }
        public static IMessageService Messages { get { return GetService<IMessageService>(); } }
        public static IDocumentService Documents { get { return GetService<IDocumentService>(); } }
        public static IVisualStyleService VisualStyle { get { return GetService<IVisualStyleService>(); } }
        public static IOptionService Options { get { return GetService<IOptionService>(); } }
        public static ICommandService Commands { get { return GetService<ICommandService>(); } }
        public static ICommandBarService CommandBars { get { return GetService<ICommandBarService>(); } }
        public static IOutputService Output { get { return GetService<IOutputService>(); } }
        public static IStatusBarService StatusBar { get { return GetService<IStatusBarService>(); } }
        public static IWaitService Wait { get { return GetService<IWaitService>(); } }
        public static IModuleManager Modules { get { return GetService<IModuleManager>(); } }
        public static IHelpService Help { get { return GetService<IHelpService>(); } }
        public static IErrorListService ErrorList { get { return GetService<IErrorListService>(); } }
        public static IUIContextsService UIContexts { get { return GetService<IUIContextsService>(); } }
        public static IFileChangeService FileChange { get { return GetService<IFileChangeService>(); } }
        public static ITextEditorService TextEditors { get { return GetService<ITextEditorService>(); } }
        public static IProjectService Projects { get { return GetService<IProjectService>(); } }
        public static IShortcutManager Shortcuts { get { return GetService<IShortcutManager>(); } }
        public static IPropertyBrowserService PropertyBrowser { get { return GetService<IPropertyBrowserService>(); } }
        public static IDebuggerService Debugger { get { return GetService<IDebuggerService>(); } }

        #endregion

        /// <summary>
        /// Control already supplies ISynchronizeInvoke and IsDisposed, so nothing needs adding
        /// here.
        /// </summary>
        private sealed class SyncInvokeControl : Control, ISynchronizeInvokeEx
        {
        }
    }
}
