/*
 * Wraps Visual Studio user contexts for dynamic help. VsHelpContext holds one IVsUserContext,
 * reads its dirty state and priority from it, and forwards Update and update notifications. Its
 * Keywords and SubContexts lists are created on first access. When used through IList or
 * ICollection, they push each added or removed keyword as a "keyword" attribute and each
 * subcontext as an AddSubcontext entry on the wrapped context; calls on the List type itself
 * change only the list. A registered subcontext remembers its parent and cookie so that a later
 * priority change can re-register it.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.Shell.Vs
{
  #region VsHelpContext

  internal class VsHelpContext : IHelpContext, IVsUserContextUpdate
  {
    #region .Ctors

    public VsHelpContext(IVsUserContext userContext)
    {
      // Most members call into the context without a null check, so null is refused here.
      if (userContext == null) throw new ArgumentNullException("userContext");
      this.userContext = userContext;
    }

    #endregion .Ctors

    #region IDisposable Members

    public void Dispose()
    {
      // A second call does nothing: the first releases the COM object and sets userContext to
      // null.
      if (userContext != null)
      {
        Marshal.ReleaseComObject(userContext);
        updateEventCookie = 0;
        userContext = null;
      }
    }

    #endregion IDisposable Members

    
    /// <summary>
    /// Set by VsSubContextCollection when this context is registered under a parent and cleared on
    /// removal; the Priority setter uses it to re-register.
    /// </summary>
    private IVsUserContext parentUserContext;

    public IVsUserContext ParentUserContext
    {
      get { return parentUserContext; }
      set { parentUserContext = value; }
    }

    private IVsUserContext userContext;

    public IVsUserContext UserContext
    {
      get { return userContext; }
    }

    /// <summary>
    /// Cookie returned by the parent's AddSubcontext, needed to remove this context from that
    /// parent.
    /// </summary>
    private uint subContextCookie;

    public uint Cookie
    {
      get { return subContextCookie; }
      set { subContextCookie = value; }
    }

    public bool IsDirty
    {
      get
      {
        int isDirty;
        userContext.IsDirty(out isDirty);
        // Any positive flag from IsDirty counts as dirty.
        return isDirty > 0;
      }
      set
      {
        userContext.SetDirty(value ? 1 : 0);
      }
    }

    /// <summary>
    /// Typed as List&lt;HelpKeyword&gt; but holding a VsKeywordCollection, so callers using the
    /// IList returned by Keywords reach its attribute-syncing explicit members.
    /// </summary>
    private List<HelpKeyword> keywords;

    public IList<HelpKeyword> Keywords
    {
      get
      {
        if (keywords == null)
        {
          keywords = new VsKeywordCollection(userContext);
        }
        return keywords;
      }
    }

    /// <summary>
    /// Looks only at the cached list without creating it, so this stays false until SubContexts has
    /// been read and filled.
    /// </summary>
    public bool HasSubContexts
    {
      get { return subcontexts != null && subcontexts.Count > 0; }
    }

    private List<IHelpContext> subcontexts;

    public IList<IHelpContext> SubContexts
    {
      get
      {
        if (subcontexts == null)
        {
          subcontexts = new VsSubContextCollection(userContext);
        }
        return subcontexts;
      }
    }

    private HelpContextPriority priority;

    public HelpContextPriority Priority
    {
      // Each read fetches the priority from the COM context and caches it in the field that the
      // setter compares against.
      get
      {
        int p;
        userContext.GetPriority(out p);
        priority = (HelpContextPriority)p;
        return priority;
      }
      set
      {
        // A priority change reaches Visual Studio only by removing this context from its parent
        // and adding it again, which also replaces the cookie; without a parent, only the field
        // changes.
        if (priority != value)
        {
          priority = value;
          if (parentUserContext != null)
          {
            parentUserContext.RemoveSubcontext(subContextCookie);
            parentUserContext.AddSubcontext(userContext, (int)priority, out subContextCookie);
          }
        }
      }
    }

    public void Update()
    {
      userContext.Update();
    }

    private EventHandler updatedEventHandler;
    private uint updateEventCookie;

    /// <summary>
    /// The COM update sink is advised for the first subscriber and unadvised when the last handler
    /// is removed; a cookie of 0 means not advised.
    /// </summary>
    public event EventHandler Updated
    {
      add
      {
        updatedEventHandler += value;
        if (updateEventCookie == 0)
          userContext.AdviseUpdate(this, out updateEventCookie);
      }
      remove
      {
        updatedEventHandler -= value;
        if (updatedEventHandler == null && updateEventCookie != 0)
        {
          userContext.UnadviseUpdate(updateEventCookie);
          updateEventCookie = 0;
        }
      }
    }

    #region IVsUserContextUpdate Members

    /// <summary>
    /// Called by Visual Studio through the advise; forwards to subscribers and returns S_OK in
    /// every case.
    /// </summary>
    public int UpdateUserContext(IVsUserContext pCtx, uint dwCookie)
    {
      if (updatedEventHandler != null)
        updatedEventHandler(this, EventArgs.Empty);
      return VSConstants.S_OK;
    }

    #endregion
  }

  #endregion

  #region VsKeywordCollection

  /// <summary>
  /// Changes through IList or ICollection are mirrored onto the context as "keyword" attributes and
  /// mark it dirty.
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
      VSUSERCONTEXTATTRIBUTEUSAGE usage;
      // F1 keywords get the F1 lookup usage; every other keyword gets the plain lookup usage.
      if (item.Usage == HelpKeywordUsage.F1)
        usage = VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_LookupF1;
      else
        usage = VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_Lookup;
      context.AddAttribute(usage, "keyword", item.Value);
      context.SetDirty(1);
    }

    private void RemoveAttribute(HelpKeyword item)
    {
      context.RemoveAttribute("keyword", item.Value);
      context.SetDirty(1);
    }


    #region IList<HelpKeyword> Members

    /// <summary>
    /// The list position has no counterpart on the context; the attribute is only added.
    /// </summary>
    void IList<HelpKeyword>.Insert(int index, HelpKeyword item)
    {
      Insert(index, item);
      AddAttribute(item);
    }

    void IList<HelpKeyword>.RemoveAt(int index)
    {
      // The keyword is read before it is removed so that the matching attribute is removed.
      RemoveAttribute(this[index]);
      RemoveAt(index);
    }

    HelpKeyword IList<HelpKeyword>.this[int index]
    {
      get
      {
        return this[index];
      }
      set
      {
        // The old keyword's attribute is swapped for the new one's.
        RemoveAttribute(this[index]);
        this[index] = value;
        AddAttribute(value);
      }
    }

    #endregion

    #region ICollection<HelpKeyword> Members

    void ICollection<HelpKeyword>.Add(HelpKeyword item)
    {
      Add(item);
      AddAttribute(item);
    }

    void ICollection<HelpKeyword>.Clear()
    {
      // Each keyword's attribute is removed before the list is emptied.
      foreach (HelpKeyword item in this)
      {
        RemoveAttribute(item);
      }
      Clear();
    }

    bool ICollection<HelpKeyword>.Remove(HelpKeyword item)
    {
      bool res = Remove(item);
      // The attribute is removed only when the list actually held the keyword.
      if (res)
        RemoveAttribute(item);
      return res;
    }
    #endregion
  }

  #endregion

  #region VsSubContextCollection
  /// <summary>
  /// Items must be VsHelpContext instances: adding or removing casts to that type, and any other
  /// IHelpContext throws InvalidCastException.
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
      VsHelpContext vsUserContext = (VsHelpContext)item;
      // Registers the child's COM context under the parent at the child's current Priority, then
      // stores the cookie and the parent so the child can be removed or re-prioritised later.
      parentContext.AddSubcontext(vsUserContext.UserContext, (int)item.Priority, out cookie);
      vsUserContext.Cookie = cookie;
      vsUserContext.ParentUserContext = this.parentContext;
    }

    private void RemoveUserContext(IHelpContext item)
    {
      VsHelpContext vsUserContext = (VsHelpContext)item;
      parentContext.RemoveSubcontext(vsUserContext.Cookie);
      // A cookie of 0 and a null parent mark the child as detached.
      vsUserContext.Cookie = 0;
      vsUserContext.ParentUserContext = null;
    }

    #region IList<IHelpContext> Members

    void IList<IHelpContext>.Insert(int index, IHelpContext item)
    {
      Insert(index, item);
      AddUserContext(item);
    }

    void IList<IHelpContext>.RemoveAt(int index)
    {
      RemoveUserContext(this[index]);
      RemoveAt(index);
    }

    IHelpContext IList<IHelpContext>.this[int index]
    {
      get
      {
        return this[index];
      }
      set
      {
        RemoveUserContext(this[index]);
        this[index] = value;
        AddUserContext(value);
      }
    }

    #endregion

    #region ICollection<IHelpContext> Members

    void ICollection<IHelpContext>.Add(IHelpContext item)
    {
      Add(item);
      AddUserContext(item);
    }

    void ICollection<IHelpContext>.Clear()
    {
      Clear();
      // Removes every subcontext from the parent in one call; the children keep their stored
      // cookie and parent.
      parentContext.RemoveAllSubcontext();
    }

    bool ICollection<IHelpContext>.Remove(IHelpContext item)
    {
      bool res = Remove(item);
      if (res)
        RemoveUserContext(item);
      return res;
    }

    #endregion
  }

  #endregion
}
