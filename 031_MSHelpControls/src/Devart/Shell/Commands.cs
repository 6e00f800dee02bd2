/*
 * Collects the constants the shell uses to name command bars, command categories, command groups,
 * commands, image ids, option groups, options, shortcut contexts and UI contexts. Every member is
 * a compile-time constant, so each user receives its value rather than a reference to the field.
 * HelpServiceBase, for example, registers Commands.F1Help under CommandGroups.Standard, so a
 * command is identified by a name paired with a group. Renaming a constant leaves its value
 * untouched, but changing a value changes what every user of that constant refers to.
 */
namespace Devart.Shell
{
	// The names of the available command bars.

	internal static class CommandBars
	{
		/// <summary>
		/// Web is also the value of CommandCategories.Web and UIContexts.Web; each class keeps its
		/// own constant even where the strings coincide.
		/// </summary>
		public const string ToolbarWeb = "Web";
		/// <summary>
		/// Menu values carry a CR prefix; popup values and ToolbarStandard repeat their constant
		/// names, whereas ToolbarWeb is just Web.
		/// </summary>
		public const string MenuMain = "CRMainMenu";
		public const string MenuFile = "CRFileMenu";
		public const string MenuFileNew = "CRFileNew";
		public const string MenuFileRecentFiles = "CRRecentFilesMenu";
		public const string MenuEdit = "CREditMenu";
		public const string MenuEditFindReplace = "CRFindReplaceMenu";
		public const string MenuHelp = "CRHelpMenu";
		public const string MenuTools = "CRToolsMenu";
		public const string MenuView = "CRViewMenu";
		public const string MenuViewOtherWindows = "CRViewOtherWindowsMenu";
		public const string MenuViewToolbars = "CRViewToolbarsMenu";
		public const string MenuWindow = "CRWindowMenu";
		public const string MenuSkins = "CRSkinsMenu";
		public const string PopupDocumentWindow = "PopupDocumentWindow";
		public const string PopupPlainTextEditor = "PopupPlainTextEditor";
		public const string PopupRecentFiles = "PopupRecentFiles";
		public const string PopupRedoList = "PopupRedoList";
		public const string PopupToolWindow = "PopupToolWindow";
		public const string PopupUndoList = "PopupUndoList";
		public const string ToolbarStandard = "ToolbarStandard";
	}

	/// <summary>
	/// Category names; each value is the same text as its constant name.
	/// </summary>
	internal static class CommandCategories
	{
		public const string Web = "Web";
		public const string File = "File";
		public const string Edit = "Edit";
		public const string View = "View";
		public const string Tools = "Tools";
		public const string Window = "Window";
		public const string Help = "Help";
	}

	/// <summary>
	/// Command group names. A group together with a command name identifies a handler, as in the
	/// F1Help registration under Standard in HelpServiceBase; WebBrowser and Help are the other
	/// groups.
	/// </summary>
	internal static class CommandGroups
	{
		public const string WebBrowser = "WebBrowser";		
		public const string Standard = "Standard";
		public const string Help = "Help";		
	}
	
	/// <summary>
	/// Command names. Most values repeat the identifier, but several differ from it, so code that
	/// builds or compares command names as strings must use the value, not the identifier.
	/// </summary>
	internal static class Commands
	{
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
		public const string NewFile = "NewFile";
		public const string Open = "Open";
		public const string Close = "Close";
		public const string Save = "Save";
		public const string SaveAs = "SaveAs";
		public const string SaveAll = "SaveAll";
		public const string PageSetup = "PageSetup";
		public const string Print = "Print";
		public const string Exit = "Exit";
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
		public const string Find = "Find";
		public const string FindNext = "FindNext";
		public const string FindNextSelected = "FindNextSelected";
		public const string IncSearch = "IncSearch";
		/// <summary>
		/// The value reverses the identifier's word order: IncSearchReverse.
		/// </summary>
		public const string ReverseIncSearch = "IncSearchReverse";
		public const string IncSearchFromBegin = "IncSearchFromBegin";
		public const string FindPrevious = "FindPrevious";
		public const string FindPreviousSelected = "FindPreviousSelected";
		public const string Replace = "Replace";
		public const string FindInFiles = "FindInFiles";
		public const string ReplaceInFiles = "ReplaceInFiles";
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
		/// <summary>
		/// The value is Options, without the Tools prefix that the identifier has.
		/// </summary>
		public const string ToolsOptions = "Options";
		public const string SettingsWizard = "SettingsWizard";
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
		/// <summary>
		/// F1Help is the command HelpServiceBase registers under CommandGroups.Standard to show
		/// context help for the active windows.
		/// </summary>
		public const string F1Help = "F1Help";
		public const string Feedback = "Feedback";
		public const string SuggestFeature = "SuggestFeature";
		public const string About = "About";
		public const string CheckUpdates = "CheckUpdates";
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
		/// The window layout commands from here on drop the Window prefix in their values; for
		/// example, WindowDockable is Dockable and WindowWindows is Windows.
		/// </summary>
		public const string WindowDockable = "Dockable";
		public const string WindowTabbed = "Tabbed";
		public const string WindowAutoHide = "AutoHide";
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
		public const string NoCommands = "NoCommands";
		/// <summary>
		/// Help commands drop the Help prefix in their values: HelpShowContents is ShowContents and
		/// HelpPrevTopic is PrevTopic.
		/// </summary>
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

	/// <summary>
	/// Integer ids built as a base plus an offset, with one private base per group: web browser ids
	/// start at 600 and help ids at 500.
	/// </summary>
	internal static class ImageConsts
	{
		private const int StripIdWebBrowser = 600;
		/// <summary>
		/// WebBrowser is the base itself, at offset 0; NavigateBack is 601, and the ids run up to
		/// FontSize at 607.
		/// </summary>
		public const int WebBrowser = StripIdWebBrowser;
		public const int NavigateBack = StripIdWebBrowser + 1;
		public const int NavigateForward = StripIdWebBrowser + 2;
		public const int StopBrowser = StripIdWebBrowser + 3;
		public const int RefreshBrowser = StripIdWebBrowser + 4;
		public const int Home = StripIdWebBrowser + 5;
		public const int WebSearch = StripIdWebBrowser + 6;
		public const int FontSize = StripIdWebBrowser + 7;
		/// <summary>
		/// The offsets jump from 7 to 12 here, so 608 to 611 are not assigned in this class;
		/// SyncContents is 612 and NewWindow is 615.
		/// </summary>
		public const int SyncContents = StripIdWebBrowser + 12;
		public const int PreviousTopic = StripIdWebBrowser + 13;
		public const int NextTopic = StripIdWebBrowser + 14;
		public const int NewWindow = StripIdWebBrowser + 15;

		/// <summary>
		/// Help ids run from 500 to 504. With the web base at 600, the two ranges stay apart only
		/// while fewer than 100 help ids are added.
		/// </summary>
		private const int StripIdHelp = 500;
		public const int HelpContents = StripIdHelp;
		public const int HelpIndex = StripIdHelp + 1;
		public const int HelpSearch = StripIdHelp + 2;
		public const int HelpSearchResults = StripIdHelp + 3;
		public const int HelpIndexResults = StripIdHelp + 4;
	}

	// The names of option groups.

	internal static class OptionGroups
	{
		public const string Shell = "Shell";
	}

	// The names of options.

	internal static class Options
	{
		/// <summary>
		/// Option key names; each value is the same text as its constant name, so the identifier
		/// and the key string match.
		/// </summary>
		public const string MruItemsCount			= "MruItemsCount";
		public const string ShowSplash				= "ShowSplash";
		public const string CheckUpdatesOnStartup	= "CheckUpdatesOnStartup";
		public const string LastCheckUpdates		= "LastCheckUpdates";
		public const string ProductUserLogin		= "ProductUserLogin";
		public const string ProductUserPassword		= "ProductUserPassword";
		public const string ProductSaveLoginInfo	= "ProductSaveLoginInfo";
		public const string ProductSaveInstallation	= "ProductSaveInstallation";
		public const string ProductJustDownload		= "ProductJustDownload";
		public const string ProductUpdatePath		= "ProductUpdatePath";
		public const string DownloadedProductVersion= "DownloadedProductVersion";
		public const string IsRegisteredProduct = "IsRegisteredProduct";
		public const string ProductUpdateFolder = "ProductUpdateFolder";
		public const string CanAutoUpdate			= "CanAutoUpdate";
		public const string ShowStatusBar			= "ShowStatusBar";
		public const string ActiveShortcutScheme	= "ActiveShortcutScheme";
		public const string ShowEventTime			= "ShowEventTime";
		public const string WindowMenuItemsCount	= "WindowMenuItemsCount";
		public const string UseEncodingFileDialog	= "UseEncodingFileDialog";
		public const string DefaultHelpType			= "DefaultHelpType";
		public const string VisualStyle				= "VisualStyle";
		public const string TraceLevel				= "TraceLevel";
	}

	// Context in which a shortcut or command is active.

	internal static class ShortcutContexts
	{
		/// <summary>
		/// Shortcut contexts: Global, and a web browser context whose value equals
		/// CommandGroups.WebBrowser.
		/// </summary>
		public const string WebBrowser = "WebBrowser";
		public const string Global = "Global";		
	}

	// The UI context names

	internal static class UIContexts
	{
		/// <summary>
		/// The one UI context, Web, shares its value with CommandBars.ToolbarWeb and
		/// CommandCategories.Web.
		/// </summary>
		public const string Web = "Web";		
	}
}
