using System;
using System.Collections.Generic;

namespace Devart.Shell
{
    public interface IProjectService
    {
        IList<IProject> Projects { get; }
        IProject CurrentProject { get; }
        string[] GetProjectExtensions(Guid projectType);
        event ProjectEventHandler ProjectAdded;
        event ProjectEventHandler ProjectRemoved;
    }
}
