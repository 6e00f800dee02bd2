using System;
using System.Collections;
using System.Globalization;

namespace Devart.Shell.Utils
{
  // Orders objects by their ToString() text.
  public class ObjectToStringComparer : IComparer
  {
    public int Compare(object x, object y)
    {
      // A null object compares as a null string, which sorts before any text; two nulls are equal.
      return string.Compare(x == null ? null : x.ToString(), y == null ? null : y.ToString(), StringComparison.CurrentCulture);
    }
  }
}
