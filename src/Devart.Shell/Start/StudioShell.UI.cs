using System;

namespace Devart.Shell.Studio
{
    /// The Studio's own UI: its window commands, the main menu with its menus, the toolbars and the
    /// window popups (declared once, when the UI cache is built), its tool windows and keyboard
    /// schemes (registered as an installer would) and the handlers of its View and Tools commands.
    public partial class StudioShell
    {
        private const string Group = "Standard";

        /// The shell's tool windows, registered under HKLM\RegistryRoot\Tool Windows: id, caption.
        private static readonly object[] ToolWindowList =
        {
            ToolWindows.Output, "Output",
            ToolWindows.ErrorList, "Error List",
            ToolWindows.PropertyBrowser, "Properties",
            ToolWindows.Outline, "Document Outline",
            ToolWindows.FindReplace, "Find and Replace",
            ToolWindows.FindResults, "Find Results",
        };

        /// The View commands that show a tool window: command, window id.
        private static readonly object[] ShowWindowCommands =
        {
            "ShowOutput", ToolWindows.Output,
            "ShowErrorList", ToolWindows.ErrorList,
            "ShowProperties", ToolWindows.PropertyBrowser,
            "ShowDocOutline", ToolWindows.Outline,
            "ShowFindResults", ToolWindows.FindResults,
        };

        /// Registers the tool windows and the keyboard schemes (embedded Resources/Shortcuts/*.xml).
        private void RegisterStudioUI()
        {
            string shellId = typeof(ShellBase).GUID.ToString("B");
            for (int i = 0; i < ToolWindowList.Length; i += 2)
                RegisterValues(Constants.RegKeyToolWindows + ((Guid)ToolWindowList[i]).ToString("B"), null, shellId, "Name", ToolWindowList[i + 1]);
            string[] schemes = { "Default", "Classic" };
            for (int i = 0; i < schemes.Length; i++)
                RegisterValues(@"Shortcuts\Schemes\" + schemes[i], "Name", schemes[i], "DisplayOrder", i,
                    "SchemeResourceAssembly", typeof(StudioShell).Assembly.GetName().Name,
                    "SchemeResourceName", "Devart.Shell.Shortcuts." + schemes[i] + ".xml");
        }

        private void RegisterStudioCommandHandlers()
        {
            RegisterCommandHandlers("ResetToolbars", Group, delegate(ICommand command, ref CommandStatus status, object instance)
            {
                ((StudioCommandBarService)ServiceManager.CommandBars).ResetToolbarsLayout();
            }, null);
            RegisterCommandHandlers("CustomizeUI", Group, delegate(ICommand command, ref CommandStatus status, object instance)
            {
                ((DevExpress.XtraBars.BarManager)mainForm.BarManager).Customize();
            }, null);
            for (int i = 0; i < ShowWindowCommands.Length; i += 2)
            {
                Guid windowId = (Guid)ShowWindowCommands[i + 1];
                RegisterCommandHandlers((string)ShowWindowCommands[i], Group, delegate(ICommand command, ref CommandStatus status, object instance)
                {
                    IToolWindow window = ServiceManager.Windows.FindToolWindow(windowId);
                    if (window != null)
                        window.Activate();
                }, null);
            }
        }

        /// With no saved layout: the toolbars in their default places, the property browser and the
        /// output window docked.
        private static void LoadDefaultLayout()
        {
            ((StudioCommandBarService)ServiceManager.CommandBars).ResetToolbarsLayout();
            foreach (Guid id in new Guid[] { ToolWindows.PropertyBrowser, ToolWindows.Output })
            {
                IToolWindow window = ServiceManager.Windows.FindToolWindow(id);
                if (window != null)
                    window.ShowNoActivate();
            }
        }

        public override void SetupUI()
        {
            base.SetupUI();
            ICommandService cmds = ServiceManager.Commands;
            ICommandBarService bars = ServiceManager.CommandBars;

            cmds.AddCommand("HideWindow", Group, "Window", ShellSR.AppWindowService_Hide, null, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("Dockable", Group, "Window", ShellSR.AppWindowService_Dockable, null, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("Tabbed", Group, "Window", ShellSR.AppWindowService_Tabbed, null, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("AutoHide", Group, "Window", ShellSR.AppWindowService_AutoHide, null, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("AutoHideAll", Group, "Window", "Auto Hide All", null, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("NewHorizontalGroup", Group, "Window", "New Horizontal Tab Group", null, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("NewVerticalGroup", Group, "Window", "New Vertical Tab Group", null, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("NextGroup", Group, "Window", "Move to Next Tab Group", null, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("PreviousGroup", Group, "Window", "Move to Previous Tab Group", null, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("Prominent", Group, "Window", "Prominent", null, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("Rebalance", Group, "Window", "Rebalance", null, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("CloseAllButThis", Group, "Window", "Close All But This", null, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("CloseAllWindows", Group, "Window", "Close All Documents", null, -1, CommandBehaviour.Updatable);
            cmds.AddCommand("Windows", Group, "Window", "&Windows...", null, -1, CommandBehaviour.Updatable);
            // The lists of the Undo and Redo drop-downs (the popup list bars "PopupUndoList" and
            // "PopupRedoList" that a module declares and attaches to its Undo and Redo buttons).
            cmds.AddCommand("UndoListPopup", Group, "Edit", "Undo List", null, -1, CommandBehaviour.Updatable | CommandBehaviour.IsList);
            cmds.AddCommand("RedoListPopup", Group, "Edit", "Redo List", null, -1, CommandBehaviour.Updatable | CommandBehaviour.IsList);

            // The menus share one group of positions (500-599): the menus of the modules go between
            // them (a Model menu at 525, a Project menu at 550) without group separators. New, the
            // Start Page, Properties Window and Find Results are placed by the designer's module.
            bars.AddCommandBar(CommandBarType.MenuBar, "CRMainMenu", "Main Menu", null, 0, true, null, null, Guid.Empty);
            AddMenu(bars, "CRFileMenu", "&File", "CRMainMenu", 500,
                "Open", 1020, "Close", 1030, "Save", 2010, "SaveAs", 2020, "SaveAll", 2030, "Print", 3010, "Exit", 9010);
            AddMenu(bars, "CREditMenu", "&Edit", "CRMainMenu", 510,
                "Undo", 1010, "Redo", 1020, "Cut", 2010, "Copy", 2020, "Paste", 2030, "Delete", 2040);
            AddMenu(bars, "CRFindReplaceMenu", "F&ind and Replace", "CREditMenu", 3010,
                "Find", 1010, "Replace", 1020, "FindInFiles", 1030, "ReplaceInFiles", 1040,
                "FindNext", 2010, "FindPrevious", 2020, "IncSearch", 3010, "IncSearchReverse", 3020);
            AddMenu(bars, "CRViewMenu", "&View", "CRMainMenu", 520,
                "ShowOutput", 2020, "ShowErrorList", 2030, "ShowDocOutline", 2040);
            AddMenu(bars, "CRToolsMenu", "&Tools", "CRMainMenu", 570,
                "Options", 9010, "SettingsWizard", 8010, "CustomizeUI", 8020, "ResetToolbars", 8030);
            AddMenu(bars, "CRWindowMenu", "&Window", "CRMainMenu", 580,
                "HideWindow", 1010, "Dockable", 1020, "Tabbed", 1030, "AutoHide", 1040, "AutoHideAll", 1050,
                "NewHorizontalGroup", 2010, "NewVerticalGroup", 2020, "NextGroup", 2030, "PreviousGroup", 2040,
                "CloseAllWindows", 3010, "Windows", 9010);
            AddMenu(bars, "CRHelpMenu", "&Help", "CRMainMenu", 590,
                "F1Help", 110, "Feedback", 5010, "SuggestFeature", 5020, "CheckUpdates", 8010, "About", 9010);

            bars.AddCommandBar(CommandBarType.ToolBar, "ToolbarStandard", "Standard", null, 0, true, null, null, Guid.Empty);
            AddControls(bars, "ToolbarStandard",
                "Cut", 110, "Copy", 120, "Paste", 130, "Undo", 210, "Redo", 220, "Find", 310, "ShowProperties", 410, "ShowOutput", 420);
            bars.AddCommandBar(CommandBarType.ToolBar, "Web", "Web", null, 100, false, null, null, Guid.Empty);

            bars.AddCommandBar(CommandBarType.PopupMenu, "PopupDocumentWindow", null, null, -1, false, null, null, Guid.Empty);
            AddControls(bars, "PopupDocumentWindow", "Save", 1010, "Close", 1020, "CloseAllButThis", 1030,
                "NewHorizontalGroup", 2010, "NewVerticalGroup", 2020, "NextGroup", 2030, "PreviousGroup", 2040);
            bars.AddCommandBar(CommandBarType.PopupMenu, "PopupToolWindow", null, null, -1, false, null, null, Guid.Empty);
            AddControls(bars, "PopupToolWindow", "Dockable", 1010, "Tabbed", 1020, "AutoHide", 1030, "HideWindow", 1040);
        }

        private static void AddMenu(ICommandBarService bars, string name, string caption, string parent, int position, params object[] controls)
        {
            bars.AddCommandBar(CommandBarType.MenuBar, name, caption, parent, position, true, null, null, Guid.Empty);
            AddControls(bars, name, controls);
        }

        /// Commands (name, position...) of the Standard group that exist are put on the bar.
        private static void AddControls(ICommandBarService bars, string bar, params object[] controls)
        {
            for (int i = 0; i < controls.Length; i += 2)
                if (ServiceManager.Commands.FindCommand((string)controls[i], Group) != null)
                    bars.AddBarControl(CommandBarControlType.Button, (string)controls[i], Group, bar, (int)controls[i + 1]);
        }
    }
}
