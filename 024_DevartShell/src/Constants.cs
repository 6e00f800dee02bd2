/*
 * Holds the shared names and identifiers the shell uses: module and menu GUIDs, registry key and
 * value names, file extensions, resource image paths, drag-and-drop data format names, hierarchy
 * and wizard property names, and text-editor element names. The class is static and partial, with
 * one block for the shell and one for the text editor, both in the same namespace, so every member
 * is reached as Constants.Name. Apart from the GUIDs and InvalidCharacters, every member is a
 * compile-time const, so its value is copied into each place that uses it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
#region Shell

namespace Devart.Shell 
{
	internal static partial class Constants
	{
		/// <summary>
		/// Static readonly because Guid cannot be const; the string is parsed once, when the class
		/// is initialized.
		/// </summary>
		public static readonly Guid ModuleIdShell = new Guid("011FC400-086D-48E2-A9C1-C015EA7FD660");

		public const string DefaultDocumentFactory = "87A1D022-9A78-4341-A418-5832CAFB12AD";
		/// <summary>
		/// Built from the string constant above, so the string and Guid forms of the same id always
		/// match. A malformed string would make the Guid constructor throw during type
		/// initialization.
		/// </summary>
		public static readonly Guid DefaultDocumentFactoryId = new Guid(Constants.DefaultDocumentFactory);
		public const int DynamicBarPosition = 560;
		
		public const string BarManager = "BarManager";
		/// <summary>
		/// Holds the Windows message name as text, not its numeric message value.
		/// </summary>
		public const string SysColorChange = "WM_SYSCOLORCHANGE";

		public const string AutotestsOnMainMenu = "AutotestsOnMainMenu";
		public const string ShowAutotestsForm = "AutotestsShowForm";

		/// <summary>
		/// Most RegKey names end in a backslash, so a subkey or value path can be appended straight
		/// after them; RegKeyUserSettings has no trailing backslash and needs one added before
		/// anything is appended.
		/// </summary>
		public const string RegKeyDialogs = @"Dialogs\";
		public const string RegKeyFolders = @"Folders\";
		public const string RegKeyMRULists = @"MRU Lists\";
		public const string RegKeyOptions = @"Options\";
		public const string RegKeyWindows = @"Windows\";
		public const string RegKeyToolWindows = @"Tool Windows\";
		public const string RegKeyUserSettings = "UserSettings";
		public const string RegKeyWizards = @"Wizards\";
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

		public const string TextFileExtension = ".txt";
		public const string XmlFileExtension = ".xml";

		/// <summary>
		/// Has the same text as PaneGeneral, so the two cannot be told apart by value alone.
		/// </summary>
		public const string ItemGroupGeneral = "General";
		public const string Shortcuts = "Shortcuts";
		public const string ToolbarCustomization = "ToolbarCustomization";
		public const string ProjectCustomization = "ProjectCustomization";
		public const string FindReplace = "FindAndReplace";

		public const string WindowLayouts = "WindowLayouts";
		public const string WizardForms = "Wizards"; 

		public const string PaneGeneral = "General";
		public const string ViewText = "Text";
		public const string ViewCode = "Code";
		public const string ViewDesign = "Design";

		public const string OptionPathTextEditorGeneral = @"TextEditor\General";

		public const string ResourceIconError = "Images.error32.png";
		public const string ResourceIconWarning = "Images.warning32.png";
		public const string ResourceIconSuccess = "Images.success32.png";

		public const string DebuggerPath = "DebuggerPath";

		/// <summary>
		/// Matches the characters Windows forbids in file names. Control characters, which Windows
		/// also forbids, are not in the list.
		/// </summary>
		public static readonly char[] InvalidCharacters = new char[]{'\\', '|', '/', ':', '*', '?', '"', '<', '>'};
 
		public const int TopicNotFoundId = 117;
		public const int FileShortNameMaxLength = 40;

		//drag & drop
		public const char PathSeparator = '\u0001';
		/// <summary>
		/// Custom clipboard data format names, in the CF_ naming style, for data passed during drag
		/// and drop.
		/// </summary>
		public const string CodeTemplateFormat = "CF_CODE_TEMPLATE";
		public const string DataObjectsFormat = "CF_DATA_OBJECTS";
		public const string DataObjectIdFormat = "CF_DATA_OBJECT_ID";
		public const string DataObjectIdsFormat = "CF_DATA_OBJECT_IDS";
		public const string FileSystemObjectFormat = "CF_FILESYSTEM_OBJECT";

		//IVsHierarchy properties
		public const string HierarchyPropertyAllowRename		= "AllowRename";
		public const string HierarchyPropertyAllowDelete		= "AllowDelete";
		public const string HierarchyPropertyAllowRefresh		= "AllowRefresh";
		public const string HierarchyPropertyAllowProperties	= "AllowProperties";
		/// <summary>
		/// The wizard property names below are grouped with the IVsHierarchy properties but form a
		/// separate set.
		/// </summary>
		public const string WizardPropertyResultState = "ResultState";
		public const string WizardPropertyProgressType = "ProgressType";
		public const string WizardPropertyResultMessageHeader = "ResultMessageHeader";
		public const string WizardPropertyResultMessage = "ResultMessage";
		public const string WizardPropertyCheckText = "CheckText";
		public const string WizardPropertyVisibleOpenResult = "VisibleOpenResult";
		public const string WizardPropertyEnabledOpenResult = "EnabledOpenResult";
		public const string WizardPropertyOpenResultDescription = "OpenResultDescription";
		public const string WizardPropertyOpenResult = "OpenResult";
		/// <summary>
		/// The Help module id is declared in the shell block, not in a block of its own.
		/// </summary>
		public static readonly Guid ModuleIdHelp = new Guid("2C4783A1-9CD5-47D8-BDE6-F36E537381D4");
	}
}
#endregion

#region TextEditorControl

namespace Devart.Shell
{
	internal static partial class Constants
	{
		/// <summary>
		/// Only a const int is declared here; any enforcement of this limit is up to the code that
		/// reads it.
		/// </summary>
		public const int TextLineMaxLength = 300000;
		/// <summary>
		/// The braces in this GUID string are accepted by the Guid constructor and give the same
		/// value as the unbraced form.
		/// </summary>
		public static readonly Guid ModuleIdTextEditor = new Guid("{A400785A-ABFC-4E69-AC95-047527AEF76A}");
		
		public static readonly Guid CodeEditorMenuId = new Guid("{304B2744-D8B8-45a7-AAD6-D77D64DC8934}");
		public static readonly Guid SyntaxEditorMenuId = new Guid("{5BB66C15-B1AC-472b-A260-E9A338FC5AE6}");

		/// <summary>
		/// The string value, not the constant name, is the element key, and the two can differ. For
		/// example, TextElement_BreakpointError holds "BreakpointInvalid",
		/// TextElement_BuiltinFunction holds "Function", and TextElement_SelectMarker and
		/// TextElement_PlainText contain spaces.
		/// </summary>
		public const string TextElement_BraceMatching = "BraceMatching";
		public const string TextElement_Breakpoint = "Breakpoint";
		public const string TextElement_BreakpointDisabled = "BreakpointDisabled";
		public const string TextElement_BreakpointError = "BreakpointInvalid";
		public const string TextElement_BuiltinDataType = "DataType";
		public const string TextElement_BuiltinFunction = "Function";
		public const string TextElement_CallReturn = "CallReturn";
		public const string TextElement_Comment = "Comment";
		public const string TextElement_CurrentStatement = "CurrentStatement";
		public const string TextElement_Identifier = "Identifier";
		public const string TextElement_Keyword = "Keyword";
		public const string TextElement_Number = "Number";
		public const string TextElement_ProgramBlockLabel = "ProgramLabel";
		public const string TextElement_Region = "Region";
		public const string TextElement_SelectedLine = "SelectedLine";
		public const string TextElement_SelectMarker = "Select Marker";
		public const string TextElement_String = "String";
		public const string TextElement_Operator = "Operator";
		public const string TextElement_Whitespace = "Whitespace";
		public const string TextElement_PlainText = "Plain Text";

		/// <summary>
		/// The XML element names are all lowercase, unlike the mixed-case element names above, so
		/// they stay distinct even where the meaning overlaps, as with "comments" and "Comment".
		/// </summary>
		public const string TextElement_XmlIdents = "idents";
		public const string TextElement_XmlNumbers = "numbers";
		public const string TextElement_XmlReswords = "reswords";
		public const string TextElement_XmlComments = "comments";
		public const string TextElement_XmlStrings = "strings";
		public const string TextElement_XmlSpecialReswords = "specialreswords";
		public const string TextElement_XmlTagnames = "tagnames";
	}
}
#endregion
