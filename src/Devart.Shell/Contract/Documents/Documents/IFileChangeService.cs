using System.IO;

namespace Devart.Shell
{
    public interface IFileChangeService
    {
        bool EnableRaisingEvents { get; set; }
        void AddFile(string fileName);
        void RemoveFile(string fileName);
        event FileSystemEventHandler FileChanged;
    }
}
