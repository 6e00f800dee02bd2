using System;
using System.Threading;

namespace Devart.Common.WorkflowFoundation.DurableInstancing
{
  // The IAsyncResult the store's commands are: completed once, with an exception or without, which End
  // rethrows on the caller's thread.
  public abstract class AsyncResult : IAsyncResult
  {
    private readonly AsyncCallback callback;
    private readonly object state;
    private readonly object thisLock = new object();
    private ManualResetEvent waitHandle;
    private bool isCompleted;
    private bool completedSynchronously;
    private Exception exception;

    protected AsyncResult(AsyncCallback callback, object state)
    {
      this.callback = callback;
      this.state = state;
    }

    public object AsyncState { get { return state; } }
    public bool CompletedSynchronously { get { return completedSynchronously; } }
    public bool IsCompleted { get { return isCompleted; } }

    /// <summary>
    /// Created on first request, under the lock. It starts signaled if the result has already
    /// completed, so a late waiter does not block.
    /// </summary>
    public WaitHandle AsyncWaitHandle
    {
      get
      {
        lock (thisLock)
        {
          if (waitHandle == null)
            waitHandle = new ManualResetEvent(isCompleted);
          return waitHandle;
        }
      }
    }

    public static bool IsFatal(Exception exception)
    {
      return exception is OutOfMemoryException || exception is ThreadAbortException || exception is StackOverflowException
        || exception is AccessViolationException;
    }

    protected virtual void OnCompleting()
    {
    }

    /// <summary>
    /// Call once only; a second call runs the callback again. The exception and the flag are
    /// written before isCompleted is set, so End sees them once it sees completion.
    /// </summary>
    protected void Complete(bool completedSynchronously, Exception exception)
    {
      this.exception = exception;
      this.completedSynchronously = completedSynchronously;
      // Runs before completion is published, so waiters and the callback only see the result after
      // the derived cleanup.
      OnCompleting();
      lock (thisLock)
      {
        isCompleted = true;
        if (waitHandle != null)
          waitHandle.Set();
      }
      // Invoked outside the lock, so a callback that calls End or reads AsyncWaitHandle does not
      // deadlock.
      if (callback != null)
        callback(this);
    }

    public static void End(IAsyncResult result)
    {
      // A result of another IAsyncResult type throws InvalidCastException. End blocks until
      // Complete has run.
      var asyncResult = (AsyncResult)result;
      if (!asyncResult.isCompleted)
        asyncResult.AsyncWaitHandle.WaitOne();
      if (asyncResult.exception != null)
        throw asyncResult.exception;
    }
  }

  public class TimeoutHelper
  {
    private readonly TimeSpan timeout;
    private readonly DateTime deadline;

    public TimeoutHelper(TimeSpan timeout)
    {
      this.timeout = timeout;
      // The deadline is clamped to DateTime.MaxValue when the timeout is infinite or the sum would
      // overflow; RemainingTime then always answers TimeSpan.MaxValue.
      deadline = timeout == TimeSpan.MaxValue || DateTime.UtcNow.Ticks > DateTime.MaxValue.Ticks - timeout.Ticks
        ? DateTime.MaxValue : DateTime.UtcNow + timeout;
    }

    public TimeSpan RemainingTime()
    {
      if (deadline == DateTime.MaxValue)
        return TimeSpan.MaxValue;
      // Example: a 10 s timeout checked after 4 s gives 6 s; after 12 s it gives zero, never a
      // negative span.
      var remaining = deadline - DateTime.UtcNow;
      return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
    }
  }
}
