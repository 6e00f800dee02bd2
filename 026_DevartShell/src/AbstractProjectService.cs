/*
 * Holds fixed identifiers for the shell: UI context names with matching Guid IDs, Guids of tool
 * windows, and string names of menus, toolbars and popups. Every member is a constant or a static
 * readonly field, so these classes keep no mutable state and need no call order.
 * AbstractProjectService.Initialize reads ToolWindows.ProjectManager to find its tool window when
 * the shell runs in windowed GUI mode.
 */
using System;
using Devart.Shell.Mpf;
using Devart.Shell.Utils;
using Microsoft.Win32;

namespace Devart.Shell
{
	#region UI Context Constants
	/// <summary>
	/// NoProject and ProjectExists each have both a string name and a Guid ID, while Text has only
	/// a name.
	/// </summary>
	internal static class UIContexts
	{
		public const string NoProject = "NoProject";
		public const string ProjectExists = "ProjectExists";
		/// <summary>
		/// Guid cannot be a C# const, so the IDs are static readonly fields that the type
		/// initializer parses once.
		/// </summary>
		public static readonly Guid NoProjectID = new Guid("{adfc4e64-0397-11d1-9f4e-00a0c911004f}");
		public static readonly Guid ProjectExistsID = new Guid("{F1536EF8-92EC-443C-9ED7-FDADF150DA82}");
		public const string Text = "Text";
	}
	#endregion

	#region Tool Window Constants
	internal static class ToolWindows
	{
		/// <summary>
		/// AbstractProjectService.Initialize passes this to ServiceManager.Windows.FindToolWindow,
		/// so changing the value changes which window that lookup returns.
		/// </summary>
		public static readonly Guid ProjectManager = new Guid("{3AE79031-E1BC-11D0-8F78-00A0C9110057}");
		public static readonly Guid ObjectView = new Guid("{D08E2AFE-44CE-4F20-85EB-139366571570}");
		public static readonly Guid StartPage = new Guid("{22FAD0BA-CC6D-49EE-9C0C-0A12BA977E93}");
		public static readonly Guid Output = new Guid("{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}");
		public static readonly Guid Outline = new Guid("{25F7E850-FFA1-11D0-B63F-00A0C922E851}");
		public static readonly Guid PropertyBrowser = new Guid("{EEFA5220-E298-11D0-8F78-00A0C9110057}");
		public static readonly Guid ErrorList = new Guid("{D78612C7-9962-4B83-95D9-268046DAD23A}");
		public static readonly Guid FindReplace = new Guid("{6B756468-B215-4468-8EEC-53A50F1E4FED}");
		public static readonly Guid FindResults = new Guid("{EE938E4B-A05F-41CE-AA85-35B9636AD8C5}");
	}
	#endregion

	#region Commands
	/// <summary>
	/// Field names and string values do not always match, for example MenuMain holds "CRMainMenu",
	/// so search by value when tracing where a bar is used.
	/// </summary>
	internal static class CommandBars
	{
		#region Menus
		public const string MenuFileRecentProjects = "MenuFileRecentProjects";
		public const string MenuProject = "MenuProject";
		public const string MenuMoveToProject = "MenuMoveToProject";
		public const string ToolbarProject = "ToolbarProject";
		public const string MenuMain = "CRMainMenu";
		public const string MenuFile = "CRFileMenu";
		public const string MenuFileNew = "CRFileNew";
		public const string MenuFileRecentFiles= "CRRecentFilesMenu";
		public const string MenuEdit = "CREditMenu";
		public const string MenuEditFindReplace = "CRFindReplaceMenu";
		public const string MenuHelp = "CRHelpMenu";
		public const string MenuTools = "CRToolsMenu";
		public const string MenuView = "CRViewMenu";
		public const string MenuViewOtherWindows = "CRViewOtherWindowsMenu";
		public const string MenuViewToolbars = "CRViewToolbarsMenu";
		public const string MenuWindow = "CRWindowMenu";
		public const string MenuSkins = "CRSkinsMenu";
		#endregion

		#region Popups
		public const string PopupDocumentWindow = "PopupDocumentWindow";
		public const string PopupPlainTextEditor = "PopupPlainTextEditor";
		public const string PopupRecentFiles = "PopupRecentFiles";
		public const string PopupRedoList = "PopupRedoList";
		public const string PopupToolWindow = "PopupToolWindow";
		public const string PopupUndoList = "PopupUndoList";
		public const string ToolbarStandard = "ToolbarStandard";
		/// <summary>
		/// ToolbarText holds "Text", the same string as UIContexts.Text.
		/// </summary>
		public const string ToolbarText = "Text";
		public const string PopupTextEditor = "PopupTextEditor";
		/// <summary>
		/// The code editor and syntax editor popups each pair a Guid ID with a string name, but the
		/// XML editor popup below has only an ID.
		/// </summary>
		public static readonly Guid PopupCodeEditorID = new Guid("{84F96DFF-6A15-4A59-89E5-4C5A184479FE}");
		public const string PopupCodeEditor = "PopupCodeEditor";
		public static readonly Guid PopupSyntaxEditorID = new Guid("{D99C37A0-46DA-4897-B4F0-36C0C02AB2B0}");
		public const string PopupSyntaxEditor = "PopupSyntaxEditor";
		public static readonly Guid PopupXmlEditorID = new Guid("{28FA5BC3-03B5-4A74-91D8-F5F6218EC19B}");		
		#endregion

		#region Edit Menu
		public const string MenuEditAdvanced = "EditAdvancedMenu";
		#endregion
		
		#region Edit - Bookmarks

		/// <summary>
		/// Bookmarks and outlining each pair a menu name with a sub-menu name whose value adds a
		/// "Sub" prefix.
		/// </summary>
		public const string MenuEditBookmarks = "EditBookmarksMenu";
		public const string SubMenuEditBookmarks = "SubEditBookmarksMenu";
		
		#endregion

		#region Edit - Outlining

		public const string MenuEditOutlining = "EditOutliningMenu";
		public const string SubMenuEditOutlining = "SubEditOutliningMenu";
		
		#endregion

		#region Edit - Code Completion

		/// <summary>
		/// Code completion has only a menu name, with no sub-menu counterpart.
		/// </summary>
		public const string MenuEditCodeCompletion = "EditCodeCompletionMenu";

		#endregion
	}
	#endregion
}
