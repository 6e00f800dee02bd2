using System;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Devart.Shell.ErrorReport;
using Devart.Shell.LanguageService;

namespace Devart.Shell.Studio
{
    /// The standalone shell: its own main window with the Studio services, run by Start.
    public class StudioShell : Shell, IUIShell
    {
        private MainForm mainForm;

        public StudioShell(StudioInitParameters parameters)
            : base(parameters)
        {
            RegisterBuiltInModules();
            InitializeCore();
        }

        private StudioInitParameters Parameters { get { return (StudioInitParameters)InitParameters; } }

        public GUIMode GUIMode { get { return Parameters.GUIMode; } }

        /// Shows the splash, builds or loads the UI cache, creates the main window and the modules
        /// loaded at startup, restores the window layout and runs the main window until it closes.
        public override void Start()
        {
            SplashForm.Show(Parameters);
            LoadUICache();
            InitializeCoreSettings();

            mainForm = new MainForm();
            mainForm.CaptionBase = Parameters.MainFormCaption ?? ApplicationName;
            mainForm.FormClosing += MainForm_FormClosing;
            ServiceManager.AddService(typeof(IMainForm).GUID, mainForm);
            ServiceManager.MainWindow = mainForm;

            ServiceManager.GetService(typeof(ICommandService));
            ServiceManager.GetService(typeof(ICommandBarService));
            ServiceManager.GetService(typeof(IWindowService));
            ((ModuleManager)ServiceManager.Modules).LoadStartupModules();
            RegisterCommandHandlers();

            if (!StudioLayoutManager.LoadLayout(GetApplicationCode()))
                StudioLayoutManager.LoadLayout(Parameters.DefaultLayoutResourceAssembly, Parameters.DefaultLayoutResourceName);
            SplashForm.Hide();
            UnhandledExceptionHelper.Initialize(false);
            Application.Run(mainForm);
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!CanClose())
                e.Cancel = true;
            else
                StudioLayoutManager.SaveLayout(GetApplicationCode(), ServiceManager.Windows.ActiveWindow as IToolWindow);
        }

        protected override void RegisterCommandHandlers()
        {
            base.RegisterCommandHandlers();
            RegisterCommandHandlers("Exit", "Standard", delegate(ICommand command, ref CommandStatus status, object instance) { mainForm.Close(); }, null);
        }

        /// Registers the shell's own module, the help module and the shell's option group in
        /// HKLM\RegistryRoot as an installer would, where they are not there yet.
        private void RegisterBuiltInModules()
        {
            string assembly = typeof(StudioShell).Assembly.GetName().Name;
            RegisterModule(typeof(ShellBase).GUID, "Shell", assembly, GetType().FullName, 0);
            RegisterModule(Constants.ModuleIdHelp, "Help", assembly, typeof(BrilaBex.Help.HelpModule).FullName, 100);
            try
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(RegistryRoot + @"Options\Groups\Shell"))
                    if (key.GetValue(null) == null)
                        key.SetValue(null, typeof(ShellBase).GUID.ToString("B"));
            }
            catch (Exception ex) { Utils.Tracer.WriteException(ex); }
        }

        private void RegisterModule(Guid id, string name, string assembly, string className, int loadPriority)
        {
            try
            {
                using (RegistryKey modules = Registry.LocalMachine.CreateSubKey(RegistryRoot + "Modules"))
                {
                    if (modules.OpenSubKey(id.ToString("B")) != null)
                        return;
                    using (RegistryKey key = modules.CreateSubKey(id.ToString("B")))
                    {
                        key.SetValue(null, name);
                        key.SetValue("Assembly", assembly);
                        key.SetValue("Class", className);
                        key.SetValue("LoadPriority", loadPriority);
                    }
                }
            }
            catch (Exception ex) { Utils.Tracer.WriteException(ex); }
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
            Register<IOutputService>(() => new StudioOutputService());
            Register<IErrorListService>(() => new ErrorListService());
            Register<IOptionService>(() => new OptionService());
            Register<IShortcutManager>(() => new ShortcutManager());
            Register<IWaitService>(() => new WaitService());
            Register<INavigationService>(() => new NavigationService());
            Register<IAsyncOperationService>(() => new AsyncOperationService());
            Register<ILanguagesSupplierService>(() => new LanguagesSupplierService());
            Register<ITextEditorService>(() => new TextEditorService());
            Register<IErrorReportService>(() => UnhandledExceptionHelper.Instance);
        }

        private void Register<T>(ObjectCreator creator)
        {
            RegisterObjectWithGuid(typeof(T).GUID, creator);
        }

        public override IOptionGroup CreateOptionGroup(string id)
        {
            return id == "Shell" ? new StudioShellOptionGroup() : base.CreateOptionGroup(id);
        }

        public override IToolWindowControl CreateToolWindowControl(Guid id)
        {
            if (id == ToolWindows.Output) return new OutputControl();
            if (id == ToolWindows.ErrorList) return new ErrorListControl();
            if (id == ToolWindows.PropertyBrowser) return new PropertyBrowserControl();
            if (id == ToolWindows.Outline) return new OutlineWindowControl();
            if (id == ToolWindows.FindReplace) return new FindReplaceControl();
            if (id == ToolWindows.FindResults) return new FindResultsControl();
            return base.CreateToolWindowControl(id);
        }

        #endregion

        /// Opens the document (or takes the open one), makes it active and shows the named view.
        public IDocumentWindow OpenEditor(string moniker, string initialView, Guid editorFactoryId, Encoding encoding, IHierarchy hierarchy, INode item)
        {
            IDocumentService documents = ServiceManager.Documents;
            IDocument document = documents.FindDocument(moniker)
                ?? documents.CreateDocument(moniker, initialView, editorFactoryId, false, encoding, hierarchy, item);
            if (document == null)
                return null;
            documents.ActiveDocument = document;
            IDocumentView view = string.IsNullOrEmpty(initialView) ? null : document.Views[initialView];
            if (document.Window != null && view != null)
                document.Window.ActiveView = view;
            return document.Window;
        }
    }
}
