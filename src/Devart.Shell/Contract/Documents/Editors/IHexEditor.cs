using System;

namespace Devart.Shell
{
    public interface IHexEditor
    {
        bool IsEmpty { get; }
        int Offset { get; set; }
        /// <summary>
        /// Data is typed object, so its concrete type is left to the implementation.
        /// </summary>
        object Data { get; set; }
        event EventHandler<TextChangedEventArgs> TextChanged;
    }
}
