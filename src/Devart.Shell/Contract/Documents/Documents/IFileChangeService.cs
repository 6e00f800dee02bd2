using System.IO;

namespace Devart.Shell
{
    /// <summary>
    /// The fixed Guid identifies this service type, so keep it unchanged when renaming the
    /// interface.
    /// </summary>
    [System.Runtime.InteropServices.Guid("10F629FA-4B2B-5932-9EEB-A9E6AB5C7BD9")]
    public interface IFileChangeService
    {
        bool EnableRaisingEvents { get; set; }
        void AddFile(string fileName);
        void RemoveFile(string fileName);
        event FileSystemEventHandler FileChanged;
    }
}
