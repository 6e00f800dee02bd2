using System;

namespace Devart.Shell
{
    /// <summary>
    /// ServiceManager.UIContexts looks the service up by this GUID through Type.GUID. A service
    /// registered under another id makes that property return null.
    /// </summary>
    [System.Runtime.InteropServices.Guid("19192138-33C5-54F8-8081-A944A92AB6C9")]
    public interface IUIContextsService
    {
        IUIContextCollection ActiveContexts { get; }
        IUIContextCollection Contexts { get; }
        bool GetUIContextActive(string contextName);
        void SetUIContextActive(string contextName, bool active);
        void SetUIContextChangesSuspense(bool suspended);
        void RegisterUIContext(string contextName, Guid id);
        void SetCommandBarAutoVisibility(string commandBarName, string contextName);
        void SetToolWindowAutoVisibility(Guid toolWindowID, string contextName);
    }
}
