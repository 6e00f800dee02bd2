/*
 * Watches files through the Visual Studio file change service and turns its callbacks into
 * FileSystemWatcher-style events. AddFile registers a file once for attribute, add, delete, time
 * and size changes, keeping the returned cookie under the lower-cased path, and RemoveFile and
 * IgnoreFile find it by the same key. Switching EnableRaisingEvents tells the service to ignore or
 * resume every tracked file. FilesChanged maps each reported change to FileDeleted, FileRenamed or
 * FileChanged.
 */
namespace Devart.Shell.Vs
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.IO;

  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.Shell.Interop;


  //
  // VsFileDependencyService.cs
  //
  internal sealed class VsFileChangeService : IFileChangeService, IVsFileChangeEvents, IService
  {
    //
    // local variables
    //

    private IVsFileChangeEx fileChanges;
    private bool eventsEnabled = true;
    /// <summary>
    /// Keys are lower-cased paths, so lookups ignore case; values are TrackFile entries.
    /// </summary>
    private Hashtable files = new Hashtable();

    //
    // constructor and destructor
    //

    public VsFileChangeService(IVsServiceProvider serviceProvider)
    {
      // Null if the provider does not supply the service.
      this.fileChanges = serviceProvider.GetService(typeof(SVsFileChangeEx)) as IVsFileChangeEx;
    }

    //
    // local methods
    //

    private TrackFile GetFile(string fileName)
    {
      return files[fileName.ToLower()] as TrackFile;
    }

    //
    // events
    //

    public event FileSystemEventHandler FileChanged;
    public event FileSystemEventHandler FileDeleted;
    public event RenamedEventHandler FileRenamed;

    //
    // public methods
    //

    public bool EnableRaisingEvents
    {
      get { return eventsEnabled; }
      // The ignore state of every tracked file is reapplied even when the value does not change.
      set
      {
        eventsEnabled = value;
        OnEnabledRaisingEventsChanged(eventsEnabled);
      }
    }

    public void AddFile(string fileName)
    {
      if (GetFile(fileName) != null)
        return;
      uint cookie = 0;
      int result = fileChanges.AdviseFileChange(fileName, (uint)(_VSFILECHANGEFLAGS.VSFILECHG_Attr | _VSFILECHANGEFLAGS.VSFILECHG_Add | _VSFILECHANGEFLAGS.VSFILECHG_Del |
        _VSFILECHANGEFLAGS.VSFILECHG_Time | _VSFILECHANGEFLAGS.VSFILECHG_Size), this, out cookie);
      // When advising fails, the file is simply left untracked; no error is raised.
      if (result != VSConstants.S_OK)
        return;

      // The path is stored with its original casing for later IgnoreFile calls.
      files.Add( fileName.ToLower(), new TrackFile(fileName, cookie));
    }

    public void RemoveFile(string fileName)
    {
      TrackFile file = GetFile(fileName);
      if (file != null)
      {
        int result = fileChanges.UnadviseFileChange(file.Cookie);
        files.Remove(fileName.ToLower());
      }
    }

    public void IgnoreFile(string fileName, bool ignore)
    {
      TrackFile file = GetFile(fileName);
      if (file != null)
      {
        int result = fileChanges.IgnoreFile(file.Cookie, file.FileName, ignore ? 1 : 0);
      }
    }

    public void Unload()
    {
    }

    private void OnEnabledRaisingEventsChanged(bool eventsEnabled)
    {
      if (eventsEnabled)
      {
        // Keys are lower-cased, so SyncFile gets the lower-cased path while IgnoreFile uses the
        // stored casing.
        foreach (string fileName in files.Keys)
        {
          // Syncing brings the file's stored state up to date, so changes made while events were
          // off are not reported later as new.
          fileChanges.SyncFile(fileName);
          IgnoreFile(fileName, false);
        }
      }
      else
      {
        // Each file is ignored first, then its stored state synced.
        foreach (string fileName in files.Keys)
        {
          IgnoreFile(fileName, true);
          fileChanges.SyncFile(fileName);
        }
      }
    }

    class TrackFile
    {
      public string FileName;
      public uint Cookie;

      public TrackFile(string fileName, uint cookie)
      {
        this.FileName = fileName;
        this.Cookie = cookie;
      }
    }

    #region IVsFileChangeEvents Members

    public int DirectoryChanged(string pszDirectory)
    {
      return VSConstants.S_OK;
    }

    public int FilesChanged(uint cChanges, string[] rgpszFile, uint[] rggrfChange)
    {
      // cChanges gives the number of entries in both arrays.
      for (int i = 0; i < cChanges; i++)
      {
        string fileName = rgpszFile[i];
        uint changeType = rggrfChange[i];
        // Flags are tested in order: delete wins over add, add over the rest; Del with Time raises
        // only FileDeleted.
        if ((changeType & (uint) _VSFILECHANGEFLAGS.VSFILECHG_Del) != 0)
        {
          if (FileDeleted != null)
            FileDeleted(this, new FileSystemEventArgs(WatcherChangeTypes.Deleted, Path.GetDirectoryName(fileName), Path.GetFileName(fileName)));
        }
        else if ((changeType & (uint)_VSFILECHANGEFLAGS.VSFILECHG_Add) != 0)
        {
          // Both the new and the old name are passed as the full path.
          if (FileRenamed != null)
            FileRenamed(this, new RenamedEventArgs(WatcherChangeTypes.Renamed, Path.GetDirectoryName(fileName), fileName, fileName));
        }
        else if (changeType != (uint) _VSFILECHANGEFLAGS.VSFILECHG_Attr)
        {
          if (FileChanged != null)
            FileChanged(this, new FileSystemEventArgs(WatcherChangeTypes.Changed, Path.GetDirectoryName(fileName), Path.GetFileName(fileName)));
        }
      }

      return VSConstants.S_OK;
    }

    #endregion
  }

}
