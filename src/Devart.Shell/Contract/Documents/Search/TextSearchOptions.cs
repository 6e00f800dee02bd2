using System;

namespace Devart.Shell
{
    [Flags]
    public enum TextSearchOptions
    {
        None = 0,
        MatchCase = 0x1,
        /// <summary>
        /// Aliases share bits: MatchCase and CaseSensitive are both 0x1, so either name tests the
        /// same flag.
        /// </summary>
        CaseSensitive = MatchCase,
        MatchWholeWord = 0x2,
        SearchUp = 0x4,
        FindUp = SearchUp,
        Backwards = SearchUp,
        WrapAround = 0x8,
        SearchInSelection = 0x10,
        SelectionOnly = SearchInSelection,
        SearchHidden = 0x20,
        MatchSpecifiedPattern = 0x40,
        IncludeSubFolders = 0x80,
        FileNamesOnly = 0x100,
        KeepModifiedFilesOpen = 0x200,
        SearchOnFinish = 0x400,
        SearchOnTargetConditionsChange = 0x800,
        Xml = 0x1000,
        // The IDE's find options the hosted shell passes on.
        SearchReverse = SearchUp,
        SelectionScope = SearchInSelection,
        /// <summary>
        /// WildCards and RegularExpression are separate bits, so MatchCase | RegularExpression is
        /// 0x4001.
        /// </summary>
        WildCards = 0x2000,
        RegularExpression = 0x4000,
        FindWhatCharGroupMatch = 0x8000,
        ExtendedFindWhatCharGroup = 0x10000
    }
}
