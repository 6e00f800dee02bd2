/*
 * Shows a wait cursor across nested Start/Stop pairs, keeping a stack with the cursor each Stop
 * should restore. The outermost Stop shows the standard wait cursor and arms a one-shot 100 ms
 * timer. Its callback posts to the UI thread through ServiceManager.SyncInvoke to restore the
 * default cursor, and a Start in between cancels that reset.
 */
using System;
using System.Threading;
using System.Collections;
using System.Windows.Forms;

namespace Devart.Shell
{
  internal class WaitService : IWaitService
  {
    private System.Threading.Timer timer;
    private EventHandler setCurrentCursor;
    private Cursor lastWaitCursor = null;
    private Stack cursors = new Stack();

    public WaitService()
    {
      setCurrentCursor += new EventHandler(timer_SetCurrentCursor);
      timer = new System.Threading.Timer(
        new TimerCallback(timerCallback),
        null,
        Timeout.Infinite,
        0);
    }

    public Cursor DefaultWaitCursor
    {
      get { return Cursors.WaitCursor; }
    }

    public void Unload()
    {
      timer.Dispose();
    }

    public void Start()
    {
      Start(DefaultWaitCursor);
    }

    public void Start(Cursor waitCursor)
    {
      // Cancels any pending reset, so a Start right after the outermost Stop keeps its own cursor.
      timer.Change(Timeout.Infinite, 0);

      // there are already some active wait operations
      if (cursors.Count > 0)
        cursors.Push(lastWaitCursor);
      else
        cursors.Push(Cursors.Default);

      if(Cursor.Current != waitCursor)
        Cursor.Current = waitCursor;

      lastWaitCursor = waitCursor;
    }

    /// <summary>
    /// Example: Start(A), Start(B), then Stop restores A; the next Stop empties the stack and arms
    /// the reset. Each Stop must follow a matching Start.
    /// </summary>
    public void Stop()
    {
      // there are more opetations left
      // need to restore last wait cursor
      if (cursors.Count > 1)
      {
        Cursor old = (Cursor)cursors.Pop();
        if (Cursor.Current != old)
          Cursor.Current = old;
      }
      // else restore normal cursor
      else
      {
        cursors.Pop();
        Cursor.Current = Cursors.WaitCursor;
        timer.Change(100, 0);
      }     
    }

    void timer_SetCurrentCursor(object sender, EventArgs e)
    { 
      Cursor.Current = Cursors.Default;
    }

    private void timerCallback(object state)
    {
        ServiceManager.SyncInvoke.BeginInvoke(setCurrentCursor, new object[] { this, EventArgs.Empty });
    }
  }
}
