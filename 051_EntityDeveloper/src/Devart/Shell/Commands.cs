/*
 * String identifiers for shell commands, grouped by blank lines into file, edit, search, view,
 * tools, skin, folder, help, navigation, window and text-editor sets. These are const strings, so
 * code that compares command identifiers sees the value, not the field name. Most values repeat
 * their field name, but several do not. Any code that matches a command by its text must use the
 * value as written here.
 */
namespace Devart.Shell
{
    internal static class Commands
    {
        /// <summary>
        /// File commands. Every value in this block equals its field name.
        /// </summary>
        public const string NewFile = "NewFile";
        public const string Open = "Open";
        public const string Close = "Close";
        public const string Save = "Save";
        public const string SaveAs = "SaveAs";
        public const string SaveAll = "SaveAll";
        public const string PageSetup = "PageSetup";
        public const string Print = "Print";
        public const string Exit = "Exit";

        /// <summary>
        /// Edit commands, including the undo and redo list popups. Every value here equals its
        /// field name.
        /// </summary>
        public const string Cut = "Cut";
        public const string Copy = "Copy";
        public const string Paste = "Paste";
        public const string Delete = "Delete";
        public const string Undo = "Undo";
        public const string Redo = "Redo";
        public const string UndoListPopup = "UndoListPopup";
        public const string RedoListPopup = "RedoListPopup";
        public const string SelectAll = "SelectAll";
        public const string ClearAll = "ClearAll";
        public const string GoToError = "GoToError";

        /// <summary>
        /// Search commands. Every value in this block equals its field name except
        /// ReverseIncSearch.
        /// </summary>
        public const string Find = "Find";
        public const string FindNext = "FindNext";
        public const string FindNextSelected = "FindNextSelected";
        public const string IncSearch = "IncSearch";
        /// <summary>
        /// The value reverses the word order of the name: the string is IncSearchReverse, not
        /// ReverseIncSearch.
        /// </summary>
        public const string ReverseIncSearch = "IncSearchReverse";
        public const string IncSearchFromBegin = "IncSearchFromBegin";
        public const string FindPrevious = "FindPrevious";
        public const string FindPreviousSelected = "FindPreviousSelected";
        public const string Replace = "Replace";
        public const string FindInFiles = "FindInFiles";
        public const string ReplaceInFiles = "ReplaceInFiles";

        /// <summary>
        /// View commands. Every value from ShowStartPage to SyncDocOutline equals its field name.
        /// </summary>
        public const string ShowStartPage = "ShowStartPage";
        public const string ShowOutput = "ShowOutput";
        public const string ShowErrorList = "ShowErrorList";
        public const string ShowProperties = "ShowProperties";
        public const string ShowFindResults = "ShowFindResults";
        public const string ShowDocOutline = "ShowDocOutline";
        public const string SyncDocOutline = "SyncDocOutline";

        public const string GotoLine = "GotoLine";

        public const string CopyFullPath = "CopyFullPath";
        /// <summary>
        /// The name and the value share the spelling OpenContaningFolder, so matching this command
        /// by text needs exactly that string.
        /// </summary>
        public const string OpenContaningFolder = "OpenContaningFolder";

        public const string CustomizeUI = "CustomizeUI";
        public const string ResetToolbars = "ResetToolbars";
        /// <summary>
        /// The value is just Options. It drops the Tools prefix that the field name carries.
        /// </summary>
        public const string ToolsOptions = "Options";
        public const string SettingsWizard = "SettingsWizard";

        /// <summary>
        /// SkinMenu followed by five skin choices. Each value equals its field name.
        /// </summary>
        public const string SkinMenu = "SkinMenu";
        public const string SkinSilver = "SkinSilver";
        public const string SkinBlue = "SkinBlue";
        public const string SkinBlack = "SkinBlack";
        public const string SkinWindowsSeven = "SkinWindowsSeven";
        public const string SkinOldStyle = "SkinOldStyle";

        public const string AddFolder = "AddFolder";
        public const string Rename = "Rename";
        public const string Refresh = "Refresh";
        public const string StopRefresh = "StopRefresh";

        public const string F1Help = "F1Help";
        public const string Feedback = "Feedback";
        public const string SuggestFeature = "SuggestFeature";
        public const string About = "About";
        public const string CheckUpdates = "CheckUpdates";

        /// <summary>
        /// A backward and forward pair, with values equal to their names.
        /// </summary>
        public const string HierarchyNavigationBackward = "HierarchyNavigationBackward";
        public const string HierarchyNavigationForward = "HierarchyNavigationForward";

        public const string RecentFilesMenu = "RecentFilesMenu";
        public const string RecentFile = "RecentFile";
        public const string RecentWindow = "RecentWindow";

        public const string NextDocument = "NextDocument";
        public const string NextDocView = "NextDocView";
        public const string PrevDocument = "PrevDocument";
        public const string PrevDocView = "PrevDocView";
        public const string HideWindow = "HideWindow";

        /// <summary>
        /// Window-state commands drop the Window prefix in their values. For example,
        /// WindowDockable is Dockable and WindowAutoHideAll is AutoHideAll.
        /// </summary>
        public const string WindowDockable = "Dockable";
        public const string WindowTabbed = "Tabbed";
        public const string WindowAutoHide = "AutoHide";
        public const string WindowAutoHideAll = "AutoHideAll";
        public const string WindowProminent = "Prominent";

        /// <summary>
        /// Group-layout values also omit the prefix. For example, WindowNewHorizontalGroup is
        /// NewHorizontalGroup and WindowPreviousGroup is PreviousGroup.
        /// </summary>
        public const string WindowRebalance = "Rebalance";
        public const string WindowNewHorizontalGroup = "NewHorizontalGroup";
        public const string WindowNewVerticalGroup = "NewVerticalGroup";
        public const string WindowNextGroup = "NextGroup";
        public const string WindowPreviousGroup = "PreviousGroup";

        public const string CloseAllWindows = "CloseAllWindows";
        public const string CloseAllButThis = "CloseAllButThis";
        public const string ResetWindowsLayout = "ResetWindowsLayout";
        /// <summary>
        /// WindowWindows maps to the plain value Windows, unlike CloseAllWindows above it, which
        /// keeps its full name.
        /// </summary>
        public const string WindowWindows = "Windows";

        public const string NoCommands = "NoCommands";

        //Text Editor commands
        public const string MakeUpper = "MakeUpper";
        public const string MakeLower = "MakeLower";
        public const string ViewSpaces = "ViewSpaces";
        public const string WordWrap = "WordWrap";
        /// <summary>
        /// The shortened names are spelled out in full in the values: DecIndent is DecreaseIndent
        /// and IncIndent is IncreaseIndent.
        /// </summary>
        public const string DecIndent = "DecreaseIndent";
        public const string IncIndent = "IncreaseIndent";

        /// <summary>
        /// Bookmark commands toggle a bookmark, step to the previous or next one, and clear them.
        /// Their values equal their names.
        /// </summary>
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
