/*
 * Lets callers enter a DPI scope that lasts until the returned object is disposed.
 */
using System;

namespace EntityDeveloper.NetShell
{
  #region DpiAwareness

  public interface IDpiAwarenessService
  {
    IDisposable EnterDpiScope();
  }

  #endregion
}
