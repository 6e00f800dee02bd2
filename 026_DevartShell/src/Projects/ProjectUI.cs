/*
 * Registers the project-related shell commands, places them as controls on toolbars and menus,
 * ties the project toolbar and menu to UI contexts, and attaches handlers to two of the commands.
 * Every command is created under the category "Project" and then found again by its name string:
 * in AddBarControl calls that name a parent bar and pass a number, and in RegisterCommandHandlers.
 * Command names, bar names and category must therefore match exactly across these calls. The
 * recent-project slots, their submenu and the File menu open/close entries are added only when the
 * shell reports a standalone IDE type.
 */
using System;
using System.Globalization;

namespace Devart.Shell.Projects
{
    /// <summary>
    /// Holds only static members. SetupUI builds the command and bar layout, and
    /// RegisterCommandHandlers attaches behaviour to commands that SetupUI creates.
    /// </summary>
    internal sealed class ProjectUI
    {
        /// <summary>
        /// Renaming a command here also means renaming it in every AddBarControl and
        /// RegisterCommandHandlers call that refers to it, because those calls look it up by name.
        /// </summary>
        internal static void SetupUI()
        {
            ICommandService commands = ServiceManager.Commands;

            // These File commands are placed on the File menu only in the standalone branch at the
            // end of this method.
            commands.AddCommand("OpenProject", "Project", "File", ProjectsSR.FileProjectOpenCmdText, ProjectsSR.FileProjectOpenCmdTooltip, ImageConsts.OpenProject, CommandBehaviour.ExecuteOnly);
            // Entries without an icon pass -1 where the other entries pass an ImageConsts value.
            commands.AddCommand("CloseProject", "Project", "File", ProjectsSR.FileCloseProjectCmdText, ProjectsSR.FileCloseProjectCmdTooltip, -1, CommandBehaviour.Disable);

            commands.AddCommand("ShowProjectManager", "Project", "View", ProjectsSR.ViewProjectManagerCmdText, 
                ProjectsSR.ViewProjectManagerCmdToolTip, ImageConsts.ProjectManager, CommandBehaviour.ExecuteOnly);
            commands.AddCommand("ShowObjectView", "Project", "View", ProjectsSR.ViewObjectViewCmdText, 
                ProjectsSR.ViewObjectViewCmdToolTip, ImageConsts.ObjectViewWindow, CommandBehaviour.ExecuteOnly);

            // The configuration command is placed later with AddBarComboBox rather than as a
            // button.
            commands.AddCommand("ProjectCfgCombo", "Project", "Project", ProjectsSR.ProjectConfigurationCmdText, ProjectsSR.ProjectConfigurationCmdToolTip, -1, CommandBehaviour.Disable);
            // The build and deploy captions and tooltips are format strings. Any {0} placeholder
            // in them is filled with an empty string, so the registered text names no particular
            // project.
            commands.AddCommand("BuildProject", "Project", "Project", string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectBuildCmdText, string.Empty), string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectBuildCmdTooltip, string.Empty), ImageConsts.BuildProject, CommandBehaviour.JustExecute);
            commands.AddCommand("CancelBuild", "Project", "Project", ProjectsSR.ProjectCancelBuildCmdText, ProjectsSR.ProjectCancelBuildCmdTooltip, ImageConsts.CancelBuild, CommandBehaviour.CheckedFixed);
            commands.AddCommand("Deploy", "Project", "Project", string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectDeployCmdText, string.Empty), string.Format(CultureInfo.CurrentCulture, ProjectsSR.ProjectDeployCmdTooltip, string.Empty), ImageConsts.DeployProject, CommandBehaviour.JustExecute);
            commands.AddCommand("CancelDeploy", "Project", "Project", ProjectsSR.ProjectCancelDeployCmdText, ProjectsSR.ProjectCancelDeployCmdTooltip, ImageConsts.CancelDeploy, CommandBehaviour.CheckedFixed);
            commands.AddCommand("BuildOrder", "Project", "Project", ProjectsSR.ProjectBuildOrderCmdText, ProjectsSR.ProjectBuildOrderCmdTooltip, -1, CommandBehaviour.ExecuteOnly);
            commands.AddCommand("ConfigurationManager", "Project", "Project", ProjectsSR.ProjectCfgManagerCmdText, ProjectsSR.ProjectCfgManagerCmdTooltip, -1, CommandBehaviour.ExecuteOnly);

            commands.AddCommand("ProjectItemOpen", "Project", "Project", StringsRes.OpenCmdText, StringsRes.OpenCmdTooltip, -1, CommandBehaviour.ExecuteOnly);
            commands.AddCommand("AddNewFile", "Project", "Project", ProjectsSR.ProjectAddNewFileCmdText, ProjectsSR.ProjectAddNewFileCmdTooltip, ImageConsts.NewFile, CommandBehaviour.JustExecute);
            commands.AddCommand("AddExFile", "Project", "Project", ProjectsSR.ProjectAddExFileCmdText, ProjectsSR.ProjectAddExFileCmdTooltip, ImageConsts.Open, CommandBehaviour.Disable);
            commands.AddCommand("AddFolder", "Project", "Project", ProjectsSR.AddFolderCmdText, ProjectsSR.AddFolderCmdTooltip, ImageConsts.NewFolder, CommandBehaviour.Disable);
            commands.AddCommand("Exclude", "Project", "Project", ProjectsSR.ProjectExcludeCmdText, ProjectsSR.ProjectExcludeCmdTooltip, -1, CommandBehaviour.Disable);
            // The properties command is registered with empty text and tooltip.
            commands.AddCommand("ProjectProperties", "Project", "Project", "", "", ImageConsts.Properties, CommandBehaviour.CheckedFixed);

            commands.AddCommand("SortAlphabetically", "Project", "Project", ProjectsSR.SortAlphabeticallyCmdText, ProjectsSR.SortAlphabeticallyCmdToolTip, -1, CommandBehaviour.ExecuteOnly);
            commands.AddCommand("SortByObjectType", "Project", "Project", ProjectsSR.SortByObjectTypeCmdText, ProjectsSR.SortByObjectTypeCmdToolTip, -1, CommandBehaviour.ExecuteOnly);
            commands.AddCommand("GroupByObjectType", "Project", "Project", ProjectsSR.GroupByObjectTypeCmdText, ProjectsSR.GroupByObjectTypeCmdToolTip, -1, CommandBehaviour.ExecuteOnly);
            // The tooltip reuses the caption resource.
            commands.AddCommand("ViewFileInProjectExplorer", "Project", "Project", ProjectsSR.ViewInSolutionExplorerCmdText, ProjectsSR.ViewInSolutionExplorerCmdText, -1, CommandBehaviour.ExecuteOnly);
            
            // The loop creates six commands, MoveToProjectItem0 to MoveToProjectItem5, with empty
            // text. It places item i at number i in the MenuMoveToProject bar, so each command
            // name and its number stay paired; changing the bound changes how many slots exist.
            commands.AddCommand("MenuMoveToProject", "Project", string.Empty, ProjectsSR.MoveToProject, string.Empty, -1, CommandBehaviour.CheckedFixed);
            for (int i = 0; i < 6; i ++)
            {
                commands.AddCommand("MoveToProjectItem" + i.ToString(), 
                    "Project", string.Empty, string.Empty, string.Empty, -1, CommandBehaviour.CheckedFixed);
                ServiceManager.CommandBars.AddBarControl(CommandBarControlType.Button,
                    "MoveToProjectItem" + i.ToString(), "Project", "MenuMoveToProject", i, null);
            }

            // The project toolbar and project menu are tied to the "ProjectExists" context.
            // "NoProject" is registered but no bar here is tied to it.
            IUIContextsService uiContexts = ServiceManager.UIContexts;
            uiContexts.RegisterUIContext("ProjectExists", UIContexts.ProjectExistsID);
            uiContexts.RegisterUIContext("NoProject", UIContexts.NoProjectID);
            uiContexts.SetCommandBarAutoVisibility("ToolbarProject", "ProjectExists");
            uiContexts.SetCommandBarAutoVisibility("MenuProject", "ProjectExists");

            ICommandBarService cbs = ServiceManager.CommandBars;

            // The toolbar has no parent bar. MenuProject hangs under CRMainMenu. MenuMoveToProject
            // hangs under CRFileMenu and is linked to the MenuMoveToProject command of the same
            // name.
            cbs.AddCommandBar(CommandBarType.Toolbar, "ToolbarProject", ProjectsSR.Project, null, 20, false, null, null, Guid.Empty);
            cbs.AddCommandBar(CommandBarType.Menu, "MenuProject", ProjectsSR.ProjectBarDisplayName, "CRMainMenu", 550, false, null, null, Guid.Empty);
            cbs.AddCommandBar(CommandBarType.Menu, "MenuMoveToProject", ProjectsSR.MoveToProject, "CRFileMenu", 2810, false, "MenuMoveToProject", "Project", Guid.Empty);

            cbs.AddBarComboBox(CommandBarControlType.ComboListBox, "ProjectCfgCombo", "Project", "ToolbarProject", 520, 100, true);
            // BuildProject and Deploy are placed twice, on the toolbar here and in MenuProject
            // below, so both controls use one command object.
            cbs.AddBarControl(CommandBarControlType.Button, "BuildProject", "Project", "ToolbarProject", 610, null);
            cbs.AddBarControl(CommandBarControlType.Button, "Deploy", "Project", "ToolbarProject", 620, null);
            
            // These two commands appear in CRViewMenu, and their behaviour comes from
            // RegisterCommandHandlers.
            cbs.AddBarControl(CommandBarControlType.Button, "ShowProjectManager", "Project", "CRViewMenu", 1020, null);
            cbs.AddBarControl(CommandBarControlType.Button, "ShowObjectView", "Project", "CRViewMenu", 1520, null);

            // The rest of MenuProject's items. Each carries its own number within that bar.
            cbs.AddBarControl(CommandBarControlType.Button, "BuildProject", "Project", "MenuProject", 510, null);
            cbs.AddBarControl(CommandBarControlType.Button, "Deploy", "Project", "MenuProject", 520, null);
            cbs.AddBarControl(CommandBarControlType.Button, "BuildOrder", "Project", "MenuProject", 550, null);
            cbs.AddBarControl(CommandBarControlType.Button, "ConfigurationManager", "Project", "MenuProject", 560, null);
            cbs.AddBarControl(CommandBarControlType.Button, "AddNewFile", "Project", "MenuProject", 1520, null);
            cbs.AddBarControl(CommandBarControlType.Button, "AddExFile", "Project", "MenuProject", 1530, null);
            cbs.AddBarControl(CommandBarControlType.Button, "AddFolder", "Project", "MenuProject", 1540, null);
            cbs.AddBarControl(CommandBarControlType.Button, "Exclude", "Project", "MenuProject", 2010, null);
            cbs.AddBarControl(CommandBarControlType.Button, "CancelBuild", "Project", "MenuProject", 3010, null);
            cbs.AddBarControl(CommandBarControlType.Button, "CancelDeploy", "Project", "MenuProject", 3020, null);
            cbs.AddBarControl(CommandBarControlType.Button, "ProjectProperties", "Project", "MenuProject", 4010, null);

            if (ServiceManager.Shell.IdeType == IdeType.StandAlone)
            {
                // Each of the 30 RecentProject commands is placed with the same number i in two
                // bars, MenuFileRecentProjects and PopupRecentFiles, so slot i matches across both
                // lists.
                const int MaxRecentProjectsCount = 30;
                for (int i = 0; i < MaxRecentProjectsCount; i ++)
                {
                    commands.AddCommand("RecentProject" + i.ToString(), "Project", "", "", "", -1, CommandBehaviour.CheckedFixed);
                    ServiceManager.CommandBars.AddBarControl(CommandBarControlType.Button, "RecentProject" + i.ToString(), "Project", "MenuFileRecentProjects", i, null);
                    ServiceManager.CommandBars.AddBarControl(CommandBarControlType.Button, "RecentProject" + i.ToString(), "Project", "PopupRecentFiles", i, null);
                }
                // RecentProjectsMenu is the command linked to the MenuFileRecentProjects bar
                // created next.
                commands.AddCommand("RecentProjectsMenu", "Project", "", "", "", -1, CommandBehaviour.ExecuteOnly);

                cbs.AddCommandBar(CommandBarType.Menu, "MenuFileRecentProjects", ProjectsSR.FileRecentProjectsBarDisplayName, "CRFileMenu", 2520, true, 
                    "RecentProjectsMenu", "Project", Guid.Empty);

                cbs.AddBarControl(CommandBarControlType.Button, "OpenProject", "Project", "CRFileMenu", 1010, null);
                cbs.AddBarControl(CommandBarControlType.Button, "CloseProject", "Project", "CRFileMenu", 1020, null);
            }
        }

        /// <summary>
        /// Only the two view commands get delegates here. Each delegate receives the command, a
        /// by-reference status and an instance object, and both handlers below ignore all three.
        /// </summary>
        internal static void RegisterCommandHandlers(ICommandTarget commandTarget)
        {
            commandTarget.RegisterCommandHandlers("ShowProjectManager", "Project", new CommandHandler(ViewProjectExplorer_Invoke), null);
            commandTarget.RegisterCommandHandlers("ShowObjectView", "Project", new CommandHandler(ViewObjectView_Invoke), null);
        }

        /// <summary>
        /// Looks up the Project Manager tool window by its ToolWindows key and activates it.
        /// </summary>
        private static void ViewProjectExplorer_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            ServiceManager.Windows.FindToolWindow(ToolWindows.ProjectManager).Activate();
        }

        /// <summary>
        /// Same pattern as the Project Manager handler, for the Object View tool window.
        /// </summary>
        private static void ViewObjectView_Invoke(ICommand command, ref CommandStatus status, object instance)
        {
            ServiceManager.Windows.FindToolWindow(ToolWindows.ObjectView).Activate();
        }
    }
}
