/*
 * Maps keystrokes to shell commands through named shortcut schemes and contexts, using a keyboard
 * hook on the UI thread. SaveToCache reads scheme and context definitions from the registry
 * through LoadFromRegistry and writes them to a stream. LoadFromCache reads them back in the same
 * order and then calls Initialize, which installs the hook and picks the active scheme. Key events
 * accepted by the hook go through PreFilterMessage, which resolves the current context from the
 * focused window or dialog, matches one- or two-key shortcuts there and then in the Global
 * context, and invokes the command on the resolved command target; keys no shortcut consumes are
 * offered to KeyDown and KeyUp subscribers. Switching ActiveScheme unloads the old scheme, loads
 * the new one, rebuilds every context's indexes and stores the scheme name in the options.
 */
using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Globalization;
using System.Collections;

using Devart.Common;

using Devart.Shell.Utils;

namespace Devart.Shell
{
    /// <summary>
    /// Controls all shortcut schemes.
    /// </summary>
    internal class ShortcutManager : IShortcutManager, IService, ICacheable, IDisposable, IUserSettings
    {
        // Constants
        public const string FolderShortcutSchemes = "ShortcutSchemes";

        /// <summary>
        /// Element and attribute names for shortcut XML; of these, this class itself reads only
        /// XmlTagActiveKeyMapping, as the element holding the active scheme name, and
        /// XmlAttributeName, as the registry value holding display names.
        /// </summary>
        public const string XmlTagKeyMapping = "KeyMapping";
        public const string XmlTagShortcut = "Shortcut";
        public const string XmlTagShortcutTable = "ShortcutTable";

        public const string XmlAttributeContextName = "ContextName";
        public const string XmlAttributeVersion = "Version";
        public const string XmlAttributeDefault = "Default";

        public const string XmlAttributeFirstKey = "FirstKey";
        public const string XmlAttributeGroup = "Group";
        public const string XmlAttributeName = "Name";
        public const string XmlAttributeSecondKey = "SecondKey";
        public const string XmlTagActiveKeyMapping = "ActiveKeyMapping";

        public static string Version = "1.0";

        // Fields
        private bool enabled = true;

        // Scheme
        private ShortcutSchemeCollection schemes;
        /// <summary>
        /// Contexts are looked up both by name and by index; the context at index 0 is the fallback
        /// in GetContextByName.
        /// </summary>
        private ShortcutContextCollection contexts;
        /// <summary>
        /// The field is assigned only inside the ActiveScheme setter, so every scheme that gets
        /// loaded is unloaded again before another takes its place.
        /// </summary>
        private IShortcutScheme activeScheme;

        // Hooking
        private IntPtr keyHookHandle = IntPtr.Zero;
        /// <summary>
        /// Set while PreFilterMessage runs, so a nested hook call during that time is passed on to
        /// the next hook instead of being processed again.
        /// </summary>
        private bool inKeyHook;
        /// <summary>
        /// Kept in a field so the delegate handed to the native hook stays referenced for as long
        /// as the hook is installed; Dispose clears it only after unhooking.
        /// </summary>
        private UnsafeNativeMethods.Hook keyHookProc;
        private bool disposed;
        /// <summary>
        /// True after a first key that starts a two-key shortcut; the next key press is then
        /// matched as the second key against lastKey.
        /// </summary>
        private bool waitingForSecondKey;
        /// <summary>
        /// Set by Initialize and LoadFromRegistry and cleared by DiscardLoadedData; it is searched
        /// after the current context whenever that context finds nothing.
        /// </summary>
        private ShortcutContext globalContext;
        /// <summary>
        /// First key of the pending chord, also shown in the status bar messages; ClearWaitingState
        /// resets it to Shortcut.None.
        /// </summary>
        private Shortcut lastKey = Shortcut.None;
        /// <summary>
        /// True only while a matched command is being updated and invoked in PreFilterMessage; read
        /// through InCommandShortcutProcessing.
        /// </summary>
        private bool inCommandShortcutProcessing;

        // --------------------------------------
        // Constructor
        // --------------------------------------

        public ShortcutManager()
        {
            // Both collections receive this manager and start empty; they are filled by
            // LoadFromRegistry or LoadFromCache.
            schemes = new ShortcutSchemeCollection(this);
            contexts = new ShortcutContextCollection(this);
        }

        // --------------------------------------
        // System methods
        // --------------------------------------

        public void Dispose()
        {
            // The flag makes repeated Dispose or Unload calls unhook only once.
            if (!disposed) {
                UnsafeNativeMethods.UnhookWindowsHookEx(keyHookHandle);
                keyHookHandle = IntPtr.Zero;
                keyHookProc = null;
                disposed = true;
            }
        }

        // --------------------------------------
        // IShortcutManager
        // --------------------------------------

        public void Initialize()
        {
            // Expects the contexts to be filled already; Global is looked up by its fixed name and
            // becomes the second place PreFilterMessage searches.
            globalContext = contexts["Global"] as ShortcutContext;

            // install key hook
            keyHookProc = new UnsafeNativeMethods.Hook(KeyHookProc);
            // The hook is tied to the calling thread's id, so only keys delivered to this thread's
            // message queue reach KeyHookProc.
            keyHookHandle = UnsafeNativeMethods.SetWindowsHookEx(2 /* WH_KEYBOARD */, keyHookProc, 0, UnsafeNativeMethods.GetCurrentThreadId());
            // Switching windows cancels a half-typed two-key shortcut, see
            // Windows_WindowActivated.
            ServiceManager.Windows.WindowActivated += new WindowEventHandler(Windows_WindowActivated);

            // The saved name comes from the "Shell" options; if the lookup gives null and at least
            // one scheme exists, the first scheme is used instead.
            IShortcutScheme activeShortcutScheme = schemes[(string)ServiceManager.Options.GetValue("Shell", "ActiveShortcutScheme")];
            if (activeShortcutScheme == null && schemes.Count > 0)
                activeShortcutScheme = schemes[0];

            // Assigning through the property loads the scheme, rebuilds context indexes and writes
            // the name back to the options.
            ActiveScheme = activeShortcutScheme;
        }

        /// <summary>
        /// Writes the active scheme name first, then each scheme's own data in collection order; an
        /// active scheme must be set, since its Name is read without a null check.
        /// </summary>
        public void SaveToXml(XmlWriter xmlOut)
        {
            xmlOut.WriteElementString(XmlTagActiveKeyMapping, activeScheme.Name);
            foreach(ShortcutScheme scheme in schemes)
                scheme.SaveToXml(xmlOut);
        }

        /// <summary>
        /// Persists every scheme through its own Save; ImportSettings and ResetSettings call it so
        /// their changes outlive the session.
        /// </summary>
        public void Save()
        {
            foreach(ShortcutScheme scheme in schemes)
                scheme.Save();
        }

        /// <summary>
        /// Reads the layout SaveToXml writes: an optional active-name element, then each scheme's
        /// data in collection order.
        /// </summary>
        public void LoadFromXml(XmlReader xmlIn)
        {
            string activeSchemeName = null;
            // When the reader is not on that element, or the name is empty or matches no scheme,
            // the current active scheme stays as it is.
            if (xmlIn.IsStartElement(XmlTagActiveKeyMapping))
                activeSchemeName = xmlIn.ReadElementString(XmlTagActiveKeyMapping);

            // The named scheme becomes active before the tables are read, since switching
            // unloads the old scheme and loads the new one from its file.
            foreach (ShortcutScheme scheme in schemes)
                if (!string.IsNullOrEmpty(activeSchemeName) && scheme.Name == activeSchemeName)
                    ActiveScheme = scheme;

            // NOTE Is need read all schemes
            foreach (ShortcutScheme scheme in schemes)
                scheme.LoadFromXml(xmlIn);
        }

        /// <summary>
        /// Reloads every scheme with Load(true), the same call SaveToCache makes for schemes on
        /// their default file; the active scheme is not reassigned here.
        /// </summary>
        public void LoadDefaults()
        {
            foreach(ShortcutScheme scheme in schemes)
                scheme.Load(true);
        }

        /// <summary>
        /// Opens the "Shortcuts" key under the shell's registry root in the local-machine hive,
        /// read-only; the caller owns the returned key and must close it.
        /// </summary>
        private static Microsoft.Win32.RegistryKey ShortcutsKey
        {
            get
            {
                return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + "Shortcuts");
            }
        }

        /// <summary>
        /// Reads contexts, then schemes, then add-on tables; add-ons must come last because they
        /// attach to schemes already in the collection. Any exception is traced and stops the
        /// remaining steps, but the root key is still closed.
        /// </summary>
        private void LoadFromRegistry()
        {
            // Global context always exists
            globalContext = (ShortcutContext)contexts.Add("Global", ShellSR.Global, null);

            Microsoft.Win32.RegistryKey shortcutsKey = null;

            try
            {
                shortcutsKey = ShortcutsKey;

                LoadShortcutContexts(shortcutsKey);
                LoadShortcutSchemes(shortcutsKey);
                LoadShortcutAddons(shortcutsKey);
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
            }
            finally
            {
                if (shortcutsKey != null)
                    shortcutsKey.Close();
            }
        }

        /// <summary>
        /// Reads add-on shortcut tables. Each subkey of "Addons" must be the GUID of a registered
        /// module; unparsable names and unregistered modules are skipped. An add-on may give one
        /// table for all schemes and override it per scheme with a subkey named after an existing
        /// scheme.
        /// </summary>
        private void LoadShortcutAddons(Microsoft.Win32.RegistryKey key)
        {
            Microsoft.Win32.RegistryKey addonsKey = null;
            try {
                addonsKey = key.OpenSubKey("Addons");
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
            }
            if (addonsKey != null)
            {
                try
                {
                    string[] addonSubKeys = null;
                    try
                    {
                        addonSubKeys = addonsKey.GetSubKeyNames();
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteException(ex);
                    }

                    if (addonSubKeys != null)
                    {
                        foreach (string addonSubKey in addonSubKeys)
                        {
                            // An invalid GUID string makes the constructor throw; the empty catch
                            // leaves Guid.Empty, which the next check skips.
                            Guid moduleId = Guid.Empty;
                            try
                            {
                                moduleId = new Guid(addonSubKey);
                            }
                            catch
                            {
                            }

                            if (moduleId == Guid.Empty ||
                                !ServiceManager.Modules.IsModuleRegistered(moduleId))
                            {
                                continue;
                            }

                            Microsoft.Win32.RegistryKey addonKey = null;
                            try
                            {
                                addonKey = addonsKey.OpenSubKey(addonSubKey);
                            }
                            catch (Exception ex)
                            {
                                Tracer.WriteException(ex);
                            }

                            if (addonKey == null)
                            {
                                continue;
                            }

                            try
                            {
                                // Shortcuts for "empty" scheme or scheme
                                Hashtable shortcuts = new Hashtable();

                                // The add-on-wide table, stored under the empty-string key, is
                                // built only when both the assembly and the resource name are
                                // non-empty.
                                string ResourceAssembly = addonKey.GetValue("SchemeResourceAssembly", null) as string;
                                string ResourceName = addonKey.GetValue("SchemeResourceName", null) as string;
                                if (!string.IsNullOrEmpty(ResourceAssembly) && !string.IsNullOrEmpty(ResourceName))
                                {
                                    // Empty name, empty display name and order -1, tied to the
                                    // module id; it becomes the fallback for every scheme without
                                    // its own entry.
                                    ShortcutScheme s = new ShortcutScheme(this, string.Empty, string.Empty, -1, moduleId);
                                    s.SetResource(ResourceAssembly, ResourceName);
                                    shortcuts.Add(string.Empty, s);
                                }

                                string[] subKeys = null;
                                try
                                {
                                    subKeys = addonKey.GetSubKeyNames();
                                }
                                catch (Exception ex)
                                {
                                    Tracer.WriteException(ex);
                                }
                                if (subKeys != null)
                                {
                                    foreach (string subKey in subKeys)
                                    {
                                        // Subkeys that name no loaded scheme are ignored, so
                                        // add-on tables attach only to schemes LoadShortcutSchemes
                                        // already added.
                                        ShortcutScheme scheme = schemes[subKey] as ShortcutScheme;
                                        if (scheme == null)
                                            continue;

                                        Microsoft.Win32.RegistryKey schemeKey = null;
                                        try
                                        {
                                            schemeKey = addonKey.OpenSubKey(subKey);
                                        }
                                        catch (Exception ex)
                                        {
                                            Tracer.WriteException(ex);
                                        }

                                        if (schemeKey == null)
                                            continue;
                                        try
                                        {
                                            ResourceAssembly = schemeKey.GetValue("SchemeResourceAssembly", null) as string;
                                            ResourceName = schemeKey.GetValue("SchemeResourceName", null) as string;

                                            if (!string.IsNullOrEmpty(ResourceAssembly) && !string.IsNullOrEmpty(ResourceName))
                                            {
                                                ShortcutScheme s = new ShortcutScheme(this, subKey, string.Empty, -1, moduleId);
                                                s.SetResource(ResourceAssembly, ResourceName);
                                                // Keyed by the scheme object, so the lookup below
                                                // can tell a scheme-specific table from the
                                                // empty-string fallback.
                                                shortcuts.Add(scheme, s);
                                            }
                                        }
                                        finally
                                        {
                                            schemeKey.Close();
                                        }
                                    }
                                }

                                // Fill AttachedSchemes
                                foreach(ShortcutScheme scheme in schemes)
                                {
                                    // Example: with a fallback table and a subkey for scheme "A",
                                    // scheme A gets its own table and every other scheme gets the
                                    // fallback; without a fallback, only A gets one. Each add-on
                                    // attaches at most one table per scheme.
                                    ShortcutScheme attachedScheme = shortcuts[scheme] as ShortcutScheme;
                                    if (attachedScheme == null)
                                        attachedScheme = shortcuts[string.Empty] as ShortcutScheme;
                                    if (attachedScheme != null)
                                        scheme.AttachedSchemes.Add(attachedScheme);
                                }

                                shortcuts.Clear();
                                shortcuts = null;
                            }
                            finally
                            {
                                addonKey.Close();
                            }
                        }
                    }
                }
                finally
                {
                    addonsKey.Close();
                }
            }
        }

        /// <summary>
        /// Adds a scheme for each subkey of "Schemes" that has a resource assembly, a resource name
        /// and a display name; subkeys missing any of them are skipped, and a failure on one subkey
        /// is traced without stopping the others.
        /// </summary>
        private void LoadShortcutSchemes(Microsoft.Win32.RegistryKey key)
        {
            Microsoft.Win32.RegistryKey schemesKey = null;
            try
            {
                schemesKey = key.OpenSubKey("Schemes");
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
            }
            if (schemesKey != null)
            {
                try
                {
                    string[] subKeys = null;
                    try
                    {
                        subKeys = schemesKey.GetSubKeyNames();
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteException(ex);
                    }

                    if (subKeys != null)
                    {
                        foreach (string subKey in subKeys)
                        {
                            Microsoft.Win32.RegistryKey schemeKey = null;
                            try
                            {
                                schemeKey = schemesKey.OpenSubKey(subKey);
                            }
                            catch (Exception ex)
                            {
                                Tracer.WriteException(ex);
                            }
                            if (schemeKey == null)
                            {
                                continue;
                            }

                            try
                            {
                                try
                                {
                                    string ResourceAssembly = schemeKey.GetValue("SchemeResourceAssembly", null) as string;
                                    string ResourceName = schemeKey.GetValue("SchemeResourceName", null) as string;

                                    if (!string.IsNullOrEmpty(ResourceAssembly) && !string.IsNullOrEmpty(ResourceName))
                                    {
                                        string Name = MiscUtils.GetStringResource(schemeKey, XmlAttributeName, null);
                                        if (!string.IsNullOrEmpty(Name))
                                        {
                                            // A missing DisplayOrder keeps -1; a value that is not
                                            // an int makes the cast throw, and the empty catch
                                            // also leaves -1.
                                            int displayOrder = -1;
                                            try {
                                                displayOrder = (int)schemeKey.GetValue("DisplayOrder", displayOrder);
                                            }
                                            catch {
                                            }
                                            // The subkey name becomes the scheme's Name, used for
                                            // lookups, the options value and add-on matching,
                                            // while the resource string becomes its display name.
                                            ShortcutScheme s = (ShortcutScheme)schemes.Add(subKey, Name, displayOrder);
                                            s.SetResource(ResourceAssembly, ResourceName);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Tracer.WriteException(ex);
                                }
                            }
                            finally
                            {
                                schemeKey.Close();
                            }
                        }
                    }
                }
                finally
                {
                    schemesKey.Close();
                }
            }
        }

        /// <summary>
        /// Adds a context for each subkey of "Contexts" that has a display name, recording only the
        /// name in its optional "Inherits" value; in this class the inheritance links themselves
        /// are set in LoadFromCache.
        /// </summary>
        private void LoadShortcutContexts(Microsoft.Win32.RegistryKey key)
        {
            Microsoft.Win32.RegistryKey contextsKey = null;
            try
            {
                contextsKey = key.OpenSubKey("Contexts");
            }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
            }
            if (contextsKey != null)
            {
                try
                {
                    string[] subKeys = null;
                    try
                    {
                        subKeys = contextsKey.GetSubKeyNames();
                    }
                    catch (Exception ex)
                    {
                        Tracer.WriteException(ex);
                    }

                    if (subKeys != null)
                    {
                        foreach (string subKey in subKeys)
                        {
                            Microsoft.Win32.RegistryKey contextKey = null;
                            try
                            {
                                contextKey = contextsKey.OpenSubKey(subKey);
                            }
                            catch (Exception ex)
                            {
                                Tracer.WriteException(ex);
                            }
                            if (contextKey == null)
                            {
                                continue;
                            }

                            try
                            {
                                try
                                {
                                    // A context whose display-name value is missing or empty is
                                    // left out.
                                    string Name = MiscUtils.GetStringResource(contextKey, XmlAttributeName, null);
                                    if (!string.IsNullOrEmpty(Name))
                                    {
                                        string inheritedContextName = contextKey.GetValue("Inherits", null) as string;
                                        contexts.Add(subKey, Name, inheritedContextName);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Tracer.WriteException(ex);
                                }
                            }
                            finally
                            {
                                contextKey.Close();
                            }
                        }
                    }
                }
                finally
                {
                    contextsKey.Close();
                }
            }
        }

        // --------------------------------------
        // IShortcutManager's properties
        // --------------------------------------

        public IShortcutScheme ActiveScheme
        {
            get { return activeScheme; }
            set
            {
                // Assigning the current scheme again does nothing: no reload, no option write and
                // no event.
                if (activeScheme != value) {
                    if (activeScheme != null)
                        ((ShortcutScheme)activeScheme).Unload(); 

                    activeScheme = value;

                    // Indexes are rebuilt only after the new scheme is loaded, so contexts match
                    // the loaded tables. Setting null skips this and the option write but still
                    // raises ActiveSchemeChanged.
                    if (activeScheme != null) {
                        ((ShortcutScheme)activeScheme).Load(false);
                        foreach (ShortcutContext proc in contexts)
                            proc.RebuildShortcutIndexes();
                        ServiceManager.Options.SetValue("Shell", "ActiveShortcutScheme", activeScheme.Name);
                    }
                    if (ActiveSchemeChanged != null)
                        ActiveSchemeChanged(this, EventArgs.Empty);
                }
            }
        }

        public IShortcutSchemeCollection Schemes
        { get { return schemes; } }

        public IShortcutContextCollection Contexts
        { get { return contexts; } }

        /// <summary>
        /// Resolved afresh on each read from the focused window or dialog through
        /// GetCurrentContext; the command target found alongside is discarded.
        /// </summary>
        public IShortcutContext ActiveContext
        {
            get
            {
                ICommandTarget commandTarget;
                return GetCurrentContext(out commandTarget);
            }
        }

        /// <summary>
        /// True only during the UpdateCommand and InvokeCommand calls that PreFilterMessage makes
        /// for a matched shortcut.
        /// </summary>
        public bool InCommandShortcutProcessing
        {
            get { return inCommandShortcutProcessing; }
        }

        // --------------------------------------
        // IShortcutManager's events
        // --------------------------------------

        public event EventHandler ActiveSchemeChanged;

        /// <summary>
        /// Raised from OnKeyEvent for key events the shortcut handling leaves unconsumed; a handler
        /// that sets Handled makes the hook swallow the key.
        /// </summary>
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;

        // --------------------------------------
        // IService
        // --------------------------------------

        public void Unload()
        {
            // Only releases the hook; the loaded schemes and contexts stay until
            // DiscardLoadedData.
            Dispose();
        }

        public void DiscardLoadedData()
        {
            // Clearing ActiveScheme first unloads the current scheme and raises
            // ActiveSchemeChanged while the collections still hold their entries.
            ActiveScheme = null;
            schemes.Clear();
            contexts.Clear();
            globalContext = null;
        }

        // --------------------------------------
        // ICacheable
        // --------------------------------------

        public void LoadFromCache(Stream stream)
        {
            // Reads the layout SaveToCache writes: a context count, then name, display name and
            // inherited name for each context; then a scheme count, then for each scheme its name,
            // display name, resource assembly, resource name, display order and a counted list of
            // attached tables (module id, assembly, resource name).
            int count = StreamHelper.ReadInt(stream);
            for (int i = 0; i < count; i++)
            {
                string name = StreamHelper.ReadString(stream);
                string displayName = StreamHelper.ReadString(stream);
                string inheritedContextName = StreamHelper.ReadString(stream);
                contexts.Add(name, displayName, inheritedContextName);
            }

            // Set contexts inheriting
            foreach (ShortcutContext context in contexts)
            {
                // A context inherits only when the name is set, differs from its own name ignoring
                // case and names an existing context.
                if (!string.IsNullOrEmpty(context.InheritedContextName) &&
                    !context.InheritedContextName.Equals(context.Name, StringComparison.CurrentCultureIgnoreCase) &&
                    contexts[context.InheritedContextName] != null)
                {
                    // If the parent already inherits back from this context, the name is cleared
                    // instead of linking. Example: A names B and B names A; A is processed first
                    // and links to B, then B finds that A points back and loses its name.
                    if (contexts[context.InheritedContextName].InheritedContext != context)
                        context.InheritedContext = contexts[context.InheritedContextName];
                    else
                        context.InheritedContextName = null; // break loop
                }
            }

            count = StreamHelper.ReadInt(stream);

            for (int i = 0; i < count; i++)
            {
                string schemeName = StreamHelper.ReadString(stream);
                string displayName = StreamHelper.ReadString(stream);
                string resourceAssembly = StreamHelper.ReadString(stream);
                string resourceName = StreamHelper.ReadString(stream);
                int displayOrder = StreamHelper.ReadInt(stream);

                ShortcutScheme scheme = (ShortcutScheme)schemes.Add(schemeName, displayName, displayOrder);
                scheme.SetResource(resourceAssembly, resourceName);

                int attachedSchemesCount = StreamHelper.ReadInt(stream);
                for(int j = 0; j < attachedSchemesCount; j++)
                {
                    Guid moduleId = StreamHelper.ReadGuid(stream);                    
                    resourceAssembly = StreamHelper.ReadString(stream);
                    resourceName = StreamHelper.ReadString(stream);

                    // Entries for modules that are not registered are still read in full, so the
                    // stream stays aligned for the next entry, and are then dropped.
                    if (!ServiceManager.Modules.IsModuleRegistered(moduleId))
                    {
                        continue;
                    }

                    // Attached tables carry the name of the scheme they belong to, an empty
                    // display name and order -1.
                    ShortcutScheme attachedScheme = new ShortcutScheme(this, schemeName, string.Empty, -1, moduleId);
                    attachedScheme.SetResource(resourceAssembly, resourceName);
                    scheme.AttachedSchemes.Add(attachedScheme);
                }
            }

            // Initialize runs last because it needs the Global context and the schemes just added.
            Initialize();
        }

        /// <summary>
        /// Fills the collections from a fresh registry read, then writes them in exactly the order
        /// LoadFromCache reads them.
        /// </summary>
        public void SaveToCache(Stream stream)
        {
            LoadFromRegistry();

            StreamHelper.WriteInt(stream, contexts.Count);
            foreach (ShortcutContext context in contexts)
            {
                StreamHelper.WriteString(stream, context.Name);
                StreamHelper.WriteString(stream, context.DisplayName);
                StreamHelper.WriteString(stream, context.InheritedContextName);
            }

            StreamHelper.WriteInt(stream, schemes.Count);
            foreach (ShortcutScheme scheme in schemes)
            {                
                StreamHelper.WriteString(stream, scheme.Name);
                StreamHelper.WriteString(stream, scheme.DisplayName);
                StreamHelper.WriteString(stream, scheme.ResourceAssembly);
                StreamHelper.WriteString(stream, scheme.ResourceName);
                StreamHelper.WriteInt(stream, scheme.DisplayOrder);

                StreamHelper.WriteInt(stream, scheme.AttachedSchemes.Count);
                foreach (ShortcutScheme subScheme in scheme.AttachedSchemes)
                {
                    StreamHelper.WriteGuid(stream, subScheme.ModuleId);
                    StreamHelper.WriteString(stream, subScheme.ResourceAssembly);
                    StreamHelper.WriteString(stream, subScheme.ResourceName);
                }

                // Once its data has been written, a scheme on its default file has that file
                // deleted and is reloaded with Load(true).
                if (scheme.IsDefaultSchemeFile) {
                    scheme.DeleteFile();
                    scheme.Load(true);
                }
            }        
        }

        // --------------------------------------
        // IUserSettings
        // --------------------------------------

        public void ExportSettings(string category, XmlTextWriter writer)
        {
            // Only the "Shortcuts" category is handled, here and in ImportSettings and
            // ResetSettings; other categories are ignored.
            if (category == "Shortcuts")
                SaveToXml(writer);
        }

        public void ImportSettings(string category, XmlTextReader reader)
        {
            if (category == "Shortcuts") {
                // Importing loads the XML, which may also switch the active scheme, then saves
                // every scheme so the imported tables persist.
                LoadFromXml(reader);
                Save();
            }
        }

        public void ResetSettings(string category)
        {
            if (category == "Shortcuts") {
                // Defaults are reloaded and saved before the first scheme is made active; if it is
                // already active, the setter changes nothing.
                LoadDefaults();
                Save();
                ActiveScheme = schemes[0];
            }
        }

        // --------------------------------------
        // Hook's methods
        // --------------------------------------

        protected int KeyHookProc(int ncode, IntPtr wParam, IntPtr lParam)
        {
            // Only hook code 0 with the manager enabled, outside a nested call and with a non-zero
            // lParam is examined; everything else goes straight to CallNextHookEx.
            int retVal = 0;
            bool passOn = true;

            if (ncode == 0 && enabled)
            {
                if (!inKeyHook && lParam != IntPtr.Zero)
                {
                    try
                    {
                        inKeyHook = true;

                        // wParam carries the virtual-key code and lParam the key flags; on 64-bit
                        // the conversion goes through long, which keeps the low 32 bits, because a
                        // direct IntPtr-to-int conversion throws when the value does not fit.
                        if (IntPtr.Size == 4)
                            passOn = !PreFilterMessage((int)wParam, (int)lParam);
                        else
                            passOn = !PreFilterMessage((int)(long)wParam, (int)(long)lParam);
                    }
                    catch (Exception exc)
                    {
                        ServiceManager.HandleException(this, exc);
                        // A key whose handling throws is reported and then swallowed, except for
                        // an OperationAbortedException, which lets the key continue.
                        passOn = exc is OperationAbortedException;
                    }
                    finally
                    {
                        inKeyHook = false;
                    }
                }
            }

            // Pass on to CallNextHookEx
            if (passOn)
                retVal = UnsafeNativeMethods.CallNextHookEx(keyHookHandle, ncode, wParam, lParam);
            else
                retVal = -1;

            // A consumed key returns -1 instead of calling the next hook, which keeps it from
            // reaching the target window. After a consumed key whose wParam is 112, PeekMessage is
            // called with 77 as both bounds of the message range until it returns false.
            if (!passOn && (int)wParam == 112 && ncode == 0)
            {
                NativeMethods.Message message = new NativeMethods.Message();
                while (UnsafeNativeMethods.PeekMessage(ref message, 0, 77u, 77u, 1u)) { }
            }

            return retVal;
        }

        /// <summary>
        /// Returns true when the key should be swallowed. It builds a Keys value from the virtual
        /// key and the live Shift, Ctrl and Alt state, matches it against the current context's
        /// shortcut tables and invokes a matched command; failing that it tries Alt mnemonics and
        /// finally the KeyDown and KeyUp events.
        /// </summary>
        private bool PreFilterMessage(int vkCode, int scanCode)
        {
            bool handled = false;

            // The top bit of the flags is clear for a press and set for a release; releases never
            // trigger shortcuts and are only reported through KeyUp.
            bool keyPressed = ((scanCode & 0x80000000) == 0);
            bool keyDown = keyPressed;

            Keys key = (Keys)vkCode;
            // A lone Shift, Ctrl or Alt key is reduced to its modifier flags, for example pressing
            // Ctrl alone gives Keys.Control; such keys skip the shortcut lookup but still reach
            // the key events.
            bool isModifierKey = key == Keys.ShiftKey || key == Keys.ControlKey || key == Keys.Menu;
            if (isModifierKey)
                key = Keys.None;

            bool shift, ctrl, alt;
            WinUtils.GetControlKeys(out shift, out ctrl, out alt);
            // Example: S pressed with Ctrl held gives Keys.S | Keys.Control, which the casts below
            // turn into Shortcut.CtrlS for the table lookup.
            if (shift)
                key |= Keys.Shift;

            if (ctrl)
                key |= Keys.Control;

            if (alt)
                key |= Keys.Alt;

            // Prevent closing builtin dockable forms by ESC
            if (keyDown && key == Keys.Escape)
            {
                // While a bar control is active, Escape skips shortcut matching; keyPressed is
                // unchanged, so it still goes to KeyDown and, if nobody handles it, on to the
                // window.
                CommandBarService barService = ServiceManager.CommandBars as CommandBarService;
                if (barService != null && barService.IsBarControlActive())
                    keyDown = false;
            }

            if (keyDown && !isModifierKey)
            {
                ICommandTarget commandTarget;
                // A null context, during bar customization or when a dialog is not a command
                // target, turns off shortcut handling for this key.
                ShortcutContext context = (ShortcutContext)GetCurrentContext(out commandTarget);
                if (context != null)
                {
                    ICommand command = null;
                    if (waitingForSecondKey)
                    {
                        // Second key of a chord: the current context is tried first, then Global.
                        command = context.ProcesSecondKey(lastKey, (Shortcut)key);

                        if (command == null && context != globalContext)
                            command = globalContext.ProcesSecondKey(lastKey, (Shortcut)key);

                        // An unmatched chord shows both keys on the status bar and cancels the
                        // wait; the second key is swallowed either way.
                        if (command == null)
                        {
                            ServiceManager.StatusBar.SetText(string.Format(CultureInfo.CurrentCulture,
                                ShellSR.ShortcutInvalidKeyCombination,
                                ShortcutTableEntry.KeyToString((Keys)lastKey, true),
                                ShortcutTableEntry.KeyToString(key, true)));
                            waitingForSecondKey = false;
                        }

                        handled = true;
                    }
                    else
                    {
                        // First key: searched in the current context, then in Global only when the
                        // context neither matched nor started a chord, so a context binding of the
                        // same first key shadows Global.
                        lastKey = (Shortcut)key;
                        if (context != null)
                            command = context.ProcessFirstKey(lastKey, out waitingForSecondKey);

                        if (command == null && !waitingForSecondKey && context != globalContext)
                        {
                            context = globalContext;
                            command = context.ProcessFirstKey(lastKey, out waitingForSecondKey);
                        }

                        if (waitingForSecondKey)
                            ServiceManager.StatusBar.SetText(string.Format(CultureInfo.CurrentCulture,
                                ShellSR.ShortcutWaitingForSecondKey,
                                ShortcutTableEntry.KeyToString((Keys)lastKey, true)));

                        // A key that only starts a chord is swallowed although no command is run
                        // yet.
                        handled = waitingForSecondKey || command != null;
                    }   

                    if (handled)
                    {
                        // The open popup is hidden and the chord state cleared before running the
                        // command. The command is updated, invoked only if that leaves it enabled,
                        // and the key is swallowed only when the final status is OK; for a
                        // disabled command that status comes from UpdateCommand.
                        if (command != null)
                        {
                            ((CommandBarService)ServiceManager.CommandBars).HidePopup();
                            ClearWaitingState();

                            try {
                                inCommandShortcutProcessing = true;
                                CommandStatus status = commandTarget.UpdateCommand(command, null);
                                if (command.Enabled)
                                    status = commandTarget.InvokeCommand(command, null);
                                handled = status == CommandStatus.OK;
                            }
                            finally {
                                inCommandShortcutProcessing = false;
                            }

                            // For a hidden or disabled command, the clipboard, undo, select-all
                            // and Escape keys are not swallowed. Example: Ctrl+C bound to a
                            // disabled copy command still reaches the focused text box.
                            if (handled && (!command.Visible || !command.Enabled))
                            {
                                Shortcut shortcut = (Shortcut)key;
                                handled = !(shortcut == Shortcut.CtrlV || shortcut == Shortcut.CtrlX || shortcut == Shortcut.CtrlC
                                    || shortcut == Shortcut.CtrlIns || shortcut == Shortcut.ShiftIns || shortcut == Shortcut.ShiftDel
                                    || shortcut == Shortcut.CtrlA || shortcut == Shortcut.CtrlZ || shortcut == Shortcut.CtrlShiftZ
                                    || shortcut == (Shortcut)Keys.Escape);
                            }
                        }    
                    }
                    else if (alt && !shift && !ctrl)
                    {
                        // Alt-only combinations no shortcut took are handed to the active window's
                        // control so its access-key mnemonics still work.
                        IWindow activeWindow = ServiceManager.Windows.ActiveWindow;

                        if (activeWindow != null)
                        {
                            Control control;

                            if (activeWindow is IToolWindow)
                                control = (activeWindow as IToolWindow).HostedControl;
                            else
                                control = (activeWindow as IDocumentWindow).ActiveView.Control as Control;

                            // Process key by legacy Windows.Forms way
                            Keys keyCode = key & Keys.KeyCode;
                            // Only Alt with A to Z is forwarded. A message with code 256 aimed at
                            // the control is passed through TranslateMessage, and when translated
                            // its fields are copied back.
                            if (keyCode >= Keys.A && keyCode <= Keys.Z)
                            {
                                Message msg = new Message();
                                msg.HWnd = control.Handle;
                                msg.Msg = 256;
                                msg.WParam = (IntPtr)(int)key;

                                NativeMethods.Message win32msg = new NativeMethods.Message();

                                win32msg.hwnd = msg.HWnd;
                                win32msg.lParam = msg.LParam;
                                win32msg.message = msg.Msg;
                                win32msg.wParam = msg.WParam;

                                bool recognized = UnsafeNativeMethods.TranslateMessage(ref win32msg);
                                if (recognized)
                                {
                                    msg.HWnd = win32msg.hwnd;
                                    msg.LParam = win32msg.lParam;
                                    msg.Msg = win32msg.message;
                                    msg.WParam = win32msg.wParam;
                                }

                                // The mnemonic path runs only when TranslateMessage recognized the
                                // key: the message code becomes 262 and the control's non-public
                                // ProcessMnemonic, if found by reflection, gets wParam as a
                                // character.
                                if (!handled && recognized)
                                {
                                    msg.Msg = 262;
                                    MethodInfo meth2 = control.GetType().GetMethod("ProcessMnemonic", (BindingFlags.NonPublic | BindingFlags.Instance));
                                    if (meth2 != null)
                                        meth2.Invoke(control, new object[] { (char)(int)msg.WParam });
                                }
                                // The control's PreProcessMessage result alone decides whether the
                                // key is swallowed.
                                handled = control.PreProcessMessage(ref msg);
                            }
                        }
                    }
                }
            }

            // Anything not consumed so far, including releases and lone modifiers, goes to KeyDown
            // or KeyUp, whose Handled flag can still swallow it.
            if (!handled)
                handled = OnKeyEvent(!keyPressed, key);

            return handled;
        }

        /// <summary>
        /// Picks the context and the object that runs the command, and returns null during
        /// command-bar customization. A dialog owner other than the main window is checked first;
        /// next, when the main window is neither foreground nor enabled, the foreground window;
        /// otherwise the active tool or document window supplies the context and the shell command
        /// service runs the command.
        /// </summary>
        private IShortcutContext GetCurrentContext(out ICommandTarget commandTarget)
        {
            commandTarget = null;

            // Resolve active context
            string contextName = null;

            // Skip if the customization dialog is open
            if (ServiceManager.Globals.GetVariableExists("BarManager"))
            {
                DevExpress.XtraBars.BarManager barManager = ServiceManager.Globals["BarManager"] as DevExpress.XtraBars.BarManager;
                if (barManager != null && barManager.IsCustomizing)
                    return null;
            }

            IWin32Window dialogOwner = ServiceManager.Windows.DialogOwner;
            IWin32Window mainWindow = ServiceManager.MainWindow;

            // The dialog owner is both context source and command target; if it is not an
            // ICommandTarget, no shortcuts apply.
            if (mainWindow != null && dialogOwner != null && mainWindow.Handle != dialogOwner.Handle) {
                ICommandTarget target = dialogOwner as ICommandTarget;
                if (target == null)
                    return null;

                contextName = target.ShortcutContext;
                commandTarget = target;
            }
            else
            {
                IntPtr foregroundWindow = UnsafeNativeMethods.GetForegroundWindow();

                // In this case the foreground window's control is used when it implements
                // ICommandTarget; otherwise no shortcuts apply.
                if (mainWindow != null && mainWindow.Handle != foregroundWindow && !UnsafeNativeMethods.IsWindowEnabled(mainWindow.Handle))
                {
                    ICommandTarget target = Control.FromHandle(foregroundWindow) as ICommandTarget;
                    if (target == null)
                        return null;

                    contextName = target.ShortcutContext;
                    commandTarget = target;
                }
                else
                {
                    IWindowService windows = ServiceManager.Windows;
                    
                    ICommandTarget activeTarget = null;

                    IToolWindow toolWindow = windows.ActiveWindow as IToolWindow;
                    if (toolWindow != null)
                        activeTarget = toolWindow.HostedControl as ICommandTarget;

                    IDocumentWindow documentWindow = windows.ActiveWindow as IDocumentWindow;
                    if (documentWindow != null && documentWindow.ActiveView != null)
                        activeTarget = documentWindow.ActiveView.Control as ICommandTarget;

                    // With no active tool or document target, contextName stays null and
                    // GetContextByName falls back to the first context.
                    if (activeTarget != null)
                        contextName = activeTarget.ShortcutContext;

                    // In this branch commands always run through the shell's command service, not
                    // through the focused control.
                    commandTarget = ServiceManager.Commands;
                }
            }

            return GetContextByName(contextName);
        }

        /// <summary>
        /// Looks the name up and falls back to the context at index 0 when the name is empty or
        /// matches nothing.
        /// </summary>
        private IShortcutContext GetContextByName(string contextName)
        {
            IShortcutContext context = null;
            
            if (!string.IsNullOrEmpty(contextName))
                context = contexts[contextName];

            if (context == null)
                context = contexts[0];
            return context;
        }

        /// <summary>
        /// Raises KeyUp or KeyDown only when that event has subscribers and returns their Handled
        /// flag; with no subscribers the key is never swallowed here.
        /// </summary>
        private bool OnKeyEvent(bool keyUp, Keys keyData)
        {
            if ((keyUp && KeyUp != null) || (!keyUp && KeyDown != null))
            {
                KeyEventArgs args = new KeyEventArgs(keyData);

                if (keyUp)
                    KeyUp(this, args);
                else
                    KeyDown(this, args);
                return args.Handled;
            }

            return false;
        }

        /// <summary>
        /// Resets the chord state; the status bar returns to Ready only if a chord was pending, so
        /// the method can be called at any time.
        /// </summary>
        private void ClearWaitingState()
        {
            if (waitingForSecondKey)
                ServiceManager.StatusBar.SetText(GlossaryRes.Ready);
            waitingForSecondKey = false;
            lastKey = Shortcut.None;
        }

        // --------------------------------------
        // Windows's event handlers
        // --------------------------------------

        private void Windows_WindowActivated(IWindow window)
        {
            // Activating another window abandons a pending chord, so its second key is not matched
            // in a different context.
            if (waitingForSecondKey)
                ClearWaitingState();
        }
    }
}
