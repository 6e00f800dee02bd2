using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using EnvDTE;
using Microsoft.Win32;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Devart.Shell.Utils;
using Devart.Shell.Controls;

namespace Devart.Shell
{
  #region OutputService
  
  /// <summary>
  /// Registry-described output panes, cached between runs. Panes are keyed by name, and sortedPanes
  /// holds the same objects ordered by Position.
  /// </summary>
  internal class OutputService : IOutputService, ICacheable
  {
    #region Fields
    // registry key name for pane list management
    internal const string RegistryKeyName = "Output";
    // tool window with output
    protected IToolWindow outputWindow;
    // user-defined panes
    protected Dictionary<string, OutputPane> panes = new Dictionary<string, OutputPane>();
    // sorted user-defined panes
    protected List<OutputPane> sortedPanes = new List<OutputPane>();
    // handles asynchronous messages
    protected OutputActionDelegate outputActionHandler;
    // whether service is initialized
    bool initialized;
    // synchronizing object
    ISynchronizeInvoke synchronizingObject;
    #endregion
    #region Properties
    protected ISynchronizeInvoke SynchronizingObject
    {
      get { return synchronizingObject; }
    }
    #endregion
    #region Methods
    protected virtual OutputPane CreateOutputPane(string name, string caption, int iconIndex, int position, bool showTime, bool canContainErrors)
    {
      return new OutputPane(this, name, caption, iconIndex, position, showTime, canContainErrors);
    }
    #endregion
    
    #region Service
    /// <summary>
    /// Null or empty names always give null, so callers treat the default pane as unregistered.
    /// </summary>
    internal OutputPane GetPane(string paneName)
    {
      if (string.IsNullOrEmpty(paneName))
        return null; // default pane is not supported

      OutputPane op = null;
      if (panes.TryGetValue(paneName, out op))
        return op;

      return null;
    }
    // actions for service initialization
    protected virtual void Initialize()
    {
      this.synchronizingObject = ServiceManager.SyncInvoke;
      this.outputActionHandler = OnOutputAction;
    }
    // output action handler
    protected virtual void OnOutputAction(OutputAction action, string paneName, object[] args)
    {
      // Group requests are dropped while no output window is attached. args holds the text first
      // and the activate flag second.
      if (outputWindow == null)
        return;

      if (action == OutputAction.StartGroup)
        OnStartGroup(paneName, (string)args[0], (bool)args[1]);
      else if (action == OutputAction.EndGroup)
        OnEndGroup(paneName, (string)args[0], (bool)args[1]);
    }
    // loads user settings from registry
    protected void LoadUserSettings()
    {
      // open Output key
      RegistryKey key = null;
      try
      {
        // Per-user settings live under HKCU, while the pane list itself comes from HKLM. A failure
        // to open the key skips everything, including choosing an active pane.
        key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.RegistryRoot + RegistryKeyName, false);
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
        return;
      }
      // read "ActivePane" value
      string activePane = null;
      if (key != null)
      {
        try
        {
          foreach (OutputPane pane in panes.Values)
          {
            RegistryKey keyPane = null;
            try
            {
              // A pane with no saved subkey keeps its current Visible value.
              keyPane = key.OpenSubKey(pane.Name);
            }
            catch (Exception ex)
            {
              Tracer.WriteException(ex);
              continue;
            }
            if (keyPane != null)
            {
              try
              {
                // Visible is stored as a string. A value that is missing, non-string or unparsable
                // is logged and leaves Visible unchanged.
                pane.Visible = bool.Parse(keyPane.GetValue("Visible", true) as string);
              }
              catch (Exception ex)
              {
                Tracer.WriteException(ex);
              }
              finally
              {
                keyPane.Close();
              }
            }
          }
          // sets selected pane for output (default windows only)
          try
          {
            activePane = key.GetValue("ActivePane", null) as string;
          }
          catch (Exception ex)
          {
            Tracer.WriteException(ex);
          }
        }
        finally
        {
          key.Close();
        }
      }
      // An unknown, missing or empty saved name falls back to the first sorted pane. With no panes
      // at all, the value stays as read, which may be null.
      if (GetPane(activePane) == null && sortedPanes.Count > 0)
        activePane = sortedPanes[0].Name;
      ActivePane = activePane;
    }
    // saves user settings into registry
    protected void SaveUserSettings()
    {
      // open Output key
      RegistryKey key = null;
      try
      {
        key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.RegistryRoot + RegistryKeyName);
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
      }
      if (key == null)
        return;

      try
      {
        foreach (OutputPane pane in panes.Values)
        {
          RegistryKey keyPane = null;
          try
          {
            // Only Visible is written per pane; an ActivePane of null leaves any earlier saved
            // value in place.
            keyPane = key.CreateSubKey(pane.Name);
          }
          catch (Exception ex)
          {
            Tracer.WriteException(ex);
          }
          if (keyPane != null)
          {
            try
            {
              // Position, Caption, . are read from source by specific Shell
              keyPane.SetValue("Visible", pane.Visible.ToString());
            }
            catch (Exception ex)
            {
              Tracer.WriteException(ex);
            }
            finally
            {
              keyPane.Close();
            }
          }
        }
        // save selected pane for output in specific Shell
        try
        {
          if (this.ActivePane != null)
            key.SetValue("ActivePane", this.ActivePane);
        }
        catch (Exception ex)
        {
          Tracer.WriteException(ex);
        }
      }
      finally
      {
        key.Close();
      }
    }
    // saves dynamically added pane description
    protected virtual void SavePane(OutputPane pane, Stream stream)
    {
      // The field order here must match LoadPane exactly, because the stream carries no field
      // tags.
      StreamHelper.WriteString(stream, pane.Name);
      StreamHelper.WriteString(stream, pane.Caption);
      StreamHelper.WriteInt(stream, pane.Position);
      StreamHelper.WriteInt(stream, pane.IconIndex);
      StreamHelper.WriteBool(stream, pane.ShowTime);
      StreamHelper.WriteBool(stream, pane.CanContainErrors);
      StreamHelper.WriteImage(stream, pane.Icon);
    }
    // loads dynamically added pane description
    protected virtual OutputPane LoadPane(Stream stream)
    {
      string name = StreamHelper.ReadString(stream);
      string caption = StreamHelper.ReadString(stream);
      int position = StreamHelper.ReadInt(stream);
      int iconIndex = StreamHelper.ReadInt(stream);
      bool showTime = StreamHelper.ReadBool(stream);
      bool canContainErrors = StreamHelper.ReadBool(stream);
      // The constructor takes iconIndex before position, although the stream holds position first.
      OutputPane pane = CreateOutputPane(name, caption, iconIndex, position, showTime, canContainErrors);
      pane.Icon = StreamHelper.ReadImage(stream);
      
      return pane;
    }
    // pane was not registered
    protected void OnInvalidPane(string paneName)
    {
      Tracer.WriteInfoLine("Unregistered pane activation");
    }
    // detects output panes registered in the registry
    void DetectPanes()
    {
      // read registry
      RegistryKey key = null;
      try
      {
        // Panes are discovered only from HKLM subkeys. Any failure along the way just leaves the
        // pane set as it was.
        key = Registry.LocalMachine.OpenSubKey(ServiceManager.Shell.RegistryRoot + RegistryKeyName, false);
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
      }

      if (key == null)
        return;

      string[] paneNames = null;
      try
      {
        paneNames = key.GetSubKeyNames();
      }
      catch (Exception ex)
      {
        Tracer.WriteException(ex);
      }

      try
      {
        if (paneNames != null)
      	  foreach (string panename in paneNames)
        	{
            RegistryKey paneKey = null;
            try
            {
              paneKey = key.OpenSubKey(panename, false);
            }
            catch (Exception ex)
            {
              Tracer.WriteException(ex);
            }
            if (paneKey != null)
      	    {
          	  try
          	  {
              	string paneName = panename;
              	// IconId and canContainErrors are read as strings. ShowTime and Position are cast
              	// to int, so a value of another registry type throws and that pane is skipped.
              	// An absent ShowTime falls back to 0.
              	int iconIndex = int.Parse(paneKey.GetValue("IconId", "-1") as string);
              	int showTime = (int)paneKey.GetValue("ShowTime", 0);
              	int position = (int)paneKey.GetValue("Position", -1);
              	bool canContainErrors = bool.Parse((string)paneKey.GetValue("canContainErrors", "False"));
              
                string caption = MiscUtils.GetStringResource(paneKey, "Name", paneName);
              	// The indexer is used so that a repeated name replaces the earlier entry instead
              	// of throwing.
              	panes[paneName] = CreateOutputPane(paneName, caption,
                  iconIndex, position, showTime != 0, canContainErrors);
        	  }
            catch (Exception ex)
            {
              Tracer.WriteException(ex);
            }
            finally
            {
              paneKey.Close();
            }
      	  }
    	}
      }
      finally
      {
        key.Close();
      }
      // SortPanes appends to sortedPanes without clearing it, so it relies on the list being empty
      // beforehand.
      SortPanes();
    }
    // sorting user-defined panes
    void SortPanes()
    {
      // This is a stable insertion sort. Equal positions keep dictionary order, and a negative
      // position goes to the end. For example, positions 2, -1, 1 end up in the order 1, 2, -1.
      foreach (OutputPane pane in panes.Values)
      {
        int index = 0;
        if (pane.Position < 0)
          index = sortedPanes.Count;
        else
          while ((index < sortedPanes.Count) && (pane.Position >= sortedPanes[index].Position))
            index++;

        sortedPanes.Insert(index, pane);
      }
    }
    #endregion
    #region IOutputService
    // Gets or sets the name of the Output pane that is currently displayed in the Output window.
    public virtual string ActivePane
    {
      // The base class reports no active pane and ignores assignments; derived shells override
      // this.
      get { return null; }
      set { }
    }
    // returns reference to associated window (output window)
    public virtual IWindow Window
    {
      get { return outputWindow; }
    }
    // overloaded; calls long version of OutputString
    public virtual void OutputString(string paneName, string text)
    {
      this.OutputString(paneName, text, false);
    }
    // Appends a string to an output window pane.
    public virtual void OutputString(string paneName, string text, bool activatePane)
    {
    }
    // Appends an error string to an output window pane.
    public virtual void OutputErrorString(string paneName, string text, IError error)
    {
    }
    // Clears an output window pane.
    public virtual void Clear(string paneName)
    {
    }
    // Sets whether output window will scroll when new text is added to the output window pane.
    public virtual void SetScroll(string paneName, bool enabled)
    {
    }
    // Starts a group of related messages in an output pane.
    public void StartGroup(string paneName, string startText, bool activatePane)
    {
      // Calls from another thread are queued to the UI thread and return at once, so ordering
      // relative to direct calls is not guaranteed.
      if (SynchronizingObject != null && SynchronizingObject.InvokeRequired)
      {
        SynchronizingObject.BeginInvoke(outputActionHandler, new object[] { OutputAction.StartGroup, paneName, 
          new object[] { startText, activatePane } });
        return;
      }
      OnOutputAction(OutputAction.StartGroup, paneName, new object[] { startText, activatePane });
    }
    // Ends a group of related messages in an output pane.
    public void EndGroup(string paneName, string endText, bool activatePane)
    {
      if (SynchronizingObject != null && SynchronizingObject.InvokeRequired)
      {
        SynchronizingObject.BeginInvoke(outputActionHandler, new object[] { OutputAction.EndGroup, paneName, 
          new object[] { endText, activatePane } });
        return;
      }
      OnOutputAction(OutputAction.EndGroup, paneName, new object[] { endText, activatePane });
    }
    // unloads window
    public virtual void Unload()
    {
      outputWindow = null;
      DiscardLoadedData();
    }
    #endregion
    #region IOutputService Implementation
    /// <summary>
    /// The start text is written before the group opens. In OnEndGroup, the end text is written
    /// before the group closes.
    /// </summary>
    void OnStartGroup(string paneName, string startText, bool activatePane)
    {
      OutputPane pane = GetPane(paneName);
      if (pane == null)
      {
        OnInvalidPane(paneName);
        return;
      }
      OutputString(paneName, startText, activatePane);
      pane.BeginGroup();
    }
    // Ends a group of related messages in an output pane.
    void OnEndGroup(string paneName, string endText, bool activatePane)
    {
      OutputPane pane = GetPane(paneName);
      if (pane == null)
      {
        OnInvalidPane(paneName);
        return;
      }
      OutputString(paneName, endText, activatePane);
      pane.EndGroup();
    }
    #endregion
    #region ICacheable
    public virtual void DiscardLoadedData()
    {
      // Panes are disposed before the dictionary is cleared, so neither collection keeps disposed
      // panes.
      sortedPanes.Clear();
      foreach (OutputPane pane in panes.Values)
        pane.Dispose();
      panes.Clear();
    }
    // loads cached data
    public virtual void LoadFromCache(Stream stream)
    {
      // The first cache load also performs one-time initialization of the synchronizing object and
      // the handler.
      if (!initialized)
      {
        initialized = true;
        Initialize();
      }

      int count = StreamHelper.ReadInt(stream);
      for (int i = 0; i < count; i++)
      {
        OutputPane pane = LoadPane(stream);
        // Add throws on a duplicate name, so the cache must hold unique names.
        panes.Add(pane.Name, pane);
      }
      SortPanes();
    }

    // saves cached data
    public virtual void SaveToCache(Stream stream)
    {
      // Saving rebuilds the pane set from the registry, writes it out, and then discards it.
      // Nothing stays in memory afterwards.
      DetectPanes();
      
      ICollection values = panes.Values;
      StreamHelper.WriteInt(stream, values.Count);

      foreach (OutputPane pane in values)
        SavePane(pane, stream);
      DiscardLoadedData();
    }
    #endregion
  }
  #endregion OutputService
}
