using System.Collections;

namespace Devart.Shell
{
    public interface ICommandBarCollection : ICollection
    {
        ICommandBar this[int index] { get; }
        void Add(ICommandBar commandBar);
        void Remove(ICommandBar commandBar);
        bool Contains(ICommandBar commandBar);
        /// <summary>
        /// Finds a bar by its name rather than by reference.
        /// </summary>
        int IndexOf(string commandBarName);
    }
}
