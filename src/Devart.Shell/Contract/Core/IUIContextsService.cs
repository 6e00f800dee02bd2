using System;

namespace Devart.Shell
{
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
