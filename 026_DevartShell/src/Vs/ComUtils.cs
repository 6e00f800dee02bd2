/*
 * Releases a COM wrapper through Marshal.ReleaseComObject; any other object is disposed if it
 * implements IDisposable, and otherwise left alone.
 */
using System.Runtime.InteropServices;
using System;

namespace Devart.Shell.Vs
{
  public static class ComUtils
  {
    public static void ReleaseObject(Object o)
    {
      if (Marshal.IsComObject(o))
        Marshal.ReleaseComObject(o);
      else
      {
        IDisposable disposable = o as IDisposable;
        if (disposable != null)
          disposable.Dispose();
      }
    }
  }
}
