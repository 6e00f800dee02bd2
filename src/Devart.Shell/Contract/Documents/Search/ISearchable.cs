using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Devart.Shell
{
    public interface ISearchable
    {
        TextSearchOptions Options { get; set; }
        FindReplaceOperations SupportedOperations { get; }
        bool FirstSearch { get; set; }
        string DocumentMoniker { get; }
        string DocumentView { get; }
        Guid EditorFactoryId { get; }
        string CurrentText { get; }
        ITargetSelection TargetSelection { get; }

        /// <summary>
        /// Release ends the search session on this target.
        /// </summary>
        void Release();
        /// <summary>
        /// The call fills results, and the bool tells whether anything matched.
        /// </summary>
        bool FindAll(string what, TextSearchOptions options, Regex expression, IList<ISearchResult> results);
        bool Find(string what, TextSearchOptions options, Regex expression);
        /// <summary>
        /// FindNext and FindPrevious repeat the last Find with its options.
        /// </summary>
        bool FindNext();
        bool FindPrevious();
        int MarkAll(string str, TextSearchOptions options, Regex expression, bool clearPrevious);
        /// <summary>
        /// match is the hit being replaced, so replaceWith can use its groups.
        /// </summary>
        bool ReplaceCurrent(string replaceWith, TextSearchOptions options, Match match);
        int ReplaceAll(string replaceWhat, string replaceWith, TextSearchOptions options, Regex expression, IList<ISearchResult> results);
        void GoToResult(ISearchResult searchResult);
        void TrackResults(IList<ISearchResult> results);
        void SearchIncremental(bool reverse, bool searchFromBegin);
    }
}
