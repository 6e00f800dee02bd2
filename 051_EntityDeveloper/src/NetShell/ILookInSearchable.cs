/*
 * Extends ISearchable with FindAll, which takes text, options, a regex and a look-in criterion,
 * fills a caller-supplied results list and returns a searched count.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Devart.Shell;

namespace EntityDeveloper.NetShell
{
    internal interface ILookInSearchable : ISearchable
    {
        bool FindAll(string what, TextSearchOptions options, Regex expression, IModelCriterion lookInCriterion, 
            IList<ISearchResult> results, out int totalSearched);
    }
}
