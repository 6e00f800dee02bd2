using System;
using System.Collections;

namespace Devart.Shell
{
    public interface IUIContextCollection : ICollection
    {
        IUIContext this[int index] { get; }
        IUIContext this[string name] { get; }
        int Add(IUIContext context);
        /// <summary>
        /// Builds a context from a name and an id. The other Add takes an existing context and
        /// returns an int.
        /// </summary>
        IUIContext Add(string name, Guid id);
        void Remove(IUIContext context);
    }
}
