using System;
using System.Drawing;

namespace Devart.Shell
{
    /// The control hosted by a tool window.
    public interface IToolWindowControl
    {
        IToolWindow Window { get; set; }
        Size FloatingSize { get; }
        string ShortcutContext { get; }
        string UIContext { get; }
        void OnToolWindowActivated();
        /// <summary>
        /// Returns a bool, unlike the other notifications, so the hosted control has a say when its
        /// window closes.
        /// </summary>
        bool OnToolWindowClosing();
        void OnToolWindowClosed();
        event EventHandler Activated;
        event EventHandler FloatingSizeChanged;
    }
}
