using System;
using System.Drawing;

namespace Devart.Shell
{
    public interface ITargetSelection
    {
        /// <summary>
        /// SelectionRectangle has meaning only when IsEmpty is false.
        /// </summary>
        Rectangle SelectionRectangle { get; }
        bool IsEmpty { get; }
        event EventHandler TargetSelectionChanged;
    }
}
