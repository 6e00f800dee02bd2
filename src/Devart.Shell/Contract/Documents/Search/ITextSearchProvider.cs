namespace Devart.Shell
{
    // A search scope: its own search target, and the next provider to search after it.
    public interface ITextSearchProvider
    {
        int ItemCount { get; }
        ITextSearchProvider NextTarget { get; }
        ITextSearchProvider SearchTarget { get; }
        void SetSearchFilter(string filter);
    }
}
