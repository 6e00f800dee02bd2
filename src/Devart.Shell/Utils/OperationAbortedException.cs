using System;

namespace Devart.Shell
{
  // Thrown when the user cancels an operation; callers stop quietly.
  [Serializable]
  public class OperationAbortedException : Exception
  {
    public OperationAbortedException() : base("The operation was aborted.") { }
  }
}
