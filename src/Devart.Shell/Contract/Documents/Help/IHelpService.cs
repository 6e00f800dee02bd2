using System.Collections;

namespace Devart.Shell
{
    [System.Runtime.InteropServices.Guid("85911348-C55A-5C76-B1A9-DE781F25149B")]
    public interface IHelpService
    {
        /// <summary>
        /// keywordTable is a non-generic Hashtable, so its key and value types are not checked at
        /// compile time.
        /// </summary>
        void AddKeywordMap(Hashtable keywordTable);
        IHelpContext CreateEmptyHelpContext();
        void ShowHelpFromF1Keyword(string keyword);
        void ShowHelpFromKeyword(string keyword);
        void ShowHelpFromUrl(string url);
    }
}
