/*
 * Tool window that adds a unique name and a settable flag for tabbed state on load.
 */
using System;
namespace Devart.Shell.Studio
{
    public interface IStudioToolWindow : IToolWindow, IWindow, IDisposable
    {
        bool ForceTabbedOnLoad { get; set; }
        string UniqueName { get; }
    }
}
