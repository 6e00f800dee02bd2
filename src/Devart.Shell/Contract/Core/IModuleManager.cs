using System;

namespace Devart.Shell
{
    [System.Runtime.InteropServices.Guid("3EA49C3E-C707-5F18-A62B-4EEA46F0D469")]
    public interface IModuleManager
    {
        Guid[] GetModuleList();
        IModuleInfo GetModuleInfo(Guid moduleId);
        bool IsModuleLoaded(Guid moduleId);
        bool IsModuleRegistered(Guid moduleId);
        /// <summary>
        /// A tool window treats a null result as having no control to show.
        /// </summary>
        IModule LoadModule(Guid moduleId);
        void UnloadModule(Guid moduleId);
        void SetModuleInstance(Guid moduleId, IModule module);
    }
}
