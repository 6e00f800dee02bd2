using System;
using System.Collections.Generic;

namespace Devart.Shell
{
    // The open projects; a project is also found by its Guid.
    public interface IProjectCollection : IList<IProject>
    {
        IProject this[Guid guid] { get; }
    }
}
