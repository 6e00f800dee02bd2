/*
 * Records which command bars and tool windows belong to each named UI context, turns those records
 * into live contexts and switches their active state on request. RegisterUIContext and the two
 * AutoVisibility methods only fill registeredContexts with CommandContextInfo entries keyed by
 * context name. The live UIContextCollection is built by Initialize, which runs once, from
 * CheckInit or from LoadFromCache. Activation requests go through SetUIContextActive and are held
 * back while suspension is on. They are applied in one batch when SetUIContextChangesSuspense
 * brings the counter back to zero. The cacheable subclass writes the registrations to a stream and
 * rebuilds contexts from it.
 */
using System;
using System.Collections;
using EnvDTE;
using Devart.Shell.Controls;
using Devart.Shell.Utils;
using DevExpress.XtraBars;

namespace Devart.Shell
{
  #region CommandContextInfo
  /// <summary>
  /// Holds bar names and tool window ids rather than objects, so it can be filled before those bars
  /// and windows exist. Both Attach methods ignore an entry that is already listed.
  /// </summary>
  internal sealed class CommandContextInfo
  {
    public string Name;
    public Guid Id;
    public ArrayList AttachedBars;
    public ArrayList AttachedToolWindows;

    public CommandContextInfo(string name, Guid id)
    {
      Name = name;
      Id = id;
      AttachedBars = new ArrayList();
      AttachedToolWindows = new ArrayList();
    }

    public void AttachCommandBar(string name)
    {
      if (AttachedBars.Contains(name))
        return;
      AttachedBars.Add(name);
    }

    public void AttachToolWindow(Guid id)
    {
      if (AttachedToolWindows.Contains(id))
        return;
      AttachedToolWindows.Add(id);
    }
  }
  #endregion
  
  #region UIContextsService
  internal class UIContextsService : IUIContextsService
  {
    protected BarManager barManager;
    protected UIContextCollection uicontexts;
    protected Hashtable registeredContexts = new Hashtable();
    /// <summary>
    /// Maps each context to the last active state requested while changes are suspended; a later
    /// request for the same context overwrites the earlier one.
    /// </summary>
    private Hashtable suspendedContextChanges = new Hashtable();
    protected bool initialized;
    private int suspendUIContextChangesCounter;
    /// <summary>
    /// True while this service itself is changing IsActive. SetUIContextActive and
    /// SetUIContextChangesSuspense return at once while it is set, so calls made during an
    /// activation are dropped.
    /// </summary>
    private bool innerActivation;

    #region Service
    // Service needs an initializing, performed after load from cache, before any operations;
    // will be automatically checked on entry in any public method
    protected virtual void Initialize()
    {
      uicontexts = CreateUIContextCollection();
      
      if (ServiceManager.Globals.GetVariableExists("BarManager"))
        barManager = (BarManager)ServiceManager.Globals["BarManager"];
        
      if (registeredContexts != null && registeredContexts.Count > 0)
        InitializeRegisteredContexts();
    }
    internal virtual IUIContext CreateContext(UIContextCollection collection, string name, Guid id)
    {
        return new UIContext(collection, name, id);
    }
    protected virtual UIContextCollection CreateUIContextCollection()
    {
        return new UIContextCollection(this);
    }
    // check initialization state
    void CheckInit()
    {
      if (!this.initialized)
      {
        this.initialized = true;
        Initialize();
      }
    }
    // initializes registered contexts after deserialization
    void InitializeRegisteredContexts()
    {
      // Each bar name and tool window id is resolved through ServiceManager, and any that cannot
      // be found are skipped without error.
      foreach (CommandContextInfo info in registeredContexts.Values)
      {
          IUIContext context = uicontexts.Add(info.Name, info.Id);
          // add all command bars
          foreach (string name in info.AttachedBars)
          {
              ICommandBar commandBar = ServiceManager.CommandBars[name];
              if (commandBar != null)
                  context.CommandBars.Add(commandBar);
          }
          // add all tool windows
          foreach (Guid id in info.AttachedToolWindows)
          {
              IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(id);
              if (toolWindow != null)
                  context.ToolWindows.Add(toolWindow);
          }
      }

      // After this, registeredContexts is empty; later Register calls only record new entries.
      registeredContexts.Clear();
      registeredContexts = new Hashtable();
    }
    #endregion
    #region IUIContextsService

    /// <summary>
    /// Builds a new collection on every call, holding only the contexts whose IsActive is true.
    /// Reading Contexts first runs CheckInit.
    /// </summary>
    public IUIContextCollection ActiveContexts
    {
      get
      {
        UIContextCollection ret = new UIContextCollection(this);

        foreach (IUIContext context in Contexts)
          if (context.IsActive)
            ret.Add(context);

        return ret;
      }
    }
    public IUIContextCollection Contexts
    {
      get
      {
        CheckInit();
        return uicontexts;
      }
    }
    public bool GetUIContextActive(string contextName)
    {
      CheckInit();
      IUIContext context = uicontexts[contextName];
      return (context != null && context.IsActive);
    }
    public virtual void SetUIContextActive(string contextName, bool active)
    {
      CheckInit();
      // A null name, a call made during another activation and an unknown context name are all
      // ignored.
      if (contextName == null || innerActivation)
        return;
      IUIContext context = uicontexts[contextName];
      if (context != null)
      {
        // While suspended, the request is stored rather than applied. For example, setting A true
        // and then A false leaves A false to be applied on resume.
        if (suspendUIContextChangesCounter != 0)
        {
          suspendedContextChanges[context] = active;
          return;
        }
        
        // safe set active
        innerActivation = true;
        try
        {
          context.IsActive = active;
        }
        finally
        {
          innerActivation = false;
        }
      }
    }
    public void SetUIContextChangesSuspense(bool suspended)
    {
      if (innerActivation)
        return;
      // suspend
      if (suspended)
        suspendUIContextChangesCounter++;
      else
        suspendUIContextChangesCounter--;
      
      // Nesting example: two suspend calls raise the counter to 2. The first resume brings it to 1
      // and nothing is applied; the second brings it to 0 and the stored changes run. Surplus
      // resume calls are clamped back to 0.
      if (suspendUIContextChangesCounter <= 0)
      {
        // unsuspend
        suspendUIContextChangesCounter = 0;
        barManager.BeginUpdate();
        innerActivation = true;
        try
        {
          // deactivate first
          foreach (IUIContext context in suspendedContextChanges.Keys)
            if (!(bool)suspendedContextChanges[context])
              context.IsActive = false;
          // then activate
          foreach (IUIContext context in suspendedContextChanges.Keys)
            if ((bool)suspendedContextChanges[context])
              context.IsActive = true;
        }
        finally
        {
          innerActivation = false;
          barManager.EndUpdate();
        }
        suspendedContextChanges.Clear();
      }      
    }
    /// <summary>
    /// If the name is already known, for example from an AutoVisibility call that created it with
    /// Guid.Empty, only its Id is replaced and its attachments are kept.
    /// </summary>
    public void RegisterUIContext(string contextName, Guid id)
    {
      if (registeredContexts[contextName] != null)
      {
        ((CommandContextInfo)registeredContexts[contextName]).Id = id;
        return;
      }
      registeredContexts[contextName] = new CommandContextInfo(contextName, id);
    }
    public void SetCommandBarAutoVisibility(string commandBarName, string contextName)
    {
      // Creates the entry with Guid.Empty when the context is not registered yet; a later
      // RegisterUIContext call sets its real Id.
      CommandContextInfo info = registeredContexts[contextName] as CommandContextInfo;
      if (info == null)
        registeredContexts[contextName] = info = new CommandContextInfo(contextName, Guid.Empty);
      info.AttachCommandBar(commandBarName);
    }
    public void SetToolWindowAutoVisibility(Guid toolWindowID, string contextName)
    {
      CommandContextInfo info = registeredContexts[contextName] as CommandContextInfo;
      if (info == null)
        registeredContexts[contextName] = info = new CommandContextInfo(contextName, Guid.Empty);
      info.AttachToolWindow(toolWindowID);
    }
    public void Unload()
    {
      if (uicontexts != null)
      {
        uicontexts.Clear();
        uicontexts = null;
      }
    }
    #endregion
  }
  #endregion
  
  #region UIContextsServiceCacheable
  internal class UIContextsServiceCacheable : UIContextsService, ICacheable
  {
    /// <summary>
    /// Runs Initialize first so that uicontexts exists. The stream must follow SaveToCache's
    /// layout: the context count, then for each context its name, Guid, bar count, bar names, tool
    /// window count and tool window Guids.
    /// </summary>
    public virtual void LoadFromCache(System.IO.Stream stream)
    {
      if (!this.initialized)
      {
        this.initialized = true;
        Initialize();
      }
      // load context infos
      int cachedContextsCount = StreamHelper.ReadInt(stream);
      for (int i = 0; i < cachedContextsCount; i++)
      {
        string name = StreamHelper.ReadString(stream);
        Guid id = StreamHelper.ReadGuid(stream);
        IUIContext context = uicontexts.Add(name, id);
        
        // associate command bars
        int cachedBarsCount = StreamHelper.ReadInt(stream);
        for (int j = 0; j < cachedBarsCount; j++)
        {
          string commandBarName = StreamHelper.ReadString(stream);
          ICommandBar commandBar = ServiceManager.CommandBars[commandBarName];
          if (commandBar != null)
            context.CommandBars.Add(commandBar);
        }
        // associate tool windows
        int cachedToolWindowsCount = StreamHelper.ReadInt(stream);
        for (int j = 0; j < cachedToolWindowsCount; j++)
        {
          Guid commandBarId = StreamHelper.ReadGuid(stream);
          IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(commandBarId);
          if (toolWindow != null)
            context.ToolWindows.Add(toolWindow);
        }
      }
    }
    public virtual void SaveToCache(System.IO.Stream stream)
    {
      // check all commands for existence in command bar table
      foreach (string key in registeredContexts.Keys)
      {
          CommandContextInfo info = registeredContexts[key] as CommandContextInfo;
          // Walks backwards so that RemoveAt does not shift entries not yet checked. Bar names
          // missing from the command bar table are dropped before anything is written.
          for (int i = info.AttachedBars.Count - 1; i >= 0; i--)
              if (!((CommandBarService)ServiceManager.CommandBars).ExistsInCommandBarTable((string)info.AttachedBars[i]))
                  info.AttachedBars.RemoveAt(i);
      }

      ICollection values = registeredContexts.Values;
      StreamHelper.WriteInt(stream, values.Count);
      
      foreach (CommandContextInfo info in values)
      {
        StreamHelper.WriteString(stream, info.Name);
        StreamHelper.WriteGuid(stream, info.Id);
        // save all command bars
        StreamHelper.WriteInt(stream, info.AttachedBars.Count);
        foreach (string commandBar in info.AttachedBars)
          StreamHelper.WriteString(stream, commandBar);
        // save all tool windows
        StreamHelper.WriteInt(stream, info.AttachedToolWindows.Count);
        foreach (Guid toolWindow in info.AttachedToolWindows)
          StreamHelper.WriteGuid(stream, toolWindow);
      }
      
      // Registrations are discarded after writing, so a later SaveToCache writes only those added
      // since.
      registeredContexts.Clear();
      registeredContexts = new Hashtable();
    }
    public void DiscardLoadedData()
    {
    }
  }
  #endregion
}
