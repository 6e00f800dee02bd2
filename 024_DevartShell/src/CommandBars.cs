/*
 * Holds the fixed names of the shell's menus, toolbars and context popups, plus Guid identifiers
 * for three popups, so every reference to a bar shares one spelling.
 */
using System;

namespace Devart.Shell
{
    /// <summary>
    /// The class is static and internal, so it holds no per-instance state and is visible only
    /// inside its own assembly. Each const string is copied into the code that uses it at compile
    /// time.
    /// </summary>
    internal static class CommandBars
    {
        /// <summary>
        /// Most menu names carry the "CR" prefix, but the toolbar names and the edit submenus
        /// further down do not, so any change must keep each key's exact text.
        /// </summary>
        public const string MenuMain = "CRMainMenu";
        public const string ToolbarWeb = "Web";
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
        public const string ToolbarText = "Text";
        public const string PopupTextEditor = "PopupTextEditor";

        /// <summary>
        /// A Guid cannot be const, so these are static readonly fields, built once when the class
        /// is first initialized.
        /// </summary>
        public static readonly Guid PopupCodeEditorID = new Guid("{84F96DFF-6A15-4A59-89E5-4C5A184479FE}");
        public const string PopupCodeEditor = "PopupCodeEditor";

        public static readonly Guid PopupSyntaxEditorID = new Guid("{D99C37A0-46DA-4897-B4F0-36C0C02AB2B0}");
        public const string PopupSyntaxEditor = "PopupSyntaxEditor";

        /// <summary>
        /// Unlike the two IDs above, this one has no matching name constant in this class.
        /// </summary>
        public static readonly Guid PopupXmlEditorID = new Guid("{28FA5BC3-03B5-4A74-91D8-F5F6218EC19B}");

        public const string MenuEditAdvanced = "EditAdvancedMenu";
        public const string MenuEditBookmarks = "EditBookmarksMenu";
        /// <summary>
        /// Bookmarks and Outlining each have a menu name and a separate "Sub" name, and the two
        /// never share a value.
        /// </summary>
        public const string SubMenuEditBookmarks = "SubEditBookmarksMenu";
        public const string MenuEditOutlining = "EditOutliningMenu";
        public const string SubMenuEditOutlining = "SubEditOutliningMenu";
        public const string MenuEditCodeCompletion = "EditCodeCompletionMenu";

    }
}
