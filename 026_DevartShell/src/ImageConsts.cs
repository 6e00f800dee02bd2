/*
 * Assigns integer ids to the shell's images, one named constant per image, in separate ranges:
 * general images from 1 to 83, project images from 100, text editor images from 200 and property
 * browser images from 400. Empty (-1) lies outside every range. Callers use these ids to pick an
 * image.
 */
namespace Devart.Shell
{
  /// <summary>
  /// Constants for images.
  /// </summary>
  internal static class ImageConsts
  {
    /// <summary>
    /// Marks the start of the project range, so ProjectManager shares its value 100. The project
    /// ids then count up to CancelDeploy at 109.
    /// </summary>
    private const int StripIdProject = 100;
    public const int ProjectManager = 100;
    public const int ObjectViewWindow = 101;
    public const int Project = 102;
    public const int NewProject = 103;
    public const int ProjectWizard = 104;
    public const int OpenProject = 105;
    public const int BuildProject = 106;
    public const int CancelBuild = 107;
    public const int DeployProject = 108;
    public const int CancelDeploy = 109;
    /// <summary>
    /// Negative, so it can never equal an id in any of the ranges below.
    /// </summary>
    public const int Empty = -1;
    /// <summary>
    /// The general range starts here at 1 and has no strip-start constant of its own. Each entry is
    /// one more than the entry before it.
    /// </summary>
    public const int Open = 1;
    public const int Save = 2;
    public const int SaveAll = 3;
    public const int PageSetup = 4;
    public const int Print = 5;
    public const int Cut = 6;
    public const int Copy = 7;
    public const int Paste = 8;
    public const int Delete = 9;
    public const int Undo = 10;
    public const int Redo = 11;
    public const int Find = 12;
    public const int Replace = 13;
    public const int FindInFiles = 14;
    public const int ReplaceInFiles = 15;
    public const int StopFind = 16;
    public const int HorzGroup = 17;
    public const int VertGroup = 18;
    public const int CloseAll = 19;
    public const int Options = 20;
    public const int Properties = 21;
    public const int Error = 22;
    public const int Warning = 23;
    public const int Information = 24;
    public const int StartPage = 25;
    public const int PropWindow = 26;
    public const int Output = 27;
    public const int ErrorList = 28;
    public const int FindReplace = 29;
    public const int FindResults = 30;
    public const int FindResults2 = 31;
    public const int DocumentOutline = 32;
    public const int DynamicHelp = 33;
    public const int CurrentItem = 34;
    public const int Swap = 35;
    public const int Image = 36;
    public const int SmallIcons = 37;
    public const int LargeIcons = 38;
    public const int Folder = 39;
    public const int OpenFolder = 40;
    public const int NewFolder = 41;
    public const int File = 42;
    public const int NewFile = 43;
    public const int TextFile = 44;
    public const int XmlFile = 45;
    public const int OutputGeneral = 46;
    public const int Devart = 47;
    public const int HomePage = 48;
    public const int TechSupport = 49;
    public const int Forum = 50;
    public const int HelpDocument = 51;
    public const int Pin = 52;
    public const int Refresh = 53;
    public const int StopRefresh = 54;
    public const int Compile = 55;
    public const int CompileDebug = 56;
    public const int OverlayInvalid = 57;
    public const int OverlayBlackLink = 58;
    public const int OverlayGreenLink = 59;
    public const int GotoCurrentResult = 60;
    public const int GotoPrevResult = 61;
    public const int GotoNextResult = 62;
    public const int ClearAll = 63;
    public const int LeftArrow = 64;
    public const int RightArrow = 65;
    public const int DownArrow = 66;
    public const int UpArrow = 67;
    public const int DoubleLeftArrow = 68;
    public const int DoubleRightArrow = 69;
    public const int GoRightArrow = 70;
    public const int FolderLevelUp = 71;
    public const int WarningLowLevel = 72;
    public const int WarningHighLevel = 73;
    public const int CopySpecial = 74;
    public const int PasteSpecial = 75;
    public const int CutSpecial = 76;
    public const int FilterCommon = 77;
    public const int Collapse = 78;
    public const int Expand = 79;
    public const int ChangeMainView = 80;
    public const int NormalLayout = 81;
    public const int SplittedLayout = 82;
    /// <summary>
    /// The last general id is 83. A new general image can take 84 up to 99 before it would collide
    /// with ProjectManager at 100.
    /// </summary>
    public const int AutoRefresh = 83;


    // Property Browser Images
    private const int StripIdPropertyBrowser = 400;
    /// <summary>
    /// The property browser range starts at StripIdPropertyBrowser, so SortAlphabetical equals it
    /// at 400. ShowDescription ends the range at 402.
    /// </summary>
    public const int SortAlphabetical = 400;
    public const int SortCategorized = 401;
    public const int ShowDescription = 402;

    // Text Editor Images
    private const int StripIdTextEditor = 200;
    /// <summary>
    /// The text editor range starts at StripIdTextEditor, so ToggleBookmark shares its value 200.
    /// The ids then rise by one up to FormatCurrent.
    /// </summary>
    public const int ToggleBookmark = 200;
    public const int PrevBookmark = 201;
    public const int NextBookmark = 202;
    public const int ClearBookmarks = 203;
    public const int MemberList = 204;
    public const int ParameterInfo = 205;
    public const int QuickInfo = 206;
    public const int CompleteWord = 207;
    public const int DecreaseIndent = 208;
    public const int IncreaseIndent = 209;
    public const int CommentSelection = 210;
    public const int UncommentSelection = 211;
    public const int WordWrap = 212;
    public const int ViewSpaces = 213;
    public const int FormatDocument = 214;
    public const int FormatSelection = 215;
    public const int GotoDefinition = 216;
    public const int GotoDeclaration = 217;
    public const int RenameSymbol = 218;
    public const int LineNumbers = 219;
    /// <summary>
    /// The text editor range ends at 220. It stays well below the property browser range at 400, so
    /// entries can be added here without clashing.
    /// </summary>
    public const int FormatCurrent = 220;
  }
}
