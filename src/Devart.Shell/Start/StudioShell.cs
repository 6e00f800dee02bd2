using System;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Devart.Shell.ErrorReport;
using Devart.Shell.LanguageService;

namespace Devart.Shell.Studio
{
    /// The standalone shell: its own main window with the Studio services, run by Start.
    public partial class StudioShell : Shell, IUIShell
    {
        private MainForm mainForm;
        private ShellErrorHandler errorHandler;

        public StudioShell(StudioInitParameters parameters)
            : base(parameters)
        {
            // The built-in registry entries are written before InitializeCore, and so before
            // anything Start does.
            RegisterBuiltInModules();
            InitializeCore();
        }

        /// <summary>
        /// InitParameters must be a StudioInitParameters; anything else throws InvalidCastException
        /// here.
        /// </summary>
        private StudioInitParameters Parameters { get { return (StudioInitParameters)InitParameters; } }

        public GUIMode GUIMode { get { return Parameters.GUIMode; } }

        /// Shows the splash, builds or loads the UI cache, creates the main window and the modules
        /// loaded at startup, restores the window layout and runs the main window until it closes.
        public override void Start()
        {
            SplashForm.Show(Parameters);
            LoadUICache();
            InitializeCoreSettings();
            // Added before the main window and modules are built, so failures there reach this
            // shell's handler.
            UnhandledExceptionHelper.Instance.AddErrorHandler(errorHandler = new ShellErrorHandler(this));

            mainForm = new MainForm();
            mainForm.CaptionBase = Parameters.MainFormCaption ?? ApplicationName;
            mainForm.FormClosing += MainForm_FormClosing;
            // Registered before the services below are created, so they can find the main window.
            ServiceManager.AddService(typeof(IMainForm).GUID, mainForm);
            ServiceManager.MainWindow = mainForm;
            ServiceManager.AddService(typeof(IStatusBarService).GUID, new StatusBarService());

            // Requested only to create these services now, before the startup modules load; the
            // returned objects aren't kept.
            ServiceManager.GetService(typeof(ICommandService));
            ServiceManager.GetService(typeof(ICommandBarService));
            ServiceManager.GetService(typeof(IWindowService));
            ServiceManager.GetService(typeof(IShortcutManager));
            ((ModuleManager)ServiceManager.Modules).LoadStartupModules();
            RegisterCommandHandlers();

            // The saved layout for this application is tried first, then the default layout
            // resource, then the built-in default.
            if (!StudioLayoutManager.LoadLayout(GetApplicationCode())
                && !StudioLayoutManager.LoadLayout(Parameters.DefaultLayoutResourceAssembly, Parameters.DefaultLayoutResourceName))
                LoadDefaultLayout();
            SplashForm.Hide();
            UnhandledExceptionHelper.Initialize(false);
            // Blocks until the main window closes.
            Application.Run(mainForm);
        }

        public override void Dispose()
        {
            // Null when Start never ran.
            if (errorHandler != null)
                UnhandledExceptionHelper.Instance.RemoveErrorHandler(errorHandler);
            // A later shell in this process must not get this shell's cached service data.
            ServiceManager.ServiceCreated -= OnServiceCreated;
            base.Dispose();
        }

        /// <summary>
        /// CanClose goes first; when it refuses, the documents aren't asked. The layout is saved
        /// only when closing goes ahead.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Modified documents are offered for saving; Cancel there keeps the program open.
            if (!CanClose() || !ServiceManager.Documents.CloseDocuments(null, SaveOptions.None))
                e.Cancel = true;
            else
                StudioLayoutManager.SaveLayout(GetApplicationCode(), ServiceManager.Windows.ActiveWindow as IToolWindow);
        }

        protected override void RegisterCommandHandlers()
        {
            base.RegisterCommandHandlers();
            RegisterStudioCommandHandlers();
            RegisterFileCommandHandlers();
            // Closing the main window runs MainForm_FormClosing, so Exit offers the same saves and
            // can be cancelled.
            RegisterCommandHandlers("Exit", "Standard", delegate(ICommand command, ref CommandStatus status, object instance) { mainForm.Close(); }, null);
            RegisterCommandHandlers("About", "Standard", delegate(ICommand command, ref CommandStatus status, object instance)
            {
                Controls.AboutFormInitParameters about = Controls.AboutFormInitParameters.FromProductInfo(ProductInfo);
                Controls.AboutForm.Show(ref about);
            }, null);
            RegisterCommandHandlers("Options", "Standard", delegate(ICommand command, ref CommandStatus status, object instance) { ServiceManager.Options.EditOptions(null); }, null);
            RegisterCommandHandlers("SettingsWizard", "Standard", delegate(ICommand command, ref CommandStatus status, object instance) { new Wizards.UserSettingsWizard().Execute(); }, null);
            ProductUpdateCheck.Register(this);
            // Find, Replace, FindInFiles and ReplaceInFiles open the Find and Replace window in that mode.
            foreach (SearchMode mode in Enum.GetValues(typeof(SearchMode)))
            {
                // Each delegate captures its own copy of the mode, so every command opens its own
                // mode. Command names are the SearchMode names.
                SearchMode searchMode = mode;
                RegisterCommandHandlers(searchMode.ToString(), "Standard", delegate { FindReplaceHelper.StartSearch(searchMode); }, null);
            }
        }

        /// Registers the shell's own module, the help module, the shell's option groups and pages,
        /// its user settings, its default editor (for any file), its output pane and its tool windows in
        /// HKLM\RegistryRoot as an installer would, where they are not there yet.
        private void RegisterBuiltInModules()
        {
            string assembly = typeof(StudioShell).Assembly.GetName().Name;
            // The GUID in braces, the same string the entries below store for "Module" and for the
            // option groups.
            string shellId = typeof(ShellBase).GUID.ToString("B");
            RegisterModule(typeof(ShellBase).GUID, "Shell", assembly, GetType().FullName, 0);
            RegisterModule(Constants.ModuleIdHelp, "Help", assembly, typeof(BrilaBex.Help.HelpModule).FullName, 100);
            RegisterValues(@"Options\Groups\Shell", null, shellId);
            RegisterValues(@"Options\Groups\Text", null, shellId);
            RegisterValues(@"Options\Pages\Environment", "Name", "Environment", "Position", 0);
            RegisterValues(@"Options\Pages\Environment\Keyboard", "Name", "Keyboard", "PageId", "Keyboard", "Module", shellId);
            RegisterValues(@"Options\Pages\Text Editor", "Name", "Text Editor", "Position", 1);
            RegisterValues(@"Options\Pages\Text Editor\Printing", "Name", "Printing", "PageId", "TextPrinting", "Module", shellId);
            RegisterValues("UserSettings", "Caption", "All Settings");
            RegisterValues(@"UserSettings\Environment", "Caption", "Environment", "Description", "Environment options", "Category", "Shell");
            RegisterValues(@"UserSettings\Text Editor", "Caption", "Text Editor", "Description", "Text editor options", "Category", "Text");
            string defaultEditor = @"Editors\" + typeof(DefaultDocumentFactory).GUID.ToString("B");
            RegisterValues(defaultEditor, "Module", shellId);
            RegisterValues(defaultEditor + @"\Extensions", "*", int.MaxValue);
            RegisterStudioUI();
            RegisterValues(@"Output\" + Constants.PaneGeneral, "Name", "General", "Position", 0, "canContainErrors", "True");
        }

        /// Sets the named values (name, value, name, value...) of the key that are not set yet.
        private void RegisterValues(string keyName, params object[] values)
        {
            // A null name sets the key's default value. Values already present are never
            // overwritten, so an installer's or a user's entries stay. Writing under HKLM usually
            // needs administrator rights, and any failure is traced and ignored, so the shell goes
            // on with what is already registered.
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryRoot + keyName))
                    for (int i = 0; i < values.Length; i += 2)
                        if (key.GetValue((string)values[i]) == null)
                            key.SetValue((string)values[i], values[i + 1]);
            }
            catch (Exception ex) { Utils.Tracer.WriteException(ex); }
        }

        /// A module registered here is loaded at startup (LoadBehavior).
        private void RegisterModule(Guid id, string name, string assembly, string className, int loadPriority)
        {
            // The module's name goes in the key's default value; LoadBehavior is stored as an int.
            RegisterValues(@"Modules\" + id.ToString("B"), null, name, "Assembly", assembly, "Class", className,
                "LoadPriority", loadPriority, "LoadBehavior", (int)LoadBehavior.Startup);
        }

        #region Services, module

        protected override void RegisterObjectsWithGuid()
        {
            base.RegisterObjectsWithGuid();
            Register<ICommandService>(() => new CommandService());
            Register<ICommandBarService>(() => new StudioCommandBarService());
            Register<IUIContextsService>(() => new StudioUIContextsService());
            Register<IWindowService>(() => new StudioWindowService());
            Register<IPropertyBrowserService>(() => new PropertyBrowserService());
            Register<IDocumentService>(() => new DocumentService());
            Register<IFileChangeService>(() => new FileChangeService());
            Register<IOutputService>(() => new StudioOutputService());
            Register<IErrorListService>(() => new ErrorListService());
            Register<IOptionService>(() => new OptionService());
            Register<IShortcutManager>(() => new ShortcutManager());
            Register<IWaitService>(() => new WaitService());
            Register<INavigationService>(() => new NavigationService());
            Register<IAsyncOperationService>(() => new AsyncOperationService());
            Register<ILanguagesSupplierService>(() => new LanguagesSupplierService());
            Register<ITextEditorService>(() => new TextEditorService());
            Register<IImageRepository>(() => new ImageRepository(new System.Drawing.Size(16, 16)));
            // The exception helper's single instance also serves as the error report service.
            Register<IErrorReportService>(() => UnhandledExceptionHelper.Instance);
            // The help module serves the help service once it is loaded.
            Register<IHelpService>(() =>
            {
                IModule help = ServiceManager.Modules.LoadModule(Constants.ModuleIdHelp);
                // Null when the help module can't be loaded.
                return help == null ? null : help.GetService(typeof(IHelpService).GUID);
            });
        }

        private void Register<T>(ObjectCreator creator)
        {
            // Keyed by the GUID of T, as the AddService and GetService calls in Start are.
            RegisterObjectWithGuid(typeof(T).GUID, creator);
        }

        public override IOptionGroup CreateOptionGroup(string id)
        {
            // These ids match those RegisterBuiltInModules writes: groups "Text" and "Shell", page
            // ids "Keyboard" and "TextPrinting".
            if (id == "Text") return new TextOptionGroup();
            return id == "Shell" ? new StudioShellOptionGroup() : base.CreateOptionGroup(id);
        }

        public override IOptionPage CreateOptionPage(string pageId)
        {
            if (pageId == "Keyboard") return new EnvShortcutOptions();
            if (pageId == "TextPrinting") return new TextEditorPrintingOptions();
            return base.CreateOptionPage(pageId);
        }

        public override IToolWindowControl CreateToolWindowControl(Guid id)
        {
            if (id == ToolWindows.Output) return new OutputControl();
            if (id == ToolWindows.ErrorList) return new ErrorListControl();
            if (id == ToolWindows.PropertyBrowser) return new PropertyBrowserControl();
            if (id == ToolWindows.Outline) return new OutlineWindowControl();
            // FindReplaceHelper looks these two windows up by the same ids.
            if (id == ToolWindows.FindReplace) return new FindReplaceControl();
            if (id == ToolWindows.FindResults) return new FindResultsControl();
            return base.CreateToolWindowControl(id);
        }

        #endregion

        /// Opens the document (or takes the open one) in its document window, makes it active and
        /// shows the named view.
        /// Opens a file in the editor its extension's factory gives, as File Open does.
        public bool OpenFile(string filePath, Encoding encoding)
        {
            // True when the file ended up in a document window.
            return OpenEditor(filePath, null, Guid.Empty, encoding, null, null) != null;
        }

        public IDocumentWindow OpenEditor(string moniker, string initialView, Guid editorFactoryId, Encoding encoding, IHierarchy hierarchy, INode item)
        {
            IDocumentService documents = ServiceManager.Documents;
            // An open document is reused; a document is created only for a moniker not yet open.
            IDocument document = documents.FindDocument(moniker)
                ?? documents.CreateDocument(moniker, initialView, editorFactoryId, false, encoding, hierarchy, item);
            if (document == null)
                return null;
            // A window is created only for a document without one. Returns null when no document
            // could be created.
            if (document.Window == null)
                ServiceManager.Windows.CreateDocumentWindow(document);
            documents.ActiveDocument = document;
            // The view is switched only when initialView names one.
            IDocumentView view = string.IsNullOrEmpty(initialView) ? null : document.Views[initialView];
            if (document.Window != null && view != null)
                document.Window.ActiveView = view;
            return document.Window;
        }
    }
}
