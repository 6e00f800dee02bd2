using System;

namespace Devart.Shell
{
    /// <summary>
    /// Carries the operation that was registered or unregistered.
    /// </summary>
    public class AsyncOperationEventArgs : EventArgs
    {
        public AsyncOperationEventArgs(IAsyncOperation operation)
        {
            Operation = operation;
        }

        public IAsyncOperation Operation { get; private set; }
    }
}
