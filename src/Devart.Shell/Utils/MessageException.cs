using System;

namespace Devart.Shell
{
  // An error meant for the user: its message is shown as is, without an error report.
  [Serializable]
  public class MessageException : Exception
  {
    public MessageException() { }

    public MessageException(string message) : base(message) { }

    public MessageException(string message, Exception innerException) : base(message, innerException) { }
  }
}
