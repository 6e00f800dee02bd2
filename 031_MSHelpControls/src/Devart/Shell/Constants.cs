/*
 * Shared constants for the shell: module and factory identifiers, registry key and value names,
 * file extensions, option and view names, resource names, clipboard format names and hierarchy
 * property names. Each member is const or static readonly and so is fixed once the type is
 * initialized, and the const members are compiled into the code that uses them.
 */
using System;
using System.Collections.Generic;
using Devart.Shell.Utils;

namespace Devart.Shell
{
	internal static class Constants
	{
		/// <summary>
		/// Each Guid is built from its string when the type initializes; a string in the wrong
		/// format would throw there and leave every member of Constants unusable.
		/// </summary>
		public static readonly Guid ModuleIdShell = new Guid("011FC400-086D-48E2-A9C1-C015EA7FD660");
		public static readonly Guid ModuleIdHelp = new Guid("2C4783A1-9CD5-47D8-BDE6-F36E537381D4");

		/// <summary>
		/// The identifier exists both as a const string, which can be used where a compile-time
		/// constant is required such as an attribute argument, and as a Guid parsed from that same
		/// string, so the two cannot drift apart.
		/// </summary>
		public const string DefaultDocumentFactory							= "87A1D022-9A78-4341-A418-5832CAFB12AD";
		public static readonly Guid DefaultDocumentFactoryId				= new Guid(Constants.DefaultDocumentFactory);

		public const int DynamicBarPosition									= 560;
		public const string BarManager										= "BarManager";

		public const string SysColorChange									= "WM_SYSCOLORCHANGE";
		public const string AutotestsOnMainMenu								= "AutotestsOnMainMenu";
		public const string ShowAutotestsForm								= "AutotestsShowForm";

		/// <summary>
		/// Registry subkey names end with a backslash so another key or value name can be appended
		/// directly; RegKeyUserSettings has no backslash, so anything appended to it needs its own
		/// separator.
		/// </summary>
		public const string RegKeyDialogs									= "Dialogs\\";
		public const string RegKeyFolders									= "Folders\\";
		public const string RegKeyMRULists									= "MRU Lists\\";
		public const string RegKeyOptions									= "Options\\";
		public const string RegKeyWindows									= "Windows\\";
		public const string RegKeyToolWindows								= "Tool Windows\\";
		public const string RegKeyUserSettings								= "UserSettings";
		public const string RegKeyWizards									= "Wizards\\";

		/// <summary>
		/// Registry value names; the text does not always match the constant's name, e.g.
		/// RegValueLastItem holds "SelectedItem".
		/// </summary>
		public const string RegValueErrorList								= "Error List";
		public const string RegValueOptions									= "Options";
		public const string RegValueMainForm								= "MainForm";
		public const string RegValueSmallIcons								= "SmallIcons";
		public const string RegValueLastSelectedGroup						= "SelectedGroup";
		public const string RegValueLastItem								= "SelectedItem";
		public const string RegValueLastItemGroup							= "SelectedItemGroup";

		public const string RegValueDocumentsFolder							= "Documents";
		public const string RegValueGroupObjects							= "GroupObjects";
		public const string RegValueName									= "Name";
		public const string RegValueRecentFiles								= "Recent Files";

		/// <summary>
		/// Extensions include the leading dot, the same form Path.GetExtension returns.
		/// </summary>
		public const string TextFileExtension								= ".txt";
		public const string XmlFileExtension								= ".xml";

		public const string ItemGroupGeneral								= "General";
		public const string Shortcuts										= "Shortcuts";
		public const string ToolbarCustomization							= "ToolbarCustomization";
		public const string ProjectCustomization							= "ProjectCustomization";
		public const string FindReplace										= "FindAndReplace";
		public const string WindowLayouts									= "WindowLayouts";
		public const string WizardForms										= "Wizards";

		public const string PaneGeneral										= "General";
		public const string ViewText										= "Text";
		public const string ViewCode										= "Code";
		public const string ViewDesign										= "Design";

		public const string OptionPathTextEditorGeneral						= "TextEditor\\General";

		/// <summary>
		/// Dot-separated resource names with the folder first.
		/// </summary>
		public const string ResourceIconError								= "Images.error32.png";
		public const string ResourceIconWarning								= "Images.warning32.png";
		public const string ResourceIconSuccess								= "Images.success32.png";

		public const string DebuggerPath									= "DebuggerPath";
		public const int TopicNotFoundId									= 117;

		public const int FileShortNameMaxLength								= 40;
		/// <summary>
		/// U+0001 is a control character that Windows does not allow in file names, so joining
		/// names with it cannot be confused with a real path separator.
		/// </summary>
		public const char PathSeparator										= '\u0001';

		/// <summary>
		/// Nine characters: backslash, pipe, slash, colon, asterisk, question mark, double quote
		/// and both angle brackets; the control characters Windows also rejects in file names are
		/// not included.
		/// </summary>
		public static readonly char[] InvalidCharacters						= { '\\', '|', '/', ':', '*', '?', '"', '<', '>' };

		/// <summary>
		/// Custom clipboard format names are matched by their exact string, so the code that places
		/// data and the code that reads it must use the same constant.
		/// </summary>
		public const string CodeTemplateFormat								= "CF_CODE_TEMPLATE";
		public const string DataObjectsFormat								= "CF_DATA_OBJECTS";
		public const string DataObjectIdFormat								= "CF_DATA_OBJECT_ID";
		public const string DataObjectIdsFormat								= "CF_DATA_OBJECT_IDS";
		public const string FileSystemObjectFormat							= "CF_FILESYSTEM_OBJECT";

		/// <summary>
		/// Each value is its constant's name without the HierarchyProperty prefix.
		/// </summary>
		public const string HierarchyPropertyAllowRename					= "AllowRename";
		public const string HierarchyPropertyAllowDelete					= "AllowDelete";
		public const string HierarchyPropertyAllowRefresh					= "AllowRefresh";
		public const string HierarchyPropertyAllowProperties				= "AllowProperties";
    }
}
