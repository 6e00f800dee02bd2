using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell
{
    /// <summary>
    /// Adds property access and command routing to the editing members below.
    /// </summary>
    public interface ITextEditor : IPropertyProvider, ICommandTarget
    {
        string Text { get; set; }
        bool ReadOnly { get; set; }
        bool IsEmpty { get; }
        bool Modified { get; set; }
        object UndoManager { get; }
        IDocument Document { get; set; }
        IHelpContext HelpContext { get; }
        Point CaretPosition { get; set; }
        int LinesCount { get; }
        string CurrentWord { get; }

        void AppendText(string text);
        /// <summary>
        /// Replaces the text between startPos and endPos, given as Points like CaretPosition, with
        /// text.
        /// </summary>
        void ReplaceText(Point startPos, Point endPos, string text);
        void Activate();
        double GetLineHeight();
        /// <summary>
        /// immediately asks for a redraw now rather than a queued repaint.
        /// </summary>
        void Redraw(bool immediately);
        Point ClientToScreen(Point p);
        Point ScreenToClient(Point p);

        event EventHandler<TextChangedEventArgs> TextChanged;
        event EventHandler<TextMouseEventArgs> MouseAction;
        event KeyEventHandler KeyUp;
        event KeyEventHandler KeyDown;
    }
}
