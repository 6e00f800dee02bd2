using System;
using System.Collections;

namespace Devart.Shell
{
    public interface IToolWindowCollection : ICollection
    {
        IToolWindow this[int index] { get; }
        void Add(IToolWindow toolWindow);
        void Remove(IToolWindow toolWindow);
        bool Contains(IToolWindow toolWindow);
        /// <summary>
        /// Looks up by Guid rather than by window, unlike Contains and Remove.
        /// </summary>
        int IndexOf(Guid toolWindowID);
    }
}
