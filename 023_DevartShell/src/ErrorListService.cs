/*
 * Keeps a shared list of errors and tells listeners about each change through events. All reads
 * and writes of the list lock the list's own SyncRoot monitor. Each change queues its event
 * through ISynchronizeInvoke.BeginInvoke, so handlers run later on the synchronizing object's
 * thread, in the order the calls were queued. Navigation requests are queued the same way. After a
 * save changes a document's moniker, the service rewrites matching errors. FileEvent is a separate
 * read-only holder for a watcher, a delegate and event arguments.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading;

using Devart.Shell;
using Devart.Shell.Utils;

namespace Devart.Shell
{
  // Managed, all member are. Thread safe indeed.
  internal partial class ErrorListService : IErrorListService, IService
  {
    private IToolWindow window;
    /// <summary>
    /// Every notification and navigation request is posted through this object. It is taken from
    /// ServiceManager.SyncInvoke when the service is constructed.
    /// </summary>
    ISynchronizeInvoke synchronizingObject;

    /// <summary>
    /// Guarded by its own ICollection.SyncRoot, which every locking member enters before it touches
    /// the list.
    /// </summary>
    List<IError> errorList = new List<IError>();

    /// <summary>
    /// The window is looked up only when a window service exists, so it can stay null. The
    /// DocumentSaved subscription is registered through MiscUtils.DoWhenServiceCreated rather than
    /// being made directly here.
    /// </summary>
    public ErrorListService()
    {
      IWindowService wsvc = ServiceManager.TryGetService<IWindowService>();
      if (wsvc != null)
        window = wsvc.FindToolWindow(ToolWindows.ErrorList);

      MiscUtils.DoWhenServiceCreated<IDocumentService>(
                                     delegate(IDocumentService service)
                                     {
                                       service.DocumentSaved += DocumentSaved;
                                     });
      synchronizingObject = ServiceManager.SyncInvoke;
    }


    #region IErrorListService implementation
    // No lock. To use this object safety, lock ErrorList.SyncRoot explicitly.
    public object SyncRoot
    {
      // Monitors are reentrant, so a caller holding this lock can still use Count and the indexer,
      // which lock it again. That lets a caller read Count and then index into the list as one
      // consistent step.
      get { return ((System.Collections.ICollection)errorList).SyncRoot; }
    }

    public IError this[int index]
    {
      get
      {
        object syncRoot = SyncRoot;
        Monitor.Enter(syncRoot);
        try
        {
          return errorList[index];
        }
        finally
        {
          Monitor.Exit(syncRoot);
        }
      }
    }
    
    public int Count
    {
      get
      {
        object syncRoot = SyncRoot;
        Monitor.Enter(syncRoot);
        try
        {
          return errorList.Count;
        }
        finally
        {
          Monitor.Exit(syncRoot);
        }
      }
    }


    public IWindow Window
    {
      get { return window; }
    }


    public void RequestInitialSynchronization()
    {
      // The array is a snapshot, so later changes to the list do not alter what handlers of
      // InitialSynchronize receive.
      IError[] errors;

      object syncRoot = SyncRoot;
      Monitor.Enter(syncRoot);
      try
      {
        // Fire synchronization event even if the count of error is zero.
        errors = errorList.ToArray();
        // The event is queued while the lock is held. Its position in the notification queue
        // therefore matches the order of changes to the list.
        EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnInitialSynchronize),
                                        new ErrorListEventArgs(errors));
      }
      finally
      {
        Monitor.Exit(syncRoot);
      }
    }


    public void Add(IError error)
    {
      object syncRoot = SyncRoot;
      Monitor.Enter(syncRoot);
      try
      {
        errorList.Add(error);
        EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsAdded),
                                        new ErrorListEventArgs(new IError[] { error }));
      }
      finally
      {
        Monitor.Exit(syncRoot);
      }
    }


    /// <summary>
    /// The caller's list is appended in order, and that same list object is passed to the
    /// ErrorsAdded handlers.
    /// </summary>
    public void Add(IList<IError> error)
    {
      object syncRoot = SyncRoot;
      Monitor.Enter(syncRoot);
      try
      {
        errorList.AddRange(error);

        EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsAdded),
                                        new ErrorListEventArgs(error));
      }
      finally
      {
        Monitor.Exit(syncRoot);
      }
    }


    public void Clear()
    {
      IList<IError> errors = new List<IError>();

      object syncRoot = SyncRoot;
      Monitor.Enter(syncRoot);
      try
      {
        // Each provider is notified before its error leaves the list.
        foreach (IError error in errorList)
          NotifyProviderOfErrorRemoval(error);

        errors = errorList.ToArray();
        errorList.Clear();

        // If the list was already empty, no ErrorsRemoved event is queued.
        if (errors.Count > 0)
        {
          EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsRemoved),
                                         new ErrorListEventArgs(errors));
        }
      }
      finally
      {
        Monitor.Exit(syncRoot);
      }
    }


    public void RemoveError(IError error)
    {
      List<IError> errors = new List<IError>(1);

      object syncRoot = SyncRoot;
      Monitor.Enter(syncRoot);
      try
      {
        // IndexOf and Remove match errors through List equality. ErrorsRemoved is raised only when
        // the error was actually found in the list.
        NotifyProviderOfErrorRemoval(error);

        int index = errorList.IndexOf(error);
        if (index >= 0)
        {
          errorList.Remove(error);
          errors.Add(error);
        }

        if (errors.Count > 0)
        {
          EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsRemoved),
                                          new ErrorListEventArgs(errors));
        }
      }
      finally
      {
        Monitor.Exit(syncRoot);
      }
    }


    /// <summary>
    /// Removes every error that belongs to this provider, using the predicate overload.
    /// </summary>
    public void RemoveErrors(IErrorProvider errorProvider)
    {
      if (errorProvider == null)
        throw new ArgumentNullException("errorProvider");
      RemoveErrors(delegate(IError error) { return error.ErrorProvider == errorProvider; });
    }


    public void RemoveErrors(string moniker)
    {
      RemoveErrors(delegate(IError error) { return error.Moniker == moniker; });
    }


    /// <summary>
    /// Removes every error matching the predicate in one pass and raises a single ErrorsRemoved
    /// event carrying all of them.
    /// </summary>
    public void RemoveErrors(Predicate<IError> criteria)
    {
      int i = 0;
      IError error;
      List<IError> errors = new List<IError>();

      object syncRoot = SyncRoot;
      Monitor.Enter(syncRoot);
      try
      {
        // Count locks the same monitor again, which is allowed because monitors are reentrant.
        while (i < Count)
        {
          error = errorList[i];
          if (criteria(error))
          {
            NotifyProviderOfErrorRemoval(error);
            // After RemoveAt, the next element shifts into slot i, so i does not advance. For
            // example, removing B from [A, B, C]: A is kept and i becomes 1, B is removed, and C
            // now sits at index 1 and is checked next.
            errorList.RemoveAt(i);
            errors.Add(error);
          }
          else
            i++;
        }

        if (errors.Count > 0)
        {
          EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsRemoved),
                                          new ErrorListEventArgs(errors));
        }
      }
      finally
      {
        Monitor.Exit(syncRoot);
      }
    }


    public void SortErrors(Comparison<IError> comparison)
    {
      if (errorList.Count == 0)
        return;

      IList<IError> errors;

      object syncRoot = ((System.Collections.ICollection)errorList).SyncRoot;
      Monitor.Enter(syncRoot);
      try
      {
        errorList.Sort(comparison);
        errors = errorList.ToArray();

        // Listeners are sent the sorted snapshot twice: first as removed, then as added. A
        // listener can rebuild its view in the new order from these two events. Both are queued
        // under the lock, so they arrive in that order.
        EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsRemoved),
                                        new ErrorListEventArgs(errors));
        EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsAdded),
                                        new ErrorListEventArgs(errors));
      }
      finally
      {
        Monitor.Exit(syncRoot);
      }
    }


    /// <summary>
    /// The callback may change an error; it returns true when it did. Only the errors it reports as
    /// changed go into a single ErrorsChanged event.
    /// </summary>
    public void ForEach(Predicate<IError> action)
    {
      if (errorList.Count == 0)
        return;

      List<IError> affectedErrors = new List<IError>();

      object syncRoot = SyncRoot;
      Monitor.Enter(syncRoot);
      try
      {
        foreach (IError error in errorList)
        {
          if (action(error))
            affectedErrors.Add(error);
        }

        if (affectedErrors.Count > 0)
        {
          EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsChanged),
                                          new ErrorListEventArgs(affectedErrors));
        }
      }
      finally
      {
        Monitor.Exit(syncRoot);
      }
    }


    /// <summary>
    /// Navigation is queued, so it runs later on the synchronizing thread instead of inside the
    /// caller.
    /// </summary>
    public void NavigateToError(IError error)
    {
      this.EnqueueCall<IError>(new Action<IError>(NavigateToErrorInternal), error);
    }


    public void SelectError(IError error)
    {
      // Selection is only posted when the error list window has a hosted control. ErrorsSelected
      // is internal, so only code in this assembly can subscribe to it.
      if (window == null || window.HostedControl == null)
        return;

      EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsSelected),
                                      new ErrorListEventArgs(new IError[] { error }));
    }

    public void Unload()
    {
      object syncRoot = SyncRoot;
      Monitor.Enter(syncRoot);
      try
      {
        // Drops the list and the window reference while holding the lock.
        errorList.Clear();
        errorList = null;
        window = null;
      }
      finally
      {
        Monitor.Exit(syncRoot);
      }
    }
    #endregion

    /// <summary>
    /// An error with no provider but with a moniker first opens its document as "Text". If that
    /// document is an IErrorProvider, it becomes the provider for the error.
    /// </summary>
    private void NavigateToErrorInternal(IError error)
    {
      IErrorProvider errorProvider = error.ErrorProvider;

      bool documentTriedToOpen = false;
      if (errorProvider == null)
      {
        if (!String.IsNullOrEmpty(error.Moniker))
        {
          IDocumentWindow editor = ServiceManager.UIShell.OpenEditor(error.Moniker,
                                                                     "Text",
                                                                     error.EditorFactoryId,
                                                                     (Encoding)null,
                                                                     (IHierarchy)null, (INode)null);
          if (editor != null)
          {
            documentTriedToOpen = true;

            // Becomes null if the opened document does not implement IErrorProvider. That null is
            // then assigned to the errors below.
            errorProvider = editor.Document as IErrorProvider;

            // Change ErrorProvider for all errors with same moniker.
            object syncRoot = SyncRoot;
            Monitor.Enter(syncRoot);
            try
            {
              IError foundError;

              // Every error with the same moniker gets this provider. Later navigation to those
              // errors then skips reopening the editor.
              for (int i = 0; i < errorList.Count; i++)
              {
                foundError = errorList[i];
                if (foundError.Moniker == error.Moniker)
                  foundError.ErrorProvider = errorProvider;
              }
            }
            finally
            {
              Monitor.Exit(syncRoot);
            }
          }
        }
      }

      // First, try perform custom navigation logic
      if (errorProvider != null)
        errorProvider.NavigateToError(error);
      else if (documentTriedToOpen && !error.Span.IsEmpty)
        ServiceManager.Messages.ShowError(null, ShellSR.ErrorNavigationFailed);
    }

    #region Events
    public event EventHandler<ErrorListEventArgs> ErrorsAdded;
    public event EventHandler<ErrorListEventArgs> InitialSynchronize;
    public event EventHandler<ErrorListEventArgs> ErrorsChanged;
    public event EventHandler<ErrorListEventArgs> ErrorsRemoved;
    internal event EventHandler<ErrorListEventArgs> ErrorsSelected;


    /// <summary>
    /// Each On* method runs from a queued call and raises its event only when it has subscribers.
    /// </summary>
    private void OnInitialSynchronize(ErrorListEventArgs e)
    {
      if (InitialSynchronize != null)
        InitialSynchronize(this, e);
    }


    private void OnErrorsAdded(ErrorListEventArgs e)
    {
      if (ErrorsAdded != null)
        ErrorsAdded(this, e);
    }


    private void OnErrorsChanged(ErrorListEventArgs e)
    {
      if (ErrorsChanged != null)
        ErrorsChanged(this, e);
    }


    private void OnErrorsRemoved(ErrorListEventArgs e)
    {
      if (ErrorsRemoved != null)
        ErrorsRemoved(this, e);
    }
    

    private void OnErrorsSelected(ErrorListEventArgs e)
    {
      if (ErrorsSelected != null)
        ErrorsSelected(this, e);
    }


    /// <summary>
    /// Only a save that changed the moniker, such as a save under a new name, matters here. Errors
    /// that carry the old moniker take the new one. Their Location is also updated when it equalled
    /// the old moniker.
    /// </summary>
    private void DocumentSaved(IDocument document, string oldMoniker)
    {
      if (document.Moniker != oldMoniker)
      {
        List<IError> errors = new List<IError>();

        object syncRoot = SyncRoot;
        Monitor.Enter(syncRoot);
        try
        {
          IError error;

          for (int i = 0; i < Count; i++)
          {
            error = errorList[i];
            if (error.Moniker == oldMoniker)
            {
              error.Moniker = document.Moniker;
              if (error.Location == oldMoniker)
                error.Location = document.Moniker;
              errors.Add(error);
            }
          }

          if (errors.Count > 0)
          {
            // A single ErrorsChanged event reports all renamed errors. None is raised if no error
            // matched.
            EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsChanged),
                                            new ErrorListEventArgs(errors));
          }
        }
        finally
        {
          Monitor.Exit(syncRoot);
        }
      }
    }

    /// <summary>
    /// The method and its argument are wrapped in an ActionCaller. A delegate that calls it is then
    /// posted with BeginInvoke, which returns without waiting for the call to run.
    /// </summary>
    private void EnqueueCall<T>(Action<T> method, T parameter) where T : class
    {
      ActionCaller<T> ac = new ActionCaller<T>(method, parameter);
      synchronizingObject.BeginInvoke(new Action<ActionCaller<T>>(delegate(ActionCaller<T> caller) { caller.Call(); }), new object[] { ac });
    }

    #endregion
  }


  internal class FileEvent
  {
    object watcher;
    EventArgs fileEventArgs;
    Delegate method;

    public FileEvent(object watcher, Delegate method, EventArgs fileEventArgs)
    {
      // The watcher and the event arguments must not be null; the method may be.
      if (watcher == null || fileEventArgs == null)
        throw new ArgumentException("Arguments is wrong");

      this.watcher = watcher;
      this.method = method;
      this.fileEventArgs = fileEventArgs;
    }

    public object Watcher
    {
      get { return watcher; }
    }

    public Delegate Method
    {
      get { return method; }
    }

    public EventArgs FileEventArgs
    {
      get { return fileEventArgs; }
    }
  }

}
