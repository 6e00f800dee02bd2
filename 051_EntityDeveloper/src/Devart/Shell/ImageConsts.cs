/*
 * Integer identifiers for shell images. Empty is -1, and the main set runs without gaps from Open
 * at 1 to AutoRefresh at 83, with no entry at 0. A second range starts at 400 for the sort and
 * description entries, anchored by the private StripIdPropertyBrowser constant. Because these are
 * const fields, their values are copied into each expression that uses them at compile time, so
 * changing one needs every user rebuilt.
 */
namespace Devart.Shell
{
    internal static class ImageConsts
    {
        /// <summary>
        /// Negative, so it cannot equal any identifier in either range.
        /// </summary>
        public const int Empty = -1;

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

        /// <summary>
        /// Numbering continues straight on from Properties at 21; the blank lines only group the
        /// entries.
        /// </summary>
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

        /// <summary>
        /// Pin starts a run at 52 that continues from HelpDocument at 51.
        /// </summary>
        public const int Pin = 52;
        public const int Refresh = 53;
        public const int StopRefresh = 54;
        public const int Compile = 55;
        public const int CompileDebug = 56;

        /// <summary>
        /// Overlay entries 57 to 59 sit in the same sequence as the ordinary entries.
        /// </summary>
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

        public const int AutoRefresh = 83;

        /// <summary>
        /// The private base of the second range. SortAlphabetical repeats its value, 400, and the
        /// next two entries follow at 401 and 402.
        /// </summary>
        private const int StripIdPropertyBrowser = 400;
        public const int SortAlphabetical = 400;
        public const int SortCategorized = 401;
        public const int ShowDescription = 402;
    }
}
