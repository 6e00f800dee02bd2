using System;

namespace Devart.Shell
{
    /// <summary>
    /// Describes a registered module. Id is the key IModuleManager uses.
    /// </summary>
    public interface IModuleInfo
    {
        Guid Id { get; }
        string Name { get; }
        string Description { get; }
        string AssemblyName { get; }
        string CodeBase { get; }
    }
}
