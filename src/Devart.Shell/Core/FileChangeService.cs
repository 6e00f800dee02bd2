using System;
using System.Collections.Generic;
using System.IO;

namespace Devart.Shell
{
    // Watches the files of the open documents and reports their changes on the UI thread.
    internal sealed class FileChangeService : IFileChangeService, IService
    {
        /// <summary>
        /// Keyed by full path with case ignored, so a file gets one watcher however its name is
        /// written.
        /// </summary>
        private readonly Dictionary<string, FileSystemWatcher> watchers = new Dictionary<string, FileSystemWatcher>(StringComparer.OrdinalIgnoreCase);
        private bool enableRaisingEvents = true;

        public event FileSystemEventHandler FileChanged;

        public bool EnableRaisingEvents
        {
            get { return enableRaisingEvents; }
            set
            {
                // Applies to existing watchers; files added later take the current value too.
                enableRaisingEvents = value;
                foreach (FileSystemWatcher watcher in watchers.Values)
                    watcher.EnableRaisingEvents = value;
            }
        }

        public void AddFile(string fileName)
        {
            string path = Path.GetFullPath(fileName);
            if (watchers.ContainsKey(path))
                return;
            FileSystemWatcher watcher = new FileSystemWatcher(Path.GetDirectoryName(path), Path.GetFileName(path));
            // Only writes and size changes are reported, not renames or attribute changes.
            watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.Size;
            // Changed events are marshalled to the UI thread through SyncInvoke.
            watcher.SynchronizingObject = ServiceManager.SyncInvoke;
            watcher.Changed += Watcher_Changed;
            watcher.EnableRaisingEvents = enableRaisingEvents;
            watchers.Add(path, watcher);
        }

        public void RemoveFile(string fileName)
        {
            string path = Path.GetFullPath(fileName);
            FileSystemWatcher watcher;
            if (!watchers.TryGetValue(path, out watcher))
                return;
            watchers.Remove(path);
            watcher.Dispose();
        }

        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            // A single save can raise several Changed events for the same file.
            if (FileChanged != null)
                FileChanged(this, e);
        }

        public void Unload()
        {
            foreach (FileSystemWatcher watcher in watchers.Values)
                watcher.Dispose();
            watchers.Clear();
        }
    }
}
