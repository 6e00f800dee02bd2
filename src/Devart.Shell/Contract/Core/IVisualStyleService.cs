using System;
using Devart.Shell.Controls;

namespace Devart.Shell
{
    public interface IVisualStyleService
    {
        VisualStyle Style { get; }
        event EventHandler StyleChanged;
    }
}
