/*
 * Shared constant values for the shell. It holds GUIDs for modules, menus, language-service parts
 * and a project command set, and string keys for registry folders and values, option pages, view
 * names, image resources, text-element styles, clipboard formats and hierarchy properties. It also
 * holds a few numeric limits and IDs. Nothing here computes anything. Callers depend on the exact
 * values, so changing a string changes the key it matches.
 */
using System;

namespace Devart.Shell
{
	internal static partial class Constants
	{
		/// <summary>
		/// GUIDs here are built either from integer fields or from a string. Both forms yield an
		/// ordinary Guid, and only its value matters when comparing.
		/// </summary>
		public static readonly Guid ModuleIdProjects = new Guid(0x3a8b0e94, 0xdf3a, 0x4b19, 0x9e, 0xd6, 0x4c, 0x54, 0x31, 0x55, 0xef, 0xdb);
		public static readonly Guid ModuleIdShell = new Guid(0x11fc400, 0x86d, 0x48e2, 0xa9, 0xc1, 0xc0, 0x15, 0xea, 0x7f, 0xd6, 0x60);
		public static readonly Guid DefaultDocumentFactoryId = new Guid("87A1D022-9A78-4341-A418-5832CAFB12AD");
		public static readonly Guid ModuleIdTextEditor = new Guid(0xa400785a,0xabfc,0x4e69,0xac, 0x95,0x04,0x75,0x27,0xae,0xf7,0x6a);
		public static readonly Guid CodeEditorMenuId = new Guid("{304B2744-D8B8-45a7-AAD6-D77D64DC8934}");
		public static readonly Guid SyntaxEditorMenuId = new Guid("{5BB66C15-B1AC-472b-A260-E9A338FC5AE6}");
		/// <summary>
		/// Nine characters: backslash, vertical bar, slash, colon, asterisk, question mark, double
		/// quote and both angle brackets.
		/// </summary>
		public static readonly char[] InvalidCharacters = new char[] { '\\', '|', '/', ':', '*', '?', '"', '<', '>' };
		/// <summary>
		/// These three are static readonly rather than const, so their values are read at run time
		/// instead of being copied into calling code at compile time.
		/// </summary>
		internal static readonly string ServiceProvider = "ServiceProvider";
		internal static readonly string LastDebugDocumentMoniker = "LastDebugDocumentMoniker";
		internal static readonly string SelectedProjectItemsCount = "SelectedProjectItemsCount";
		internal static readonly Guid GuidWindowHandle = new Guid(0x2a69e870, 0xd835, 0x4d97, 0x9c, 0xe, 0xe4, 0x5c, 0xf, 0x9, 0xc8, 0x63);
		internal static readonly Guid GuidControl = new Guid(0x601e39ab, 0x65b, 0x4b6a, 0x8f, 0x72, 0xf2, 0x68, 0xbe, 2, 0xbb, 0x2a);
		internal static readonly Guid GuidSource = new Guid(0xc0414359, 0x4197, 0x4f96, 0xb7, 0xa4, 0x3b, 0xf1, 0x4b, 0x73, 0x32, 0x67);
		internal static readonly Guid GuidColorizer = new Guid(0x4d5c3021, 0xd45e, 0x4b66, 0xb7, 0x54, 0xf8, 0xbd, 0x71, 0xb2, 0xe1, 0xc6);
		internal static readonly Guid GuidCompletionProvider = new Guid(0x1d139553, 0xf40e, 0x4feb, 0xb1, 0x9d, 0x74, 0x77, 0x8c, 0xfc, 0xee, 0xad);
		internal static readonly Guid GuidLangProperties =  new Guid(0xcb35ec5a, 0x9fb2, 0x4cb6, 0xbb, 0xb, 0xa2, 0x14, 0x51, 0x56, 0x9a, 0x37);
		internal static readonly Guid GuidXmlLangService = new Guid("{f6819a78-a205-47b5-be1c-675b3c7f0b8e}");
		internal static readonly Guid GuidCmdUIProject = new Guid(0x115c9714, 0x2545, 0x4144, 0x9d, 0x1a, 0xed, 0x1, 0xfe, 0x7e, 0xcc, 0xb0);
		internal static readonly uint CmdIdGetItemIdFromNode = 256;
		public const string CreateProjectDirectory = "Create Project Directory";
		public const string DefaultProjectLocation = "DefaultProjectLocation";
		public const string LastProjectDirectory = "LastProjectLocation";
		public const string ObjectViewSearches = "Object View Search";
		public const string ProjectsDirectory = "Projects";
		public const string ProjectLocations = "Project Locations";
		public const string RecentProjects = "Recent Projects";
		/// <summary>
		/// Holds the same GUID as DefaultDocumentFactoryId, written as a string without braces.
		/// Changing one without the other breaks their equality.
		/// </summary>
		public const string DefaultDocumentFactory = "87A1D022-9A78-4341-A418-5832CAFB12AD";
		public const int DynamicBarPosition = 560;
		public const string BarManager = "BarManager";
		public const string SysColorChange = "WM_SYSCOLORCHANGE";
		public const string AutotestsOnMainMenu = "AutotestsOnMainMenu";
		public const string ShowAutotestsForm = "AutotestsShowForm";
		/// <summary>
		/// The registry folder names end in a backslash so a subkey or value name can be appended
		/// directly; for example, RegKeyOptions + "General" gives "Options\General".
		/// RegKeyUserSettings has no trailing backslash.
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
		/// ItemGroupGeneral and PaneGeneral share the value "General". ViewText equals
		/// CommandBars.ToolbarText and UIContexts.Text, so string comparisons cannot tell these
		/// apart.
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
		/// <summary>
		/// The backslash is escaped in a regular string literal, so the value is TextEditor\General
		/// with a single separator.
		/// </summary>
		public const string OptionPathTextEditorGeneral = "TextEditor\\General";
		public const string ResourceIconError = "Images.error32.png";
		public const string ResourceIconWarning = "Images.warning32.png";
		public const string ResourceIconSuccess = "Images.success32.png";
		public const string DebuggerPath = "DebuggerPath";
		public const int TextLineMaxLength = 300000;
		/// <summary>
		/// Styles are matched by value, not by member name, and several differ.
		/// TextElement_BreakpointError is "BreakpointInvalid", TextElement_BuiltinDataType is
		/// "DataType", and TextElement_ProgramBlockLabel is "ProgramLabel". "Select Marker" and
		/// "Plain Text" contain a space.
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
		/// The XML element names are all lowercase, unlike the general element names above.
		/// </summary>
		public const string TextElement_XmlIdents = "idents";
		public const string TextElement_XmlNumbers = "numbers";
		public const string TextElement_XmlReswords = "reswords";
		public const string TextElement_XmlComments = "comments";
		public const string TextElement_XmlStrings = "strings";
		public const string TextElement_XmlSpecialReswords = "specialreswords";
		public const string TextElement_XmlTagnames = "tagnames";
		public const int TopicNotFoundId = 117;
		public const int FileShortNameMaxLength = 40;
		/// <summary>
		/// PathSeparator is the control character with code 1, not a printable character such as a
		/// slash.
		/// </summary>
		public const char PathSeparator = '\x0001';
		public const string CodeTemplateFormat = "CF_CODE_TEMPLATE";
		public const string DataObjectsFormat = "CF_DATA_OBJECTS";
		public const string DataObjectIdFormat = "CF_DATA_OBJECT_ID";
		public const string DataObjectIdsFormat = "CF_DATA_OBJECT_IDS";
		public const string FileSystemObjectFormat = "CF_FILESYSTEM_OBJECT";
		public const string HierarchyPropertyAllowRename = "AllowRename";
		public const string HierarchyPropertyAllowDelete = "AllowDelete";
		public const string HierarchyPropertyAllowRefresh = "AllowRefresh";
		public const string HierarchyPropertyAllowProperties = "AllowProperties";
		/// <summary>
		/// PaneDebug has the same value as CommandBars.ToolbarDebug and UIContexts.Debug.
		/// </summary>
		public const string PaneDebug = "Debug";
		/// <summary>
		/// NextDefaultName includes angle brackets, and both are listed in InvalidCharacters.
		/// </summary>
		internal const string NextDefaultName = "<name>";
		/// <summary>
		/// The HProp IDs are negative and not contiguous: -4010, -4011 and -4012, then -4015.
		/// </summary>
		internal const int HPropEditorId = -4010;
		internal const int HPropHierarchy = -4011;
		internal const int HPropNode = -4012;
		internal const int HPropDocument = -4015;
		internal const string UIContextEditor = "VsCoreEditor";
		internal const string UIContextDocument = "VsDocument";
		internal const int IDM_POPUP = 1;
	}
}
