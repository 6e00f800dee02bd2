/*
 * Builds the shared part of an application shell. It registers the standard File, Edit, View,
 * Tools, Help and Window commands and a plain-text editor popup, wires static handlers for the
 * clipboard, save and view-switching commands, and keeps a binary UI cache on disk. Startup runs
 * InitializeCore, which fixes the per-user config folder and subscribes to service creation.
 * LoadUICache later reads the cache file into an in-memory table keyed by service id, and each
 * blob is handed to its service once: right after loading for services already alive, or from
 * OnServiceCreated for services created later. When the file is missing or fails a check, the
 * cache is rebuilt by running module UI setup, serializing the cacheable services, tearing down
 * and re-registering core services, and then loading again.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using Environment = System.Environment;
using System.Collections;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
    /// <summary>
    /// Abstract shell that registers itself as the IUIShell service; subclasses can override
    /// CheckIntegrity, OpenFileDialogCaption, RegisterCommandHandlers, OnServiceCreated and
    /// GetApplicationCode.
    /// </summary>
    [Guid("DC9AE732-CD96-46B6-A75E-3FCB47A3122E")]
    public abstract class Shell : ShellBase, IService
    {
        /// <summary>
        /// The cache file lives in ConfigFolder, so it can only be located after InitializeCore has
        /// set configFolderPath.
        /// </summary>
        private const string CacheFileName = "uicache.dat";
        /// <summary>
        /// CreateUICache writes the magic and the version into the header, and the reader compares
        /// both. A mismatch in either makes InternalLoadUICache return false, so changing
        /// CacheFileVersion forces every existing cache file to be rebuilt.
        /// </summary>
        private const int CacheFileMagic = 1178814805;
        /// <summary>
        /// Trailing marker written after the last service record; the reader rejects a file that
        /// does not end with it.
        /// </summary>
        private const int CacheFileEnd = 639968291;
        private const int CacheFileVersion = 261;

        /// <summary>
        /// Per-user folder under the application data folder, named by
        /// ShellInitParameters.ConfigFolderName. It stays null until InitializeCore runs.
        /// </summary>
        protected string configFolderPath;

        /// <summary>
        /// Adds the standard commands and the plain-text editor popup. Each AddCommand call gives
        /// the id, the group, the menu category, the text, the tooltip, an ImageCodes index (-1
        /// where none is used) and the behaviour flags. The Standard group is registered in SetupUI
        /// just before this runs.
        /// </summary>
        protected void SetupGenericUI() 
        {
            ICommandService cmds = ServiceManager.Commands;
            ICommandBarService bars = ServiceManager.CommandBars;
            ShellInitParameters initParameters = (ShellInitParameters)InitParameters;

            // Both branches register the same NewFile id and differ only in the menu text, which
            // the MenuFileNew UI flag selects.
            if (initParameters.UI.MenuFileNew)
                cmds.AddCommand("NewFile", "Standard", "File", 
                    ShellSR.NewFileCmdText, ShellSR.NewFileCmdTooltip, (int)ImageCodes.New,
                CommandBehaviour.Invokable);
            else
                cmds.AddCommand("NewFile", "Standard", "File", 
                    ShellSR.NewFileCmdText2, ShellSR.NewFileCmdTooltip, (int)ImageCodes.New,
                CommandBehaviour.Invokable);

            cmds.AddCommand("Open", "Standard", "File",
                ShellSR.OpenFileCmdText, ShellSR.OpenFileCmdTooltip, (int)ImageCodes.Open,
                CommandBehaviour.Invokable | CommandBehaviour.Checkable);
            cmds.AddCommand("Close", "Standard", "File",
                ShellSR.FileCloseCmdText, ShellSR.FileCloseCmdTooltip, -1,
                CommandBehaviour.Updatable | CommandBehaviour.Checkable);
            cmds.AddCommand("Save", "Standard", "File",
                ShellSR.SaveFileCmdText, null, (int)ImageCodes.Save,
                CommandBehaviour.Updatable | CommandBehaviour.Checkable);
            cmds.AddCommand("SaveAs", "Standard", "File",
                ShellSR.FileSaveAsCmdText, ShellSR.FileSaveAsCmdTooltip, -1,
                CommandBehaviour.Updatable | CommandBehaviour.Checkable);
            cmds.AddCommand("SaveAll", "Standard", "File",
                ShellSR.SaveAllCmdText, ShellSR.SaveAllCmdTooltip, (int)ImageCodes.SaveAll,
                CommandBehaviour.Updatable);
            cmds.AddCommand("PageSetup", "Standard", "File",
                ShellSR.FilePageSetupCmdText, ShellSR.FilePageSetupCmdTooltip, (int)ImageCodes.Template,
                CommandBehaviour.Updatable | CommandBehaviour.HideInMenuBar);
            cmds.AddCommand("Print", "Standard", "File",
                ShellSR.FilePrintCmdText, ShellSR.FilePrintCmdTooltip, (int)ImageCodes.Print,
                CommandBehaviour.Updatable);
            cmds.AddCommand("Exit", "Standard", "File",
                ShellSR.ExitCmdText, ShellSR.ExitCmdTooltip, -1,
                CommandBehaviour.Invokable);

            cmds.AddCommand("Cut", "Standard", "Edit",
                ShellSR.CutCmdText, ShellSR.CutCmdTooltip, (int)ImageCodes.Cut,
                CommandBehaviour.Updatable);
            cmds.AddCommand("Copy", "Standard", "Edit",
                ShellSR.CopyCmdText, ShellSR.CopyCmdTooltip, (int)ImageCodes.Copy,
                CommandBehaviour.Updatable);
            cmds.AddCommand("Paste", "Standard", "Edit",
                ShellSR.PasteCmdText, ShellSR.PasteCmdTooltip, (int)ImageCodes.Paste,
                CommandBehaviour.Updatable);
            cmds.AddCommand("Delete", "Standard", "Edit",
                ShellSR.EditDeleteCmdText, ShellSR.EditDeleteCmdTooltip, (int)ImageCodes.Clear,
                CommandBehaviour.Updatable | CommandBehaviour.Checkable);
            cmds.AddCommand("Rename", "Standard", "Edit",
                ShellSR.RenameCmdText, ShellSR.RenameCmdTooltip, -1,
                CommandBehaviour.Updatable | CommandBehaviour.HideInMenuBar | CommandBehaviour.Checkable);
            cmds.AddCommand("Undo", "Standard", "Edit",
                ShellSR.UndoCmdText, ShellSR.UndoCmdTooltip, (int)ImageCodes.Undo,
                CommandBehaviour.Updatable | CommandBehaviour.Checkable);
            cmds.AddCommand("Redo", "Standard", "Edit",
                ShellSR.RedoCmdText, ShellSR.RedoCmdTooltip, (int)ImageCodes.Redo,
                CommandBehaviour.Updatable | CommandBehaviour.Checkable);
            cmds.AddCommand("SelectAll", "Standard", "Edit",
                ShellSR.SelectAllCmdText, ShellSR.SelectAllCmdTooltip, -1,
                CommandBehaviour.Updatable | CommandBehaviour.HideInMenuBar);
            cmds.AddCommand("ClearAll", "Standard", "Edit",
                ShellSR.ClearAllCmdText, ShellSR.ClearAllCmdTooltip, -1,
                CommandBehaviour.Updatable | CommandBehaviour.HideInMenuBar);
            cmds.AddCommand("GoToError", "Standard", "Edit",
                ShellSR.GoToErrorCmdText, ShellSR.GoToErrorCmdTooltip, -1,
                CommandBehaviour.Updatable | CommandBehaviour.HideInMenuBar);

            // The search commands and the find-results view are registered only when the
            // FindReplace feature is on; otherwise these ids do not exist.
            if (initParameters.Features.FindReplace)
            {
                cmds.AddCommand("Find", "Standard", "Edit", ShellSR.EditFindCmdText, ShellSR.EditFindCmdTooltip,
                    (int)ImageCodes.FindBinoculars, CommandBehaviour.Invokable);
                cmds.AddCommand("FindNext", "Standard", "Edit", ShellSR.EditFindNextCmdText, ShellSR.EditFindNextCmdTooltip,
                    -1, CommandBehaviour.Updatable | CommandBehaviour.Invokable);
                // FindNextSelected and FindPreviousSelected use the short overload, which passes
                // no text, tooltip, image or flags.
                cmds.AddCommand("FindNextSelected", "Standard", "Edit");
                cmds.AddCommand("FindPrevious", "Standard", "Edit", ShellSR.EditFindPreviousCmdText, ShellSR.EditFindPreviousCmdTooltip,
                    -1, CommandBehaviour.Updatable | CommandBehaviour.Invokable);
                cmds.AddCommand("FindPreviousSelected", "Standard", "Edit");
                cmds.AddCommand("IncSearch", "Standard", "Edit", ShellSR.EditIncSearchCmdText, ShellSR.EditIncSearchCmdTooltip, 
                    -1, CommandBehaviour.Updatable | CommandBehaviour.Invokable);
                cmds.AddCommand("IncSearchReverse", "Standard", "Edit", ShellSR.EditReverseIncSearchCmdText,
                    ShellSR.EditReverseIncSearchCmdTooltip, -1, CommandBehaviour.Updatable | CommandBehaviour.Invokable);
                cmds.AddCommand("IncSearchFromBegin", "Standard", "Edit", ShellSR.EditIncSearchFromBeginCmdText,
                    ShellSR.EditIncSearchFromBeginCmdTooltip, -1, CommandBehaviour.Updatable | CommandBehaviour.Invokable);
                cmds.AddCommand("Replace", "Standard", "Edit", ShellSR.EditFindReplaceCmdText, ShellSR.EditFindReplaceCmdTooltip,
                    (int)ImageCodes.FindReplace, CommandBehaviour.Invokable);
                cmds.AddCommand("FindInFiles", "Standard", "Edit", ShellSR.EditFindInFilesCmdText, ShellSR.EditFindInFilesCmdTooltip,
                    (int)ImageCodes.FindBinocularsHourglass, CommandBehaviour.Invokable);
                cmds.AddCommand("ReplaceInFiles", "Standard", "Edit", ShellSR.EditReplaceInFilesCmdText, ShellSR.EditReplaceInFilesCmdTooltip,
                    (int)ImageCodes.FindReplaceHourglass, CommandBehaviour.Invokable);

                cmds.AddCommand("ShowFindResults", "Standard", "View", ShellSR.ViewFindTextResultsCmdText, ShellSR.ViewFindTextResultsCmdTooltip, 
                    (int)ImageCodes.Window, CommandBehaviour.Invokable);
            }

            cmds.AddCommand("AddFolder", "Standard", "Edit", ShellSR.AddFolderCmdText, ShellSR.AddFolderCmdTooltip,
                (int)ImageCodes.CloseBook, CommandBehaviour.Updatable);

            cmds.AddCommand("SyncDocOutline", "Standard", "View", ShellSR.SyncDocOutlineCmdText, ShellSR.SyncDocOutlineCmdTooltip, 
                -1, CommandBehaviour.Updatable | CommandBehaviour.HideInMenuBar);
            cmds.AddCommand("Refresh", "Standard", "View", ShellSR.RefreshCmdText, ShellSR.RefreshCmdTooltip, 
                (int)ImageCodes.FindReload, CommandBehaviour.Updatable | CommandBehaviour.Invokable);
            cmds.AddCommand("StopRefresh", "Standard", "View", ShellSR.StopRefreshCmdText, ShellSR.StopRefreshCmdTooltip, 
                (int)ImageCodes.FindStop, CommandBehaviour.Updatable | CommandBehaviour.Invokable);

            cmds.AddCommand("HierarchyNavigationBackward", "Standard", "View", ShellSR.HierarchyNavigationBackwardCmdText,
                ShellSR.HierarchyNavigationBackwardCmdToolTip, (int)ImageCodes.HistoryBack, CommandBehaviour.Updatable | CommandBehaviour.Invokable);
            cmds.AddCommand("HierarchyNavigationForward", "Standard", "View", ShellSR.HierarchyNavigationForwardCmdText,
                ShellSR.HierarchyNavigationForwardCmdToolTip, (int)ImageCodes.HistoryForward, CommandBehaviour.Updatable | CommandBehaviour.Invokable);

            cmds.AddCommand("ShowStartPage", "Standard", "View", ShellSR.ViewStartPageCmdText, ShellSR.ViewStartPageCmdTooltip,
                (int)ImageCodes.File, CommandBehaviour.Invokable);

            // Each tool-window View command below is gated by its own feature flag in the init
            // parameters.
            if (initParameters.Features.DocumentOutline)
                cmds.AddCommand("ShowDocOutline", "Standard", "View", ShellSR.ViewDocOutlineCmdText, ShellSR.ViewDocOutlineCmdTooltip,
                    (int)ImageCodes.DocumentOutline, CommandBehaviour.Invokable);
          
            if (initParameters.Features.OutputWindow)
                cmds.AddCommand("ShowOutput", "Standard", "View", ShellSR.ViewOutputCmdText, ShellSR.ViewOutputCmdTooltip,
                    (int)ImageCodes.Output, CommandBehaviour.Invokable);

            if (initParameters.Features.ErrorList)
                cmds.AddCommand("ShowErrorList", "Standard", "View", ShellSR.ViewErrorListCmdText, ShellSR.ViewErrorListCmdTooltip,
                    (int)ImageCodes.TaskList, CommandBehaviour.Invokable);

            if (initParameters.Features.PropertyBrowser)
                cmds.AddCommand("ShowProperties", "Standard", "View", ShellSR.PropertiesCmdText, ShellSR.PropertiesCmdTooltip,
                    (int)ImageCodes.Properties, CommandBehaviour.Invokable | CommandBehaviour.Checkable);

            cmds.AddCommand("CustomizeUI", "Standard", "Tools", ShellSR.ViewCustomizeCmdText, ShellSR.ViewCustomizeCmdTooltip,
                -1, CommandBehaviour.Invokable);
            cmds.AddCommand("ResetToolbars", "Standard", "Tools", ShellSR.ToolsResetToolbarsCmdText, ShellSR.ToolsResetToolbarsCmdTooltip, 
                -1, CommandBehaviour.Invokable);
            if (initParameters.Features.SettingsManagment)
                cmds.AddCommand("SettingsWizard", "Standard", "Tools", ShellSR.ManageSettingCmdText, ShellSR.ManageSettingCmdTooltip,
                    -1, CommandBehaviour.Invokable);

            if (initParameters.Features.OptionsWindow)
                cmds.AddCommand("Options", "Standard", "Tools", ShellSR.ViewOptionsCmdText, ShellSR.ViewOptionsCmdTooltip,
                    (int)ImageCodes.Settings, CommandBehaviour.Invokable);

            cmds.AddCommand("F1Help", "Standard", "Help", ShellSR.HelpCmdText, ShellSR.HelpCmdTooltip,
                (int)ImageCodes.HelpBook, CommandBehaviour.Invokable);
            cmds.AddCommand("Feedback", "Standard", "Help", ShellSR.FeedbackCmdText, ShellSR.FeedbackCmdTooltip,
                -1, CommandBehaviour.Invokable);
            cmds.AddCommand("SuggestFeature", "Standard", "Help", ShellSR.SuggestFeatureCmdText, ShellSR.SuggestFeatureCmdTooltip,
                -1, CommandBehaviour.Invokable);
            cmds.AddCommand("CheckUpdates", "Standard", "Help", ShellSR.CheckUpdatesCmdText, string.Empty,
                -1, CommandBehaviour.HideInMenuBar);
            cmds.AddCommand("About", "Standard", "Help", ShellSR.AboutCmdText, ShellSR.AboutCmdTooltip,
                -1, CommandBehaviour.Checkable);

            // NoCommands has a null category. The four Window navigation commands have no text and
            // are hidden from the menu bar; NextDocView and PrevDocView get their handler in
            // RegisterDocumentCommandHandlers.
            cmds.AddCommand("NoCommands", "Standard", null, ShellSR.NoCommandsCmdText, ShellSR.NoCommandsCmdText, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("NextDocView", "Standard", "Window", null, null, -1, CommandBehaviour.HideInMenuBar);
            cmds.AddCommand("PrevDocView", "Standard", "Window", null, null, -1, CommandBehaviour.HideInMenuBar);
            cmds.AddCommand("NextDocument", "Standard", "Window", null, null, -1, CommandBehaviour.HideInMenuBar);
            cmds.AddCommand("PrevDocument", "Standard", "Window", null, null, -1, CommandBehaviour.HideInMenuBar);

            // Context popup for the plain-text editor. The controls that follow refer to commands
            // registered above by their id and the Standard group.
            bars.AddCommandBar(CommandBarType.LocalContext, "PopupPlainTextEditor", null, null, -1, false, null, null, Guid.Empty);
            bars.AddBarControl(CommandBarControlType.Command, "Cut", "Standard", "PopupPlainTextEditor", 1010);
            bars.AddBarControl(CommandBarControlType.Command, "Copy", "Standard", "PopupPlainTextEditor", 1020);
            bars.AddBarControl(CommandBarControlType.Command, "Paste", "Standard", "PopupPlainTextEditor", 1030);
            bars.AddBarControl(CommandBarControlType.Command, "SelectAll", "Standard", "PopupPlainTextEditor", 1510);
            bars.AddBarControl(CommandBarControlType.Command, "ClearAll", "Standard", "PopupPlainTextEditor", 1520);
            bars.AddBarControl(CommandBarControlType.Command, "GoToError", "Standard", "PopupPlainTextEditor", 2010);
        }

        /// <summary>
        /// Registers the document command handlers with the shell itself acting as the command
        /// target.
        /// </summary>
        protected void RegisterGenericCommandHandlers()
        {
            Shell shell = this;
            ShellInitParameters initParameters = (ShellInitParameters)InitParameters;
            RegisterDocumentCommandHandlers(shell);
        }

        /// <summary>
        /// Static and internal so that any ICommandTarget can get the same clipboard, save and
        /// view-switch handlers. Cut, Copy and Paste share one invoke/update pair that branches on
        /// command.Name. NextDocView and PrevDocView get an invoke handler only, with null passed
        /// for update.
        /// </summary>
        internal static void RegisterDocumentCommandHandlers(ICommandTarget commandTarget)
        {
            commandTarget.RegisterCommandHandlers("Cut", "Standard", new CommandHandler(ClipboardCmd_Invoke), new CommandHandler(ClipboardCmd_Update));
            commandTarget.RegisterCommandHandlers("Copy", "Standard", new CommandHandler(ClipboardCmd_Invoke), new CommandHandler(ClipboardCmd_Update));
            commandTarget.RegisterCommandHandlers("Paste", "Standard", new CommandHandler(ClipboardCmd_Invoke), new CommandHandler(ClipboardCmd_Update));

            commandTarget.RegisterCommandHandlers("Save", "Standard", new CommandHandler(Save_Invoke), new CommandHandler(Save_Update));

            commandTarget.RegisterCommandHandlers("NextDocView", "Standard", new CommandHandler(SwitchDocView_Invoke), null);
            commandTarget.RegisterCommandHandlers("PrevDocView", "Standard", new CommandHandler(SwitchDocView_Invoke), null);
        }

        /// <summary>
        /// Walks up the parent chain from child and returns true if it reaches parent, counting
        /// child itself. Example: for a text box inside a panel inside a form, the result is true
        /// for the form, the panel or the text box itself, and false for a sibling panel.
        /// </summary>
        private static bool Contains(Control parent, Control child)
        {
            while (child != null)
            {
                if (child == parent)
                    return true;
                child = child.Parent;
            }
            return false;
        }

        /// <summary>
        /// Shows Cut, Copy and Paste only when the active window's control implements
        /// IClipboardUser. That control is the active view's control for a document window, or the
        /// hosted control for a tool window. Text editors qualify whether or not they have focus;
        /// other controls must contain focus. In every other case the status is Invisible.
        /// </summary>
        private static void ClipboardCmd_Update(ICommand command, ref CommandStatus status, object instance)
        {
            bool isTextControl = false;
            IClipboardUser tc = null;

            IWindow w = ServiceManager.Windows.ActiveWindow;
            if ((w is IDocumentWindow) && (((IDocumentWindow)w).ActiveView != null))
                tc = ((IDocumentWindow)w).ActiveView.Control as IClipboardUser;
            else if (w is IToolWindow)
                tc = ((IToolWindow)w).HostedControl as IClipboardUser;

            bool ret = false;
            isTextControl |= tc is ITextEditor;

            if (tc != null && 
                (isTextControl || ((tc as Control).ContainsFocus)))
            {
                // The enabled state comes from the matching CanPaste, CanCopy or CanCut; any other
                // command name leaves the command visible but disabled.
                string name = command.Name;
                if (name == "Paste")
                    ret = tc.CanPaste;
                else if (name == "Copy")
                    ret = tc.CanCopy;
                else if (name == "Cut")
                    ret = tc.CanCut;

                command.Visible = true;
                command.Enabled = ret;
                status = CommandStatus.Ok;
                return;
            }
            status = CommandStatus.Invisible;
        }

        /// <summary>
        /// Finds the control the same way ClipboardCmd_Update does, but without the focus test,
        /// then calls Paste, Copy or Cut according to the command name. With no IClipboardUser the
        /// status becomes Invisible.
        /// </summary>
        private static void ClipboardCmd_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            IClipboardUser tc = null;
            IWindow w = ServiceManager.Windows.ActiveWindow;
            if ((w is IDocumentWindow) && (((IDocumentWindow)w).ActiveView != null))
                tc = ((IDocumentWindow)w).ActiveView.Control as IClipboardUser;
            else if (w is IToolWindow)
                tc = ((IToolWindow)w).HostedControl as IClipboardUser;

            string name = command.Name;
            status = CommandStatus.Ok;
            if (tc != null)
            {
                if (name == "Paste")
                    tc.Paste();
                else if (name == "Copy")
                    tc.Copy();
                else if (name == "Cut")
                    tc.Cut();
            }
            else
                status = CommandStatus.Invisible;
        }

        /// <summary>
        /// Enables Save for the active document when it is modified, or when it is new and the
        /// document service treats its moniker as a file. The caption is the save text plus
        /// FileUtils.GetShortPath(…, 40) of Name for new documents and of Moniker otherwise,
        /// falling back to Name and then to "Selected Items". status is set only when there is no
        /// document window; otherwise it keeps the value passed in.
        /// </summary>
        private static void Save_Update(ICommand command, ref CommandStatus status, object instance)
        {
            IDocumentWindow dw = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
            if (dw == null)
            {
                status = CommandStatus.Invisible;
                return;
            }

            IDocument document = dw.Document;
            bool enabled = false;
            bool visible = true;
            string name = "";
            if (document != null)
            {
                // && binds tighter than ||, so Modified alone enables the command, while IsNew
                // counts only together with IsFileDocument. Example: a new, unmodified document
                // whose moniker is not a file stays disabled.
                enabled = document != null && (document.Modified || document.IsNew && ServiceManager.Documents.IsFileDocument(document.Moniker));
                if (enabled)
                {
                    name = FileUtils.GetShortPath(document.IsNew ? document.Name : document.Moniker, 40);
                    if (document != null && (name == null || name.Length == 0))
                        name = FileUtils.GetShortPath(document.Name, 40);
                }
            }

            if (string.IsNullOrEmpty(name))
                name = "Selected Items";
            command.Text = ShellSR.SaveFileCmdText + " " + name;
            command.Enabled = enabled;
            command.Visible = visible;
        }

        private static void Save_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            status = CommandStatus.Invisible;
        }

        /// <summary>
        /// Moves the active view of the active document window forward for NextDocView and backward
        /// otherwise, skipping invisible views. The current index is found by reference comparison,
        /// and the second loop takes at most vc - 1 steps, wrapping at both ends. Example: with
        /// three views, index 2 active and NextDocView, the step gives 3, which wraps to 0; if view
        /// 0 is visible it becomes active.
        /// </summary>
        private static void SwitchDocView_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            IDocumentWindow dw = (ServiceManager.Windows.ActiveWindow as IDocumentWindow);
            if (dw == null)
            {
                status = CommandStatus.Invisible;
                return;
            }

            IDocumentViewCollection views = dw.Document.Views;
            int vc = views.Count;

            // Stays -1 when the active view is not in the collection. A forward step then starts
            // at 0, and a backward step gives -2, which wraps to vc - 2.
            int activeViewIndex = -1;
            for (int i = 0; i < vc; i++)
                if (dw.ActiveView == views[i])
                {
                    activeViewIndex = i;
                    break;
                }

            int step = command.Name == "NextDocView" ? 1 : -1;
            // With a single view this loop does not run, and that same view is assigned as active
            // again.
            for (int i = 1; i < vc; i++)
            {
                activeViewIndex += step;

                if (activeViewIndex >= vc)
                    activeViewIndex = 0;
                else if (activeViewIndex < 0)
                    activeViewIndex += vc;

                if (views[activeViewIndex].Visible)
                    break;
            }

            dw.ActiveView = views[activeViewIndex];
        }

        /// <summary>
        /// Returns true when the active document is shown in the active window, or when it is an
        /// IDependedDocument whose parent document is shown there. Returns false whenever the
        /// active document or the active window is null.
        /// </summary>
        private static bool IsUndoRedoSupported()
        {
            IDocument doc = ServiceManager.Documents.ActiveDocument;
            IWindow w = ServiceManager.Windows.ActiveWindow;
            if (doc == null || w == null)
                return false;

            if (doc.Window == w)
                return true;
            IDependedDocument dependedDoc = doc as IDependedDocument;
            if (dependedDoc == null)
                return false;
            return dependedDoc.ParentDocument != null && dependedDoc.ParentDocument.Window == w;
        }

        /// <summary>
        /// Returns null by default; subclasses override it to supply a caption.
        /// </summary>
        protected virtual string OpenFileDialogCaption { get { return null; } }

        #region ctor
        /// <summary>
        /// Holds each service's cached bytes, keyed by service Guid, from the time the cache file
        /// is read until the bytes are handed to the service. LoadServiceCache removes entries as
        /// it consumes them, and ClearServiceCache closes and drops whatever remains.
        /// </summary>
        System.Collections.Hashtable serviceCache = new System.Collections.Hashtable();

        public Shell(ShellInitParameters parameters)
            : base(parameters)
        {
        }
        #endregion

        /// <summary>
        /// Sets the config folder before base initialization so ConfigFolder is usable by
        /// everything that follows. OnServiceCreated is subscribed before base.InitializeCore so
        /// that services created from then on are seen, and CheckIntegrity runs last.
        /// </summary>
        public override void InitializeCore()
        {
            configFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                ((ShellInitParameters)InitParameters).ConfigFolderName);
            if (!Directory.Exists(configFolderPath))
                Directory.CreateDirectory(configFolderPath);

            Tracer.WriteStartLine();

            ServiceManager.ServiceCreated += new ServiceCreatedEventHandler(this.OnServiceCreated);

            base.InitializeCore();
            CheckIntegrity();
        }

        /// <summary>
        /// Register core services.
        /// </summary>
        protected override void RegisterCoreServices()
        {
            base.RegisterCoreServices();
            // Registers the shell itself as the IUIShell service after the base core services.
            // RecreateCore calls this again after removing all services.
            ServiceManager.AddService(typeof(IUIShell).GUID, this);
        }

        /// <summary>
        /// Override to check that the shell is installed properly
        /// </summary>
        protected virtual void CheckIntegrity()
        {
        }

        /// <summary>
        /// Rebuilds the service set from scratch. The module manager reference is taken before
        /// RemoveAllServices runs; then all modules are unloaded and the core services are
        /// registered again. CreateUICache calls this when its recreateCore argument is true.
        /// </summary>
        protected virtual void RecreateCore()
        {
            ModuleManager modules = (ModuleManager)ServiceManager.Modules;
            ServiceManager.RemoveAllServices();
            modules.UnloadAllModules();
            RegisterCoreServices();
        }

        /// <summary>
        /// Adds lazy creators for the message, popup and visual style services on top of the base
        /// ones. IPopupService resolves to whatever ICommandBarService instance the ServiceManager
        /// returns, not to a new object.
        /// </summary>
        protected override void RegisterObjectsWithGuid()
        {
            base.RegisterObjectsWithGuid();

            RegisterObjectWithGuid(typeof(IMessageService).GUID,
                new ObjectCreator(this.CreateMessageService));
            RegisterObjectWithGuid(typeof(IPopupService).GUID,
                new ObjectCreator(this.CreatePopupService));
            RegisterObjectWithGuid(typeof(IVisualStyleService).GUID,
                new ObjectCreator(this.CreateVisualStyleService));
        }

        private object CreateMessageService()
        { return new MessageService(); }

        private object CreatePopupService()
        { return ServiceManager.GetService(typeof(ICommandBarService)); }

        private object CreateVisualStyleService()
        { return new VisualStyleService(); }

        /// <summary>
        /// Leaves an empty cache file in ConfigFolder and opens it for writing. An existing file is
        /// deleted first, and a missing one is created and closed, so in both cases OpenWrite opens
        /// an empty file. The caller owns the returned stream and must close it.
        /// </summary>
        private FileStream CreateCacheFile()
        {
            string file = Path.Combine(ConfigFolder, CacheFileName);
            if (System.IO.File.Exists(file))
                System.IO.File.Delete(file);
            else
                System.IO.File.Create(file).Close();
            return System.IO.File.OpenWrite(file);
        }

        /// <summary>
        /// Returns a read stream, or null when the file does not exist; the caller closes the
        /// stream.
        /// </summary>
        private FileStream OpenChacheFile()
        {
            string file = Path.Combine(ConfigFolder, CacheFileName);
            if (System.IO.File.Exists(file))
                return System.IO.File.OpenRead(file);
            return null;
        }

        /// <summary>
        /// Tries the cache file first. If the file is missing, fails a check or throws, the
        /// in-memory table is cleared, loaded cacheable services discard their loaded data, the
        /// cache is rebuilt with core recreation, and loading is tried once more. A throw on that
        /// second try is logged and rethrown as a MessageException with AppStartupFailed; a plain
        /// false result only clears the table.
        /// </summary>
        protected void LoadUICache()
        {
            bool disposeCache = false;
            try { disposeCache = !InternalLoadUICache(); }
            catch (Exception ex)
            {
                Tracer.WriteException(ex);
                disposeCache = true;
            }
            finally
            {
                // Runs even after an exception, so blobs read before the failure are not applied
                // later through OnServiceCreated.
                if (disposeCache)
                    ClearServiceCache();
            }
            if (disposeCache)
            {
                // create new cache
                foreach (Guid serviceId in ServiceManager.ListServices())
                {
                    if (ServiceManager.IsServiceLoaded(serviceId))
                    {
                        object service = ServiceManager.GetService(serviceId);
                        if (service is ICacheable)
                            ((ICacheable)service).DiscardLoadedData();
                    }
                }
                // Passing true makes CreateUICache end with RecreateCore, so the second load below
                // runs against freshly registered core services.
                CreateUICache(true);
                System.GC.Collect();

                // load cache finally
                try { disposeCache = !InternalLoadUICache(); }
                catch (Exception ex)
                {
                    disposeCache = true;
                    Tracer.WriteException(ex);
                    throw new MessageException(ErrorsRes.AppStartupFailed, ex);
                }
                finally
                {
                    if (disposeCache)
                        ClearServiceCache();
                }
            }
        }

        /// <summary>
        /// Expects a file laid out as a header (magic, version), the application code, any number
        /// of ServiceCacheInfo records each followed by its payload, and then CacheFileEnd. Returns
        /// false on a missing file or any mismatch, leaving blobs already read in serviceCache for
        /// the caller to clear. Blobs go to loaded services only after the end marker checks out,
        /// and the finally block closes the stream in every case.
        /// </summary>
        private bool InternalLoadUICache()
        {
            FileStream stream = OpenChacheFile();
            if (stream == null)
                return false;

            try
            {
                ServiceCacheFileHeader header = (ServiceCacheFileHeader)StreamHelper.ReadStructure(stream, typeof(ServiceCacheFileHeader));
                if (header.Magic != CacheFileMagic) return false;
                if (header.Version != CacheFileVersion) return false;
                // Ties the cache to the value of GetApplicationCode, so a change in IDE type,
                // major.minor version, name, release or build type rejects the file.
                if (StreamHelper.ReadInt(stream) != GetApplicationCode()) return false;

                int infoSize = Marshal.SizeOf(typeof(ServiceCacheInfo));
                // Reads records while more than infoSize bytes remain; whatever is left when the
                // loop stops must be the end marker.
                while (stream.Position + infoSize < stream.Length)
                {
                    ServiceCacheInfo info = (ServiceCacheInfo)StreamHelper.ReadStructure(stream, typeof(ServiceCacheInfo));
                    // save uicache in memory, because service may be loaded in any order
                    serviceCache[info.ServiceId] = StreamHelper.ReadStream(stream);
                }
                // No bytes left means the end marker is absent, so the file is rejected.
                if (stream.Position >= stream.Length)
                    return false;
                if (StreamHelper.ReadInt(stream) != CacheFileEnd) return false;

                // Services created after this point get their blobs through OnServiceCreated
                // instead.
                foreach (Guid serviceId in ServiceManager.ListLoadedServices())
                    LoadServiceCache(serviceId, ServiceManager.GetService(serviceId));
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            return true;
        }

        /// <summary>
        /// Closes every MemoryStream still held in the table and then empties it, so no blob
        /// survives for a later LoadServiceCache.
        /// </summary>
        private void ClearServiceCache()
        {
            foreach (Guid serviceId in serviceCache.Keys)
            {
                MemoryStream stream = serviceCache[serviceId] as MemoryStream;
                if (stream != null)
                {
                    stream.Close();
                    stream.Dispose();
                }
            }
            serviceCache.Clear();
        }

        /// <summary>
        /// modules.SetupUI runs before anything is serialized. Then the method writes the header,
        /// the application code, one record per cacheable service whose SaveToCache succeeds, and
        /// the end marker. Each info record stores the payload's stream length. When recreateCore
        /// is true, RecreateCore runs in the finally block even if writing failed.
        /// </summary>
        protected void CreateUICache(bool recreateCore)
        {
            ModuleManager modules = (ModuleManager)ServiceManager.Modules;
            try
            {
                modules.SetupUI();

                FileStream stream = CreateCacheFile();

                ServiceCacheFileHeader header = new ServiceCacheFileHeader(CacheFileMagic, CacheFileVersion);
                StreamHelper.WriteStructure(stream, header);
                StreamHelper.WriteInt(stream, GetApplicationCode());

                foreach (Guid serviceId in ServiceManager.ListServices())
                {
                    // create empty cache stream
                    ICacheable service = ServiceManager.TryGetService(serviceId) as ICacheable;
                    if (service != null)
                    {
                        Stream serviceCacheStream = new MemoryStream();
                        try
                        {
                            service.SaveToCache(serviceCacheStream);
                        }
                        catch (Exception ex)
                        {
                            Tracer.WriteException(ex);
                            // continue skips both the info record and the payload, so the file has
                            // no entry for a service whose save threw.
                            continue;
                        }
                        ServiceCacheInfo info = new ServiceCacheInfo(serviceId, (int)serviceCacheStream.Length);
                        StreamHelper.WriteStructure(stream, info);
                        StreamHelper.WriteStream(stream, serviceCacheStream);
                        serviceCacheStream.Close();
                    }
                }

                StreamHelper.WriteInt(stream, CacheFileEnd);

                stream.Close();
            }
            finally
            {
                if (recreateCore)
                    RecreateCore();
            }
        }

        /// <summary>
        /// Gives a service its blob at most once. Whether LoadFromCache succeeds or throws, the
        /// stream is closed and the entry is removed. Exceptions go to
        /// ServiceManager.HandleException rather than to the caller, and a service with no entry,
        /// or one that is not ICacheable, is left untouched.
        /// </summary>
        private void LoadServiceCache(Guid serviceId, object service)
        {
            if (service is ICacheable)
            {
                Stream serviceCacheStream = serviceCache[serviceId] as MemoryStream;
                if (serviceCacheStream != null)
                    try
                    {
                        ((ICacheable)service).LoadFromCache(serviceCacheStream);
                    }
                    catch (Exception ex) { ServiceManager.HandleException(this, ex); }
                    finally
                    {
                        serviceCacheStream.Close();
                        serviceCacheStream.Dispose();
                        serviceCache.Remove(serviceId);
                    }
            }
        }

        /// <summary>
        /// Mixes hashes of the IDE type, the IDE version, the application name, the product release
        /// string (empty when absent) and the build type. Multiplication binds tighter than ^, so
        /// the result is (hc*hc0) ^ (hc1*hc2) ^ hc3 ^ constant. Example: with hashes 2, 3, 4, 5 and
        /// 1 this gives 6 ^ 20 ^ 1 = 19 before the constant is applied.
        /// </summary>
        protected virtual int GetApplicationCode()
        {
            int hc = IdeType.ToString().GetHashCode();
            // Only Major and Minor enter the hash, so IDE versions that differ only in later parts
            // share an application code.
            int hc0 = new Version(IdeVersion.Major, IdeVersion.Minor).GetHashCode();
            int hc1 = ApplicationName.GetHashCode();
            int hc2 = (ProductInfo.GetString(ProductInfoString.ProductRelease) ?? string.Empty).GetHashCode();
            int hc3 = ProductInfo.BuildType.ToString().GetHashCode();
            return hc * hc0 ^ hc1 * hc2 ^ hc3 ^ 0x13c7df02;
        }

        /// <summary>
        /// Returns null before InitializeCore has run.
        /// </summary>
        public override string ConfigFolder
        {
            get { return configFolderPath; }
        }

        public void Unload()
        {
        }

        /// <summary>
        /// Performs the startup setup of the shell.
        /// Override to add initial commands before module are loaded
        /// </summary>
        public override void SetupUI()
        {
            // Runs base setup first. The GetService calls then make the option, window, output and
            // document services available, and their results are discarded. The Standard command
            // group is registered before SetupGenericUI adds commands to it.
            base.SetupUI();

            ServiceManager.GetService(typeof(IOptionService));
            ServiceManager.GetService(typeof(IWindowService));
            ServiceManager.GetService(typeof(IOutputService));
            ServiceManager.GetService(typeof(IDocumentService));
            ServiceManager.Commands.RegisterCommandGroup("Standard", typeof(ShellBase).GUID);
            SetupGenericUI();
        }

        /// <summary>
        /// Registers command handlers.
        /// </summary>
        protected virtual void RegisterCommandHandlers()
        {
            RegisterGenericCommandHandlers();
        }

        /// <summary>
        /// Called for services the ServiceManager creates after the subscription in InitializeCore.
        /// It first hands over any cached blob; then, for the image repository, when a BarManager
        /// global exists, it gives the bar manager the repository's image list.
        /// </summary>
        protected virtual void OnServiceCreated(Guid serviceId, object service)
        {
            LoadServiceCache(serviceId, service);
            if (serviceId == typeof(IImageRepository).GUID && ServiceManager.Globals.GetVariableExists("BarManager"))
                SetupImagesForBarManager(service);
        }

        /// <summary>
        /// Copies the repository's ImageList onto the DevExpress BarManager stored in the Globals
        /// table under BarManager.
        /// </summary>
        private void SetupImagesForBarManager(object service)
        {
            (ServiceManager.Globals["BarManager"] as DevExpress.XtraBars.BarManager).Images = ((IImageRepository)service).ImageList;
        }
    }
}
