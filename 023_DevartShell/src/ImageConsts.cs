/*
 * Integer image identifiers keyed by name. The general set runs from 1 to 83 with no gaps, and
 * Empty uses -1, so it cannot collide with any other entry. Three further blocks are built as
 * offsets from private base values. All members are const, so their values are fixed into each use
 * at compile time, and a change here affects other code only once it is recompiled.
 */
namespace Devart.Shell
{
    internal static class ImageConsts
    {
        /// <summary>
        /// Marks the absence of an image; no other member here is zero or negative.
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
        /// <summary>
        /// Three overlay identifiers, numbered in the same sequence as the ordinary images.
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
        /// <summary>
        /// Last entry of the contiguous block; the next free number in it is 84.
        /// </summary>
        public const int AutoRefresh = 83;

        // Property browser strip
        private const int StripIdPropertyBrowser = 400;
        public const int SortAlphabetical = StripIdPropertyBrowser;
        public const int SortCategorized = StripIdPropertyBrowser + 1;
        public const int ShowDescription = StripIdPropertyBrowser + 2;
        /// <summary>
        /// WebBrowser equals this base (600) and the rest add offsets; for example, FontSize is 600
        /// + 7 = 607. The offsets jump from 7 to 12, so no member here uses 608 through 611, and
        /// SyncContents is 612. Moving the base shifts the whole block together.
        /// </summary>
        private const int StripIdWebBrowser = 600;
        public const int WebBrowser = StripIdWebBrowser;
        public const int NavigateBack = StripIdWebBrowser + 1;
        public const int NavigateForward = StripIdWebBrowser + 2;
        public const int StopBrowser = StripIdWebBrowser + 3;
        public const int RefreshBrowser = StripIdWebBrowser + 4;
        public const int Home = StripIdWebBrowser + 5;
        public const int WebSearch = StripIdWebBrowser + 6;
        public const int FontSize = StripIdWebBrowser + 7;
        public const int SyncContents = StripIdWebBrowser + 12;
        public const int PreviousTopic = StripIdWebBrowser + 13;
        public const int NextTopic = StripIdWebBrowser + 14;
        public const int NewWindow = StripIdWebBrowser + 15;
        /// <summary>
        /// This block is declared after the 600 block but is numbered between the other two. Its
        /// five members take 500 through 504; for example, HelpIndexResults is 500 + 4 = 504.
        /// </summary>
        private const int StripIdHelp = 500;
        public const int HelpContents = StripIdHelp;
        public const int HelpIndex = StripIdHelp + 1;
        public const int HelpSearch = StripIdHelp + 2;
        public const int HelpSearchResults = StripIdHelp + 3;
        public const int HelpIndexResults = StripIdHelp + 4;
    }
}
