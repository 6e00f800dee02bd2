using System.Collections;

namespace Devart.Shell
{
    /// <summary>
    /// Offers only reading by index.
    /// </summary>
    public interface ICommandBarControlCollection : ICollection
    {
        ICommandBarControl this[int index] { get; }
    }
}
