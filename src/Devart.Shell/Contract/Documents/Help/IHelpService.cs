using System.Collections;

namespace Devart.Shell
{
    public interface IHelpService
    {
        void AddKeywordMap(Hashtable keywordTable);
        IHelpContext CreateEmptyHelpContext();
        void ShowHelpFromF1Keyword(string keyword);
        void ShowHelpFromKeyword(string keyword);
        void ShowHelpFromUrl(string url);
    }
}
