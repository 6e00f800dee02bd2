/*
 * Closes an open popup menu when the user clicks outside it, using a native mouse hook, and
 * collects the string, Guid and numeric constants shared across the shell. The hook exists only
 * between SetupHooks, which installs it before the base setup runs, and HidePopup, which removes
 * it after the base has hidden the popup. MouseHook reads curPopupMenu and ignoreMouseKeyUp from
 * the base service, and every path in it that closes the popup goes through HidePopup, so removing
 * the hook and resetting the flag happen in one place.
 */
using System;
using Devart.Common;

namespace Devart.Shell
{
  internal abstract class IdeCommandBarService : CommandBarService
  {
    /// <summary>
    /// Kept in a field for the object's lifetime because native code holds only a pointer to this
    /// delegate; a delegate held only in a local could be garbage-collected while the hook is still
    /// installed.
    /// </summary>
    private Common.UnsafeNativeMethods.Hook mouseHook;
    /// <summary>
    /// Handle of the installed hook; IntPtr.Zero means no hook is active, which HidePopup checks so
    /// that it unhooks only once.
    /// </summary>
    private IntPtr pMouseHook = IntPtr.Zero;

    public IdeCommandBarService()
    {
      mouseHook = new Common.UnsafeNativeMethods.Hook(MouseHook);
    }

    protected override void SetupHooks()
    {
      // Installs the hook with pThisModule from the base service and thread id 0, and stores the
      // returned handle for HidePopup and CallNextHookEx.
      pMouseHook = Common.UnsafeNativeMethods.SetWindowsHookEx(14, mouseHook, (int) this.pThisModule, 0);

      base.SetupHooks();
    }

    protected internal override void HidePopup()
    {
      // The base hide runs first and the hook is removed afterwards, so a call made from inside
      // MouseHook still finishes hiding before the hook goes away.
      base.HidePopup();

      if (pMouseHook != IntPtr.Zero)
      {
        Common.UnsafeNativeMethods.UnhookWindowsHookEx(pMouseHook);
        // Zeroing the handle makes repeated HidePopup calls harmless, since the check above then
        // skips UnhookWindowsHookEx.
        pMouseHook = IntPtr.Zero;
      }

      // Clearing the flag means a pending release from this popup is not swallowed for the next
      // one.
      ignoreMouseKeyUp = false;
    }

    /// <summary>
    /// Hook callback. Only nCode 0 with a current popup is examined. A popup that is no longer
    /// visible is hidden, and the hook removed, on the first event. A visible one is hidden when a
    /// press or release lands outside all opened popups. Every event is passed on to
    /// CallNextHookEx.
    /// </summary>
    private int MouseHook(int nCode, IntPtr wParam, IntPtr lParam)
    {
      if (nCode == 0 && curPopupMenu != null)
      {
        if (curPopupMenu.Visible)
        {
          // Two button-press and two button-release message values are recognized; any other
          // message leaves the popup alone.
          bool pressMsg = ((int) wParam == (int) 0x0201) || ((int) wParam == (int) 0x0204);
          bool releaseMsg = ((int) wParam == (int) 0x0202) || ((int) wParam == (int) 0x0205);

          // When ignoreMouseKeyUp is set, exactly one release is consumed here: the flag is
          // cleared and no hit test is done, so that release never closes the popup.
          if (releaseMsg && ignoreMouseKeyUp)
            ignoreMouseKeyUp = false;
          else if (pressMsg || releaseMsg)
          {
            System.Drawing.Point cursorPoint = System.Drawing.Point.Empty;
            // Screen position of the cursor at the time of the hook call, compared below against
            // each popup's Bounds.
            Common.UnsafeNativeMethods.GetCursorPos(ref cursorPoint);

            // All popups the menu's manager lists as opened, so a click inside any of them counts
            // as inside the menu.
            DevExpress.XtraBars.ViewInfo.BarPopupCollection popups = curPopupMenu.Manager.SelectionInfo.OpenedPopups;
            bool isInMenu = false;
            if (popups != null)
              for (int i = 0; i < popups.Count; i++)
              {
                System.Drawing.Rectangle rect = popups[i].Bounds;
                // Left and top edges are inside, right and bottom are not. For Bounds with Left 10
                // and Width 100, Right is 110, so X 109 is inside and X 110 is outside.
                if (cursorPoint.X >= rect.Left && cursorPoint.X < rect.Right &&
                  cursorPoint.Y >= rect.Top && cursorPoint.Y < rect.Bottom)
                {
                  isInMenu = true;
                  break;
                }
              }

            // With no opened popups listed (null or empty), isInMenu stays false and any press or
            // release hides the popup.
            if (!isInMenu)
              HidePopup();
          }
        }
        else
        {
          HidePopup();
        }
      }
      return Common.UnsafeNativeMethods.CallNextHookEx(pMouseHook, nCode, wParam, lParam);
    }
  }

  ///<summary>
  ///Constants used in Vs settings.
  ///</summary>
  internal static class Constants
  {
    internal const string NextDefaultName = "<name>";
    internal static readonly string ServiceProvider = "ServiceProvider";
    internal static readonly string LastDebugDocumentMoniker = "LastDebugDocumentMoniker";
    internal static readonly string SelectedProjectItemsCount = "SelectedProjectItemsCount";
    internal static readonly Guid GuidWindowHandle = new Guid("2A69E870-D835-4d97-9C0E-E45C0F09C863");

    /// <summary>
    /// Negative integer property ids; only these four are defined here.
    /// </summary>
    internal const int HPropEditorId = -4010;
    internal const int HPropHierarchy = -4011;
    internal const int HPropNode = -4012;
    internal const int HPropDocument = -4015;

    internal static readonly Guid GuidControl = new Guid("601E39AB-065B-4b6a-8F72-F268BE02BB2A");
    internal static readonly Guid GuidSource = new Guid("C0414359-4197-4f96-B7A4-3BF14B733267");
    internal static readonly Guid GuidColorizer = new Guid("4D5C3021-D45E-4b66-B754-F8BD71B2E1C6");
    internal static readonly Guid GuidCompletionProvider = new Guid("1D139553-F40E-4feb-B19D-74778CFCEEAD");
    internal static readonly Guid GuidLangProperties =  new Guid("CB35EC5A-9FB2-4cb6-BB0B-A21451569A37");
    internal static readonly Guid GuidXmlLangService = new Guid("f6819a78-a205-47b5-be1c-675b3c7f0b8e");
    internal static readonly Guid GuidCmdUIProject = new Guid("115C9714-2545-4144-9D1A-ED01FE7ECCB0");
    
    internal const string UIContextEditor = "VsCoreEditor";
    internal const string UIContextDocument = "VsDocument";
    internal const int IDM_POPUP = 1;

    internal static readonly uint CmdIdGetItemIdFromNode = 0x100;

    #region Constants
    public const string CreateProjectDirectory = "Create Project Directory";
    public const string DefaultProjectLocation = "DefaultProjectLocation";
    public const string LastProjectDirectory = "LastProjectLocation";
    public const string ObjectViewSearches = "Object View Search";
    public const string ProjectsDirectory = "Projects";
    public const string ProjectLocations = "Project Locations";
    public const string RecentProjects = "Recent Projects";

    public static readonly Guid ModuleIdProjects = new Guid("3A8B0E94-DF3A-4B19-9ED6-4C543155EFDB");
    public static readonly Guid ModuleIdShell = new Guid("011FC400-086D-48E2-A9C1-C015EA7FD660");

    /// <summary>
    /// The Guid text is a const string so it can be used where only compile-time constants are
    /// allowed, such as attribute arguments. DefaultDocumentFactoryId is parsed from the same text,
    /// so the two always match.
    /// </summary>
    public const string DefaultDocumentFactory = "87A1D022-9A78-4341-A418-5832CAFB12AD";
    public static readonly Guid DefaultDocumentFactoryId = new Guid(DefaultDocumentFactory);

    public const int DynamicBarPosition = 560;

    public const string BarManager = "BarManager";
    public const string SysColorChange = "WM_SYSCOLORCHANGE";
    public const string AutotestsOnMainMenu = "AutotestsOnMainMenu";
    public const string ShowAutotestsForm = "AutotestsShowForm";

    /// <summary>
    /// Nine characters: both slashes, the pipe, colon, both wildcards, the double quote and angle
    /// brackets; the array can be passed straight to String.IndexOfAny.
    /// </summary>
    public static readonly char[] InvalidCharacters = new char[] { '\\', '|', '/', ':', '*', '?', '"', '<', '>' };

    /// <summary>
    /// Every RegKey value except RegKeyUserSettings ends with a backslash, so appending a name
    /// yields a nested path; for example, RegKeyOptions + "General" gives Options\General.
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

    // Constants from Options
    public const string OptionPathTextEditorGeneral = @"TextEditor\General";

    /// <summary>
    /// The Guid constructor accepts this braced form as well as the unbraced form used elsewhere in
    /// this class.
    /// </summary>
    public static readonly Guid ModuleIdTextEditor = new Guid("{A400785A-ABFC-4E69-AC95-047527AEF76A}");
    
    public const string ResourceIconError = "Images.error32.png";
    public const string ResourceIconWarning = "Images.warning32.png";
    public const string ResourceIconSuccess = "Images.success32.png";

    public const string DebuggerPath = "DebuggerPath";
    public const int TextLineMaxLength = 300000;

    public static readonly Guid CodeEditorMenuId = new Guid("{304B2744-D8B8-45a7-AAD6-D77D64DC8934}");
    public static readonly Guid SyntaxEditorMenuId = new Guid("{5BB66C15-B1AC-472b-A260-E9A338FC5AE6}");

    /// <summary>
    /// The value, not the member name, is the key text: TextElement_BreakpointError holds
    /// "BreakpointInvalid" and TextElement_BuiltinDataType holds "DataType", so renaming a member
    /// does not change the key.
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
    /// The Xml group uses lower-case values, unlike the entries above.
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
    /// A control character rather than a printable one, so it does not collide with characters that
    /// occur in ordinary file paths when used to join path text.
    /// </summary>
    public const char PathSeparator = (char)1;

    /// <summary>
    /// Custom clipboard format names; a data object must use these strings, not the member names.
    /// </summary>
    public const string CodeTemplateFormat = "CF_CODE_TEMPLATE";
    public const string DataObjectsFormat = "CF_DATA_OBJECTS";
    public const string DataObjectIdFormat = "CF_DATA_OBJECT_ID";
    public const string DataObjectIdsFormat = "CF_DATA_OBJECT_IDS";
    public const string FileSystemObjectFormat = "CF_FILESYSTEM_OBJECT";

    #endregion Constants
    /// <summary>
    /// Hierarchy property names used as string keys.
    /// </summary>
    public const string HierarchyPropertyAllowRename = "AllowRename";
    public const string HierarchyPropertyAllowDelete = "AllowDelete";
    public const string HierarchyPropertyAllowRefresh = "AllowRefresh";
    public const string HierarchyPropertyAllowProperties = "AllowProperties";
  }
}
