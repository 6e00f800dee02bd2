using System;

namespace Devart.Shell
{
    public interface IAsyncOperationService
    {
        IAsyncOperation this[string name] { get; }
        ISynchronizeInvokeEx Target { get; }
        bool IsRunning(string operationName);
        void RegisterOperation(IAsyncOperation operation);
        void UnregisterOperation(IAsyncOperation operation);
        void UpdateStatus();
        event EventHandler<AsyncOperationEventArgs> OperationRegistered;
        event EventHandler<AsyncOperationEventArgs> OperationUnregistered;
    }
}
