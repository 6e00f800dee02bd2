namespace Devart.Shell
{
    public interface ISearchResult : ITextAddress
    {
        /// <summary>
        /// Moniker names the document that holds the match at this address.
        /// </summary>
        string Moniker { get; }
        string LocationInfo { get; }
    }
}
