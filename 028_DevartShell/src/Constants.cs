/*
 * Gathers the shell's shared string keys, registry path pieces, manifest resource names and
 * identifiers in one place, so every caller uses the same spelling. The wizard property names are
 * the keys that the finish and progress pages pass to the wizard's property provider. The icon
 * names are looked up in the executing assembly's manifest resources. Guid values are static
 * readonly fields because a Guid can't be declared const.
 */
using System;

namespace Devart.Shell
{
	/// <summary>
	/// Common constants of the shell.
	/// </summary>
	internal static class Constants
	{
		/// <summary>
		/// Holds the same text as DefaultDocumentFactoryId below, so the string and Guid forms must
		/// be changed together.
		/// </summary>
		public const string DefaultDocumentFactory = "87A1D022-9A78-4341-A418-5832CAFB12AD";
		public const int DynamicBarPosition = 560;
		public const string BarManager = "BarManager";
		public const string SysColorChange = "WM_SYSCOLORCHANGE";
		public const string AutotestsOnMainMenu = "AutotestsOnMainMenu";
		public const string ShowAutotestsForm = "AutotestsShowForm";
		/// <summary>
		/// Each RegKey prefix except RegKeyUserSettings ends in a backslash, so a name can be
		/// appended directly to form a nested path; for example, RegKeyOptions + RegValueMainForm
		/// gives Options\MainForm.
		/// </summary>
		public const string RegKeyDialogs = "Dialogs\\";
		public const string RegKeyFolders = "Folders\\";
		public const string RegKeyMRULists = "MRU Lists\\";
		public const string RegKeyOptions = "Options\\";
		public const string RegKeyWindows = "Windows\\";
		public const string RegKeyToolWindows = "Tool Windows\\";
		public const string RegKeyUserSettings = "UserSettings";
		public const string RegKeyWizards = "Wizards\\";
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
		public const string OptionPathTextEditorGeneral = "TextEditor\\General";
		/// <summary>
		/// FinishPage reads these names through GetManifestResourceStream. A name that matches no
		/// embedded resource yields a null stream, which FinishPage skips, so no icon is shown.
		/// </summary>
		public const string ResourceIconError = "Images.error32.png";
		public const string ResourceIconWarning = "Images.warning32.png";
		public const string ResourceIconSuccess = "Images.success32.png";
		public const string DebuggerPath = "DebuggerPath";
		/// <summary>
		/// The wizard pages query these names with IsPropertySupported and GetProperty. FinishPage
		/// casts ResultState to WizardResult, the Visible, Enabled and OpenResult values to bool,
		/// and the texts to string, so a provider must return those types.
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
		public static readonly Guid ModuleIdShell = new Guid("011FC400-086D-48E2-A9C1-C015EA7FD660");
		public static readonly Guid DefaultDocumentFactoryId = new Guid("87A1D022-9A78-4341-A418-5832CAFB12AD");
		/// <summary>
		/// readonly fixes only the reference, so any caller that writes into this shared array
		/// changes the character set for every other user.
		/// </summary>
		public static readonly char[] InvalidCharacters = new char[] { '\\', '|', '/', ':', '*', '?', '"', '<', '>' };
	}

	/// <summary>
	/// Standart identifiers of tool windows.
	/// </summary>
	internal static class ToolWindows
	{
		public static readonly Guid StartPage = new Guid("{22FAD0BA-CC6D-49EE-9C0C-0A12BA977E93}");
		public static readonly Guid Output = new Guid("{34E76E81-EE4A-11D0-AE2E-00A0C90FFFC3}");
		public static readonly Guid Outline = new Guid("{25F7E850-FFA1-11D0-B63F-00A0C922E851}");
		public static readonly Guid PropertyBrowser = new Guid("{EEFA5220-E298-11D0-8F78-00A0C9110057}");
		public static readonly Guid ErrorList = new Guid("{D78612C7-9962-4B83-95D9-268046DAD23A}");
		public static readonly Guid FindReplace = new Guid("{6B756468-B215-4468-8EEC-53A50F1E4FED}");
		public static readonly Guid FindResults = new Guid("{EE938E4B-A05F-41CE-AA85-35B9636AD8C5}");
	}
}
