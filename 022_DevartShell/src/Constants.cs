/*
 * Gathers the shell's fixed names and ids in one place: a module Guid, a document factory id,
 * registry key and value names, file extensions, pane and view names, resource names, clipboard
 * format names and hierarchy property names. It holds data only, with no methods, so other code
 * reads these members to agree on the same strings when storing settings, loading resources or
 * exchanging data.
 */
using System;

namespace Devart.Shell
{
	/// <summary>
	/// Const members are copied into each use at compile time, while the readonly Guid fields are
	/// parsed once, when the class is first touched.
	/// </summary>
	internal static class Constants
	{
		// module ids
		public static readonly Guid ModuleIdShell = new Guid("011FC400-086D-48E2-A9C1-C015EA7FD660");

		// factories
		public static readonly Guid DefaultDocumentFactoryId = new Guid(DefaultDocumentFactory);
		/// <summary>
		/// Kept as a const so the Guid field above can parse it no matter the declaration order;
		/// editing this string changes that Guid too.
		/// </summary>
		public const string DefaultDocumentFactory = "87A1D022-9A78-4341-A418-5832CAFB12AD";

		// various
		public const int DynamicBarPosition = 560;
		public const string BarManager = "BarManager";
		public const string SysColorChange = "WM_SYSCOLORCHANGE";
		public const string AutotestsOnMainMenu = "AutotestsOnMainMenu";
		public const string ShowAutotestsForm = "AutotestsShowForm";

		// registry keys
		public const string RegKeyDialogs = @"Dialogs\";
		public const string RegKeyFolders = @"Folders\";
		public const string RegKeyMRULists = @"MRU Lists\";
		public const string RegKeyOptions = @"Options\";
		public const string RegKeyWindows = @"Windows\";
		public const string RegKeyToolWindows = @"Tool Windows\";
		/// <summary>
		/// Has no trailing backslash, unlike the other key names here, so joining it to a subkey
		/// needs its own separator.
		/// </summary>
		public const string RegKeyUserSettings = @"UserSettings";
		public const string RegKeyWizards = @"Wizards\";

		// registry values
		public const string RegValueErrorList = "Error List";
		public const string RegValueOptions = "Options";
		public const string RegValueMainForm = "MainForm";
		public const string RegValueSmallIcons = "SmallIcons";
		public const string RegValueLastSelectedGroup = "SelectedGroup";
		public const string RegValueLastItem = "SelectedItem";
		public const string RegValueLastItemGroup = "SelectedItemGroup";
		public const string RegValueDocumentsFolder = "Documents";
		public const string RegValueGroupObjects = "GroupObjects";
		public const string RegValueName = "Name";
		public const string RegValueRecentFiles = "Recent Files";

        // file extensions
		public const string TextFileExtension = ".txt";
		public const string XmlFileExtension = ".xml";

        // reg keys
		public const string ItemGroupGeneral = "General";
		public const string Shortcuts = "Shortcuts";
		public const string ToolbarCustomization = "ToolbarCustomization";
		public const string ProjectCustomization = "ProjectCustomization";
		public const string FindReplace = "FindAndReplace";
		public const string WindowLayouts = "WindowLayouts";
		public const string WizardForms = "Wizards";

		// Panes
		public const string PaneGeneral = "General";
		public const string ViewText = "Text";
		public const string ViewCode = "Code";
		public const string ViewDesign = "Design";
		/// <summary>
		/// Verbatim string holding one backslash between the two path segments.
		/// </summary>
		public const string OptionPathTextEditorGeneral = @"TextEditor\General";

		// help and other resources
		public const string ResourceIconError = "Images.error32.png";
		public const string ResourceIconWarning = "Images.warning32.png";
		public const string ResourceIconSuccess = "Images.success32.png";
		public const string DebuggerPath = "DebuggerPath";
		public const int TopicNotFoundId = 117;
		public const int FileShortNameMaxLength = 40;
		/// <summary>
		/// A control character instead of a slash or backslash, so it differs from the path
		/// characters listed in InvalidCharacters below.
		/// </summary>
		public const char PathSeparator = '\u0001';

		// Character lists
		public static readonly char[] InvalidCharacters = new char[] { '\\', ((char)0x007c), '/', ':', '*', '?', '"', '<', '>' };
		
		// DataObject Formats
		public const string CodeTemplateFormat = "CF_CODE_TEMPLATE";
		/// <summary>
		/// Custom clipboard format names; the writer and the reader of a data object must use the
		/// same string to find the payload.
		/// </summary>
		public const string DataObjectsFormat = "CF_DATA_OBJECTS";
		public const string DataObjectIdFormat = "CF_DATA_OBJECT_ID";
		public const string DataObjectIdsFormat = "CF_DATA_OBJECT_IDS";
		public const string FileSystemObjectFormat = "CF_FILESYSTEM_OBJECT";

		// Item Properties
		public const string HierarchyPropertyAllowRename = "AllowRename";
		public const string HierarchyPropertyAllowDelete = "AllowDelete";
		public const string HierarchyPropertyAllowRefresh = "AllowRefresh";
		public const string HierarchyPropertyAllowProperties = "AllowProperties";
	}
}
