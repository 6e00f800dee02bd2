using System;
using System.ComponentModel;

namespace Devart.Shell.Utils
{
  public class DownloadCompletedEventArgs<T> : AsyncCompletedEventArgs
  {
    private readonly T result;

    public DownloadCompletedEventArgs(T result, Exception error, bool cancelled, object userState)
      : base(error, cancelled, userState)
    {
      this.result = result;
    }

    /// <summary>
    /// HttpHandler leaves this null when the request failed or was cancelled.
    /// </summary>
    public T Result { get { return result; } }
  }
}
