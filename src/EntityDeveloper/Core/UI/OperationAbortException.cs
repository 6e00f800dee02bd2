using System;

namespace EntityDeveloper
{
  // Thrown to stop a running designer operation (a wizard step, a model action) with a message for the user.
  public class OperationAbortException : Exception
  {
    public OperationAbortException() { }
    public OperationAbortException(string message) : base(message) { }
  }
}
