namespace Devart.Shell
{
  /// <summary>
  /// Category names used to group commands in the UI.
  /// </summary>
  internal static class CommandCategories
  {
    public const string Project = "Project"; // Project category
    public const string File = "File"; // File category
    public const string Edit = "Edit"; // Edit categorty
    public const string View = "View"; // View category
    public const string Tools = "Tools"; // Tools category
    public const string Window = "Window"; // Window category
    public const string Help = "Help"; // Help category
  }

  /// <summary>
  /// Toolbar group names used when building command bars.
  /// </summary>
  internal static class CommandGroups
  {
    public const string Project = "Project";
    public const string Standard = "Standard";
    public const string TextEditor = "TextEditor";
  }

  /// <summary>
  /// String names of shell commands; menus and toolbars look commands up by these names, so
  /// renaming a value breaks existing bindings.
  /// </summary>
  internal static class Commands
  {
    public const string ProjectUnload = "ProjectUnload"; // Unload Project
    public const string ProjectReload = "ProjectReload"; // Reload Project
    public const string ProjectSetAsStartup = "ProjectSetAsStartup"; // Set as StartUp
    public const string ShowProjectManager = "ShowProjectManager"; // Show Project Manager
    public const string ShowObjectView = "ShowObjectView"; // Show Object View
    public const string OpenProject = "OpenProject"; // Open Project
    public const string CloseProject = "CloseProject"; // Close Project
    public const string MenuMoveToProject = "MenuMoveToProject"; // Move to project submenu
    public const string MoveToProjectItem = "MoveToProjectItem";
    public const string ProjectItemOpen = "ProjectItemOpen"; // item to open document in project menu
    /// <summary>
    /// Same value as AddFolder below, so both constants name one command.
    /// </summary>
    public const string ProjectAddFolder = "AddFolder"; // "Add folder" command
    public const string ProjectAddNewFile = "AddNewFile"; // "Add New File from templates" command
    public const string ProjectAddExFile = "AddExFile"; // "Add Existing File" command
    public const string ProjectExclude = "Exclude"; // "Exclude from Project" command
    public const string ProjectCfgCombo = "ProjectCfgCombo"; // "Solution Configuration" combobox
    public const string ProjectCfgManager = "ConfigurationManager"; // "Configuration Manager" command
    public const string ProjectBuildOrder = "BuildOrder"; // "Project Dependencies" command
    /// <summary>
    /// The value is BuildProject, which also matches the image constant name.
    /// </summary>
    public const string ProjectBuild = "BuildProject"; // "Build Solution" command
    public const string ProjectCancelBuild = "CancelBuild"; // "Cancel Build" command
    public const string ProjectDeploy = "Deploy"; // "Deploy Solution" command
    public const string ProjectCancelDeploy = "CancelDeploy"; // "Cancel Deploy" command
    public const string ProjectProperties = "ProjectProperties"; // Active project properties
    public const string RecentProjectsMenu = "RecentProjectsMenu"; // most recently used project list
    public const string RecentProject = "RecentProject"; // project item of the most recently used project list - used for dynamically added project items
    public const string SortAlphabetically = "SortAlphabetically";
    public const string SortByObjectType = "SortByObjectType";
    public const string GroupByObjectType = "GroupByObjectType";
    public const string ViewFileInProjectExplorer = "ViewFileInProjectExplorer";

    public const string NewFile = "NewFile"; // Wizard for new file
    public const string Open = "Open"; // Open File
    public const string Close = "Close"; // Close File
    public const string Save = "Save"; // Save File
    public const string SaveAs = "SaveAs"; // SaveAs File
    public const string SaveAll = "SaveAll"; // Save All
    public const string PageSetup = "PageSetup"; // File Page Setup
    public const string Print = "Print"; // Print File
    public const string Exit = "Exit"; // Exit

    public const string Cut = "Cut"; // Cut Selected Text
    public const string Copy = "Copy"; // Copy Selected Text
    public const string Paste = "Paste"; // Clipboard Contents Paste
    public const string Delete = "Delete"; // Delete
    public const string Undo = "Undo"; // Undo Last Action
    public const string Redo = "Redo"; // Redo Last Action
    public const string UndoListPopup = "UndoListPopup"; // Undo list popup
    public const string RedoListPopup = "RedoListPopup"; // Redo list popup
    public const string SelectAll = "SelectAll"; // Select All Text
    public const string ClearAll = "ClearAll"; // Clear All Text
    public const string GoToError = "GoToError"; // Goto Errors in Output Window (when available)
    public const string Find = "Find"; // Find Window
    public const string FindNext = "FindNext"; // Find Next Text
    public const string FindNextSelected = "FindNextSelected"; // Find Next with Selected Text
    public const string IncSearch = "IncSearch"; // Incremental Search
    /// <summary>
    /// Value differs from the member name: IncSearchReverse.
    /// </summary>
    public const string ReverseIncSearch = "IncSearchReverse"; // Incremental Reverse Search
    public const string IncSearchFromBegin = "IncSearchFromBegin"; // Incremental From Begin Search
    public const string FindPrevious = "FindPrevious"; // Find Previous Text
    public const string FindPreviousSelected = "FindPreviousSelected"; // Find Previous With Selected Text
    public const string Replace = "Replace"; // Find and Replace
    public const string FindInFiles = "FindInFiles"; // Find In Files
    public const string ReplaceInFiles = "ReplaceInFiles"; // Replace In Files

    public const string ShowStartPage = "ShowStartPage"; // Show StartPage
    public const string ShowOutput = "ShowOutput"; // Show Output Window
    public const string ShowErrorList = "ShowErrorList"; // Show Error List Window
    public const string ShowProperties = "ShowProperties"; // Show Property Window
    public const string ShowFindResults = "ShowFindResults"; // Show Find/Replace Results Window
    public const string ShowDocOutline = "ShowDocOutline"; // Show Document outline window
    public const string SyncDocOutline = "SyncDocOutline"; // Sync Document outline window

    public const string CopyFullPath = "CopyFullPath"; // Copy Full Path
    public const string OpenContaningFolder = "OpenContaningFolder"; // Open folder in explorer

    public const string CustomizeUI = "CustomizeUI"; // Customize Plugin UI
    public const string ResetToolbars = "ResetToolbars"; // Reset all toolbars
    /// <summary>
    /// Stored name is Options, not ToolsOptions.
    /// </summary>
    public const string ToolsOptions = "Options"; // Display the Integrator options dialog
    public const string SettingsWizard = "SettingsWizard"; // Settings Wezard
    public const string SkinMenu = "SkinMenu"; // Skin Menu
    public const string SkinSilver = "SkinSilver"; // SkinSilver
    public const string SkinBlue = "SkinBlue"; // SkinBlue
    public const string SkinBlack = "SkinBlack"; // SkinBlack
    public const string SkinWindowsSeven = "SkinWindowsSeven"; // SkinWindowsSeven
    public const string SkinOldStyle = "SkinOldStyle"; // SkinOldStyle
    public const string AddFolder = "AddFolder"; // Add SubFolder to selected project
    public const string Rename = "Rename"; // Rename Command
    public const string Refresh = "Refresh"; // Refresh Command
    public const string StopRefresh = "StopRefresh"; // Stop Refresh Command
	
    public const string F1Help = "F1Help"; // show custom context help
    public const string Feedback = "Feedback";// Send product feedback
    // Suggest a Feature
    public const string SuggestFeature = "SuggestFeature";
    public const string About = "About"; // Display the Integrator IDE about box
    public const string CheckUpdates = "CheckUpdates"; // Check software updates
    public const string HierarchyNavigationBackward = "HierarchyNavigationBackward"; // Hierarchy navigation backward
    public const string HierarchyNavigationForward = "HierarchyNavigationForward"; // Hierarhy navigation forward
    public const string RecentFilesMenu = "RecentFilesMenu"; // Most recently used files list
    public const string RecentFile = "RecentFile"; // Item of the most recently used files list- used for dynamically added items
    public const string RecentWindow = "RecentWindow"; // Item of the Window menu that gives the access to the opened windows - used for dynamically added items
    public const string NextDocument = "NextDocument"; // Activate next document window
    public const string NextDocView = "NextDocView";
    public const string PrevDocument = "PrevDocument"; // Activate previous document window
    public const string PrevDocView = "PrevDocView";
    public const string HideWindow = "HideWindow"; // Hide current tool window
    /// <summary>
    /// Window mode names drop the Window prefix of the constants.
    /// </summary>
    public const string WindowDockable = "Dockable"; // Dockable View Mode
    public const string WindowTabbed = "Tabbed"; // Tabbed View Mode
    public const string WindowAutoHide = "AutoHide"; // AutoHide View Mode
    public const string WindowAutoHideAll = "AutoHideAll";
    public const string WindowProminent = "Prominent";
    public const string WindowRebalance = "Rebalance";
    public const string WindowNewHorizontalGroup = "NewHorizontalGroup";
    public const string WindowNewVerticalGroup = "NewVerticalGroup";
    public const string WindowNextGroup = "NextGroup";
    public const string WindowPreviousGroup = "PreviousGroup";
    public const string CloseAllWindows = "CloseAllWindows";
    public const string CloseAllButThis = "CloseAllButThis";
    public const string ResetWindowsLayout = "ResetWindowsLayout";
    public const string WindowWindows = "Windows";

    /// <summary>
    /// Placeholder entry shown when a menu has no commands.
    /// </summary>
    public const string NoCommands = "NoCommands";
    public const string GotoLine = "GotoLine";
    public const string MakeUpper = "MakeUpper";
    public const string MakeLower = "MakeLower";
    public const string ViewSpaces = "ViewSpaces";
    public const string WordWrap = "WordWrap";
    /// <summary>
    /// Values spell out DecreaseIndent and IncreaseIndent.
    /// </summary>
    public const string DecIndent = "DecreaseIndent";
    public const string IncIndent = "IncreaseIndent";
    public const string ToggleBookmark = "ToggleBookmark";
    public const string PrevBookmark = "PrevBookmark";
    public const string NextBookmark = "NextBookmark";
    public const string ClearBookmarks = "ClearBookmarks";
    public const string MenuEditOutlining = "MenuEditOutlining";
    public const string MenuEditBookmarks = "MenuEditBookmarks";
    public const string ToggleExpansion = "ToggleExpansion";
    public const string ToggleAllOutlining = "ToggleAllOutlining";
    public const string StopOutlining = "StopOutlining";
    public const string StartOutlining = "StartOutlining";
    public const string ImmediateReparse = "ImmediateReparse";
    public const string MoveToNavigationBar = "MoveToNavigationBar";
    public const string ShowLineNumbers = "ShowLineNumbers";

  }

}
