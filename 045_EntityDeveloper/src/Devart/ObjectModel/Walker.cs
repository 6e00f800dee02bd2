/*
 * Walks an object graph depth-first, raising Visit for each element and VisitList for each list
 * that a subclass reports through GetElementInfo, then descends into the lists' items. Traverse
 * brackets the walk with StartTraverse and EndTraverse events.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Devart.ObjectModel
{
  public abstract class Walker : IWalker
  {
    public bool Traverse(object element)
    {
      if (StartTraverse != null)
        StartTraverse(this, EventArgs.Empty);
      bool result = DoTraverse(element);
      if (EndTraverse != null)
        EndTraverse(this, EventArgs.Empty);
      return result;
    }

    public event VisitEventHandler Visit;
    public event VisitListEventHandler VisitList;
    public event EventHandler StartTraverse;
    public event EventHandler EndTraverse;

    private bool OnVisit(object element)
    {
      VisitEventArgs e = new VisitEventArgs(element);
      if (Visit != null)
        Visit(this, e);
      return e.Cancel;
    }

    private void OnVisitList(object owner, IList list)
    {
      if (VisitList != null)
        VisitList(this, new VisitListEventArgs(owner, list));
    }

    /// <summary>
    /// An element's lists are announced right after the element itself and before any child is
    /// visited. If a Visit handler sets Cancel, the lists are still announced but not descended,
    /// and the true result stops every enclosing level, ending the whole walk.
    /// </summary>
    private bool DoTraverse(object element)
    {
      if (element == null)
        return false;

      bool result = OnVisit(element);

      List<IList> info = GetElementInfo(element);
      foreach (IList list in info)
        OnVisitList(element, list);

      if (result)
        return true;

      foreach (IList list in info)
      {
        foreach (object o in list)
          if (DoTraverse(o))
            return true;
      }

      return false;
    }

    protected abstract List<IList> GetElementInfo(object element);

  }

}
