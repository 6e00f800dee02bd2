using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Devart.Shell;
using EntityDeveloper.Common.Diagrams;
using EntityDeveloper.ModelServices;
using EntityDeveloper.Project;
using EntityDeveloper.StartPage;
using Microsoft.Win32;

namespace EntityDeveloper.NetShell
{
    // The designer's shell module, loaded at start: its menus, toolbars and UI contexts (built into
    // the shell's UI cache by SetupUI), its command handlers, document factories, services and tool
    // windows. Register puts it under the shell's registry root as an installer would. The command
    // service asks the module for the commands of its groups (EdFileCommands, EdModelCommands...);
    // the commands of the shell's Standard group it handles (Open, Save, Undo...) reach it as a
    // filter of the shell.
    [Guid("7E1C4B2A-93D5-4F60-8A17-C2B5E9D30F48")]
    public sealed class EntityDeveloperModule : IModule, IOptionProvider, ICommandTarget
    {
        /// <summary>
        /// This is written as LoadPriority under the module's registry key.
        /// </summary>
        private const int LoadPriority = 200;

        /// <summary>
        /// This is keyed by each factory type's GUID, which is also its editor key under Editors.
        /// GetService returns the factory for that GUID.
        /// </summary>
        private static readonly Dictionary<Guid, IDocumentFactory> documentFactories = new Dictionary<Guid, IDocumentFactory>
        {
            { typeof(EntityDocumentFactory).GUID, EntityDocumentFactory.Instance },
            { typeof(HibernateDocumentFactory).GUID, HibernateDocumentFactory.Instance },
            { typeof(EntityDacDocumentFactory).GUID, EntityDacDocumentFactory.Instance },
            { typeof(EFCoreDocumentFactory).GUID, EFCoreDocumentFactory.Instance },
            { typeof(DataAccessDocumentFactory).GUID, DataAccessDocumentFactory.Instance },
            { typeof(LinqDocumentFactory).GUID, LinqDocumentFactory.Instance },
            { typeof(TemplateDocumentFactory).GUID, TemplateDocumentFactory.Instance },
            { typeof(QueryDocumentFactory).GUID, QueryDocumentFactory.Instance },
        };

        // The file extensions (without dot) each factory opens.
        private static readonly object[] factoryExtensions =
        {
            typeof(EntityDocumentFactory), "Entity Framework Model", new[] { "edml", "edmx" },
            typeof(HibernateDocumentFactory), "NHibernate Model", new[] { "hbml" },
            typeof(EntityDacDocumentFactory), "EntityDAC Model", new[] { "enml" },
            typeof(EFCoreDocumentFactory), "EF Core Model", new[] { "efml" },
            typeof(DataAccessDocumentFactory), "Data Access Model", new[] { "daml", "rlinq" },
            typeof(LinqDocumentFactory), "LINQ Model", new[] { "lqml", "dbml" },
            typeof(TemplateDocumentFactory), "Template", new[] { "tmpl" },
            typeof(QueryDocumentFactory), "Query", new[] { "eqry" },
        };

        private static ModelExplorerControl modelExplorerControl;
        private EdModuleCommandTarget commandTarget;

        internal static ModelExplorerControl ModelExplorerControl
        {
            get { return modelExplorerControl; }
        }

        // Writes the module, its editors and its tool window under the shell's registry root
        // (HKLM\<root>), where they are not there yet, and the designer's option groups and pages.
        public static void Register(string registryRoot)
        {
            // registryRoot is joined without a separator, so it must end in a backslash. For
            // example, "Software\X\" gives "Software\X\Modules\{guid}".
            string moduleId = typeof(EntityDeveloperModule).GUID.ToString("B");
            SetValues(registryRoot + @"Modules\" + moduleId, null, "Entity Developer",
                "Assembly", typeof(EntityDeveloperModule).Assembly.GetName().Name,
                "Class", typeof(EntityDeveloperModule).FullName,
                "LoadPriority", LoadPriority, "LoadBehavior", (int)LoadBehavior.Startup);
            // Each step reads one triple: i is the type, i + 1 the editor name, i + 2 its
            // extensions.
            for (int i = 0; i < factoryExtensions.Length; i += 3)
            {
                string editor = registryRoot + @"Editors\" + ((Type)factoryExtensions[i]).GUID.ToString("B");
                SetValues(editor, null, (string)factoryExtensions[i + 1], "Module", moduleId);
                foreach (string extension in (string[])factoryExtensions[i + 2])
                    SetValues(editor + @"\Extensions", extension, 10);
            }
            SetValues(registryRoot + @"Tool Windows\" + ToolWindows.ModelExplorer.ToString("B"), null, moduleId, "Name", "Model Explorer");
            SetValues(registryRoot + @"Tool Windows\" + ToolWindows.StartPage.ToString("B"), null, moduleId, "Name", "Start Page");
            SetValues(registryRoot + @"Tool Windows\" + ToolWindows.DiagramOverview.ToString("B"), null, moduleId, "Name", "Diagram Overview");
            SetValues(registryRoot + @"Tool Windows\" + ToolWindows.DatabaseExplorer.ToString("B"), null, moduleId, "Name", "Database Explorer");
            EntityDeveloper.Options.EdOptionPages.Register(registryRoot, typeof(EntityDeveloperModule).GUID, "Entity Developer");
        }

        /// <summary>
        /// values holds name and value pairs, and a null name stands for the key's default value.
        /// Only values not present yet are written, so running Register again keeps values already
        /// set.
        /// </summary>
        private static void SetValues(string keyName, params object[] values)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(keyName))
                for (int i = 0; i < values.Length; i += 2)
                    if (key.GetValue((string)values[i]) == null)
                        key.SetValue((string)values[i], values[i + 1]);
        }

        #region IModule

        public void SetupUI()
        {
            EntityDeveloperUI.Setup();
            DatabaseExplorerControl.SetupUI();
        }

        public void Attach()
        {
            ServiceManager.AddService(typeof(IPreviewDocumentFactoryService).GUID, PreviewDataDocumentFactory.Instance);
            ServiceManager.AddService(typeof(IErrorListHelperService).GUID, ErrorListHelperService.Instance);
            ServiceManager.AddService(typeof(IDiagramDocumentFactoryService).GUID, DiagramDocumentFactoryService.Current);
            ServiceManager.AddService(typeof(IQueryDocumentFactoryService).GUID, QueryDocumentFactory.Instance);
            ServiceManager.AddService(typeof(ITemplateDocumentFactoryService).GUID, TemplateDocumentFactoryService.Instance);

            // The target exists before the shell filter is added. Until then UpdateCommand and
            // InvokeCommand answer NotSupported.
            commandTarget = new EdModuleCommandTarget();
            commandTarget.RegisterCommandHandlers();
            commandTarget.RegisterCommandHandlers("NewFile", "Standard", NewModel_Invoke, null);
            // All of these model commands are enabled only while there is an active project.
            commandTarget.RegisterCommandHandlers("UpdateFromDatabase", "EdModelCommands", UpdateWizard_Invoke, ActiveProject_Update);
            commandTarget.RegisterCommandHandlers("UpdateToDatabase", "EdModelCommands", UpdateWizard_Invoke, ActiveProject_Update);
            commandTarget.RegisterCommandHandlers("GenerateDatabaseScript", "EdModelCommands", UpdateWizard_Invoke, ActiveProject_Update);
            commandTarget.RegisterCommandHandlers("ModelSettings", "EdModelCommands", ModelSettings_Invoke, ActiveProject_Update);
            commandTarget.RegisterCommandHandlers("Validate", "EdModelCommands", Validate_Invoke, ActiveProject_Update);
            commandTarget.RegisterCommandHandlers("Generate", "EdModelCommands", Generate_Invoke, ActiveProject_Update);
            DatabaseExplorerControl.RegisterCommandHandlers(commandTarget);
            ModelCommands.Register(commandTarget);
            ((IFilterCommands)ServiceManager.Shell).AddCommandsFilter(commandTarget);

            // The OAuth servers are loaded before the first document event can arrive.
            EntityDeveloper.Core.OAuthServers.Load();
            ServiceManager.Documents.DocumentActivated += Documents_DocumentActivated;
            ServiceManager.Documents.DocumentClosed += Documents_DocumentClosed;

            // The weekly update check (Tools > Options > General: check for updates on startup) runs
            // once the program is up: the shell reads the update service's address after the modules
            // are loaded.
            if (!StartupInfo.IsUnderVs)
                Application.Idle += CheckUpdates_Idle;
            Form mainForm = ServiceManager.MainWindow as Form;
            // The startup action is skipped when running under Visual Studio or when the main
            // window is not a Form.
            if (!StartupInfo.IsUnderVs && mainForm != null)
                mainForm.Shown += MainForm_Shown;
        }

        // Once the main window is up, the General option "At startup" is followed: the Start Page,
        // the last model of the recent files list, or an empty environment.
        private static void MainForm_Shown(object sender, EventArgs e)
        {
            ((Form)sender).Shown -= MainForm_Shown;
            switch ((StartupAction)ServiceManager.Options.GetValue("GeneralOptions", "StartupAction"))
            {
                case StartupAction.ShowStartupPage:
                    ActivateToolWindow(ToolWindows.StartPage);
                    break;
                case StartupAction.LoadLastModel:
                    IRecentFileProvider recentFiles = ServiceManager.Documents as IRecentFileProvider;
                    // Only the first recent file is tried, and only if it still exists on disk.
                    string last = recentFiles != null ? recentFiles.RecentFiles.FirstOrDefault() : null;
                    if (last != null && File.Exists(last))
                        recentFiles.OpenRecentFile(last, null);
                    break;
            }
        }

        private static void CheckUpdates_Idle(object sender, EventArgs e)
        {
            Application.Idle -= CheckUpdates_Idle;
            // true.Equals counts a missing or non-bool option value as off.
            if (true.Equals(ServiceManager.Options.GetValue("GeneralOptions", "CheckUpdatesOnStartup")))
                EdUpdateHelper.CheckUpdatesStartup(ServiceManager.Shell.ProductInfo);
        }

        public void Detach()
        {
            // Services are looked up with TryGetService, so Detach still completes when the shell
            // is already gone.
            IShell shell = ServiceManager.TryGetService<IShell>();
            if (shell != null)
                ((IFilterCommands)shell).RemoveCommandsFilter(commandTarget);
            IDocumentService documents = ServiceManager.TryGetService<IDocumentService>();
            if (documents != null)
            {
                documents.DocumentActivated -= Documents_DocumentActivated;
                documents.DocumentClosed -= Documents_DocumentClosed;
            }
            Application.Idle -= CheckUpdates_Idle;
            // The static Model Explorer reference is dropped, so it does not outlive the module.
            modelExplorerControl = null;
        }

        public object GetService(Guid serviceId)
        {
            IDocumentFactory factory;
            return documentFactories.TryGetValue(serviceId, out factory) ? factory : null;
        }

        public IToolWindowControl CreateToolWindowControl(Guid id)
        {
            if (id == ToolWindows.ModelExplorer)
                return modelExplorerControl = new ModelExplorerControl();
            if (id == ToolWindows.StartPage)
                return new StartPageControl();
            if (id == ToolWindows.DiagramOverview)
                return new DiagramOverviewControl();
            if (id == ToolWindows.DatabaseExplorer)
                return new DatabaseExplorerControl();
            // Unknown ids get no window.
            return null;
        }

        #endregion

        #region ICommandTarget

        public string ShortcutContext
        {
            get { return null; }
        }

        /// <summary>
        /// This must be called after Attach, since commandTarget is created there.
        /// </summary>
        public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
        {
            commandTarget.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
        }

        public CommandStatus UpdateCommand(ICommand command, object instance)
        {
            return commandTarget != null ? commandTarget.UpdateCommand(command, instance) : CommandStatus.NotSupported;
        }

        public CommandStatus InvokeCommand(ICommand command, object instance)
        {
            return commandTarget != null ? commandTarget.InvokeCommand(command, instance) : CommandStatus.NotSupported;
        }

        #endregion

        #region IOptionProvider

        public IOptionGroup CreateOptionGroup(string groupId)
        {
            return EntityDeveloper.Options.EdOptionPages.CreateOptionGroup(groupId);
        }

        public IOptionPage CreateOptionPage(string pageId)
        {
            return EntityDeveloper.Options.EdOptionPages.CreateOptionPage(pageId);
        }

        #endregion

        internal static void ActiveProject_Update(ICommand command, ref CommandStatus status, object instance)
        {
            command.Enabled = ModelProjectManager.Current.ActiveProject != null;
        }

        // Update Model From Database, Update Database From Model and Generate Database Script run
        // the update wizard on the active model.
        private static void UpdateWizard_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            ModelProject project = ModelProjectManager.Current.ActiveProject;
            // The project is checked again, since invoke does not depend on the update having run.
            if (project == null)
                return;
            // Any command other than the two update commands opens the script generation mode.
            UpdateWizardMode mode = command.Name == "UpdateFromDatabase" ? UpdateWizardMode.UpdateFromDatabase
                : command.Name == "UpdateToDatabase" ? UpdateWizardMode.UpdateToDatabase : UpdateWizardMode.GenerateCreateScript;
            using (UpdateWizard wizard = new UpdateWizard(project.Model, mode))
                wizard.ShowWizard(ServiceManager.Windows.DialogOwner);
        }

        // Model > Settings: the model settings dialog of the active model's ORM.
        private static void ModelSettings_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            ModelProject project = ModelProjectManager.Current.ActiveProject;
            if (project != null)
                project.Model.GetDialogProvider().ShowModelSettingsDialog();
        }

        // Model > Validate: the model's validator lists its errors and warnings in the Error List.
        private static void Validate_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            ModelProject project = ModelProjectManager.Current.ActiveProject;
            if (project == null)
                return;
            project.Model.Validator.Validate();
            Services.GetErrorListService().ActivateErrorWindow();
        }

        // Model > Generate Code: the model's used templates write their files beside the model.
        private static void Generate_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            ModelProject project = ModelProjectManager.Current.ActiveProject;
            if (project != null)
                new ModelCodeGenerationService(project.Model).Generate();
        }

        private sealed class ModelCodeGenerationService : StandaloneCodeGenerationService
        {
            public ModelCodeGenerationService(ContextModel model) : base(model) { }

            public void Generate()
            {
                Generate(true, Model.Settings.Templates.Where(t => t.IsUsed));
            }
        }

        // The project of the active model document becomes the active project.
        private static void Documents_DocumentActivated(IDocument document)
        {
            IModelContainer container = document as IModelContainer;
            if (container == null || container.Model == null)
                return;
            ModelProject project = ModelProjectManager.Current.FindProject(container.Model);
            if (project != null)
                ModelProjectManager.Current.ActiveProject = project;
        }

        // A project whose last document window closed (the window's close offered to save it) is
        // closed too.
        private static void Documents_DocumentClosed(IDocument document)
        {
            IModelContainer container = document as IModelContainer;
            if (container == null || container.Model == null)
                return;
            ModelProject project = ModelProjectManager.Current.FindProject(container.Model);
            // The closing document may still be listed among the project's opened documents, so it
            // is excluded. The project is removed only when no other document of it remains.
            if (project != null && !project.OpenedDocuments.Any(d => d != document))
                ModelProjectManager.Current.RemoveProject(project);
        }

        // New Model: the ORM from the configuration, the new model's file, then the ORM's document
        // factory runs the create-model wizard and opens the new model's diagram.
        private static void NewModel_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            List<ModelDescriptor> descriptors = EdConfiguration.GetOrmProviders().Where(d => d != null).ToList();
            // Null descriptors from the configuration are dropped before counting.
            if (descriptors.Count == 0)
            {
                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "No ORM is configured.");
                return;
            }
            ModelDescriptor descriptor = NewModelForm.ChooseOrm(descriptors);
            if (descriptor == null)
                return;
            string moniker;
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Title = "New Model";
                dialog.Filter = string.Join("|", descriptor.FileFilters);
                // The default name uses the ORM's first extension, so every descriptor needs at
                // least one.
                dialog.FileName = "Model" + descriptor.FileExtensions[0];
                if (dialog.ShowDialog(ServiceManager.Windows.DialogOwner) != DialogResult.OK)
                    return;
                moniker = dialog.FileName;
            }
            IList<Guid> factories = ServiceManager.Documents.GetFactoryList(moniker, true);
            // The model file is opened with the first factory that takes the chosen file name.
            if (factories == null || factories.Count == 0)
            {
                ServiceManager.Messages.ShowError(ServiceManager.Windows.DialogOwner, "File type is not supported.");
                return;
            }
            // UI context changes are held back while the document is created. The finally block
            // lifts the hold even when creation throws.
            ServiceManager.UIContexts.SetUIContextChangesSuspense(true);
            try
            {
                // The view names the chosen ORM, for the factories whose extensions two ORMs share.
                ServiceManager.Documents.CreateDocument(moniker, descriptor.OrmDescription, factories[0], true, Encoding.UTF8, null, null);
            }
            finally
            {
                ServiceManager.UIContexts.SetUIContextChangesSuspense(false);
            }
        }

        // A tool window registered with the shell.
        internal static void ActivateToolWindow(Guid id)
        {
            // A window id the shell does not know is ignored.
            IToolWindow window = ServiceManager.Windows.FindToolWindow(id);
            if (window != null)
                window.Activate();
        }

        internal static void ActivateModelExplorerToolWindow()
        {
            ActivateToolWindow(ToolWindows.ModelExplorer);
        }

        internal static void ActivatePropertiesToolWindow()
        {
            ActivateToolWindow(ToolWindows.PropertyBrowser);
        }

        internal static void ActivateDatabaseExplorerToolWindow()
        {
            ActivateToolWindow(ToolWindows.DatabaseExplorer);
        }

        internal static void ActivateDiagramOverviewToolWindow()
        {
            ActivateToolWindow(ToolWindows.DiagramOverview);
        }

        // Find in Model: the Find and Replace window, whose look-in targets include the model.
        internal static void ActivateFindWindow()
        {
            FindReplaceHelper.StartSearch(SearchMode.Find);
        }
    }
}
