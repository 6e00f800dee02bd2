/*
 * Models named UI contexts, each owning a set of command bars and tool windows that it shows or
 * hides when switched on or off. Setting IsActive calls Activate or Deactivate. These walk the
 * context's own bars and windows and ask ExistsInActive, which scans
 * ServiceManager.UIContexts.ActiveContexts, whether another active context still lists an item.
 * The Visibility and WindowVisibility values on each item carry state between calls. An item
 * marked explicitly hidden is not reshown by Activate, and Deactivate does not hide an item marked
 * explicitly visible. UIContextCollection keeps contexts unique by name and creates them through
 * its UIContextsService.
 */
using System;
using System.Collections;
using System.Globalization;
using Devart.Shell.Controls;
using Devart.Shell.Utils;

namespace Devart.Shell
{
  #region CommandBarCollection
  internal class CommandBarCollection: CollectionBase, ICommandBarCollection
  {
    #region ICommandBar[int index]
    public ICommandBar this[int index]
    {
      get { return null; }
    }
    #endregion
    #region void Add(ICommandBar commandBar)
    public void Add(ICommandBar commandBar)
    {
    }
    #endregion
    #region void Remove(ICommandBar commandBar)
    public void Remove(ICommandBar commandBar)
    {
    }
    #endregion
    #region bool Contains(ICommandBar commandBar)
    public bool Contains(ICommandBar commandBar)
    {
      return false;
    }
    #endregion
    #region int IndexOf(string commandBarName)
    public int IndexOf(string commandBarName)
    {
        return -1;
    }
    #endregion
  }
  #endregion
  
  #region ToolWindowCollection
  internal class ToolWindowCollection: CollectionBase, IToolWindowCollection
  {
    #region IToolWindow this[int index]
    public new IToolWindow this[int index]
    {
      get { return null; }
    }
    #endregion
    #region void Add(IToolWindow toolWindow)
    public void Add(IToolWindow toolWindow)
    {
    }
    #endregion
    #region void Remove(IToolWindow toolWindow)
    public void Remove(IToolWindow toolWindow)
    {
    }
    #endregion
    #region bool Contains(IToolWindow toolWindow)
    public bool Contains(IToolWindow toolWindow)
    {
      return false;
    }
    #endregion
    #region int IndexOf(Guid toolWindowID)
    public int IndexOf(Guid toolWindowID)
    {
        return -1;
    }
    #endregion
  }
  #endregion
  
  #region UIContext
  /// <summary>
  /// Active state lives only in isActive. Activate and Deactivate return early when the state
  /// already matches, so setting IsActive to its current value does nothing.
  /// </summary>
  internal class UIContext : IUIContext
  {
    private string name;
    private Guid id;
    private CommandBarCollection commandBars;
    private ToolWindowCollection toolWindows;
    private UIContextCollection collection;
    private bool isActive = false;

    #region Constructor
    public UIContext(UIContextCollection collection, string name, Guid id)
    {
      this.collection = collection;
      this.name = name;
      this.id = id;
    }
    #endregion
    public UIContextCollection Collection
    {
      get { return collection; }
    }
    protected virtual void Activate()
    {
      if (isActive)
        return;

      // toolbars
      ICommandBarCollection cmdBars = CommandBars;
      for (int i = 0; i < cmdBars.Count; i++)
      {
        ICommandBar cmdBar = cmdBars[i];
        // the commandbar is visible
        if (cmdBar.Visible)
        {
            // the commandbar is not presented in tre of active context
            // it should be made visible here
            if (!ExistsInActive(cmdBar))
                cmdBar.Visibility = Visibility.ExplicitlyVisible;
        }
        // the commandbar is not visible
        else
        {
            // the commandbar was made visible explicitly so it should be made visible
            if (cmdBar.Visibility != Visibility.ExplicitlyHidden)
                cmdBar.Visible = true;
        }
      }
      // tool windows
      IToolWindowCollection toolWnds = ToolWindows;
      for (int i = 0; i < toolWnds.Count; i++)
      {
        IToolWindow toolWnd = toolWnds[i];
        // the tool window is visible
        if (toolWnd.Visible)
        {
            // the tool window is not presented in tre of active context
            // it should be made visible here
            if (!ExistsInActive(toolWnd))
                toolWnd.Visibility = WindowVisibility.WindowVisible;
        }
        // the tool window is not visible
        else
        {
            // the tool window was made visible explicitly so it should be made visible
            if (toolWnd.Visibility != WindowVisibility.WindowExplicitlyHidden)
                ChangeToolWindowVisibility(toolWnd, true);
        }
      }
      // Set only after both loops. While they run, ActiveContexts does not yet include this
      // context, so ExistsInActive reports only other active contexts.
      isActive = true;
    }
    protected virtual void Deactivate()
    {
      if (!isActive)
        return;
        
      // Cleared before the loops so that ActiveContexts excludes this context. ExistsInActive then
      // answers only whether some other active context still lists the bar or window, and such
      // items are left visible.
      isActive = false;
      
      // hide all toolbars
      foreach (ICommandBar cmdBar in CommandBars)
      {
        // if is at present explicitly hidden, remember value
        if (!cmdBar.Visible)
          cmdBar.Visibility = Visibility.ExplicitlyHidden;
        // must remember only if it is not explicitly visible and is not asked for visibility from another active context
        else if (cmdBar.Visibility != Visibility.ExplicitlyVisible && !ExistsInActive(cmdBar))
          cmdBar.Visible = false;
      }
      // safe hide tool windows
      foreach (IToolWindow toolWnd in ToolWindows)
      {
        // if is at present explicitly hidden, remember value
        if (!toolWnd.Visible)
          toolWnd.Visibility = WindowVisibility.WindowExplicitlyHidden;
        // must remember only if it is not explicitly visible and is not asked for visibility from another active context
        else if (toolWnd.Visibility != WindowVisibility.WindowVisible && !ExistsInActive(toolWnd))
          ChangeToolWindowVisibility(toolWnd, false);
      }
    }
    /// <summary>
    /// Shows or hides one tool window. On show, an auto-hide window gets Visible set and any other
    /// window goes through ShowNoActivate; on hide, the window is closed.
    /// </summary>
    protected virtual void ChangeToolWindowVisibility(IToolWindow toolWnd, bool show)
    {
      if (show)
      {
        // by default, autohide windows shouldn't be activated
        if (toolWnd.AutoHides)
            toolWnd.Visible = true;
        else
            toolWnd.ShowNoActivate();
      }
      else
        toolWnd.Close();
    }
    /// <summary>
    /// Created on first access, so a context that never touches its bars holds no collection;
    /// ToolWindows follows the same pattern.
    /// </summary>
    public ICommandBarCollection CommandBars
    {
      get
      {
        if (commandBars == null)
          commandBars = new CommandBarCollection();
        return commandBars;
      }
    }
    public IToolWindowCollection ToolWindows
    {
      get
      {
        if (toolWindows == null)
          toolWindows = new ToolWindowCollection();
        return toolWindows;
      }
    }
    public virtual Guid Id
    {
      get { return id; }
      set { id = value; }
    }
    public virtual bool IsActive
    {
      get
      {
        return isActive;
      }
      set
      {
        if (value)
          Activate();
        else
          Deactivate();
      }
    }
    public string Name
    {
      get { return name; }
    }
    
    #region Private
    /// <summary>
    /// Compares instances by reference across every active context's bars. The break leaves only
    /// the inner loop, so later contexts are still scanned, but the result stays true once it has
    /// been set.
    /// </summary>
    public virtual bool ExistsInActive(ICommandBar cmdBar)
    {
      bool result = false;
      foreach (IUIContext context in ServiceManager.UIContexts.ActiveContexts)
      {
        foreach (ICommandBar cmdBarActive in context.CommandBars)
        {
          if (cmdBarActive == cmdBar)
          {
            result = true;
            break;
          }
        }
      }

      return result;
    }
    /// <summary>
    /// Same scan as the command bar overload, comparing tool window instances.
    /// </summary>
    public virtual bool ExistsInActive(IToolWindow toolWnd)
    {
      bool result = false;
      foreach (IUIContext context in ServiceManager.UIContexts.ActiveContexts)
      {
        foreach (IToolWindow toolWndActive in context.ToolWindows)
        {
          if (toolWndActive == toolWnd)
          {
            result = true;
            break;
          }
        }
      }

      return result;
    }
    #endregion
  }
  #endregion
  
  #region UIContextCollection
  internal class UIContextCollection : CollectionBase, IUIContextCollection
  {
    private UIContextsService uiContextsService;

    #region Constructor
    
    public UIContextCollection(UIContextsService uiContextsService)
    {
      this.uiContextsService = uiContextsService;
    }
    
    #endregion
  
    #region Private
    
    /// <summary>
    /// Linear search by exact, case-sensitive name that returns -1 when the name is absent; the
    /// string indexer turns that -1 into null.
    /// </summary>
    private int IndexOf(string contextName)
    {
      int res = -1;
      for (int i = 0; i < Count; i++)
        if (this[i].Name == contextName)
        {
          res = i;
          break;
        }
      return res;
    }
    #endregion
  
    #region IUIContextCollection Members
    /// <summary>
    /// Both Add overloads throw when the name is already present, which keeps names unique. For
    /// example, adding a second context named Debug throws "Context Debug already exists."
    /// </summary>
    public int Add(IUIContext context)
    {
      if (IndexOf(context.Name) > -1)
        throw new Exception(string.Format(CultureInfo.CurrentCulture, "Context {0} already exists.", context.Name));
      return this.List.Add(context);
    }
    
    /// <summary>
    /// Builds the context through UIContextsService.CreateContext, so a derived service can supply
    /// its own IUIContext type, then appends it.
    /// </summary>
    public IUIContext Add(string name, Guid id)
    {
      if (IndexOf(name) > -1)
        throw new Exception(string.Format(CultureInfo.CurrentCulture, "Context {0} already exists.", name));
      IUIContext context = uiContextsService.CreateContext(this, name, id);
      List.Add(context);
      return context;
    }
    
    public void Remove(IUIContext context)
    {
      List.Remove(context);
    }

    public new IUIContext this[int index]
    {
      get { return (IUIContext)List[index]; }
    }
    
    public IUIContext this[string name]
    {
      get
      {
        int i = IndexOf(name);
        if (i > -1)
          return this[i];
        else
          return null;
      }
    }
    #endregion
  }
  #endregion
}
