using System;

namespace Devart.Shell
{
    public interface IModuleManager
    {
        Guid[] GetModuleList();
        IModuleInfo GetModuleInfo(Guid moduleId);
        bool IsModuleLoaded(Guid moduleId);
        bool IsModuleRegistered(Guid moduleId);
        IModule LoadModule(Guid moduleId);
        void UnloadModule(Guid moduleId);
        void SetModuleInstance(Guid moduleId, IModule module);
    }
}
