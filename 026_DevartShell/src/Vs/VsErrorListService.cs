/*
 * Keeps a list of errors in step with the Visual Studio task list inherited from
 * ErrorListProvider, so each VsError in errorList and its ErrorTask in Tasks share the same index.
 * Every change locks SyncRoot and updates both lists together. ErrorsAdded, ErrorsChanged and
 * ErrorsRemoved are then posted through the synchronizing object, so subscribers run later and not
 * inside the caller's call. Saving a document under a new moniker moves matching errors to that
 * moniker and replaces their tasks. Unload detaches from document saves and drops the list, so
 * members that read errorList are not to be used after it.
 */
namespace Devart.Shell.Vs
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;

  using Microsoft.VisualStudio;
  using Microsoft.VisualStudio.Package;
  using Microsoft.VisualStudio.Shell;
  using Microsoft.VisualStudio.Shell.Interop;

  using ServiceProvider = Microsoft.VisualStudio.Shell.ServiceProvider;


  //
  // VsErrorListService.cs
  //
  internal sealed partial class VsErrorListService : ErrorListProvider, IErrorListService, IService
  {
    //
    // private variables
    //

    private IToolWindow window;
    /// <summary>
    /// Parallel to the base Tasks collection: position i here and position i in Tasks describe the
    /// same error, which RemoveError and RemoveErrors depend on when they remove both by one index.
    /// </summary>
    private List<VsError> errorList;
    /// <summary>
    /// Taken from ServiceManager.SyncInvoke once, at construction; EnqueueCall uses it to post
    /// every change event.
    /// </summary>
    private ISynchronizeInvoke synchronizingObject;

    //
    // constructor and destructor
    //

    public VsErrorListService(IVsServiceProvider serviceProvider)
      : base(serviceProvider)
    {
      this.errorList = new List<VsError>();
      this.window = ServiceManager.Windows.FindToolWindow(ToolWindows.ErrorList);
      this.synchronizingObject = ServiceManager.SyncInvoke;
      // Detached again in Unload.
      ServiceManager.Documents.DocumentSaved += new DocumentSavedEventHandler(OnDocumentSaved);
    }

    private void OnDocumentSaved(IDocument document, string prevMoniker)
    {
      // A save that keeps the same moniker changes nothing, so only a save under a new name is
      // handled.
      if (prevMoniker != document.Moniker)
      {
        List<IError> changedErrors = new List<IError>();
        try
        {
          // Refresh is suspended while tasks are swapped, and the finally block resumes it even if
          // a replacement throws.
          base.SuspendRefresh();
          lock (this.SyncRoot)
          {
            for (int i = 0; i < this.Count; i++)
            {
              VsError err = errorList[i];
              if (err.Error.Moniker == prevMoniker)
              {
                err.Error.Moniker = document.Moniker;
                // A new VsError gives a new ErrorTask built from the updated moniker; the old task
                // is removed and the new one inserted at the same position, so order is kept.
                VsError newErr = new VsError(err.Error);
                int tasksIndex = this.Tasks.IndexOf(err.ErrorTask);
                this.Tasks.RemoveAt(tasksIndex);
                this.errorList[tasksIndex] = newErr;
                this.Tasks.Insert(tasksIndex, newErr.ErrorTask);
                changedErrors.Add(err.Error);
              }
            }
          }
        }
        finally
        {
          base.ResumeRefresh();
        }
        // Posted only after the lock is released and refresh resumed, and only if some error
        // matched.
        if (changedErrors.Count > 0)
          EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsChanged), new ErrorListEventArgs(changedErrors));
      }
    }

    //
    // private methods
    //
    private IList<IError> GetErrors()
    {
      List<IError> result = new List<IError>(this.errorList.Count);
      for (int i = 0; i < this.errorList.Count; i++)
        result.Add(this.errorList[i].Error);
      return result;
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

    /// <summary>
    /// BeginInvoke returns without waiting, so a handler runs later on the synchronizing object's
    /// thread and may find the list already changed again.
    /// </summary>
    private void EnqueueCall<T>(Action<T> method, T parameter)
    {
      synchronizingObject.BeginInvoke(method, new object[] { parameter });
    }

    //
    // public methods and properties
    //

    public object SyncRoot
    {
      // The lock is the inner List's own SyncRoot, so outside code that locks SyncRoot excludes
      // every locked member here.
      get { return ((ICollection)this.errorList).SyncRoot; }
    }

    public IError this[int index]
    {
      get
      {
        lock (this.SyncRoot)
        {
          // Out-of-range indexes return null instead of throwing; index 2 on a two-item list gives
          // null.
          if (index < 0 || this.errorList.Count <= index)
            return null;
          return errorList[index].Error;
        }
      }
    }

    public int Count
    {
      get
      {
        lock (this.SyncRoot) {
          return this.errorList.Count;
        }
      }
    }
    
    public IWindow Window
    {
      get
      {
        return this.window;
      }
    }

    public void Add(IError error)
    {
      VsError item = new VsError(error);
      lock (this.SyncRoot)
      {
        this.errorList.Add(item);
        this.Tasks.Add(item.ErrorTask);
      }
      EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsAdded), new ErrorListEventArgs(new IError[] { error }));
    }

    /// <summary>
    /// The lock is taken per item, so other threads may interleave; the event carries the caller's
    /// list as passed.
    /// </summary>
    public void Add(IList<IError> errors)
    {
      foreach (IError error in errors)
      {
        VsError item = new VsError(error);
        lock (this.SyncRoot)
        {
          this.errorList.Add(item);
          this.Tasks.Add(item.ErrorTask);
        }
      }
      // Unlike Clear and the remove methods, this event is posted even when errors is empty.
      EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsAdded), new ErrorListEventArgs(errors));
    }

    public void Clear()
    {
      IList<IError> removedErrors = new List<IError>();
      lock (this.SyncRoot)
      {
        foreach (VsError error in this.errorList)
        {
          // The provider is told of each removal before both lists are emptied.
          this.NotifyProviderOfErrorRemoval(error.Error);
          removedErrors.Add(error.Error);
        }
        this.errorList.Clear();
        this.Tasks.Clear();
      }
      if (removedErrors.Count > 0)
        EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsRemoved), new ErrorListEventArgs(removedErrors));
    }

    public void RemoveError(IError error)
    {
      List<IError> removedErrors = new List<IError>(1);
      lock (this.SyncRoot)
      {
        // 1. Remove item from the vs tasklist. this will remove the item from the vs tool windows error list
        NotifyProviderOfErrorRemoval(error);
        // 3. remove item from self errorlist
        int errorIndex = -1;
        // Matching is by reference, and only the first match is removed.
        for (int i = 0; i < this.errorList.Count; i++)
          if (this.errorList[i].Error == error)
          {
            errorIndex = i;
            break;
          }
        if (errorIndex >= 0)
        {
          this.errorList.RemoveAt(errorIndex);
          this.Tasks.RemoveAt(errorIndex);
          removedErrors.Add(error);
        }
      }
      if (removedErrors.Count > 0)
        EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsRemoved), new ErrorListEventArgs(removedErrors));
    }

    public void RemoveErrors(IErrorProvider errorProvider)
    {
      // A null provider is rejected; a null moniker is not, and matches errors whose moniker is
      // null.
      if (errorProvider == null)
        throw new ArgumentNullException("errorProvider");
      RemoveErrors(delegate(IError error)
      {
        return (error.ErrorProvider == errorProvider);
      });
    }

    public void RemoveErrors(string moniker)
    {
      RemoveErrors(delegate(IError error)
      {
        return (error.Moniker == moniker);
      });
    }

    public void RemoveErrors(Predicate<IError> criteria)
    {
      int index = 0;
      IError error;
      List<IError> removedErrors = new List<IError>();
      lock (this.SyncRoot)
      {
        // index advances only past kept items, because RemoveAt shifts the next item into it. For
        // [A, B, C] with A and B matching: A goes at 0, B moves to 0 and goes, C stays at 0, index
        // becomes 1 and the loop ends.
        while (index < Count)
        {
          error = errorList[index].Error;
          if (criteria(error))
          {
            // 1. Remove item from the vs tasklist. this will remove the item from the vs tool windows error list
            NotifyProviderOfErrorRemoval(error);
            // 3. remove item from self errorlist
            this.errorList.RemoveAt(index);
            this.Tasks.RemoveAt(index);
            removedErrors.Add(error);
          }
          else
            index++;
        }
      }
      if (removedErrors.Count > 0)
        EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsRemoved), new ErrorListEventArgs(removedErrors));
    }

    public void SortErrors(Comparison<IError> comparison)
    {
      // Sorting an empty list posts no events.
      if (this.errorList.Count == 0)
        return;
      IList<IError> errors;
      lock (this.SyncRoot)
      {
        // The local list is reordered and the tasks are re-added in the same order; listeners learn
        // of the new order through a Removed event followed by an Added event for the whole list.
        this.errorList.Sort(delegate(VsError x, VsError y)
        {
          return comparison(x.Error, y.Error);
        });
        // Tasks is rebuilt from the sorted list so the index pairing holds again.
        this.Tasks.Clear();
        foreach (VsError item in this.errorList)
          this.Tasks.Add(item.ErrorTask);
        errors = this.GetErrors();
      }
      // Listeners see the reorder as a removal of the whole list, then an addition of the same
      // list, posted in that order.
      EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsRemoved), new ErrorListEventArgs(errors));
      EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsAdded), new ErrorListEventArgs(errors));
    }

    /// <summary>
    /// action returns true for an error it changed; that error gets a fresh VsError and task at the
    /// same position, and ErrorsChanged is posted for all such errors.
    /// </summary>
    public void ForEach(Predicate<IError> action)
    {
      if (this.errorList.Count == 0) return;

      List<IError> changedErrors = new List<IError>();
      lock (this.SyncRoot)
      {
        for (int i = 0; i < this.errorList.Count; i++)
          if (action(this.errorList[i].Error))
          {
            VsError newItem = new VsError(this.errorList[i].Error);
            int tasksIndex = this.Tasks.IndexOf(this.errorList[i].ErrorTask);
            this.Tasks.RemoveAt(tasksIndex);
            this.errorList[tasksIndex] = newItem;
            this.Tasks.Insert(tasksIndex, newItem.ErrorTask);
            changedErrors.Add(this.errorList[i].Error);
          }
        if (changedErrors.Count > 0)
          EnqueueCall<ErrorListEventArgs>(new Action<ErrorListEventArgs>(OnErrorsChanged), new ErrorListEventArgs(changedErrors));
      }
    }

    public void SelectError(IError error)
    {
    }
    
    /// <summary>
    /// The event is unhooked first so no later save reaches a cleared list; the base is disposed
    /// last, after the lock is released.
    /// </summary>
    public void Unload()
    {
      ServiceManager.Documents.DocumentSaved -= new DocumentSavedEventHandler(OnDocumentSaved);
      lock (this.SyncRoot)
      {
        this.errorList.Clear();
        this.errorList = null;
        this.window = null;
        GC.SuppressFinalize(this);
      }
      this.Dispose();
    }

    //
    // events
    //

    public event EventHandler<ErrorListEventArgs> ErrorsAdded;
    /// <summary>
    /// Raised only through EnqueueCall, never directly by a changing method.
    /// </summary>
    public event EventHandler<ErrorListEventArgs> ErrorsChanged;
    public event EventHandler<ErrorListEventArgs> ErrorsRemoved;
  }

}
