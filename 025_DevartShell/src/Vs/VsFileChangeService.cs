using System;
using System.Collections;
using System.IO;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
  #region VsFileChangeService

  /// <summary>
  /// Bridges the IDE file change notifications to FileSystemWatcher-style events. Tracked files are
  /// keyed by lower-cased path, so lookups ignore case.
  /// </summary>
  internal sealed class VsFileChangeService : IFileChangeService, IVsFileChangeEvents
  {
    #region Private Fields

    private IVsFileChangeEx fileChanges;
    private bool eventsEnabled = true;

    private Hashtable files = new Hashtable();

    #endregion

    #region .Ctor

    public VsFileChangeService(IVsServiceProvider serviceProvider)
    {
      fileChanges = serviceProvider.GetService(typeof(SVsFileChangeEx)) as IVsFileChangeEx;
    }

    #endregion

    #region Private methods
    private TrackFile GetFile(string fileName)
    {
      return files[fileName.ToLower()] as TrackFile;
    }
    #endregion

    /// <summary>
    /// ServiceManager invokes this method when he unloads from memory.
    /// Service needs to close down all of its resources.
    /// </summary>
    public void Unload()
    {
    }

    #region IFileChangeService Members

    public event FileSystemEventHandler FileChanged;

    public event FileSystemEventHandler FileDeleted;

    public event RenamedEventHandler FileRenamed;

    public bool EnableRaisingEvents
    {
      get
      {
        return eventsEnabled;
      }
      set
      {
        eventsEnabled = value;
        OnEnabledRaisingEventsChanged(eventsEnabled);
      }
    }

    /// <summary>
    /// Starts watching changes to a specified file.
    /// </summary>
    /// <param name="fileName"></param>
    public void AddFile(string fileName)
    {
      // A file that is already tracked is not advised twice.
      if (GetFile(fileName) != null)
        return;
      uint cookie = 0;
      int hr = fileChanges.AdviseFileChange(fileName,
        (uint)(_VSFILECHANGEFLAGS.VSFILECHG_Attr | _VSFILECHANGEFLAGS.VSFILECHG_Time |
        _VSFILECHANGEFLAGS.VSFILECHG_Size |
        _VSFILECHANGEFLAGS.VSFILECHG_Add | _VSFILECHANGEFLAGS.VSFILECHG_Del), this, out cookie);
      // When the advise call fails, the file is not recorded, so RemoveFile and IgnoreFile treat
      // it as untracked.
      if (hr != VSConstants.S_OK)
        return;
      files.Add(fileName.ToLower(), new TrackFile(fileName, cookie));
    }

    /// <summary>
    /// Stops watching changes to a specified file.
    /// </summary>
    /// <param name="fileName"></param>
    public void RemoveFile(string fileName)
    {
      TrackFile file = GetFile(fileName);
      if (file != null)
      {
        fileChanges.UnadviseFileChange(file.Cookie);
        files.Remove(fileName.ToLower());
      }
    }

    /// <summary>
    /// Suspends the raising of the FileChanged event for the specified file.
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="ignore"></param>
    public void IgnoreFile(string fileName, bool ignore)
    {
      TrackFile file = GetFile(fileName);
      if (file != null)
        fileChanges.IgnoreFile(file.Cookie, file.FileName, ignore ? 1 : 0);
    }
    #endregion

    #region Internal methods
    private void OnEnabledRaisingEventsChanged(bool eventsEnabled)
    {
      if (eventsEnabled)
      {
        // enable raising events      
        foreach (string fileName in files.Keys)
        {
          fileChanges.SyncFile(fileName);
          IgnoreFile(fileName, false);
        }
      }
      else
      { // disable raising events
        // While events are disabled, each file is ignored; files are synced again before events are
        // re-enabled, so changes made during the pause are not reported later.
        foreach (string fileName in files.Keys)
        {
          IgnoreFile(fileName, true);
          fileChanges.SyncFile(fileName);
        }
      }
    }
    #endregion
    #region IVsFileChangeEvents Members

    public int DirectoryChanged(string pszDirectory)
    {
      return VSConstants.S_OK;
    }

    public int FilesChanged(uint cChanges, string[] rgpszFile, uint[] rggrfChange)
    {
      for (int i = 0; i < cChanges; i++)
      {
        string fileName = rgpszFile[i];
        uint change = rggrfChange[i];
        // Delete takes precedence over add. An add flag is reported as a rename whose old and new
        // names are the same path.
        if ((change & (uint)_VSFILECHANGEFLAGS.VSFILECHG_Del) != 0)
        { // Deleted
          if (FileDeleted != null)
            FileDeleted(this, new FileSystemEventArgs(WatcherChangeTypes.Deleted,
              Path.GetDirectoryName(fileName), Path.GetFileName(fileName)));
        }
        else if ((change & (uint)_VSFILECHANGEFLAGS.VSFILECHG_Add) != 0)
        { // Renamed      
          if (FileRenamed != null)
            FileRenamed(this, new RenamedEventArgs(WatcherChangeTypes.Renamed,
              Path.GetDirectoryName(fileName), fileName, fileName));
        }
        else if (change != (uint)_VSFILECHANGEFLAGS.VSFILECHG_Attr)
        { // Changed
          if (FileChanged != null)
            FileChanged(this, new FileSystemEventArgs(WatcherChangeTypes.Changed,
              Path.GetDirectoryName(fileName), Path.GetFileName(fileName)));
        }
      }
      return VSConstants.S_OK;
    }

    #endregion

    private class TrackFile
    {
      public string FileName;
      public uint Cookie;

      public TrackFile(string fileName, uint cookie)
      {
        FileName = fileName;
        Cookie = cookie;
      }
    }
  }

  #endregion
}
