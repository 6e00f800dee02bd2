using System;
using Devart.Shell.Controls;

namespace Devart.Shell
{
    /// <summary>
    /// ServiceManager.VisualStyle finds the service through this GUID.
    /// </summary>
    [System.Runtime.InteropServices.Guid("6817693C-DAE7-5DD1-881F-A2D974D61569")]
    public interface IVisualStyleService
    {
        VisualStyle Style { get; }
        event EventHandler StyleChanged;
    }
}
