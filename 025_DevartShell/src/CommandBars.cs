/*
 * Identifiers for the shell's command bars. It holds three GUIDs for the code, syntax and XML
 * editor popups, and string names for menus, submenus, popups and toolbars. Code that creates or
 * finds a bar matches it by these exact values.
 */
using System;

namespace Devart.Shell
{
	internal static class CommandBars
	{
		/// <summary>
		/// The popup GUIDs are built from integer fields. PopupXmlEditorID has no string-name
		/// counterpart in this class, while PopupCodeEditor and PopupSyntaxEditor do.
		/// </summary>
		public static readonly Guid PopupCodeEditorID = new Guid(0x84f96dff, 0x6a15, 0x4a59, 0x89, 0xe5, 0x4c, 0x5a, 0x18, 0x44, 0x79, 0xfe);
		public static readonly Guid PopupSyntaxEditorID = new Guid(0xd99c37a0, 0x46da, 0x4897, 180, 240, 0x36, 0xc0, 0xc0, 0x2a, 0xb2, 0xb0);
		public static readonly Guid PopupXmlEditorID = new Guid(0x28fa5bc3, 0x3b5, 0x4a74, 0x91, 0xd8, 0xf5, 0xf6, 0x21, 0x8e, 0xc1, 0x9b);
		/// <summary>
		/// A member's name and its value often differ. The main, file, edit, help, tools, view,
		/// window, skins and debug menus carry a "CR" prefix in the value, so a bar is matched by
		/// the value, not by the member name.
		/// </summary>
		public const string MenuFileRecentProjects = "MenuFileRecentProjects";
		public const string MenuProject = "MenuProject";
		public const string MenuMoveToProject = "MenuMoveToProject";
		public const string ToolbarProject = "ToolbarProject";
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
		/// <summary>
		/// ToolbarText and ToolbarDebug are plain "Text" and "Debug", the same strings as
		/// UIContexts.Text and UIContexts.Debug.
		/// </summary>
		public const string ToolbarText = "Text";
		public const string PopupTextEditor = "PopupTextEditor";
		public const string PopupCodeEditor = "PopupCodeEditor";
		public const string PopupSyntaxEditor = "PopupSyntaxEditor";
		/// <summary>
		/// The advanced, bookmarks, outlining and code-completion edit menus have no "CR" prefix.
		/// Each Sub variant differs from its menu only by the leading "Sub".
		/// </summary>
		public const string MenuEditAdvanced = "EditAdvancedMenu";
		public const string MenuEditBookmarks = "EditBookmarksMenu";
		public const string SubMenuEditBookmarks = "SubEditBookmarksMenu";
		public const string MenuEditOutlining = "EditOutliningMenu";
		public const string SubMenuEditOutlining = "SubEditOutliningMenu";
		public const string MenuEditCodeCompletion = "EditCodeCompletionMenu";
		public const string MenuDebug = "CRDebugMenu";
		public const string MenuDebugWindows = "CRDebugWindowsMenu";
		public const string ToolbarDebug = "Debug";
	}
}
