// Stand-in for the VelneNo editor and syntax library (not available here), written from its callers.
using System;

namespace VelneNo.Editor.TextSource
{
  public class NotifyEventArgs : EventArgs
  {
    public NotifyEventArgs(NotifyState state)
    {
      State = state;
    }

    public NotifyState State { get; private set; }
  }

  public delegate void NotifyEventHandler(object sender, NotifyEventArgs e);
}
