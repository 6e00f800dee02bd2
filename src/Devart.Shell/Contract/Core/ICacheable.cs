using System.IO;

namespace Devart.Shell
{
    /// A service whose state is kept in the shell's UI cache between runs.
    public interface ICacheable
    {
        void LoadFromCache(Stream stream);
        void SaveToCache(Stream stream);
        void DiscardLoadedData();
    }
}
