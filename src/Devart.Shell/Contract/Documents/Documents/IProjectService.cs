using System;
using System.Collections.Generic;

namespace Devart.Shell
{
    /// <summary>
    /// The fixed Guid identifies this service type, so keep it unchanged when renaming the
    /// interface.
    /// </summary>
    [System.Runtime.InteropServices.Guid("3669F987-FB1E-5942-A38A-E66829BF25DD")]
    public interface IProjectService
    {
        IProjectCollection Projects { get; }
        IProject CurrentProject { get; }
        string[] GetProjectExtensions(Guid projectType);
        IProject CreateProject(Guid factoryId, string projectPath, bool createNew);
        /// <summary>
        /// All three events pass the affected project through ProjectEventHandler.
        /// </summary>
        event ProjectEventHandler CurrentProjectChanged;
        event ProjectEventHandler ProjectAdded;
        event ProjectEventHandler ProjectRemoved;
    }
}
