// Stand-in for Crownwood DotNetMagic (not available here), written from its callers.
using System;
using System.Collections;

namespace Crownwood.DotNetMagic.Common
{
  // Collection that reports inserts, removals and clears.
  public class CollectionWithEvents : CollectionBase
  {
    public event EventHandler Cleared;
    public event CollectionChangeHandler Inserted;
    public event CollectionChangeHandler Removed;

    public delegate void CollectionChangeHandler(int index, object value);

    protected override void OnClearComplete()
    {
      if (Cleared != null)
        Cleared(this, EventArgs.Empty);
    }

    protected override void OnInsertComplete(int index, object value)
    {
      if (Inserted != null)
        Inserted(index, value);
    }

    protected override void OnRemoveComplete(int index, object value)
    {
      if (Removed != null)
        Removed(index, value);
    }
  }
}
