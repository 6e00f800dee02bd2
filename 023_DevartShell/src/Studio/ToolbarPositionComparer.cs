/*
 * Orders StudioToolBar objects by ascending DefaultPosition for non-generic sorting; bars with
 * equal positions compare as 0, and both arguments are expected to be StudioToolBar instances.
 */
using System.Collections.Generic;

namespace Devart.Shell.Studio
{
  // Sorting by an order;
  internal sealed class ToolbarPositionComparer : System.Collections.IComparer
  {
    #region IComparer
    public int Compare(object x, object y)
    {
      StudioToolBar bar1 = x as StudioToolBar;
      StudioToolBar bar2 = y as StudioToolBar;

      if (bar1.DefaultPosition < bar2.DefaultPosition)
        return -1;
      else
        if (bar1.DefaultPosition > bar2.DefaultPosition)
          return 1;
        else
          return 0;
    }
    #endregion
  }
}
