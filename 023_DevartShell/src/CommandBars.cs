/*
 * String identifiers for command bars: menus sharing a common value prefix, context popups and a
 * single toolbar. Every value here is distinct, so each can act as its own lookup key. Code should
 * refer to these constants rather than retype the strings.
 */
namespace Devart.Shell
{
     internal static class CommandBars
    {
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

        /// <summary>
        /// The skins menu follows the same value pattern as the menus above it.
        /// </summary>
        public const string MenuSkins = "CRSkinsMenu";

        /// <summary>
        /// Popup identifiers have no prefix, and each value equals its member name exactly.
        /// </summary>
        public const string PopupDocumentWindow = "PopupDocumentWindow";
        public const string PopupPlainTextEditor = "PopupPlainTextEditor";
        public const string PopupRecentFiles = "PopupRecentFiles";
        public const string PopupRedoList = "PopupRedoList";
        public const string PopupToolWindow = "PopupToolWindow";
        public const string PopupUndoList = "PopupUndoList";

        /// <summary>
        /// The only toolbar identifier declared here.
        /// </summary>
        public const string ToolbarStandard = "ToolbarStandard";
    }
}
