/*
 * Keeps a list of errors mirrored into the Visual Studio error list. Each added IError is wrapped
 * in a VsError, and its ErrorTask goes into the provider's Tasks at the same position it has in
 * errorList, so one index addresses both. Every change to the two lists happens under SyncRoot,
 * which is errorList's own lock. The matching ErrorsAdded, ErrorsChanged or ErrorsRemoved event is
 * then posted through the synchronizing object taken from ServiceManager, not raised on the
 * caller's stack. Saving a document under a new moniker moves its errors to that moniker, and
 * Unload detaches from document events and empties the list before disposing the provider.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Devart.Shell.Vs
{
  #region VsErrorListService

  internal sealed class VsErrorListService : ErrorListProvider, IErrorListService
  {
    #region Private Fields

    /// <summary>
    /// Found once at construction, returned by Window and set to null by Unload.
    /// </summary>
    private IToolWindow window;
    /// <summary>
    /// Parallel to the provider's Tasks: entry i owns the task at Tasks position i, which is what
    /// lets the removal code call RemoveAt with the same index on both lists.
    /// </summary>
    private List<VsError> errorList;
    /// <summary>
    /// Target of EnqueueCall; events are posted through its BeginInvoke, so handlers run
    /// asynchronously on its thread rather than inside the caller's method.
    /// </summary>
    private ISynchronizeInvoke synchronizingObject;

    #endregion

    #region .Ctor

    public VsErrorListService(IVsServiceProvider serviceProvider)
      : base(serviceProvider)
    {
      errorList = new List<VsError>();
      window = ServiceManager.Windows.FindToolWindow(ToolWindows.ErrorList);
      synchronizingObject = ServiceManager.SyncInvoke;
      // Unload removes this subscription; while it stays, the document service keeps this instance
      // reachable.
      ServiceManager.Documents.DocumentSaved += OnDocumentSaved;
    }

    #endregion

    #region Event handlers

    private void OnDocumentSaved(IDocument document, string prevMoniker)
    {
      // A save under an unchanged moniker leaves the errors as they are; only a save to a new
      // moniker needs them retargeted.
      if (prevMoniker != document.Moniker)
      {
        List<IError> needAdd = new List<IError>();
        try
        {
          // Refresh is suspended so each task's remove and insert does not redraw the list step by
          // step; the finally resumes it even if a step throws.
          SuspendRefresh();
          lock (SyncRoot)
          {
            for (int i = 0; i < Count; i++)
            {
              VsError vsError = errorList[i];
              if (vsError.Error.Moniker == prevMoniker)
              {
                // The moniker is changed on the stored IError itself, then a fresh VsError is
                // built from it and its task replaces the old one at the same index, keeping Tasks
                // and errorList aligned.
                vsError.Error.Moniker = document.Moniker;
                VsError errorClone = new VsError(vsError.Error);
                int index = (int)Tasks.IndexOf(vsError.ErrorTask);
                Tasks.RemoveAt(index);
                errorList[index] = errorClone;
                Tasks.Insert(index, errorClone.ErrorTask);
                needAdd.Add(vsError.Error);
              }
            }
          }
        }
        finally
        {
          ResumeRefresh();
        }
        // Listeners get one ErrorsChanged for all retargeted errors, and none when no error
        // carried prevMoniker.
        if (needAdd.Count > 0)
        {
          EnqueueCall(new Action<ErrorListEventArgs>(OnErrorsChanged),
            new ErrorListEventArgs(needAdd));
        }
      }
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Copies each entry's IError in list order; its caller holds SyncRoot, so the list cannot
    /// change during the copy.
    /// </summary>
    private IList<IError> GetErrors()
    {
      List<IError> res = new List<IError>(errorList.Count);
      for (int i = 0; i < errorList.Count; i++)
      {
        res.Add(errorList[i].Error);
      }
      return res;
    }


    private void OnErrorsAdded(ErrorListEventArgs e)
    {
      EventHandler<ErrorListEventArgs> evt = ErrorsAdded;

      // If the event is not null then invoke it
      if (evt != null)
        evt(this, e);
    }

    private void OnErrorsChanged(ErrorListEventArgs e)
    {
      EventHandler<ErrorListEventArgs> evt = ErrorsChanged;

      // If the event is not null then invoke it
      if (evt != null)
        evt(this, e);
    }

    private void OnErrorsRemoved(ErrorListEventArgs e)
    {
      EventHandler<ErrorListEventArgs> evt = ErrorsRemoved;

      // If the event is not null then invoke it
      if (evt != null)
        evt(this, e);
    }

    #endregion

    #region Helpers

    /// <summary>
    /// Posts without waiting for the handler; the parameter travels as the single element of the
    /// argument array.
    /// </summary>
    private void EnqueueCall<T>(Action<T> method, T parameter)
    {
      synchronizingObject.BeginInvoke(method, new object[] { parameter });
    }

    #endregion

    #region IErrorListService Members

    public object SyncRoot
    {
      // Any outside code locking this object shares the same monitor as every member here.
      get { return ((System.Collections.ICollection)errorList).SyncRoot; }
    }

    public IError this[int index]
    {
      get
      {
        lock (SyncRoot)
        {
          // Out-of-range indexes, negative ones included, give null instead of throwing; with
          // three errors, index 3 returns null.
          if (index < 0 || index >= errorList.Count)
            return null;
          return errorList[index].Error;
        }
      }
    }

    public int Count
    {
      get
      {
        lock (SyncRoot)
        {
          return errorList.Count;
        }
      }
    }

    public IWindow Window
    {
      get { return window; }
    }

    /// <summary>
    /// The wrapper and its task are built before the lock is taken; both lists then grow in one
    /// locked step, so their positions stay equal.
    /// </summary>
    public void Add(IError error)
    {
      VsError errorClone = new VsError(error);
      lock (SyncRoot)
      {
        errorList.Add(errorClone);
        Tasks.Add(errorClone.ErrorTask);
      }
      // The event carries the caller's IError, not the VsError wrapper.
      EnqueueCall(new Action<ErrorListEventArgs>(OnErrorsAdded),
        new ErrorListEventArgs(new IError[] { error }));
    }

    /// <summary>
    /// The lock is taken once per item, so other threads may act between items; one ErrorsAdded
    /// with the caller's whole list is queued, even when that list is empty.
    /// </summary>
    public void Add(IList<IError> errors)
    {
      foreach (IError error in errors)
      {
        VsError errorClone = new VsError(error);
        lock (SyncRoot)
        {
          errorList.Add(errorClone);
          Tasks.Add(errorClone.ErrorTask);
        }
      }
      EnqueueCall(new Action<ErrorListEventArgs>(OnErrorsAdded),
        new ErrorListEventArgs(errors));
    }

    public void Clear()
    {
      IList<IError> removed = new List<IError>();
      lock (SyncRoot)
      {
        // Clear empties errorList and Tasks and notifies the provider for each error.
        foreach (VsError vsError in errorList)
        {
          NotifyProviderOfErrorRemoval(vsError.Error);
          removed.Add(vsError.Error);
        }
        errorList.Clear();
        Tasks.Clear();
      }
      // An already empty list queues no ErrorsRemoved.
      if (removed.Count > 0)      
        EnqueueCall(new Action<ErrorListEventArgs>(OnErrorsRemoved),
          new ErrorListEventArgs(removed));
    }

    /// <summary>
    /// Matches by reference on the IError, removes at most the first match, and removes the task at
    /// the same index.
    /// </summary>
    public void RemoveError(IError error)
    {
      List<IError> removed = new List<IError>(1);
      lock (SyncRoot)
      {
        // The provider is told of the removal before the search, so it hears of it even when the
        // error is not in the list.
        NotifyProviderOfErrorRemoval(error);
        int index = -1;
        for (int i = 0; i < errorList.Count; i++)
        {
          if (errorList[i].Error == error)
          {
            index = i;
            break;
          }
        }
        if (index >= 0)
        {
          errorList.RemoveAt(index);
          Tasks.RemoveAt(index);
          removed.Add(error);
        }
      }
      if (removed.Count > 0)
        EnqueueCall(new Action<ErrorListEventArgs>(OnErrorsRemoved),
          new ErrorListEventArgs(removed));
    }

    public void RemoveErrors(IErrorProvider errorProvider)
    {
      if (errorProvider == null) throw new ArgumentNullException("errorProvider");
      RemoveErrors(delegate(IError error)
      {
        return error.ErrorProvider == errorProvider;
      });
    }

    public void RemoveErrors(string moniker)
    {
      // A null moniker removes the errors whose Moniker is null.
      RemoveErrors(delegate(IError error)
      {
        return error.Moniker == moniker;
      });
    }

    /// <summary>
    /// Walks with a manual index: after a removal i stays put, because the next entry has moved
    /// into slot i. With A, B, C where A and B match, A goes at 0, B then sits at 0 and goes too, C
    /// is kept and i becomes 1. Count re-enters SyncRoot, which Monitor allows for the owning
    /// thread.
    /// </summary>
    public void RemoveErrors(Predicate<IError> criteria)
    {
      int i = 0;
      IError error;
      List<IError> removed = new List<IError>();
      lock (SyncRoot)
      {
        while (i < Count)
        {
          error = errorList[i].Error;
          if (criteria(error))
          {
            NotifyProviderOfErrorRemoval(error);
            errorList.RemoveAt(i);
            Tasks.RemoveAt(i);
            removed.Add(error);
          }
          else
            i++;
        }
      }
      if (removed.Count > 0)
        EnqueueCall(new Action<ErrorListEventArgs>(OnErrorsRemoved),
          new ErrorListEventArgs(removed));
    }

    /// <summary>
    /// The empty check is made before taking the lock. errorList is sorted and Tasks rebuilt in the
    /// same order, and listeners see a removal of all errors followed by a re-add in the new order.
    /// </summary>
    public void SortErrors(Comparison<IError> comparison)
    {
      if (errorList.Count == 0) return;
      IList<IError> matches;
      lock (SyncRoot)
      {
        // List.Sort is not stable, so errors the comparison ranks equal may change their relative
        // order.
        errorList.Sort(delegate(VsError x, VsError y)
        {
          return comparison(x.Error, y.Error);
        });
        // Tasks is rebuilt from the sorted list so that index i again names the same error in
        // both.
        Tasks.Clear();
        foreach (VsError vsError in errorList)
          Tasks.Add(vsError.ErrorTask);
        matches = GetErrors();
      }
      // Both events carry the same snapshot taken inside the lock.
      EnqueueCall(new Action<ErrorListEventArgs>(OnErrorsRemoved),
        new ErrorListEventArgs(matches));
      EnqueueCall(new Action<ErrorListEventArgs>(OnErrorsAdded),
        new ErrorListEventArgs(matches));
    }

    /// <summary>
    /// The predicate acts as a filter. For each error it returns true on, the VsError is rebuilt
    /// from that error and its task is swapped in at the same index. All such errors then go out in
    /// one ErrorsChanged, posted while the lock is still held.
    /// </summary>
    public void ForEach(Predicate<IError> action)
    {
      if (errorList.Count == 0) return;
      List<IError> changed = new List<IError>();
      lock (SyncRoot)
      {
        for (int i = 0; i < errorList.Count; i++)
        {
          if (action(errorList[i].Error))
          {
            VsError errorClone = new VsError(errorList[i].Error);
            int index = (int)Tasks.IndexOf(errorList[i].ErrorTask);
            Tasks.RemoveAt(index);
            errorList[index] = errorClone;
            Tasks.Insert(index, errorClone.ErrorTask);
            changed.Add(errorList[i].Error);
          }
        }
        if (changed.Count > 0)
        {
          EnqueueCall(new Action<ErrorListEventArgs>(OnErrorsChanged),
            new ErrorListEventArgs(changed));
        }
      }
    }

    public void SelectError(IError error)
    {
    }

    /// <summary>
    /// Unload is terminal: errorList becomes null, so the members that use it cannot run
    /// afterwards.
    /// </summary>
    public void Unload()
    {
      ServiceManager.Documents.DocumentSaved -= OnDocumentSaved;
      lock (SyncRoot)
      {
        errorList.Clear();
        errorList = null;
        window = null;
        GC.SuppressFinalize(this);
      }
      Dispose();
    }

    /// <summary>
    /// The three events are raised only through EnqueueCall, so handlers run on the synchronizing
    /// object's thread.
    /// </summary>
    public event EventHandler<ErrorListEventArgs> ErrorsAdded;

    public event EventHandler<ErrorListEventArgs> ErrorsChanged;

    public event EventHandler<ErrorListEventArgs> ErrorsRemoved;

    #endregion
  }

  #endregion
}
