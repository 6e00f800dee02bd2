using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell
{
    /// <summary>
    /// Also IDisposable, unlike IWindow, so a tool window has a Dispose that a plain window lacks.
    /// </summary>
    public interface IToolWindow : IWindow, IDisposable
    {
        Guid Id { get; }
        Guid ModuleId { get; }
        Image Icon { get; }
        string FullCaption { get; set; }
        bool AutoHides { get; set; }
        bool IsFloating { get; }
        bool Linkable { get; set; }
        bool IsControlCreated { get; }
        Control HostedControl { get; }
        WindowVisibility Visibility { get; set; }
    }
}
