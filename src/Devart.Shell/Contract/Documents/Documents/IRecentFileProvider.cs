using System;

namespace Devart.Shell
{
    public interface IRecentFileProvider
    {
        string[] RecentFiles { get; }
        void OpenRecentFile(string filePath, string initialView);
        /// <summary>
        /// ListChanged carries no data, so handlers reread RecentFiles to get the new list.
        /// </summary>
        event EventHandler ListChanged;
    }
}
