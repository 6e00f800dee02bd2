namespace Devart.Shell.Vs
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;

  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.Help.Interop;
  using Microsoft.VisualStudio.Shell;
  using Microsoft.VisualStudio.Shell.Interop;
  using IHelp = Microsoft.VisualStudio.VSHelp.Help;

  /// <summary>
  /// An implementation of the IHelpService interface.
  /// </summary>
  /// <remarks>
  /// This uses the Dexter help system to show help about keywords.
  /// </remarks>
  internal sealed class VsHelpService : IHelpService, IService
  {
    private IVsServiceProvider serviceProvider;
    private IHelp help = null;

    public VsHelpService(IVsServiceProvider serviceProvider)
    {
      this.serviceProvider = serviceProvider;
      // Left null when the help service is unavailable; the Show methods then warn the user
      // instead of calling it.
      this.help = serviceProvider.GetService(typeof(Microsoft.VisualStudio.VSHelp.SVsHelp)) as IHelp;
    }

    public void AddKeywordMap(System.Collections.Hashtable keywordTable) {
    }

    public void ShowHelpFromF1Keyword(string keyword) {
      if (this.help != null) {
        try {
          this.help.DisplayTopicFromF1Keyword(keyword);
        } catch {
        }
      } else
        ServiceManager.Messages.ShowWarning(null, ErrorsRes.DocumentationNotAvailable);
    }

    public void ShowHelpFromKeyword(string keyword) {
      if (this.help != null) {
        try {
          this.help.DisplayTopicFromKeyword(keyword);
        } catch {
        }
      } else
        ServiceManager.Messages.ShowWarning(null, ErrorsRes.DocumentationNotAvailable);
    }

    public void ShowHelpFromUrl(string url) {
      if (this.help != null) {
        try {
          this.help.DisplayTopicFromURL( url);
        } catch {
        }
      } else
        ServiceManager.Messages.ShowWarning(null, ErrorsRes.DocumentationNotAvailable);
    }

    public IHelpContext CreateEmptyHelpContext() {
      // The monitor service is assumed to be present; a null here would throw on the next call.
      IVsMonitorUserContext monitorService = serviceProvider.GetService(typeof(SVsMonitorUserContext)) as IVsMonitorUserContext;
      IVsUserContext context;
      monitorService.CreateEmptyContext( out context);
      return new VsHelpContext(context);
    }

    public void Unload()
    {
      this.help = null;
    }
  }


  /// <summary>
  /// Represents a help context.
  /// </summary>
  internal class VsHelpContext : IHelpContext, IDisposable, IVsUserContextUpdate
  {
    private IVsUserContext parentUserContext;
    private IVsUserContext userContext;

    private List<HelpKeyword> keywords;
    private List<IHelpContext> subcontexts;

    private HelpContextPriority priority;
    private uint subContextCookie;
    private EventHandler updatedEventHandler;
    private uint updateEventCookie;

    public VsHelpContext(IVsUserContext userContext)
    {
      // Every member reads userContext, so a null context is refused at construction.
      if (userContext == null)
        throw new ArgumentNullException("userContext");
      this.userContext = userContext;
    }

    public void Dispose()
    {
      if (this.userContext != null) {
        // After Dispose the context is released and set to null; any later member access throws.
        Marshal.ReleaseComObject(this.userContext);
        updateEventCookie = 0;
        this.userContext = null;
      }
    }

    /// <summary>
    /// The parent IVsUserContext.
    /// </summary>
    public IVsUserContext ParentUserContext
    {
      get { return parentUserContext; }
      set { parentUserContext = value; }
    }

    /// <summary>
    /// The underlying IVsUserContext.
    /// </summary>
    public IVsUserContext UserContext
    {
      get { return userContext; }
    }

    /// <summary>
    /// The cookie of this context in the ParentUserContext.
    /// </summary>
    public uint Cookie
    {
      get { return subContextCookie; }
      set { subContextCookie = value; }
    }

    /// <summary>
    /// Specifies whether the user context has changed since it was created or since AttachToSource last called.
    /// </summary>
    public bool IsDirty
    {
      get
      {
        int type;
        userContext.IsDirty(out type);
        // Any positive dirty type counts as dirty.
        return (type > 0);
      }
      set
      {
        userContext.SetDirty(value ? 1 : 0);
      }
    }


    /// <summary>
    /// Gets the keywords of this context.
    /// </summary>
    public IList<HelpKeyword> Keywords
    {
      get
      {
        if (keywords == null)
          keywords = new VsKeywordCollection(userContext);
        return keywords;
      }
    }


    /// <summary>
    /// Gets a value indicating whether this context has sub-contexts.
    /// </summary>
    public bool HasSubContexts
    {
      get { return (subcontexts != null) && (subcontexts.Count > 0); }
    }


    /// <summary>
    /// Reads the sub-contexts of this context.
    /// </summary>
    public IList<IHelpContext> SubContexts
    {
      get
      {
        if (subcontexts == null)
          subcontexts = new VsSubContextCollection(userContext);
        return subcontexts;
      }
    }


    /// <summary>
    /// Returns numeric value between 0 and 255.
    /// </summary>
    public HelpContextPriority Priority
    {
      get {
        int p;
        userContext.GetPriority(out p);
        // The priority is re-read from the COM context each time, and the cached value is updated,
        // so the setter compares against the latest value read.
        this.priority = (HelpContextPriority)p;
        return this.priority;
      }
      set {
        if (this.priority != value) {
          this.priority = value;
          if (parentUserContext != null) {
            // The only way to change the priority under a parent is to remove the subcontext and
            // add it again, which also gives it a new cookie.
            parentUserContext.RemoveSubcontext(this.subContextCookie);
            parentUserContext.AddSubcontext(userContext, (int)priority, out this.subContextCookie);
          }
        }
      }
    }

    /// <summary>
    /// Updates the references to the context sensitive content.
    /// </summary>
    /// <remarks>
    /// Performs an update on all the references to the context sensitive content.
    /// This is a special update to the references to content which are considered
    /// context sensitive. All content which is still considered relevant to the
    /// current context is saved in the references in the correct order,
    /// while any content which is no longer relevant is removed.
    /// </remarks>
    public void Update()
    {
      userContext.Update();
    }

    /// <summary>
    /// Gets called when the help context has been updated.
    /// </summary>
    public event EventHandler Updated
    {
      add
      {
        updatedEventHandler += value;

        // The context is advised once, on the first subscriber, and unadvised when the last
        // subscriber leaves.
        if (updateEventCookie == 0)
          userContext.AdviseUpdate(this, out updateEventCookie);
      }
      remove
      {
        updatedEventHandler -= value;

        if ((updatedEventHandler == null) && (updateEventCookie != 0))
        {
          userContext.UnadviseUpdate(updateEventCookie);
          updateEventCookie = 0;
        }
      }
    }

    /// <summary>
    /// Update notifications from the IDE are forwarded to the Updated subscribers.
    /// </summary>
    public int UpdateUserContext(IVsUserContext pCtx, uint dwCookie)
    {
      if (updatedEventHandler != null)
        updatedEventHandler(this, EventArgs.Empty);
      return VSConstants.S_OK;
    }
  }

  /// <summary>
  /// Adapts IVsUserContext::AddAttribute(), IVsUserContext::RemoveAttribute() to a standard IList
  /// <see cref="IList"/>.
  /// </summary>
  internal class VsKeywordCollection : List<HelpKeyword>, IList<HelpKeyword>
  {
    private IVsUserContext context;

    public VsKeywordCollection(IVsUserContext context)
    {
      this.context = context;
    }

    private void AddAttribute(HelpKeyword item)
    {
      VSUSERCONTEXTATTRIBUTEUSAGE usageValue;
      // FilterSearch keywords are registered for F1 lookup; every other usage becomes a plain
      // lookup keyword.
      if (item.Usage == HelpKeywordUsage.FilterSearch)
        usageValue = VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_LookupF1;
      else
        usageValue = VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_Lookup;
      context.AddAttribute(usageValue, "keyword", item.Value);
      // Each attribute change marks the context dirty so the IDE reads it again.
      context.SetDirty(1);
    }

    private void RemoveAttribute(HelpKeyword item)
    {
      context.RemoveAttribute("keyword", item.Value);
      context.SetDirty(1);
    }

    /// <summary>
    /// Only calls made through the IList and ICollection interfaces update the COM context; calls
    /// on the List&lt;T&gt; members directly change the local list only.
    /// </summary>
    void IList<HelpKeyword>.Insert(int index, HelpKeyword item)
    {
      base.Insert(index, item);
      AddAttribute(item);
    }

    void IList<HelpKeyword>.RemoveAt(int index)
    {
      RemoveAttribute(base[index]);
      base.RemoveAt(index);
    }

    HelpKeyword IList<HelpKeyword>.this[int index]
    {
      get { return base[index]; }
      set
      {
        RemoveAttribute(base[index]);
        base[index] = value;
        AddAttribute(value);
      }
    }

    void ICollection<HelpKeyword>.Add(HelpKeyword item)
    {
      base.Add(item);
      AddAttribute(item);
    }

    void ICollection<HelpKeyword>.Clear()
    {
      foreach (HelpKeyword item in this)
        RemoveAttribute(item);
      this.Clear();
    }

    bool ICollection<HelpKeyword>.Remove(HelpKeyword item)
    {
      bool result = base.Remove(item);
      if (result)
        RemoveAttribute(item);
      return result;
    }
  }

  /// <summary>
  /// Adapts IVsUserContext::AddSubcontext(), IVsUserContext::RemoveSubcontext() to a standard IList
  /// <see cref="IList"/>.
  /// </summary>
  internal class VsSubContextCollection : List<IHelpContext>, IList<IHelpContext>
  {
    private IVsUserContext parentContext;

    public VsSubContextCollection(IVsUserContext parentContext)
    {
      this.parentContext = parentContext;
    }

    private void AddUserContext(IHelpContext item)
    {
      uint cookie;
      // Items must be VsHelpContext; any other IHelpContext throws InvalidCastException.
      VsHelpContext helpContext = (VsHelpContext)item;
      parentContext.AddSubcontext(helpContext.UserContext, (int)item.Priority, out cookie);
      // The cookie and parent are stored so that a later Priority change or removal can find this
      // subcontext in the parent.
      helpContext.Cookie = cookie;
      helpContext.ParentUserContext = this.parentContext;
    }

    private void RemoveUserContext(IHelpContext item)
    {
      VsHelpContext helpContext = (VsHelpContext)item;
      parentContext.RemoveSubcontext(helpContext.Cookie);
      helpContext.Cookie = 0;
      helpContext.ParentUserContext = null;
    }

    void IList<IHelpContext>.Insert(int index, IHelpContext item)
    {
      base.Insert(index, item);
      AddUserContext(item);
    }

    void IList<IHelpContext>.RemoveAt(int index)
    {
      RemoveUserContext(base[index]);
      base.RemoveAt(index);
    }

    IHelpContext IList<IHelpContext>.this[int index]
    {
      get { return base[index]; }
      set
      {
        RemoveUserContext(base[index]);
        base[index] = value;
        AddUserContext(value);
      }
    }

    void ICollection<IHelpContext>.Add(IHelpContext item)
    {
      base.Add(item);
      AddUserContext(item);
    }

    void ICollection<IHelpContext>.Clear()
    {
      // All subcontexts are removed in one call, but the removed items keep their old cookie and
      // parent.
      base.Clear();
      parentContext.RemoveAllSubcontext();
    }

    bool ICollection<IHelpContext>.Remove(IHelpContext item)
    {
      bool result = base.Remove(item);
      if (result)
        RemoveUserContext(item);
      return result;
    }
  }
}
