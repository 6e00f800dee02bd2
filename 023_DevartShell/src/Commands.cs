/*
 * Command names as string constants, grouped under comment banners by menu, tool window or popup.
 * Every value in the class is distinct, so each can key a command lookup on its own. Most values
 * equal the member name. Where they differ, the string value is the key, so renaming a member is
 * harmless but editing a value changes which command it refers to.
 */
namespace Devart.Shell
{
     internal static class Commands
     {
         //=====================  FileMenu  ======================

         public const string NewFile = "NewFile";

         /// <summary>
         /// File menu commands use the plain verb as the value, with no menu prefix.
         /// </summary>
         public const string Open = "Open";
         public const string Close = "Close";
         public const string Save = "Save";
         public const string SaveAs = "SaveAs";
         public const string SaveAll = "SaveAll";
         public const string PageSetup = "PageSetup";
         public const string Print = "Print";
         public const string Exit = "Exit";

         //=====================  EditMenu  ======================

         public const string Cut = "Cut";
         public const string Copy = "Copy";
         public const string Paste = "Paste";
         public const string Delete = "Delete";

         public const string Undo = "Undo";
         public const string Redo = "Redo";
         /// <summary>
         /// These name the drop-down lists beside Undo and Redo and are separate from the Undo and
         /// Redo commands. Their values also differ from CommandBars.PopupUndoList and
         /// PopupRedoList, whose words come in a different order.
         /// </summary>
         public const string UndoListPopup = "UndoListPopup";
         public const string RedoListPopup = "RedoListPopup";

         public const string SelectAll = "SelectAll";
         public const string ClearAll = "ClearAll";
         public const string GoToError = "GoToError";

         // Find & Replace

         public const string Find = "Find";
         public const string FindNext = "FindNext";
         public const string FindNextSelected = "FindNextSelected";
         public const string IncSearch = "IncSearch";
         /// <summary>
         /// The value puts Reverse last ("IncSearchReverse") while the member name puts it first.
         /// Any match by string must use the value.
         /// </summary>
         public const string ReverseIncSearch = "IncSearchReverse";
         public const string IncSearchFromBegin = "IncSearchFromBegin";
         public const string FindPrevious = "FindPrevious";
         public const string FindPreviousSelected = "FindPreviousSelected";
         public const string Replace = "Replace";
         public const string FindInFiles = "FindInFiles";
         public const string ReplaceInFiles = "ReplaceInFiles";

         //=====================  ViewMenu  ======================

         // Other Windows

         public const string ShowStartPage = "ShowStartPage";
         public const string ShowOutput = "ShowOutput";
         public const string ShowErrorList = "ShowErrorList";
         public const string ShowProperties = "ShowProperties";
         public const string ShowFindResults = "ShowFindResults";
         public const string ShowDocOutline = "ShowDocOutline";
         public const string SyncDocOutline = "SyncDocOutline";

         public const string CopyFullPath = "CopyFullPath";
         public const string OpenContaningFolder = "OpenContaningFolder";
         public const string CustomizeUI = "CustomizeUI";
         public const string ResetToolbars = "ResetToolbars";

         //=====================  ToolsMenu  ======================

         public const string ToolsOptions = "Options";
         public const string SettingsWizard = "SettingsWizard";

         //=====================  SkinsMenu  ======================

         public const string SkinMenu = "SkinMenu";
         public const string SkinSilver = "SkinSilver";
         public const string SkinBlue = "SkinBlue";
         public const string SkinBlack = "SkinBlack";

         public const string SkinWindowsSeven = "SkinWindowsSeven";

         public const string SkinOldStyle = "SkinOldStyle";

         //=====================  folder tool window  ===================

         public const string AddFolder = "AddFolder";
         public const string Rename = "Rename";

         public const string Refresh = "Refresh";

         public const string StopRefresh = "StopRefresh";

         //=====================  HelpMenu  ======================

         public const string F1Help = "F1Help";

         public const string Feedback = "Feedback";
        public const string SuggestFeature = "SuggestFeature";
         public const string About = "About";

         public const string CheckUpdates = "CheckUpdates";

         //=======================  Toolbars  ======================

         public const string HierarchyNavigationBackward = "HierarchyNavigationBackward";
         public const string HierarchyNavigationForward = "HierarchyNavigationForward";

         //================  Popups and other ======================

         public const string RecentFilesMenu = "RecentFilesMenu";
         public const string RecentFile = "RecentFile";
         public const string RecentWindow = "RecentWindow";

         /// <summary>
         /// Next and previous switching is split into four keys: two by document and two by
         /// document view.
         /// </summary>
         public const string NextDocument = "NextDocument";
         public const string NextDocView = "NextDocView";
         public const string PrevDocument = "PrevDocument";
         public const string PrevDocView = "PrevDocView";

         public const string HideWindow = "HideWindow";

         /// <summary>
         /// Window commands drop the Window prefix in their values. For example, WindowDockable is
         /// stored as "Dockable" and WindowWindows as "Windows".
         /// </summary>
         public const string WindowDockable = "Dockable";
         public const string WindowTabbed = "Tabbed";
         public const string WindowAutoHide = "AutoHide";
         public const string WindowAutoHideAll = "AutoHideAll";
         public const string WindowProminent = "Prominent";
         public const string WindowRebalance = "Rebalance";

         /// <summary>
         /// Tab group commands are likewise stored without the Window prefix.
         /// </summary>
         public const string WindowNewHorizontalGroup = "NewHorizontalGroup";
         public const string WindowNewVerticalGroup = "NewVerticalGroup";
         public const string WindowNextGroup = "NextGroup";
         public const string WindowPreviousGroup = "PreviousGroup";

         /// <summary>
         /// Commands that close or reset several windows at once.
         /// </summary>
         public const string CloseAllWindows = "CloseAllWindows";
         public const string CloseAllButThis = "CloseAllButThis";
         public const string ResetWindowsLayout = "ResetWindowsLayout";
         public const string WindowWindows = "Windows";
       
         //==================  designer commands  ======================

         public const string NoCommands = "NoCommands";
         public const string FontSize = "FontSize";
         public const string Home = "Home";
         public const string NavigateBack = "NavigateBack";
         public const string NavigateForward = "NavigateForward";
         public const string NewWindow = "NewWindow";
         public const string RefreshBrowser = "RefreshBrowser";
         public const string ShowWebBrowser = "ShowWebBrower";
         public const string StopBrowser = "StopBrowser";
         public const string Url = "Url";
         public const string WebSearch = "WebSearch";
         public const string HelpShowContents = "ShowContents";
         public const string HelpShowIndex = "ShowIndex";
         public const string HelpShowSearch = "ShowSearch";
         public const string HelpShowIndexResults = "ShowIndexResults";
         public const string HelpShowSearchResults = "ShowSearchResults";
         public const string HelpPrevTopic = "PrevTopic";
         public const string HelpNextTopic = "NextTopic";
         public const string HelpSyncContents = "SyncContents";
         public const string HelpDymanicHelp = "DynamicHelp";
     }
}
