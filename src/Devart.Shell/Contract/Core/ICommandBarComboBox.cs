using System;

namespace Devart.Shell
{
    /// <summary>
    /// A list box that also has free text and a width.
    /// </summary>
    public interface ICommandBarComboBox : ICommandBarListBox
    {
        string Text { get; set; }
        int Width { get; set; }
        object HighlightItem { get; set; }
        event EventHandler Change;
    }
}
