using System.ComponentModel;

namespace Devart.Shell
{
    public interface ISynchronizeInvokeEx : ISynchronizeInvoke
    {
        /// <summary>
        /// ServiceManager.SyncInvoke checks this and builds a new object when it is true.
        /// </summary>
        bool IsDisposed { get; }
    }
}
