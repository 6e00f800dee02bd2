using System;

namespace Devart.Shell
{
    /// <summary>
    /// Carries no data, so handlers reread the editor's text themselves.
    /// </summary>
    public class TextChangedEventArgs : EventArgs
    {
    }
}
