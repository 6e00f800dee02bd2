using System;

namespace Devart.Shell
{
    [System.Runtime.InteropServices.Guid("7475B875-0B2A-5A9C-B5DC-63E077E2C6C9")]
    public interface IAsyncOperationService
    {
        /// <summary>
        /// Operations are looked up by name. The events carry the operation that was registered or
        /// unregistered.
        /// </summary>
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
