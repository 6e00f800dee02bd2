using System;

namespace Devart.Shell
{
    /// A loadable part of the program; the module manager creates it and calls Attach.
    public interface IModule
    {
        void Attach();
        void Detach();
        void SetupUI();
        object GetService(Guid serviceId);
        IToolWindowControl CreateToolWindowControl(Guid id);
    }
}
