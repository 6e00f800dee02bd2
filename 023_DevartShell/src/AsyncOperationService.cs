/*
 * Keeps a list of running asynchronous operations and shows their state in the status bar.
 * RegisterOperation and UnregisterOperation add and remove entries under a lock on the service
 * itself. For operations that also implement IAsyncUIOperation, they hook or unhook
 * StatusTextChanged, and the status bar is refreshed. When UnregisterOperation is called from
 * another thread, its notification is posted to the UI thread through Target. UpdateStatus shows
 * the highest-priority UI operation, or falls back to the active window's own status text. Unload
 * cancels and drains every operation, and the unloading flag mutes status updates while it runs.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Devart.Common;
using Devart.Shell.Utils;

namespace Devart.Shell
{
	/// <summary>
	/// Manages progress indicators of asynchronous operations.
	/// </summary>
	internal class AsyncOperationService : IAsyncOperationService, IService
	{
	  /// <summary>
		/// Initializes a new instance of the AsyncOperationService class.
		/// </summary>
		public AsyncOperationService()
		{
			// The handlers are built once, so the same delegate instances are used for
			// subscribing, unsubscribing and BeginInvoke.
			operationStatusTextChangedHandler = new StatusTextChangedEventHandler(OperationStatusTextChanged);
			unregisterOperation = new EventHandler<AsyncOperationEventArgs>(UnregisterOperation);
		}

		/// <summary>
		/// Returns an asynchronous operation object by its name.
		/// </summary>
		public IAsyncOperation this[string name]
		{
			get { return operations[name]; }
		}

		#region IAsyncOperationService Members

		/// <summary>
		/// Returns a list of asynchronous operations.
		/// </summary>
		/// <value>An <see cref="AsyncOperationCollection">AsyncOperationCollection</see> that contains the list of asynchronous operations.</value>
		public AsyncOperationCollection Operations
		{
			get { return operations; }
		}

    public ISynchronizeInvokeEx Target
    {
      get { return ServiceManager.SyncInvoke; }
    }
		/// <summary>
		/// Determines whether an asynchronous operation is running.
		/// </summary>
		/// <param name="operationName">The name of the asynchronous operation.</param>
		/// <returns>true if the asynchronous operation is running; otherwise false.</returns>
		public bool IsRunning(string operationName)
		{
			lock(this)
			{
				// A null lookup result counts as not running, as does an operation whose IsDone is
				// already set.
				IAsyncOperation operation = operations[operationName];
				if(operation != null && !operation.IsDone)
					return true;

				return false;
			}
		}

    		
		/// <summary>
		/// Registers a new asynchronous operation.
		/// </summary>
		/// <param name="operation"></param>
		public void RegisterOperation(IAsyncOperation operation)
		{
			lock(this)
			{
				// Everything below runs while the lock is held, including the OperationRegistered
				// handlers, so the list and the status bar change together.
				operations.Add(operation);
				SubscribeOperationEvents(operation);
				UpdateStatus();

				if(OperationRegistered != null)
					OperationRegistered(this, new AsyncOperationEventArgs(operation));
			}
		}

		/// <summary>
		/// Unregisters an asynchronous operation.
		/// </summary>
		/// <param name="operation"></param>
		public void UnregisterOperation(IAsyncOperation operation)
		{
			bool found = false;
			lock(this)
			{
				// Only an operation still in the list is unsubscribed and reported, so a second
				// call for the same operation does nothing.
				found = operations.IndexOf(operation) >= 0;
				if(found)
				{
					UnsubscribeOperationsEvents(operation);
					operations.Remove(operation);
				}
			}

			// The notification is raised outside the lock. From a worker thread it is queued with
			// BeginInvoke, so the caller does not wait for UpdateStatus or the
			// OperationUnregistered handlers.
			if(found)
			{
				if(Target.InvokeRequired)
					Target.BeginInvoke(unregisterOperation, new object[] { this, new AsyncOperationEventArgs(operation) });
				else
					UnregisterOperation(this, new AsyncOperationEventArgs(operation));
			}
		}

    #endregion

		#region Events
		/// <summary>
		/// Cached delegate to the private UnregisterOperation(object, AsyncOperationEventArgs)
		/// overload, used as the BeginInvoke target.
		/// </summary>
		private EventHandler<AsyncOperationEventArgs> unregisterOperation;

		///<summary>
		///Called when an asynchronous operation is registered.
		///</summary>
		public event EventHandler<AsyncOperationEventArgs> OperationRegistered;

		///<summary>
		///Called when an asynchronous operation is unregistered.
		///</summary>
		public event EventHandler<AsyncOperationEventArgs> OperationUnregistered;

		#endregion

		/// <exclude/>
		public void Unload()
		{
      // While unloading is set, UpdateStatus and CanUpdateStatus do nothing. The finally block
      // clears the flag even if draining throws.
      unloading = true;
      try
      {
			  while(true)
			  {
				  lock(this)
				  {
					  int operationCount = operations.Count;
					  if(operationCount == 0)
						  break;

					  try
					  {
						  // Operations are taken one at a time from the front. Each is asked to
						  // cancel, then given up to 30000 ms checked every 50 ms, which is at
						  // most 600 polls.
						  IAsyncOperation operation = operations[0];
						  int time = 0;
						  int pollTime = 50;
						  int waitTime = 30000;
						  
						  operation.Cancel();
						  while(!operation.IsDone && time < waitTime)
						  {
							  // Monitor.Wait releases the lock on this service while waiting, so
							  // other threads can unregister operations meanwhile. It returns true
							  // only when the object is pulsed, which ends the wait early.
							  if(Monitor.Wait(this, pollTime))
								  break;

							  time += pollTime;
                // Pumping messages lets UI-thread work run between polls while the operation winds
                // down.
                Application.DoEvents();
						  }
					  }
					  catch(Exception ex)
					  {
						  Tracer.WriteException(ex);
					  }

					  // If the count did not change, the operation did not remove itself in time,
					  // so the front entry is unregistered here. The lock is reentrant, so the
					  // nested lock in UnregisterOperation does not block.
					  if(operations.Count == operationCount)
						  UnregisterOperation(operations[0]);
				  }
			  }

			  // Once the list is empty, pending messages are pumped and then removed from the
			  // thread's queue with PM_REMOVE, first with window handle 0 and then with -1.
			  Application.DoEvents();
			  NativeMethods.Message msg = new NativeMethods.Message();
			  while(UnsafeNativeMethods.PeekMessage(ref msg, 0, 0, 0, UnsafeNativeMethods.PM_REMOVE));
			  while(UnsafeNativeMethods.PeekMessage(ref msg, -1, 0, 0, UnsafeNativeMethods.PM_REMOVE));
      }
      finally
      {
        unloading = false;
      }
		}

		#region Private Members
		
		/// <summary>
		/// Runs after an operation was removed from the list; it refreshes the status bar before
		/// raising OperationUnregistered.
		/// </summary>
		private void UnregisterOperation(object sender, AsyncOperationEventArgs e)
		{
			UpdateStatus();
			if(OperationUnregistered != null)
				OperationUnregistered(this, e);
		}

		private StatusTextChangedEventHandler operationStatusTextChangedHandler;

			private void SubscribeOperationEvents(IAsyncOperation operation)
		{
			IAsyncUIOperation uiOperation = operation as IAsyncUIOperation;
			if(uiOperation != null)
				uiOperation.StatusTextChanged += operationStatusTextChangedHandler;
		}

		private void UnsubscribeOperationsEvents(IAsyncOperation operation)
		{
			IAsyncUIOperation uiOperation = operation as IAsyncUIOperation;
			if(uiOperation != null)
				uiOperation.StatusTextChanged -= operationStatusTextChangedHandler;
		}
		
		private AsyncOperationCollection operations = new AsyncOperationCollection();

		/// <summary>
		/// Returns true when uiOperation may write the status bar. With checkIsOnly false, it must
		/// come before every other IAsyncUIOperation in the list: for [plain A, UI B, UI C], B gets
		/// true and C gets false because B is met first. With checkIsOnly true, no other UI
		/// operation may be listed at all. An operation missing from a list with no UI operations
		/// also gets true.
		/// </summary>
		private bool CanUpdateStatus(IAsyncUIOperation uiOperation, bool checkIsOnly)
		{
			if(unloading || ServiceManager.TryGetService<IStatusBarService>() == null)
				return false;

			lock(this)
			{
				for(int i = 0; i < operations.Count; i++)
					if(operations[i] == uiOperation)
					{
						if(!checkIsOnly)
							return true;
					}
					else if(operations[i] is IAsyncUIOperation)
						return false;
			}

			return true;
		}

		/// <summary>
		/// Scans from the last operation to the first and switches only on a strictly greater
		/// UIPriority, so ties go to the later-registered one. For priorities [B:2, C:2, D:1], D is
		/// taken first, C replaces it, and B does not beat C.
		/// </summary>
		public void UpdateStatus()
		{
			if(unloading || ServiceManager.TryGetService<IStatusBarService>() == null ||
				ServiceManager.UIShell.GUIMode != GUIMode.Default)
			{
				return;
			}

			lock(this)
			{
				IAsyncUIOperation topOp = null;
				int priority = int.MinValue;
				for(int i = operations.Count -1; i >= 0; i--)
				{
					IAsyncUIOperation op = operations[i] as IAsyncUIOperation;
					if(op != null && op.UIPriority > priority)
					{
						topOp = op;
						priority = topOp.UIPriority;
					}
				}

				if(topOp != null)
				{
					ServiceManager.StatusBar.SetText(topOp.StatusText);
					ServiceManager.StatusBar.Animation = topOp.Animation;

					return;
				}
			}

			// With no UI operation left, the bar is cleared; the active-window lookup below is
			// only done on the UI thread.
			ServiceManager.StatusBar.Animation = null;
			ServiceManager.StatusBar.Clear();

			if(ServiceManager.SyncInvoke.InvokeRequired)
				return;

			IStatusBarUser uiControl = null;
			// A document window offers its active view's control first and then its document as
			// the status bar user; a tool window offers its hosted control.
			IDocumentWindow docWindow = ServiceManager.Windows.ActiveWindow as IDocumentWindow;
			if(docWindow != null)
			{
				uiControl = docWindow.ActiveView.Control as IStatusBarUser;
				if(uiControl == null)
					uiControl = docWindow.Document as IStatusBarUser;
			}
			else
			{
				IToolWindow toolWindow = ServiceManager.Windows.ActiveWindow as IToolWindow;
				if(toolWindow != null)
					uiControl = toolWindow.HostedControl as IStatusBarUser;
			}

			ServiceManager.StatusBar.SetText(GlossaryRes.Ready);

			// The window's own info is applied after the Ready text is set, and only if the
			// control uses the status bar.
			if(uiControl != null && uiControl.UseStatusBar)
				uiControl.SetInfo();
		}

    private void OperationStatusTextChanged(IAsyncUIOperation operation, string statusText)
		{
			// Text changes are shown only when CanUpdateStatus allows them, that is, for the first
			// UI operation in the list.
			if(operation != null && CanUpdateStatus(operation, false))
				ServiceManager.StatusBar.SetText(statusText);
		}

		bool unloading = false;

		#endregion
	}
}
